// Stand-in for DevExpress.XtraTab (DevExpress WinForms), built on TabControl/TabPage: a page can be disabled
// (PageEnabled, it can't be selected then) and has a tooltip.
using System.Windows.Forms;

namespace DevExpress.XtraTab
{
    public class XtraTabControl : TabControl
    {
        public XtraTabControl()
        {
            ShowToolTips = true;
        }

        public XtraTabPage SelectedTabPage
        {
            get { return SelectedTab as XtraTabPage; }
            set { SelectedTab = value; }
        }

        protected override void OnSelecting(TabControlCancelEventArgs e)
        {
            var page = e.TabPage as XtraTabPage;
            if (page != null && !page.PageEnabled)
                e.Cancel = true;
            base.OnSelecting(e);
        }
    }

    public class XtraTabPage : TabPage
    {
        private bool pageEnabled = true;

        public bool PageEnabled
        {
            get { return pageEnabled; }
            set { pageEnabled = value; Enabled = value; }
        }

        public string Tooltip
        {
            get { return ToolTipText; }
            set { ToolTipText = value; }
        }
    }
}
