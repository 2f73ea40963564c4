/*
 * Builds the tab for editing auth profiles, creates and registers an XC client certificate, and
 * fills the certificate-tools editors from a discovery run. The profile grid is bound straight to
 * the authProfiles list, so rows edited or added in the grid go into that list.
 * CreateEloXcClientCertificate puts the new certificate into LocalMachine\My and writes its
 * thumbprint into txtXcCertificateThumbprint. RegisterEloXcCertificateAsync later reads that
 * thumbprint back, finds the certificate in the same store and registers it through GraphHelper.
 * Each action catches its own exceptions and reports them in an alert box or in the discovery
 * memo.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using Belveza.Azure.Graph;
using Belveza.Forms;
using Belveza.Security;

namespace Toolbox4ELO;

public partial class FormMain
{
    /// <summary>
    /// Stacks three rows: the file row, the read-only discovery memo and the profile grid, which
    /// takes whatever height is left.
    /// </summary>
    private void BuildEloAuthTab(XtraTabPage tabPage)
    {
        var root = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            ColumnCount = 1,
            RowCount = 3,
            Padding = new Padding(12)
        };
        // 74 px leaves room for the file row's two 28 px rows plus 8 px padding above and below
        // (28 + 28 + 16 = 72).
        root.RowStyles.Add(new RowStyle(SizeType.Absolute, 74f));
        root.RowStyles.Add(new RowStyle(SizeType.Absolute, 96f));
        root.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
        tabPage.Controls.Add(root);

        var fileRow = new TableLayoutPanel
        {
            Dock = DockStyle.Fill,
            ColumnCount = 3,
            RowCount = 2,
            Padding = new Padding(8)
        };
        fileRow.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120f));
        fileRow.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        // 280 px holds the two 130 px buttons side by side (260 px) with a little room for their
        // margins.
        fileRow.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 280f));
        fileRow.RowStyles.Add(new RowStyle(SizeType.Absolute, 28f));
        fileRow.RowStyles.Add(new RowStyle(SizeType.Absolute, 28f));

        txtAuthConfigPath = new TextEdit { Dock = DockStyle.Fill };
        // Read-only, so the path can only be set from code, not typed by the user.
        txtAuthConfigPath.Properties.ReadOnly = true;
        var btnReloadAuth = new SimpleButton { Text = "Reload auth config", Dock = DockStyle.Left, Width = 130 };
        btnReloadAuth.Click += BtnReloadAuth_Click;
        var btnSaveAuth = new SimpleButton { Text = "Save auth config", Dock = DockStyle.Left, Width = 130 };
        btnSaveAuth.Click += BtnSaveAuthConfig_Click;
        var authButtons = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true };
        authButtons.Controls.Add(btnReloadAuth);
        authButtons.Controls.Add(btnSaveAuth);
        fileRow.Controls.Add(new LabelControl { Text = "Auth config", Dock = DockStyle.Fill }, 0, 0);
        fileRow.Controls.Add(txtAuthConfigPath, 1, 0);
        fileRow.Controls.Add(authButtons, 2, 0);
        fileRow.Controls.Add(new LabelControl { Text = "Profiles", Dock = DockStyle.Fill }, 0, 1);
        // The second row is only a static hint listing the profile fields; it holds no editor.
        fileRow.Controls.Add(new LabelControl { Text = "Mapping, api, appKey, appSecret, azureTenant", Dock = DockStyle.Fill }, 1, 1);
        root.Controls.Add(fileRow, 0, 0);

        memoAuthDiscovery = new MemoEdit { Dock = DockStyle.Fill };
        memoAuthDiscovery.Properties.ReadOnly = true;
        memoAuthDiscovery.Properties.WordWrap = true;
        root.Controls.Add(memoAuthDiscovery, 0, 1);

        // Binding to authProfiles means grid edits go straight into that list, with no copy step.
        gridAuthProfiles = new GridControl { Dock = DockStyle.Fill, DataSource = authProfiles };
        viewAuthProfiles = new GridView(gridAuthProfiles);
        gridAuthProfiles.MainView = viewAuthProfiles;
        gridAuthProfiles.ViewCollection.Add(viewAuthProfiles);
        // The blank row at the bottom lets the user append new profiles directly in the grid.
        viewAuthProfiles.OptionsView.NewItemRowPosition = NewItemRowPosition.Bottom;
        viewAuthProfiles.OptionsView.ShowGroupPanel = false;
        viewAuthProfiles.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Click;
        // Each column's field name must match a property name of the bound items, or that column
        // stays empty.
        viewAuthProfiles.Columns.AddVisible("ProfileName", "Profile");
        viewAuthProfiles.Columns.AddVisible("Mapping", "mapping");
        viewAuthProfiles.Columns.AddVisible("Api", "api");
        viewAuthProfiles.Columns.AddVisible("AppKey", "appKey");
        viewAuthProfiles.Columns.AddVisible("AppSecret", "appSecret");
        viewAuthProfiles.Columns.AddVisible("AzureTenant", "azureTenant");
        root.Controls.Add(gridAuthProfiles, 0, 2);
    }

    /// <summary>
    /// Refuses early without admin rights, because adding to the LocalMachine store fails
    /// otherwise. The DNS name comes from the XC client id editor. The new certificate is stored
    /// and its thumbprint is written to the editor that the register step reads.
    /// </summary>
    private void CreateEloXcClientCertificate()
    {
        try
        {
            if (!IsAdministrator())
            {
                DialogTools.ShowAlertBox("Creating a certificate in LocalMachine\\My requires Administrator rights.", "ELO XC");
                return;
            }

            var dnsName = NormalizeCertificateDnsName(GetEditorText(txtXcClientId));
            var cert = CertificateTools.CreateSelfSignedCertificate(dnsName, 0, 3650);
            // a password for the transfer (Mono reads no PFX without one); the key kept in the machine's key store
            var transferPassword = Guid.NewGuid().ToString("N");
            // PersistKeySet keeps the private key in the key store after this object is gone.
            // Without it, the store entry could lack a usable key and the HasPrivateKey check in
            // RegisterEloXcCertificateAsync would fail.
            var certificate = new X509Certificate2(cert.Export(X509ContentType.Pfx, transferPassword), transferPassword, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);

            using (var store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
            {
                // ReadWrite is required for Add; a read-only open would make Add throw.
                store.Open(OpenFlags.ReadWrite);
                store.Add(certificate);
                store.Close();
            }

            // Filling the thumbprint here lets RegisterEloXcCertificateAsync find this certificate
            // without any further input.
            SetEditorText(txtXcCertificateThumbprint, certificate.Thumbprint);
            DialogTools.ShowInfoBox(
                "Self-signed certificate created in LocalMachine\\My." + Environment.NewLine +
                "Thumbprint: " + certificate.Thumbprint,
                null);
        }
        catch (Exception ex)
        {
            DialogTools.ShowAlertBox("Could not create certificate: " + ex.Message, "ELO XC");
        }
    }

    /// <summary>
    /// Runs discovery once and spreads its results over the certificate editors. It then writes
    /// default CA settings and calls LoadSavedCertificateAuthorityConfiguration after them, so any
    /// value that call sets replaces those defaults. Any exception ends the load and is written
    /// into the discovery memo.
    /// </summary>
    private void LoadCertificateToolsConfiguration()
    {
        try
        {
            var discovery = DiscoverCertificateTools();
            SetEditorText(txtCertificateServerSetupPath, discovery.ServerSetupDirectory ?? string.Empty);
            SetEditorText(txtCertificateRootCaPath, discovery.RootCaPemPath ?? string.Empty);
            SetEditorText(memoCertificateDiscovery, string.Join(Environment.NewLine, discovery.LogLines));

            // Both collections are cleared and refilled in the same order, so repeated loads add
            // no duplicates and combo entries stay in step with certificateJvmTargets.
            certificateJvmTargets.Clear();
            cmbCertificateJvm.Properties.Items.Clear();
            foreach (var item in discovery.JavaKeystoreTargets)
            {
                certificateJvmTargets.Add(item);
                cmbCertificateJvm.Properties.Items.Add(item);
            }

            // With no targets, EditValue is cleared so that no stale selection from an earlier
            // load remains.
            if (cmbCertificateJvm.Properties.Items.Count > 0)
            {
                cmbCertificateJvm.SelectedIndex = 0;
            }
            else
            {
                cmbCertificateJvm.EditValue = null;
            }

            SetEditorText(txtServerCertAuthorityPath, ResolveDefaultCertificateAuthorityDirectory(discovery));
            SetEditorText(txtServerCertAuthorityName, "Toolbox4ELO Root CA");
            SetEditorText(txtServerCertAuthorityPassword, "changeit");

            // The host name is filled only when blank, so a value the user typed survives a
            // reload.
            if (string.IsNullOrWhiteSpace(GetEditorText(txtServerCertHostName)))
            {
                SetEditorText(txtServerCertHostName, ResolveDefaultServerCertificateHostName(discovery));
            }
            // Replaces a null value with an empty string, so the editor's text is never null.
            if (txtServerCertAltNames is not null && txtServerCertAltNames.EditValue is null)
            {
                txtServerCertAltNames.EditValue = string.Empty;
            }

            LoadSavedCertificateAuthorityConfiguration();

            // The generated PFX path is reset on every load, so a path from an earlier run is not
            // reused.
            SetEditorText(txtServerCertGeneratedPfx, string.Empty);

            eloTomcatTargets.Clear();
            foreach (var item in DiscoverEloTomcatTargets(discovery.LogLines))
            {
                eloTomcatTargets.Add(item);
            }

            // The memo was just filled from the log lines, so an empty log leaves it empty and the
            // Tomcat count is not appended.
            if (memoCertificateDiscovery.Text?.Length > 0)
            {
                memoCertificateDiscovery.Text += Environment.NewLine + Environment.NewLine +
                                                 "Detected ELO Tomcats: " + eloTomcatTargets.Count;
            }
        }
        catch (Exception ex)
        {
            // The full exception text, including the stack trace, goes into the memo instead of a
            // dialog.
            SetEditorText(memoCertificateDiscovery, "Certificate tools discovery failed:" + Environment.NewLine + ex);
        }
    }

    /// <summary>
    /// Saves the XC settings, then checks in order the application id, the thumbprint, that the
    /// certificate is in the store and that it has a private key. The first failed check throws,
    /// and the catch below shows it as an alert. The certificate is then registered with a
    /// GraphHelper set up from CreateEloXcAzureConfig.
    /// </summary>
    private async System.Threading.Tasks.Task RegisterEloXcCertificateAsync()
    {
        try
        {
            // Runs before validation, so the settings are saved even when a check below fails.
            SaveEloXcConfiguration(false);

            var targetApplicationId = GetEditorText(txtXcClientId).Trim();
            if (string.IsNullOrWhiteSpace(targetApplicationId))
            {
                throw new InvalidOperationException("XC ApplicationId is required.");
            }

            var thumbprint = GetEditorText(txtXcCertificateThumbprint).Trim();
            if (string.IsNullOrWhiteSpace(thumbprint))
            {
                throw new InvalidOperationException("Certificate thumbprint is required.");
            }

            var certificate = GetCertificateFromLocalMachineStore(thumbprint);
            if (certificate is null)
            {
                throw new InvalidOperationException("Certificate with thumbprint " + thumbprint + " was not found in LocalMachine\\My.");
            }

            if (!certificate.HasPrivateKey)
            {
                throw new InvalidOperationException("The selected certificate does not have a private key.");
            }

            var graphHelper = new GraphHelper();
            graphHelper.Initialize(CreateEloXcAzureConfig());
            // ConfigureAwait(true) resumes on the UI thread, where the info box that follows is
            // shown.
            await graphHelper.RegisterAppCertificate(
                targetApplicationId,
                thumbprint,
                false,
                certificate.Subject,
                730).ConfigureAwait(true);

            DialogTools.ShowInfoBox(
                "Certificate " + thumbprint + " was registered against XC application " + targetApplicationId + ".",
                null);
        }
        catch (Exception ex)
        {
            DialogTools.ShowAlertBox("Could not register XC certificate: " + ex.Message, "ELO XC");
        }
    }
}
