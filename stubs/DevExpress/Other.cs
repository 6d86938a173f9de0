// Stand-in for the DevExpress types that NorreNo names only in fields it never uses (commercial;
// no registry serves them): empty types, so that the fields compile.
namespace DevExpress.Utils
{
    public class ToolTipController
    {
    }

    public class WorkspaceManager
    {
    }
}

namespace DevExpress.LookAndFeel
{
    public class DefaultLookAndFeel
    {
    }
}

namespace DevExpress.Skins
{
    public class SkinManager
    {
    }
}

namespace DevExpress.XtraMap
{
    public class VectorItemsLayer
    {
    }
}
