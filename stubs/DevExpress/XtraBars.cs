// Stand-in for DevExpress.XtraBars (commercial; no registry serves it): the ribbon, its bar items
// and the dock panels that NorreNo names, built on Windows Forms. Ribbon items show as buttons and
// raise ItemClick; a BarStaticItem shows its Caption; a DockPanel shows or hides by Visibility.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public class ItemClickEventArgs : EventArgs
    {
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    /// <summary>A ribbon or status bar item; the control that shows it is made by each kind.</summary>
    public abstract class BarItem : Component
    {
        internal readonly Control Control;

        protected BarItem(Control control)
        {
            Control = control;
            Control.AutoSize = true;
        }

        public string Caption
        {
            get { return Control.Text; }
            set { Control.Text = value; }
        }

        public bool Enabled
        {
            get { return Control.Enabled; }
            set { Control.Enabled = value; }
        }
    }

    public class BarButtonItem : BarItem
    {
        public BarButtonItem() : base(new Button())
        {
            Control.Click += (sender, e) => ItemClick?.Invoke(this, new ItemClickEventArgs());
        }

        public event ItemClickEventHandler ItemClick;
    }

    public class BarCheckItem : BarItem
    {
        public BarCheckItem() : base(new CheckBox())
        {
        }

        public bool Checked
        {
            get { return ((CheckBox)Control).Checked; }
            set { ((CheckBox)Control).Checked = value; }
        }
    }

    public class BarStaticItem : BarItem
    {
        public BarStaticItem() : base(new Label())
        {
        }
    }

    /// <summary>The items of a ribbon group or status bar, shown in the order they are added.</summary>
    public class BarItemLinkCollection
    {
        private readonly Control owner;

        internal BarItemLinkCollection(Control owner)
        {
            this.owner = owner;
        }

        public void Add(BarItem item)
        {
            owner.Controls.Add(item.Control);
        }
    }
}

namespace DevExpress.XtraBars.Ribbon
{
    public class RibbonForm : Form
    {
    }

    public class RibbonControl : TabControl
    {
        public TabPageCollection Pages
        {
            get { return TabPages; }
        }
    }

    public class RibbonPage : TabPage
    {
        private readonly FlowLayoutPanel groups = new FlowLayoutPanel { Dock = DockStyle.Fill };

        public RibbonPage()
        {
            Controls.Add(groups);
        }

        public ControlCollection Groups
        {
            get { return groups.Controls; }
        }
    }

    public class RibbonPageGroup : GroupBox
    {
        private readonly FlowLayoutPanel items = new FlowLayoutPanel { Location = new System.Drawing.Point(3, 16), AutoSize = true, WrapContents = false };

        public RibbonPageGroup()
        {
            AutoSize = true;
            Controls.Add(items);
            ItemLinks = new BarItemLinkCollection(items);
        }

        public BarItemLinkCollection ItemLinks { get; }
    }

    public class RibbonStatusBar : FlowLayoutPanel
    {
        public RibbonStatusBar()
        {
            Dock = DockStyle.Bottom;
            AutoSize = true;
            ItemLinks = new BarItemLinkCollection(this);
        }

        public BarItemLinkCollection ItemLinks { get; }
    }

    public class BackstageViewTabItem
    {
    }
}

namespace DevExpress.XtraBars.Docking
{
    public enum DockVisibility
    {
        Visible,
        Hidden,
        AutoHide
    }

    /// <summary>
    /// A panel with a caption bar. Hidden takes it off the form; AutoHide folds it to its caption
    /// bar, and a click on the caption opens or folds it again.
    /// </summary>
    public class DockPanel : Panel
    {
        private readonly Button caption = new Button { Dock = DockStyle.Top, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
        private DockVisibility visibility;
        private int openSize;

        public DockPanel()
        {
            Controls.Add(caption);
            caption.Click += (sender, e) =>
            {
                if (visibility == DockVisibility.AutoHide)
                    Fold(!Folded);
            };
        }

        public override string Text
        {
            get { return caption.Text; }
            set { caption.Text = value; }
        }

        internal bool Folded { get; private set; }

        public DockVisibility Visibility
        {
            get { return visibility; }
            set
            {
                visibility = value;
                Visible = value != DockVisibility.Hidden;
                Fold(value == DockVisibility.AutoHide);
            }
        }

        private void Fold(bool fold)
        {
            if (fold == Folded)
                return;
            bool across = Dock == DockStyle.Left || Dock == DockStyle.Right;
            if (fold)
                openSize = across ? Width : Height;
            int size = fold ? caption.Height : openSize;
            if (across)
                Width = size;
            else
                Height = size;
            Folded = fold;
        }
    }

    public class DockManager
    {
    }

    public class ControlContainer
    {
    }
}

namespace DevExpress.XtraBars.Docking2010
{
    public class DocumentManager
    {
    }
}

namespace DevExpress.XtraBars.Docking2010.Views.Tabbed
{
    public class DocumentGroup
    {
    }

    public class Document
    {
    }

    public class TabbedView
    {
    }
}
