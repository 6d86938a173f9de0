// Stand-in for DevExpress.XtraEditors (commercial; no registry serves it): the editors that
// NorreNo names, as the Windows Forms controls they resemble.
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    public class SimpleButton : Button
    {
    }

    public class CheckButton : CheckBox
    {
        public CheckButton()
        {
            Appearance = Appearance.Button;
        }
    }

    public class HScrollBar : System.Windows.Forms.HScrollBar
    {
    }

    public class GroupControl : GroupBox
    {
    }

    /// <summary>Shows Image as Properties.SizeMode says.</summary>
    public class PictureEdit : PictureBox
    {
        public PictureEdit()
        {
            Properties = new PictureEditProperties(this);
        }

        public PictureEditProperties Properties { get; }
    }

    public class PictureEditProperties
    {
        private readonly PictureBox owner;

        internal PictureEditProperties(PictureBox owner)
        {
            this.owner = owner;
        }

        public PictureSizeMode SizeMode
        {
            set { owner.SizeMode = value == PictureSizeMode.Stretch ? PictureBoxSizeMode.StretchImage : PictureBoxSizeMode.Normal; }
        }
    }

    /// <summary>
    /// An empty class here, not a control; in DevExpress SplitContainerControl is a control with
    /// two resizable panels.
    /// </summary>
    public class SplitContainerControl
    {
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum PictureSizeMode
    {
        Clip,
        Stretch
    }
}
