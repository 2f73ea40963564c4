/*
 * Builds the certificate tools tab and its server-certificate subtab. It also loads and saves the
 * settings of two discovered installations: a sync tool's appsettings.json and a mail server's INI
 * file. The two Build methods only create and lay out controls, store them in form fields and hook
 * button click handlers; BuildCertificateToolsTab calls BuildServerCertificatesTab as its last
 * step. Each load method first blanks the fields and clears the lists it fills, then copies values
 * from a discovery result, so a missing or unreadable config leaves empty fields rather than
 * values from an earlier load. Saving the mail settings writes the INI first, then tests the
 * database connection, and calls SetMailCrudEnabled(true) and reloads mail data only if that test
 * passes.
 */
using Newtonsoft.Json.Linq;
using Belveza.Forms;
using Belveza.Security;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SQLite;
using System.Dynamic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using Vibemosphere.hMailServer.XPO;

namespace Toolbox4ELO
{
    public partial class FormMain
    {
        private void BuildCertificateToolsTab(DevExpress.XtraTab.XtraTabPage tabPage)
        {
            // The outer grid has a single column and two rows: a fixed header for discovered paths
            // and the JVM choice above it, and the certificate subtabs filling the remaining
            // height below.
            TableLayoutPanel layout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 2,
                Padding = new Padding(12)
            };
            // At 120 pixels the header fits four 24-pixel rows plus 8 pixels of inner padding on
            // each side (96 + 16 = 112). Shrinking it would clip the hint row.
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 120));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            tabPage.Controls.Add(layout);

            // The header uses three columns: a 150-pixel label column, an editor column that takes
            // all the remaining width, and a 180-pixel column that holds the reload button in the
            // first row only.
            TableLayoutPanel top = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 3,
                RowCount = 4,
                Padding = new Padding(8)
            };
            top.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150));
            top.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            top.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 180));
            for (int i = 0; i < 4; i++)
            {
                top.RowStyles.Add(new RowStyle(SizeType.Absolute, 24));
            }

            txtCertificateServerSetupPath = new DevExpress.XtraEditors.TextEdit { Dock = DockStyle.Fill };
            // Read-only because the path comes from discovery, not from typing. The same holds for
            // the rootca.pem path below.
            txtCertificateServerSetupPath.Properties.ReadOnly = true;

            txtCertificateRootCaPath = new DevExpress.XtraEditors.TextEdit { Dock = DockStyle.Fill };
            txtCertificateRootCaPath.Properties.ReadOnly = true;

            cmbCertificateJvm = new DevExpress.XtraEditors.ComboBoxEdit { Dock = DockStyle.Fill };
            // DisableTextEditor limits the combo to choosing one of its list items, so a
            // free-typed JVM path can't reach the import handlers through this control.
            cmbCertificateJvm.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;

            DevExpress.XtraEditors.SimpleButton btnReloadCertificates = new DevExpress.XtraEditors.SimpleButton
            {
                Text = "Reload certificates",
                Dock = DockStyle.Left,
                Width = 150
            };
            // The reload button sits in a FlowLayoutPanel rather than directly in the grid cell.
            // This lets it keep its fixed 150-pixel width instead of stretching across the
            // 180-pixel column.
            btnReloadCertificates.Click += BtnReloadCertificates_Click;

            FlowLayoutPanel serverSetupButtons = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                AutoSize = true
            };
            serverSetupButtons.Controls.Add(btnReloadCertificates);

            top.Controls.Add(new DevExpress.XtraEditors.LabelControl { Text = "ServerSetup2", Dock = DockStyle.Fill }, 0, 0);
            top.Controls.Add(txtCertificateServerSetupPath, 1, 0);
            top.Controls.Add(serverSetupButtons, 2, 0);
            top.Controls.Add(new DevExpress.XtraEditors.LabelControl { Text = "rootca.pem", Dock = DockStyle.Fill }, 0, 1);
            top.Controls.Add(txtCertificateRootCaPath, 1, 1);
            top.Controls.Add(new DevExpress.XtraEditors.LabelControl { Text = "JVM target", Dock = DockStyle.Fill }, 0, 2);
            top.Controls.Add(cmbCertificateJvm, 1, 2);
            DevExpress.XtraEditors.LabelControl hint = new DevExpress.XtraEditors.LabelControl
            {
                Text = "Discovers IX server setup data plus FTP4ELO/DDI runner JVM keystores for certificate import.",
                Dock = DockStyle.Fill,
                AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical
            };
            top.Controls.Add(hint, 0, 3);
            // Spanning all three columns gives the hint the full header width. Its vertical
            // auto-size then only grows within the fixed 24-pixel row.
            top.SetColumnSpan(hint, 3);
            layout.Controls.Add(top, 0, 0);

            // Nested tab control: the first page holds the JVM keystore import actions and a
            // discovery log, and the second page is filled by BuildServerCertificatesTab.
            DevExpress.XtraTab.XtraTabControl certificateTabs = new DevExpress.XtraTab.XtraTabControl
            {
                Dock = DockStyle.Fill
            };
            DevExpress.XtraTab.XtraTabPage jvmPage = new DevExpress.XtraTab.XtraTabPage
            {
                Text = "JVM certificates"
            };
            DevExpress.XtraTab.XtraTabPage serverPage = new DevExpress.XtraTab.XtraTabPage
            {
                Text = "Server certificates"
            };
            certificateTabs.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[]
            {
                jvmPage,
                serverPage
            });
            layout.Controls.Add(certificateTabs, 0, 1);

            TableLayoutPanel jvmLayout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 2,
                Padding = new Padding(0)
            };
            // A fixed 42-pixel strip holds the three import buttons, and the discovery memo takes
            // the rest of the page.
            jvmLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 42));
            jvmLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

            FlowLayoutPanel buttonPanel = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                AutoSize = true,
                Padding = new Padding(8, 4, 8, 4)
            };

            DevExpress.XtraEditors.SimpleButton btnImportRootCa = new DevExpress.XtraEditors.SimpleButton
            {
                Text = "Import from rootca.pem",
                Width = 170
            };
            btnImportRootCa.Click += BtnImportRootCa_Click;

            DevExpress.XtraEditors.SimpleButton btnImportFromServer = new DevExpress.XtraEditors.SimpleButton
            {
                Text = "Import from Server",
                Width = 150
            };
            btnImportFromServer.Click += BtnImportFromServer_Click;

            DevExpress.XtraEditors.SimpleButton btnKeystoreExplorer = new DevExpress.XtraEditors.SimpleButton
            {
                Text = "Keystore explorer",
                Width = 150
            };
            btnKeystoreExplorer.Click += BtnKeystoreExplorer_Click;

            buttonPanel.Controls.Add(btnImportRootCa);
            buttonPanel.Controls.Add(btnImportFromServer);
            buttonPanel.Controls.Add(btnKeystoreExplorer);

            memoCertificateDiscovery = new DevExpress.XtraEditors.MemoEdit
            {
                Dock = DockStyle.Fill
            };
            // Read-only with word wrap, so the memo works only as a log display.
            memoCertificateDiscovery.Properties.ReadOnly = true;
            memoCertificateDiscovery.Properties.WordWrap = true;

            jvmLayout.Controls.Add(buttonPanel, 0, 0);
            jvmLayout.Controls.Add(memoCertificateDiscovery, 0, 1);
            jvmPage.Controls.Add(jvmLayout);
            // The server page must be built here, after it has been added to certificateTabs,
            // because nothing else fills serverPage.
            BuildServerCertificatesTab(serverPage);
        }

        private void BuildServerCertificatesTab(DevExpress.XtraTab.XtraTabPage tabPage)
        {
            // Three rows: the CA and host input grid, a 42-pixel button strip, and the Tomcat
            // target grid filling the rest.
            TableLayoutPanel layout = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 1,
                RowCount = 3,
                Padding = new Padding(8)
            };
            // The 162-pixel row holds four 32-pixel input rows (128) plus the 8-pixel padding on
            // each side (144), with some slack left over.
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 162));
            layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 42));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            tabPage.Controls.Add(layout);

            // Four columns set out as two label/editor pairs side by side. The two editor columns
            // share the free width equally at 50 percent each.
            TableLayoutPanel top = new TableLayoutPanel
            {
                Dock = DockStyle.Fill,
                ColumnCount = 4,
                RowCount = 4,
                Padding = new Padding(8)
            };
            top.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150));
            top.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            top.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150));
            top.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            for (int i = 0; i < 4; i++)
            {
                top.RowStyles.Add(new RowStyle(SizeType.Absolute, 32));
            }

            txtServerCertAuthorityPath = new DevExpress.XtraEditors.TextEdit { Dock = DockStyle.Fill };
            txtServerCertAuthorityName = new DevExpress.XtraEditors.TextEdit { Dock = DockStyle.Fill };
            txtServerCertAuthorityPassword = new DevExpress.XtraEditors.TextEdit { Dock = DockStyle.Fill };
            // The CA password is masked with the system password character; its text is still read
            // in full by whatever reads the field.
            txtServerCertAuthorityPassword.Properties.UseSystemPasswordChar = true;
            txtServerCertHostName = new DevExpress.XtraEditors.TextEdit { Dock = DockStyle.Fill };
            txtServerCertAltNames = new DevExpress.XtraEditors.TextEdit { Dock = DockStyle.Fill };
            txtServerCertGeneratedPfx = new DevExpress.XtraEditors.TextEdit { Dock = DockStyle.Fill };
            // Read-only: this field shows where a generated PFX was written and is not an input.
            txtServerCertGeneratedPfx.Properties.ReadOnly = true;

            top.Controls.Add(new DevExpress.XtraEditors.LabelControl { Text = "CA directory/PFX", Dock = DockStyle.Fill }, 0, 0);
            top.Controls.Add(txtServerCertAuthorityPath, 1, 0);
            top.Controls.Add(new DevExpress.XtraEditors.LabelControl { Text = "CA name", Dock = DockStyle.Fill }, 2, 0);
            top.Controls.Add(txtServerCertAuthorityName, 3, 0);

            top.Controls.Add(new DevExpress.XtraEditors.LabelControl { Text = "CA password", Dock = DockStyle.Fill }, 0, 1);
            top.Controls.Add(txtServerCertAuthorityPassword, 1, 1);
            top.Controls.Add(new DevExpress.XtraEditors.LabelControl { Text = "Host name", Dock = DockStyle.Fill }, 2, 1);
            top.Controls.Add(txtServerCertHostName, 3, 1);

            top.Controls.Add(new DevExpress.XtraEditors.LabelControl { Text = "Alternative FQDNs", Dock = DockStyle.Fill }, 0, 2);
            top.Controls.Add(txtServerCertAltNames, 1, 2);
            top.Controls.Add(new DevExpress.XtraEditors.LabelControl { Text = "Generated PFX", Dock = DockStyle.Fill }, 2, 2);
            top.Controls.Add(txtServerCertGeneratedPfx, 3, 2);

            DevExpress.XtraEditors.LabelControl hint = new DevExpress.XtraEditors.LabelControl
            {
                Text = "Alternative FQDNs can be separated by comma or semicolon. The generated certificate can be pushed into detected elo* Tomcat server.xml SSL connectors.",
                Dock = DockStyle.Fill,
                AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical
            };
            // The hint spans all four columns of the last row.
            top.Controls.Add(hint, 0, 3);
            top.SetColumnSpan(hint, 4);

            FlowLayoutPanel buttonPanel = new FlowLayoutPanel
            {
                Dock = DockStyle.Fill,
                AutoSize = true,
                Padding = new Padding(8, 4, 8, 4)
            };

            DevExpress.XtraEditors.SimpleButton btnCreateAuthority = new DevExpress.XtraEditors.SimpleButton
            {
                Text = "Create/Init CA",
                Width = 130
            };
            btnCreateAuthority.Click += BtnCreateAuthority_Click;

            DevExpress.XtraEditors.SimpleButton btnSaveCaConfig = new DevExpress.XtraEditors.SimpleButton
            {
                Text = "Save CA config",
                Width = 130
            };
            btnSaveCaConfig.Click += BtnSaveCaConfig_Click;

            DevExpress.XtraEditors.SimpleButton btnCreateServerCert = new DevExpress.XtraEditors.SimpleButton
            {
                Text = "Create server certificate",
                Width = 170
            };
            btnCreateServerCert.Click += BtnCreateServerCert_Click;

            DevExpress.XtraEditors.SimpleButton btnReplaceTomcatCerts = new DevExpress.XtraEditors.SimpleButton
            {
                Text = "Replace in elo* Tomcats",
                Width = 170
            };
            btnReplaceTomcatCerts.Click += BtnReplaceTomcatCerts_Click;

            buttonPanel.Controls.Add(btnCreateAuthority);
            buttonPanel.Controls.Add(btnSaveCaConfig);
            buttonPanel.Controls.Add(btnCreateServerCert);
            buttonPanel.Controls.Add(btnReplaceTomcatCerts);

            // The grid binds straight to the eloTomcatTargets field, so it shows whatever that
            // collection holds. Rebinding happens only if DataSource is set again.
            gridServerTomcats = new DevExpress.XtraGrid.GridControl
            {
                Dock = DockStyle.Fill,
                DataSource = eloTomcatTargets
            };
            // The GridView must be created with this grid as its owner and registered as MainView
            // and in ViewCollection; otherwise the grid would fall back to a default view without
            // the settings below.
            viewServerTomcats = new DevExpress.XtraGrid.Views.Grid.GridView(gridServerTomcats);
            gridServerTomcats.MainView = viewServerTomcats;
            gridServerTomcats.ViewCollection.Add(viewServerTomcats);
            viewServerTomcats.OptionsView.NewItemRowPosition = DevExpress.XtraGrid.Views.Grid.NewItemRowPosition.None;
            viewServerTomcats.OptionsView.ShowGroupPanel = false;
            // Editing is off and no new-item row is shown, so the rows work as a read-only list of
            // discovered targets.
            viewServerTomcats.OptionsBehavior.Editable = false;
            // Columns bind by field name, so each first argument must match a property name of the
            // row objects in eloTomcatTargets exactly. A mismatched name shows an empty column
            // instead of failing.
            viewServerTomcats.Columns.AddVisible("ServiceName", "Service");
            viewServerTomcats.Columns.AddVisible("TomcatDirectory", "Tomcat");
            viewServerTomcats.Columns.AddVisible("ServerXmlPath", "server.xml");
            viewServerTomcats.Columns.AddVisible("CertificateFilePath", "Certificate");
            viewServerTomcats.Columns.AddVisible("Status", "Status");

            layout.Controls.Add(top, 0, 0);
            layout.Controls.Add(buttonPanel, 0, 1);
            layout.Controls.Add(gridServerTomcats, 0, 2);
        }

        private void LoadEloSyncConfiguration()
        {
            try
            {
                // Errors thrown during discovery are caught here. Errors while reading the config
                // file are caught inside the overload, so both kinds end up as text in
                // memoSyncDiscovery.
                LoadEloSyncConfiguration(DiscoverEloSyncConfig());
            }
            catch (Exception ex)
            {
                memoSyncDiscovery.Text = "ELOSync discovery failed:" + Environment.NewLine + ex;
            }
        }

        /// <summary>Shows the discovery and reads its appsettings.json into the tab.</summary>
        private void LoadEloSyncConfiguration(EloSyncDiscoveryResult discovery)
        {
            try
            {
                // Null discovery values become empty strings, so the text boxes never keep text
                // from a previous run.
                txtSyncExePath.Text = discovery.ExePath ?? string.Empty;
                txtSyncVersion.Text = discovery.VersionText ?? string.Empty;
                txtSyncConfigPath.Text = discovery.ConfigPath ?? string.Empty;
                memoSyncDiscovery.Text = string.Join(Environment.NewLine, discovery.LogLines);
                // Everything the JSON can fill is reset first. If the config is missing, only the
                // discovery paths, the log, the default rolling interval "Day" and one placeholder
                // certificate row remain.
                syncRepositories.Clear();
                syncCertificates.Clear();
                txtSyncAzureInstance.Text = string.Empty;
                txtSyncAzureDomain.Text = string.Empty;
                txtSyncAzureClientId.Text = string.Empty;
                txtSyncAzureTenantId.Text = string.Empty;
                txtSyncAzureClientSecret.Text = string.Empty;
                txtSyncCallbackPath.Text = string.Empty;
                txtSyncDatabase.Text = string.Empty;
                txtSyncConnectionString.Text = string.Empty;
                txtSyncSerilogPath.Text = string.Empty;
                cmbSyncSerilogRollingInterval.Text = "Day";

                // The JSON is parsed only when a config path is known and the file exists.
                // Otherwise the tab keeps the reset values.
                if (!string.IsNullOrWhiteSpace(discovery.ConfigPath) && File.Exists(discovery.ConfigPath))
                {
                    string json = File.ReadAllText(discovery.ConfigPath, Encoding.UTF8);
                    // JObject.Parse throws on malformed JSON. The catch below then replaces the
                    // discovery log with the error, and fields already reset stay empty.
                    JObject root = JObject.Parse(json);
                    // A missing or non-object AzureAd section is replaced by an empty JObject, so
                    // every indexer below returns null and each field falls back to an empty
                    // string.
                    JObject azureAd = root["AzureAd"] as JObject ?? new JObject();

                    txtSyncAzureInstance.Text = (string)azureAd["Instance"] ?? string.Empty;
                    txtSyncAzureDomain.Text = (string)azureAd["Domain"] ?? string.Empty;
                    txtSyncAzureClientId.Text = (string)azureAd["ClientId"] ?? string.Empty;
                    txtSyncAzureTenantId.Text = (string)azureAd["TenantId"] ?? string.Empty;
                    // If ClientSecret is absent, ClientSecret1 is used. For example,
                    // {"ClientSecret1":"x"} shows x, and when both keys exist ClientSecret wins.
                    txtSyncAzureClientSecret.Text = (string)azureAd["ClientSecret"] ?? (string)azureAd["ClientSecret1"] ?? string.Empty;
                    txtSyncCallbackPath.Text = (string)azureAd["CallbackPath"] ?? string.Empty;
                    // The certificate array likewise falls back from ClientCertificates to
                    // ClientCertificates1. If the first key holds a non-array value, the cast
                    // yields null and the second key is tried.
                    JArray clientCerts = azureAd["ClientCertificates"] as JArray ??
                                         azureAd["ClientCertificates1"] as JArray;
                    if (clientCerts != null)
                    {
                        // OfType<JObject> skips array entries that are not objects, such as stray
                        // strings or nulls, so they add no rows.
                        foreach (JObject certificateObject in clientCerts.OfType<JObject>())
                        {
                            syncCertificates.Add(new EloSyncCertificateRow
                            {
                                SourceType = (string)certificateObject["SourceType"] ?? string.Empty,
                                CertificatePassword = (string)certificateObject["CertificatePassword"] ?? string.Empty,
                                CertificateDiskPath = (string)certificateObject["CertificateDiskPath"] ?? string.Empty
                            });
                        }
                    }

                    JArray repositories = root["Repositories"] as JArray;
                    if (repositories != null)
                    {
                        // Repository keys are read in lowercase (name, key, url, webclienturl,
                        // ...). JObject lookups are case-sensitive, so a "Name" key would leave
                        // Name empty.
                        foreach (JObject repository in repositories.OfType<JObject>())
                        {
                            syncRepositories.Add(new EloSyncRepositoryRow
                            {
                                Name = (string)repository["name"] ?? string.Empty,
                                Key = (string)repository["key"] ?? string.Empty,
                                Url = (string)repository["url"] ?? string.Empty,
                                WebClientUrl = (string)repository["webclienturl"] ?? string.Empty,
                                OAuthCallbackUrl = (string)repository["oauthcallbackurl"] ?? string.Empty,
                                LoginMode = (string)repository["loginmode"] ?? string.Empty
                            });
                        }
                    }

                    txtSyncDatabase.Text = (string)root["Database"] ?? string.Empty;
                    JObject connectionStrings = root["ConnectionStrings"] as JObject;
                    // The connection string is picked by the Database value. With Database
                    // "Sqlite" and ConnectionStrings {"MSSQL":..., "Sqlite":...} the Sqlite entry
                    // is shown; if the named key is missing the field stays empty rather than
                    // falling back.
                    string selectedDatabase = txtSyncDatabase.Text;
                    if (!string.IsNullOrWhiteSpace(selectedDatabase) && connectionStrings != null)
                    {
                        txtSyncConnectionString.Text = (string)connectionStrings[selectedDatabase] ?? string.Empty;
                    }
                    else if (connectionStrings != null)
                    {
                        // Without a Database value the first connection string in file order is
                        // shown. In the example above that would be MSSQL.
                        JProperty first = connectionStrings.Properties().FirstOrDefault();
                        if (first != null)
                        {
                            txtSyncConnectionString.Text = (string)first.Value ?? string.Empty;
                        }
                    }

                    // The null-conditional chain tolerates a missing Serilog section, missing
                    // WriteTo or missing Args. The first WriteTo entry whose Name is "File", in
                    // any letter case, supplies the log path and rolling interval.
                    JArray writeTo = root["Serilog"]?["WriteTo"] as JArray;
                    JObject fileSink = writeTo?.OfType<JObject>()
                        .FirstOrDefault(x => string.Equals((string)x["Name"], "File", StringComparison.OrdinalIgnoreCase));
                    JObject args = fileSink?["Args"] as JObject;
                    txtSyncSerilogPath.Text = (string)args?["path"] ?? string.Empty;
                    // The rolling interval falls back to "Day" here as well, matching the reset
                    // value when the file sink has no rollingInterval.
                    cmbSyncSerilogRollingInterval.Text = (string)args?["rollingInterval"] ?? "Day";
                }

                // Guarantees at least one certificate row, with SourceType "Path", after every
                // successful load, including when no config file was found.
                if (syncCertificates.Count == 0)
                {
                    syncCertificates.Add(new EloSyncCertificateRow { SourceType = "Path" });
                }

                // Runs only after the lists and fields are filled, and receives the major version
                // that discovery reported.
                UpdateOracleSupportWarning(discovery.VersionMajor);
            }
            catch (Exception ex)
            {
                memoSyncDiscovery.Text = "ELOSync discovery failed:" + Environment.NewLine + ex;
            }
        }

        private void LoadMailServerConfiguration()
        {
            try
            {
                // SetMailCrudEnabled(false) comes straight after discovery, so after any reload
                // editing stays off until a save passes its connection test.
                HMailDiscoveryResult discovery = DiscoverHMailServer();
                SetMailCrudEnabled(false);

                // The server type falls back to "hMailServer" when discovery reports none. The
                // other paths fall back to empty strings.
                SetEditorText(txtMailServerType, discovery.ServerType ?? "hMailServer");
                SetEditorText(txtMailServerBinPath, discovery.BinDirectory ?? string.Empty);
                SetEditorText(txtMailServerIniPath, discovery.IniPath ?? string.Empty);

                // The log is written before the INI is read. The encrypted-password branch below
                // therefore rewrites the memo to include its extra line.
                SetEditorText(memoMailServerDiscovery, string.Join(Environment.NewLine, discovery.LogLines));
                SetEditorText(txtMailAdminPasswordStatus, string.Empty);
                SetEditorText(cmbMailDatabaseType, string.Empty);
                SetEditorText(txtMailDatabaseServer, string.Empty);
                SetEditorText(txtMailDatabasePort, string.Empty);
                SetEditorText(txtMailDatabaseName, string.Empty);
                SetEditorText(txtMailDatabaseUser, string.Empty);
                SetEditorText(txtMailDatabasePassword, string.Empty);

                // Domain and account lists are cleared on every reload. They are filled again by
                // LoadMailServerData after a successful save.
                mailDomains.Clear();
                mailAccounts.Clear();

                if (discovery.Ini != null)
                {
                    string adminPassword = discovery.Ini.GetValue("Security", "AdministratorPassword");
                    // Only a description from DescribeHMailAdminPassword is shown, never the
                    // stored administrator value.
                    SetEditorText(txtMailAdminPasswordStatus, DescribeHMailAdminPassword(adminPassword));
                    SetEditorText(cmbMailDatabaseType, discovery.Ini.GetValue("Database", "Type"));
                    SetEditorText(txtMailDatabaseServer, discovery.Ini.GetValue("Database", "Server"));
                    // The raw Port value passes through NormalizeMailServerPort before display.
                    SetEditorText(txtMailDatabasePort, NormalizeMailServerPort(discovery.Ini.GetValue("Database", "Port")));
                    SetEditorText(txtMailDatabaseName, discovery.Ini.GetValue("Database", "Database"));
                    SetEditorText(txtMailDatabaseUser, discovery.Ini.GetValue("Database", "Username"));

                    // The INI password is reused only when PasswordEncryption is not "1". For
                    // example, "0" or a missing key copies Password into the field, while "1"
                    // leaves the field empty and logs why.
                    bool passwordEncrypted = string.Equals(discovery.Ini.GetValue("Database", "PasswordEncryption"), "1", StringComparison.OrdinalIgnoreCase);
                    if (!passwordEncrypted)
                    {
                        SetEditorText(txtMailDatabasePassword, discovery.Ini.GetValue("Database", "Password"));
                    }
                    else
                    {
                        discovery.LogLines.Add("Database password in INI is blowfish-encrypted and cannot be reused directly here. Enter the DB password manually if you want to connect.");
                        SetEditorText(memoMailServerDiscovery, string.Join(Environment.NewLine, discovery.LogLines));
                    }
                }
            }
            catch (Exception ex)
            {
                SetEditorText(memoMailServerDiscovery, "MailServer discovery failed:" + Environment.NewLine + ex);
            }
        }

        private void SaveMailServerConfiguration()
        {
            // The INI path comes from the read-only field set by discovery. Without it the method
            // stops before touching any file.
            string iniPath = GetEditorText(txtMailServerIniPath).Trim();
            if (string.IsNullOrWhiteSpace(iniPath))
            {
                DialogTools.ShowAlertBox("No hMailServer.INI path detected yet.", "Missing MailServer config", false);
                return;
            }

            try
            {
                // Validate commits the value of the focused editor, so a field still being typed
                // into is included in what gets saved.
                this.Validate();
                Directory.CreateDirectory(Path.GetDirectoryName(iniPath) ?? string.Empty);
                // An existing INI is loaded and updated in place, so keys this method doesn't set
                // keep their values. Without an INI a new file is created at the same path.
                HMailIniFile ini = File.Exists(iniPath) ? HMailIniFile.Load(iniPath) : HMailIniFile.Create(iniPath);

                // ProgramFolder is the parent of the bin directory. For example, a bin path of
                // C:\Mail\Bin stores C:\Mail.
                ini.SetValue("Directories", "ProgramFolder", Path.GetDirectoryName(GetEditorText(txtMailServerBinPath).Trim()) ?? string.Empty);
                // The administrator password is written back from
                // ReadExistingMailAdminPassword(iniPath), not from any form field.
                ini.SetValue("Security", "AdministratorPassword", ReadExistingMailAdminPassword(iniPath));
                ini.SetValue("Database", "Type", GetEditorText(cmbMailDatabaseType).Trim().ToUpperInvariant());
                ini.SetValue("Database", "Server", GetEditorText(txtMailDatabaseServer).Trim());
                // An empty port field is stored as "0"; any other text is stored trimmed but
                // otherwise unchecked.
                ini.SetValue("Database", "Port", string.IsNullOrWhiteSpace(GetEditorText(txtMailDatabasePort).Trim()) ? "0" : GetEditorText(txtMailDatabasePort).Trim());
                ini.SetValue("Database", "Database", GetEditorText(txtMailDatabaseName).Trim());
                ini.SetValue("Database", "Username", GetEditorText(txtMailDatabaseUser).Trim());
                // The password is neither trimmed nor required. A blank field leaves both Password
                // and PasswordEncryption as they were in the file.
                string databasePassword = GetEditorText(txtMailDatabasePassword);
                if (!string.IsNullOrWhiteSpace(databasePassword))
                {
                    ini.SetValue("Database", "Password", databasePassword);
                    // A typed password is stored as entered, so the encryption flag is set to "0"
                    // to match it.
                    ini.SetValue("Database", "PasswordEncryption", "0");
                }
                // The file is saved before the connection test. If the test then throws, the INI
                // keeps the new values and only editing is turned off in the catch.
                ini.Save();

                // The repository is created and disposed only to prove the connection works. Data
                // loading happens afterwards in LoadMailServerData.
                using (HMailRepository repository = CreateHMailRepository())
                {
                    repository.TestConnection();
                }

                // Editing is enabled, and mail data reloaded, only after TestConnection returns
                // without throwing.
                SetMailCrudEnabled(true);
                LoadMailServerData();
                DialogTools.ShowInfoBox("MailServer config saved to " + iniPath + Environment.NewLine + "Database connection successful.", null, false);
            }
            catch (Exception ex)
            {
                // Any failure from writing, testing or loading turns editing off and shows only
                // the exception message, not the full exception text.
                SetMailCrudEnabled(false);
                DialogTools.ShowAlertBox("Error saving MailServer config: " + ex.Message, "Save MailServer config", false);
            }
        }
    }
}
