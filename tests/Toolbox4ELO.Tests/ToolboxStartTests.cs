using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTab;
using Xunit;
using static Toolbox4ELO.Tests.FormTestHost;

namespace Toolbox4ELO.Tests
{
    /// <summary>
    /// 014: the desktop program's window as a user meets it. No licence is on this machine, so the start shows the
    /// licence alert (modal, inside the constructor): a timer dismisses it as a user would, reading its text first.
    /// </summary>
    public class ToolboxStartTests
    {
        private static readonly string[] s_tabs = { "Summary", "General", "Database", "SSO", "JavaClient", "ELOauth", "ELOSync", "ELO XC", "Proxy", "MailServer", "Certificate tools", "Logs" };
        private static readonly string[] s_licensedTabs = { "JavaClient", "ELOauth", "ELOSync", "ELO XC", "Proxy", "MailServer", "Certificate tools" };

        [Fact]
        public void WindowOpensWithItsBarMenusAndAllTwelveTabs()
        {
            OnUiThread(() =>
            {
                using (FormMain form = Open(out _))
                {
                    form.Show();
                    Assert.Equal("Toolbox4ELO", form.Text);

                    MenuStrip menu = form.Controls.OfType<MenuStrip>().Single();
                    Assert.Equal(new[] { "SSO", "JavaClient", "Config", "Save MailServer config", "Test", "Certificates", "Documentation", "About" },
                        menu.Items.Cast<ToolStripItem>().Select(x => x.Text));
                    Assert.Equal(new[] { "Test SSO", "Test IX Connection", "Open WebClient" }, DropDownTexts(menu, "SSO"));
                    Assert.Equal(new[] { "Test SSO", "Test IX Connection", "Test ELOSync database" }, DropDownTexts(menu, "Test"));
                    Assert.Equal(7, DropDownTexts(menu, "Config").Length);
                    Assert.Equal(new[] { "Import from rootca.pem", "Import from Server", "Keystore explorer" }, DropDownTexts(menu, "Certificates"));
                    // one bar item in two menus (and Save MailServer config in Config and on the bar)
                    Assert.Same(DropDownItem(menu, "SSO", "Test SSO").Tag, DropDownItem(menu, "Test", "Test SSO").Tag);
                    Assert.Same(DropDownItem(menu, "Config", "Save MailServer config").Tag, menu.Items.Cast<ToolStripItem>().Single(x => x.Text == "Save MailServer config").Tag);

                    XtraTabControl tabs = form.Controls.OfType<XtraTabControl>().Single();
                    Assert.Equal(s_tabs, tabs.TabPages.Cast<XtraTabPage>().Select(x => x.Text.Replace(" (unlicensed)", string.Empty)));
                    Assert.True(tabs.Top >= menu.Bottom);
                }
            });
        }

        [Fact]
        public void WithoutLicenceTheLicensedTabsStayDisabledAndTheAlertSaysWhy()
        {
            OnUiThread(() =>
            {
                string alert;
                using (FormMain form = Open(out alert))
                {
                    Assert.StartsWith("No valid Toolbox4ELO license could be loaded.", alert);
                    Assert.Contains("License file not found. Expected one of: toolbox4elo.lic", alert);

                    XtraTabControl tabs = form.Controls.OfType<XtraTabControl>().Single();
                    foreach (XtraTabPage page in tabs.TabPages)
                    {
                        string name = page.Text.Replace(" (unlicensed)", string.Empty);
                        bool licensed = s_licensedTabs.Contains(name);
                        Assert.Equal(!licensed, page.PageEnabled);
                        Assert.Equal(licensed, page.Text.EndsWith(" (unlicensed)"));
                    }
                    Assert.Equal("License option missing: ELOXC", Page(tabs, "ELO XC").Tooltip);
                    Assert.Equal("Licensed option: SSO", Page(tabs, "SSO").Tooltip);

                    form.Show();
                    tabs.SelectedTabPage = Page(tabs, "Proxy");
                    Assert.Equal("Summary", tabs.SelectedTabPage.Text);
                    tabs.SelectedTabPage = Page(tabs, "Database");
                    Assert.Equal("Database", tabs.SelectedTabPage.Text);
                }
            });
        }

        [Fact]
        public void ALicenceFileThatDoesNotOpenIsRefusedForEveryPasswordProbe()
        {
            string licence = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "toolbox4elo.lic");
            File.WriteAllText(licence, "not a licence");
            try
            {
                OnUiThread(() =>
                {
                    string alert;
                    using (FormMain form = Open(out alert))
                    {
                        Assert.Contains("Tried to open " + licence + " with hostname/domain-derived passwords.", alert);
                        Assert.Contains(Environment.MachineName + ": ", alert);
                        XtraTabControl tabs = form.Controls.OfType<XtraTabControl>().Single();
                        Assert.All(s_licensedTabs, name => Assert.False(Page(tabs, name).PageEnabled));
                    }
                });
            }
            finally
            {
                File.Delete(licence);
            }
        }

        [Fact]
        public void AboutShowsTheProgramItsVersionAndCopyright()
        {
            OnUiThread(() =>
            {
                using (FormMain form = Open(out _))
                {
                    form.Show();
                    MenuStrip menu = form.Controls.OfType<MenuStrip>().Single();
                    string about = null;
                    using (DismissWhenOpen(f => f.Text == "About Toolbox4ELO", f => about = f.Controls["lblProduct"].Text + "|" + f.Controls["lblDetails"].Text))
                        menu.Items.Cast<ToolStripItem>().Single(x => x.Text == "About").PerformClick();

                    Assert.NotNull(about);
                    Assert.StartsWith("Toolbox4ELO|Version 1.0.0", about);
                    Assert.Contains("Copyright (c) Contoso Ltd. 2008-2025", about);
                }
            });
        }

        [Fact]
        public void DocumentationToggleHidesAndShowsTheHintTexts()
        {
            OnUiThread(() =>
            {
                using (FormMain form = Open(out _))
                {
                    form.Show();
                    XtraTabControl tabs = form.Controls.OfType<XtraTabControl>().Single();
                    tabs.SelectedTabPage = Page(tabs, "Database");
                    Control hint = Descendants(Page(tabs, "Database")).Single(x => x.Text.StartsWith("Oracle preparation uses the ELO XE sample approach"));
                    Control dbType = Descendants(Page(tabs, "Database")).OfType<Label>().Single(x => x.Text == "DbType");
                    var documentation = (ToolStripMenuItem)form.Controls.OfType<MenuStrip>().Single().Items.Cast<ToolStripItem>().Single(x => x.Text == "Documentation");
                    Assert.True(documentation.Checked);
                    Assert.True(hint.Visible);

                    documentation.PerformClick();
                    Assert.False(documentation.Checked);
                    Assert.False(hint.Visible);
                    Assert.True(dbType.Visible);

                    documentation.PerformClick();
                    Assert.True(documentation.Checked);
                    Assert.True(hint.Visible);
                }
            });
        }

        /// <summary>Creates the main window; the licence alert it shows is read and closed with its OK button.</summary>
        private static FormMain Open(out string alertText)
        {
            string alert = null;
            FormMain form;
            using (DismissWhenOpen(f => f.Text == "Licensing", f => alert = f.Controls["lblMessage"].Text))
                form = new FormMain();
            Assert.NotNull(alert);
            alertText = alert;
            return form;
        }

        private static XtraTabPage Page(XtraTabControl tabs, string name)
        {
            return tabs.TabPages.Cast<XtraTabPage>().Single(x => x.Text.Replace(" (unlicensed)", string.Empty) == name);
        }

        private static ToolStripItem DropDownItem(MenuStrip menu, string menuText, string itemText)
        {
            var owner = (ToolStripDropDownItem)menu.Items.Cast<ToolStripItem>().Single(x => x.Text == menuText);
            return owner.DropDownItems.Cast<ToolStripItem>().Single(x => x.Text == itemText);
        }

        private static string[] DropDownTexts(MenuStrip menu, string menuText)
        {
            var owner = (ToolStripDropDownItem)menu.Items.Cast<ToolStripItem>().Single(x => x.Text == menuText);
            return owner.DropDownItems.Cast<ToolStripItem>().Select(x => x.Text).ToArray();
        }
    }
}
