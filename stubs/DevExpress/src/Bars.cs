// Stand-in for DevExpress.XtraBars (DevExpress WinForms), built on Windows Forms tool strips: a Bar is a tool
// strip (or the form's menu strip), a PopupMenu a context menu strip; a BarItem may sit in several bars and menus
// at once, each place showing its own tool strip item ("link") that follows the item's caption and state.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils.Svg;

namespace DevExpress.XtraBars
{
    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item, ToolStripItem link)
        {
            Item = item;
            Link = link;
        }

        public BarItem Item { get; private set; }
        public ToolStripItem Link { get; private set; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public enum BarButtonStyle { Default, DropDown, Check, CheckDropDown }

    public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }

    /// <summary>The bars of a form and the items they show.</summary>
    public class BarManager : Component
    {
        public BarManager(Form form)
        {
            Form = form;
            Bars = new BarsCollection();
            form.ControlAdded += (s, e) => KeepBarsDocked();
        }

        public Form Form { get; private set; }

        public BarsCollection Bars { get; private set; }

        internal void KeepBarsDocked()
        {
            // Windows Forms docks the control at the back first: bars stay behind the content so they keep their edge.
            foreach (Bar bar in Bars)
            {
                if (bar.Strip.Parent == Form && Form.Controls.GetChildIndex(bar.Strip) != Form.Controls.Count - 1)
                    bar.Strip.SendToBack();
            }
        }
    }

    public class BarsCollection : Collection<Bar>
    {
    }

    public class Bar
    {
        public Bar(BarManager manager, string barName, BarDockStyle dockStyle, bool isMainMenu)
        {
            Manager = manager;
            BarName = barName;
            if (isMainMenu)
            {
                var menu = new MenuStrip();
                manager.Form.MainMenuStrip = menu;
                Strip = menu;
            }
            else if (dockStyle == BarDockStyle.Bottom)
            {
                Strip = new StatusStrip();
            }
            else
            {
                Strip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
            }

            Strip.Name = barName;
            Strip.Text = barName;
            Strip.Dock = dockStyle == BarDockStyle.Bottom ? DockStyle.Bottom : DockStyle.Top;
            manager.Bars.Add(this);
            manager.Form.Controls.Add(Strip);
            manager.KeepBarsDocked();
        }

        public BarManager Manager { get; private set; }
        public string BarName { get; private set; }
        internal ToolStrip Strip { get; private set; }

        public void AddItem(BarItem item)
        {
            Strip.Items.Add(item.CreateLink(Strip));
        }
    }

    public class BarItemImageOptions
    {
        internal event EventHandler Changed;
        private SvgImage svgImage;

        public SvgImage SvgImage
        {
            get { return svgImage; }
            set { svgImage = value; Changed?.Invoke(this, EventArgs.Empty); }
        }
    }

    public abstract class BarItem : Component
    {
        private readonly List<ToolStripItem> links = new List<ToolStripItem>();
        private string caption = string.Empty;
        private bool enabled = true;

        protected BarItem()
        {
            ImageOptions = new BarItemImageOptions();
        }

        public string Caption
        {
            get { return caption; }
            set { caption = value ?? string.Empty; foreach (ToolStripItem link in links) link.Text = caption; }
        }

        public string Name { get; set; }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; foreach (ToolStripItem link in links) link.Enabled = value; }
        }

        public BarItemImageOptions ImageOptions { get; private set; }

        /// <summary>The tool strip items that show this bar item.</summary>
        public IList<ToolStripItem> Links { get { return links.AsReadOnly(); } }

        public event ItemClickEventHandler ItemClick;

        internal ToolStripItem CreateLink(ToolStrip owner)
        {
            bool inMenu = owner is ToolStripDropDown || owner is MenuStrip;
            ToolStripItem link = CreateLinkItem(inMenu);
            link.Text = caption;
            link.Name = Name;
            link.Enabled = enabled;
            link.Tag = this;
            link.Click += (s, e) => OnItemClick((ToolStripItem)s);
            links.Add(link);
            return link;
        }

        protected virtual ToolStripItem CreateLinkItem(bool inMenu)
        {
            return inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
        }

        protected virtual void OnItemClick(ToolStripItem link)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, link));
        }
    }

    public class BarButtonItem : BarItem
    {
        public BarButtonItem() { }

        public BarButtonItem(BarManager manager, string caption)
        {
            Manager = manager;
            Caption = caption;
        }

        public BarManager Manager { get; private set; }
        public BarButtonStyle ButtonStyle { get; set; }
        public bool ActAsDropDown { get; set; }
        public PopupMenu DropDownControl { get; set; }

        protected override ToolStripItem CreateLinkItem(bool inMenu)
        {
            if (ButtonStyle == BarButtonStyle.DropDown && DropDownControl != null)
            {
                if (inMenu)
                    return new ToolStripMenuItem { DropDown = DropDownControl.Menu };
                return ActAsDropDown
                    ? (ToolStripItem)new ToolStripDropDownButton { DropDown = DropDownControl.Menu }
                    : new ToolStripSplitButton { DropDown = DropDownControl.Menu };
            }

            return base.CreateLinkItem(inMenu);
        }
    }

    /// <summary>A check button; CheckedChanged reports through the item-click handler type.</summary>
    public class BarCheckItem : BarItem
    {
        private bool isChecked;

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                foreach (ToolStripItem link in Links)
                    SetLinkChecked(link, value);
                CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, null));
            }
        }

        public event ItemClickEventHandler CheckedChanged;

        protected override ToolStripItem CreateLinkItem(bool inMenu)
        {
            if (inMenu)
            {
                var menuItem = new ToolStripMenuItem { CheckOnClick = true, Checked = isChecked };
                menuItem.CheckedChanged += (s, e) => Checked = menuItem.Checked;
                return menuItem;
            }

            var button = new ToolStripButton { CheckOnClick = true, Checked = isChecked };
            button.CheckedChanged += (s, e) => Checked = button.Checked;
            return button;
        }

        private static void SetLinkChecked(ToolStripItem link, bool value)
        {
            var menuItem = link as ToolStripMenuItem;
            if (menuItem != null)
                menuItem.Checked = value;
            var button = link as ToolStripButton;
            if (button != null)
                button.Checked = value;
        }
    }

    public class PopupMenu : Component
    {
        public PopupMenu(BarManager manager)
        {
            Manager = manager;
            Menu = new ContextMenuStrip();
        }

        public BarManager Manager { get; private set; }
        internal ContextMenuStrip Menu { get; private set; }

        public void AddItem(BarItem item)
        {
            Menu.Items.Add(item.CreateLink(Menu));
        }
    }
}
