/*
 * Sets up the main window of a desktop toolbox: the fields hold the editor controls and grids of
 * each settings tab, along with the BindingList collections that supply their rows. The
 * constructor first creates the controls and registers a screen-capture hotkey, then loads the
 * general configuration. It then fills the JavaClient profile and tab-position choices and loads
 * each tab's configuration in turn. It starts the summary refresh without waiting for it, and
 * finishes by setting documentation visibility and applying the license to the tabs.
 */
#pragma warning disable CS0169
#pragma warning disable CS0067
#pragma warning disable CS8600, CS8601, CS8602, CS8603, CS8604, CS8618, CS8625
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.ServiceProcess;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTab;
using Belveza.Management.ELO;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Security.LicenseManagement;

namespace Toolbox4ELO
{
	public partial class FormMain : XtraForm
	{
		/// <summary>
		/// The row collections are created by field initializers, so they exist before the
		/// constructor body runs and are never null when BuildUi or any Load method touches them.
		/// </summary>
		private BindingList<AuthProfileRow> authProfiles = new BindingList<AuthProfileRow>();
		private ComboBoxEdit cmbJavaClientProfile;
		private TextEdit txtIndexServerURL;
		private CheckEdit chkUseBypsAuth;
		private SimpleButton simpleButton1;
		private SimpleButton btnWebClient;
		private SimpleButton cmdTestIXConnection;
		private TextEdit txtUserName;
		private TextEdit txtZone;
		private LabelControl lblZoneWarning;
		private TextEdit txtTabTitle;
		private TextEdit txtBandTitle;
		private TextEdit txtButtonTitle;
		private ComboBoxEdit cmbTabPositionHint;
		private TextEdit txtTabId;
		private TextEdit txtBandId;
		private TextEdit txtButtonId;
		private MemoEdit memoGeneratedScript;
		private LabelControl lblJavaClientFolderHint;
		private LabelControl lblTabIdHint;
		private TextEdit txtAuthConfigPath;
		private MemoEdit memoAuthDiscovery;
		private GridControl gridAuthProfiles;
		private GridView viewAuthProfiles;
		private TextEdit txtSyncExePath;
		private TextEdit txtSyncVersion;
		private TextEdit txtSyncConfigPath;
		private MemoEdit memoSyncDiscovery;
		private TextEdit txtSyncAzureInstance;
		private TextEdit txtSyncAzureDomain;
		private TextEdit txtSyncAzureClientId;
		private TextEdit txtSyncAzureTenantId;
		private TextEdit txtSyncAzureClientSecret;
		private TextEdit txtSyncCallbackPath;
		private ComboBoxEdit txtSyncDatabase;
		private TextEdit txtSyncConnectionString;
		private LabelControl lblSyncOracleWarning;
		private GridControl gridSyncRepositories;
		private GridView viewSyncRepositories;
		private GridControl gridSyncCertificates;
		private GridView viewSyncCertificates;
		/// <summary>
		/// The repository and certificate lists each back their own grid on the sync tab.
		/// </summary>
		private BindingList<EloSyncRepositoryRow> syncRepositories = new BindingList<EloSyncRepositoryRow>();
		private BindingList<EloSyncCertificateRow> syncCertificates = new BindingList<EloSyncCertificateRow>();
		private TextEdit txtSyncSerilogPath;
		private ComboBoxEdit cmbSyncSerilogRollingInterval;
		private TextEdit txtMailServerType;
		private TextEdit txtMailServerBinPath;
		private TextEdit txtMailServerIniPath;
		private TextEdit txtMailAdminPasswordStatus;
		private ComboBoxEdit cmbMailDatabaseType;
		private TextEdit txtMailDatabaseServer;
		private TextEdit txtMailDatabasePort;
		private TextEdit txtMailDatabaseName;
		private TextEdit txtMailDatabaseUser;
		private TextEdit txtMailDatabasePassword;
		private MemoEdit memoMailServerDiscovery;
		private GridControl gridMailDomains;
		private GridView viewMailDomains;
		private GridControl gridMailAccounts;
		private GridView viewMailAccounts;
		private TextEdit txtMailNewAccountLocalPart;
		private TextEdit txtMailNewAccountPassword;
		private SimpleButton btnSaveMailServerConfig;
		private SimpleButton btnLoadMailData;
		private SimpleButton btnCreateMailAccount;
		private SimpleButton btnEnableMailAccount;
		private SimpleButton btnDisableMailAccount;
		/// <summary>
		/// Domain and account rows are kept in separate lists, one per grid.
		/// </summary>
		private BindingList<MailDomainRow> mailDomains = new BindingList<MailDomainRow>();
		private BindingList<MailAccountRow> mailAccounts = new BindingList<MailAccountRow>();
		private TextEdit txtCertificateServerSetupPath;
		private TextEdit txtCertificateRootCaPath;
		private ComboBoxEdit cmbCertificateJvm;
		private MemoEdit memoCertificateDiscovery;
		private TextEdit txtServerCertAuthorityPath;
		private TextEdit txtServerCertAuthorityName;
		private TextEdit txtServerCertAuthorityPassword;
		private TextEdit txtServerCertHostName;
		private TextEdit txtServerCertAltNames;
		private TextEdit txtServerCertGeneratedPfx;
		private GridControl gridServerTomcats;
		private GridView viewServerTomcats;
		private ComboBoxEdit cmbXcType;
		private TextEdit txtXcClientId;
		private ButtonEdit txtXcCertificateThumbprint;
		private ComboBoxEdit cmbXcAuthMode;
		private TextEdit txtXcRepositoryDirectory;
		private TextEdit txtXcAuthAppId;
		private TextEdit txtXcAuthTenantId;
		private TextEdit txtXcAuthClientSecret;
		private GridControl gridXcMailboxes;
		private GridView viewXcMailboxes;
		private BindingList<EloXcMailboxRow> xcMailboxes = new BindingList<EloXcMailboxRow>();
		private TextEdit txtProxyRepositoryPath;
		private TextEdit txtProxyInstallDirectory;
		private TextEdit txtProxyServiceName;
		private TextEdit txtProxyInstalledVersion;
		private TextEdit txtProxyLatestVersion;
		private TextEdit txtProxyPackagePath;
		private TextEdit txtProxyHostName;
		private ComboBoxEdit cmbProxyProtocol;
		private DevExpress.XtraEditors.CheckedListBoxControl listProxyApplications;
		private MemoEdit memoProxyStatus;
		private BindingList<ProxyApplicationRow> proxyApplications = new BindingList<ProxyApplicationRow>();
		private XtraTabControl tabMain;
		private XtraTabPage tabSummary;
		private XtraTabPage tabGeneral;
		private XtraTabPage tabDatabase;
		private XtraTabPage tabSso;
		private XtraTabPage tabJavaClient;
		private XtraTabPage tabEloAuth;
		private XtraTabPage tabEloSync;
		private XtraTabPage tabEloXc;
		private XtraTabPage tabProxy;
		private XtraTabPage tabMailServer;
		private XtraTabPage tabCertificates;
		private XtraTabPage tabLogs;
		/// <summary>
		/// The Tomcat targets and JVM keystore targets are filled by the tab loaders, not at
		/// declaration.
		/// </summary>
		private BindingList<EloTomcatTargetRow> eloTomcatTargets = new BindingList<EloTomcatTargetRow>();
		private BindingList<JavaKeystoreTarget> certificateJvmTargets = new BindingList<JavaKeystoreTarget>();
		/// <summary>
		/// This has no initializer, so it stays null until something assigns it. The constructor
		/// calls LoadGeneralConfiguration before every other Load method.
		/// </summary>
		private Toolbox4EloGeneralSettings generalSettings;
		private TextEdit txtGeneralRepositoryDirectory;
		private GridControl gridGeneralLogDirectories;
		private GridView viewGeneralLogDirectories;
		/// <summary>
		/// These rows back the log-directory grid on the general tab.
		/// </summary>
		private BindingList<LogDirectorySettingRow> logDirectorySettings = new BindingList<LogDirectorySettingRow>();
		private SpinEdit spIxWarningThresholdSeconds;
		private SpinEdit spIxCriticalThresholdSeconds;
		private MemoEdit memoIxAnalysisSummary;
		private LabelControl lblIxAnalysisProgress;
		private ProgressBarControl progressIxAnalysis;
		private GridControl gridIxAnalysis;
		private GridView viewIxAnalysis;
		private GridView viewIxAnalysisDetails;
		private LabelControl lblIxLogDirectories;
		/// <summary>
		/// These rows feed the event-analysis grid, which has a second view for details.
		/// </summary>
		private BindingList<IxEventAnalysisRow> ixEventAnalysisRows = new BindingList<IxEventAnalysisRow>();
		/// <summary>
		/// Starts as true and is passed to SetDocumentationVisible near the end of the constructor.
		/// </summary>
		private bool documentationEnabled = true;
		private LabelControl lblSummaryStatus;
		private MemoEdit memoSummarySystem;
		private GridControl gridSummaryComponents;
		private GridView viewSummaryComponents;
		private GridControl gridSummaryDrives;
		private GridView viewSummaryDrives;
		/// <summary>
		/// The component and drive rows are the two grids on the summary tab, filled by
		/// RefreshSummaryAsync.
		/// </summary>
		private BindingList<SummaryComponentRow> summaryComponents = new BindingList<SummaryComponentRow>();
		private BindingList<SummaryDriveRow> summaryDrives = new BindingList<SummaryDriveRow>();
		private ComboBoxEdit cmbDatabaseType;
		private TextEdit txtDatabaseOracleHome;
		private TextEdit txtDatabaseTnsAdmin;
		private MemoEdit memoDatabaseServerStatus;
		private MemoEdit memoDatabaseConnectionString;
		/// <summary>
		/// This has no initializer, so it is null until a license is assigned. ApplyLicenseToTabs
		/// runs last in the constructor.
		/// </summary>
		private LicenseCertificate loadedLicense;
		/// <summary>
		/// This is the container that the form's Dispose pattern uses, and it starts null.
		/// </summary>
		private IContainer components = null;

		public FormMain()
		{
			// Both calls must come before everything below. The later lines dereference control
			// fields such as txtUserName and cmbJavaClientProfile, which have no initializers and
			// are null until created.
			InitializeComponent();
			BuildUi();
			// The capture directory is evaluated here, before LoadGeneralConfiguration runs, so it
			// reflects whatever state exists at this point.
			ScreenCapture.RegisterHotKey(this, GetScreenCaptureDirectory());
			LoadGeneralConfiguration();
			// This prefills the user name with the logon name of the account running the process.
			txtUserName.Text = Environment.UserName;

			// The profile choices come from JavaClientProfile.GetProfiles and are added in the
			// order returned.
			cmbJavaClientProfile.Properties.Items.AddRange(JavaClientProfile.GetProfiles());
			// The five entries follow the tab-ID bands listed in lblTabIdHint. Each band spans
			// nine IDs, so index 1, "After View tab", covers 21 through 29.
			cmbTabPositionHint.Properties.Items.AddRange(new object[]
			{
				"After New tab (11-19)",
				"After View tab (21-29)",
				"After Output tab (31-39)",
				"After Manage tab (41-49)",
				"After Document tab (51-59)"
			});
			// Index 0 selects "After New tab (11-19)". This is set before SuggestJavaClientIds is
			// called.
			cmbTabPositionHint.SelectedIndex = 0;
			// The label shows the folder ID taken from PELRIRIOGlobals as it stands.
			lblJavaClientFolderHint.Text = "JavaClient scripting base folder: " + PELRIRIOGlobals.JavaClientScriptingBaseFolderId;
			lblTabIdHint.Text = "Tab positions: 11-19 New, 21-29 View, 31-39 Output, 41-49 Manage, 51-59 Document";
			// This runs only after the combo boxes are populated and a position is selected.
			SuggestJavaClientIds();
			// The tab loaders run synchronously and in this order, each on its own section of the
			// form.
			LoadAuthProfilesFromEnvironment();
			LoadEloSyncConfiguration();
			LoadMailServerConfiguration();
			LoadCertificateToolsConfiguration();
			LoadEloXcConfiguration();
			LoadProxyConfiguration();
			// Forget discards the returned task, so the constructor does not wait, and the summary
			// grids may fill in after the window appears.
			RefreshSummaryAsync().Forget();
			// This comes after all loaders, so the visibility setting covers controls they may
			// have touched.
			SetDocumentationVisible(documentationEnabled);
			// Licensing is applied last, after every tab has been loaded and configured.
			ApplyLicenseToTabs();
		}
	}
}
