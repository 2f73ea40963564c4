/*
 * Discovers local server components and drives the certificate actions of the main form. The
 * components are the mail server's bin folder and INI file, the installation root and its
 * data\serversetup2 folder with rootca.pem, Java runtimes used by service runners, and Tomcat
 * instances found through Windows services. Discovery methods fill result objects and add readable
 * progress text to LogLines; action methods read paths and passwords from editor controls and turn
 * every exception into an alert box. For server certificates, GetCertificateAuthority opens or
 * initializes the CA and CreateServerCertificate stores the issued PFX path in
 * txtServerCertGeneratedPfx. ReplaceCertificatesInTomcats then reads that path back through
 * EnsureServerCertificateExists and rewrites each server.xml. JVM actions act on the entry chosen
 * in cmbCertificateJvm.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Belveza.Azure.Common;
using Belveza.Azure.Graph;
using Belveza.Forms;
using Belveza.Management.ELO;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Security;
using Belveza.Security.Certificates;

namespace Toolbox4ELO
{
	public partial class FormMain : XtraForm
	{
		/// <summary>
		/// Probes the two standard Program Files locations in order. If neither exists,
		/// BinDirectory still holds the first candidate, so later path building has a value and the
		/// log reports "not found".
		/// </summary>
		private HMailDiscoveryResult DiscoverHMailServer()
		{
			HMailDiscoveryResult result = new HMailDiscoveryResult();
			result.ServerType = "hMailServer";
			string[] candidateBinDirs = new string[]
			{
				@"C:\Program Files (x86)\hMailServer\Bin",
				@"C:\Program Files\hMailServer\Bin"
			};

			result.BinDirectory = candidateBinDirs.FirstOrDefault(Directory.Exists) ?? candidateBinDirs[0];

			result.LogLines.Add("Supported mail server: hMailServer");
			result.LogLines.Add("Bin directory: " + (Directory.Exists(result.BinDirectory) ? result.BinDirectory : "not found"));

			// All three candidates usually name the same file. The third goes up from Bin and back
			// down into Bin, and the first two differ only in case. For C:\Program
			// Files\hMailServer\Bin all three resolve to ...\Bin\hMailServer.INI, so the
			// case-insensitive Distinct leaves a single path.
			List<string> iniCandidates = new[]
			{
				Path.Combine(result.BinDirectory ?? string.Empty, "hMailServer.INI"),
				Path.Combine(result.BinDirectory ?? string.Empty, "hMailServer.ini"),
				Path.Combine(Path.GetDirectoryName(result.BinDirectory ?? string.Empty) ?? string.Empty, "Bin", "hMailServer.INI")
			}
				.Where(x => !string.IsNullOrWhiteSpace(x))
				.Distinct(StringComparer.OrdinalIgnoreCase)
				.ToList();

			// IniPath stays null when no candidate exists, and the INI is then not loaded at all.
			result.IniPath = iniCandidates.FirstOrDefault(File.Exists);
			result.LogLines.Add("INI path: " + (result.IniPath ?? "not found"));

			if (!string.IsNullOrWhiteSpace(result.IniPath) && File.Exists(result.IniPath))
			{
				result.Ini = HMailIniFile.Load(result.IniPath);
				// GetValue can yield null for a missing key, which is logged as empty text rather
				// than failing the concatenation.
				result.LogLines.Add("Database type: " + (result.Ini.GetValue("Database", "Type") ?? string.Empty));
				result.LogLines.Add("Database server: " + (result.Ini.GetValue("Database", "Server") ?? string.Empty));
			}

			return result;
		}

		/// <summary>
		/// Classifies the stored value by length alone. Null or empty is reported as an empty
		/// password, exactly 32 characters (the length of a hex MD5 digest) as MD5, anything longer
		/// as an extended hash, and 1 to 31 characters as unknown.
		/// </summary>
		private string DescribeHMailAdminPassword(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				return "Empty password already set";
			}

			if (value.Length == 32)
			{
				return "MD5 hash configured";
			}

			if (value.Length > 32)
			{
				return "Extended hash configured";
			}

			return "Unknown password format";
		}

		/// <summary>
		/// Blank input and a trimmed "0" both become the empty string, so a zero port counts as not
		/// set. For example " 0 " gives "" and " 25 " gives "25".
		/// </summary>
		private string NormalizeMailServerPort(string portText)
		{
			if (string.IsNullOrWhiteSpace(portText))
			{
				return string.Empty;
			}

			return string.Equals(portText.Trim(), "0", StringComparison.OrdinalIgnoreCase) ? string.Empty : portText.Trim();
		}

    /// <summary>
    /// Imports the file named in txtCertificateRootCaPath under the fixed alias "rootca" into the
    /// cacerts of the selected JVM. Each failed precondition ends with its own alert before
    /// anything is written.
    /// </summary>
    private void ImportRootCaToSelectedJvm()
    {
      JavaKeystoreTarget target = GetSelectedJavaKeystoreTarget();
      if (target == null)
      {
        DialogTools.ShowAlertBox("No JVM with cacerts selected.", "Certificate import", false);
        return;
      }

      if (string.IsNullOrWhiteSpace(txtCertificateRootCaPath.Text) || !File.Exists(txtCertificateRootCaPath.Text))
      {
        DialogTools.ShowAlertBox("rootca.pem not found.", "Certificate import", false);
        return;
      }

      try
      {
        InstallCertificateToJavaKeystore(txtCertificateRootCaPath.Text, "rootca", target);
        DialogTools.ShowInfoBox("Certificate imported into " + target.CacertsPath, null, false);
      }
      catch (Exception ex)
      {
        DialogTools.ShowAlertBox("Keytool error: " + ex.Message, "Certificate import", false);
      }
    }

    private void ImportCertificateFromServer()
    {
      JavaKeystoreTarget target = GetSelectedJavaKeystoreTarget();
      if (target == null)
      {
        DialogTools.ShowAlertBox("No JVM with cacerts selected.", "Certificate import", false);
        return;
      }

      // Cancelling or clearing the prompt returns silently without touching the keystore.
      string url = XtraInputBox.Show("Enter URL of certificate source (supported: https:// or ldaps://).", "Import from Server", "https://");
      if (string.IsNullOrWhiteSpace(url))
      {
        return;
      }

      try
      {
        string tempFile;
        // The exporter is disposed before the keystore install. Only the PEM file written to the
        // temp folder is used afterwards, and it is left there; its path appears in the success
        // message.
        using (CertificateExporter exporter = new CertificateExporter(url, true))
        {
          System.Security.Cryptography.X509Certificates.X509Certificate2 certificate = exporter.GetCertificate(true);
          if (certificate == null)
          {
            // Turns a missing certificate into an exception so the shared catch block reports it.
            throw new Exception("Server did not return certificate.");
          }

          tempFile = Path.Combine(Path.GetTempPath(), exporter.GetExportFileName());
          CertificateTools.ExportToPEM(certificate, tempFile);
        }

        // Derives the alias from the URL, so importing again from the same URL reuses the same
        // alias.
        string aliasFromUrl = BuildKeytoolAliasFromUrl(url);
        InstallCertificateToJavaKeystore(tempFile, aliasFromUrl, target);
        DialogTools.ShowInfoBox("Certificate imported into " + target.CacertsPath + Environment.NewLine + "Temp file: " + tempFile, null, false);
      }
      catch (Exception ex)
      {
        DialogTools.ShowAlertBox("Error importing certificate: " + ex.Message, "Certificate import", false);
      }
    }

    /// <summary>
    /// Opens the selected cacerts in kse.exe after checking that both the keystore file and the
    /// executable exist.
    /// </summary>
    private void OpenKeystoreExplorer()
    {
      JavaKeystoreTarget target = GetSelectedJavaKeystoreTarget();
      if (target == null)
      {
        DialogTools.ShowAlertBox("No JVM with cacerts selected.", "Keystore explorer", false);
        return;
      }

      if (!File.Exists(target.CacertsPath))
      {
        DialogTools.ShowAlertBox("cacerts not found: " + target.CacertsPath, "Keystore explorer", false);
        return;
      }

      string explorerFile = FindKeystoreExplorerExe();
      if (string.IsNullOrWhiteSpace(explorerFile) || !File.Exists(explorerFile))
      {
        DialogTools.ShowAlertBox("kse.exe not found. Checked the usual KeyStore Explorer installation folders below Program Files.<br/><br/>Download: <href=https://keystore-explorer.org/>https://keystore-explorer.org/</href>", "Keystore explorer", true);
        return;
      }

      // Quotes the keystore path so a path containing spaces reaches the tool as a single
      // argument. The started process is neither awaited nor kept.
      ProcessStartInfo startInfo = new ProcessStartInfo
      {
        FileName = explorerFile,
        Arguments = "\"" + target.CacertsPath + "\"",
        UseShellExecute = true
      };
      System.Diagnostics.Process.Start(startInfo);
    }

    /// <summary>
    /// Falls back from SelectedItem to EditValue to the first discovered target. It returns null
    /// only when nothing is selected and certificateJvmTargets is empty, so actions can run against
    /// the first JVM even if the user never picked one.
    /// </summary>
    private JavaKeystoreTarget GetSelectedJavaKeystoreTarget()
    {
      return cmbCertificateJvm.SelectedItem as JavaKeystoreTarget ?? cmbCertificateJvm.EditValue as JavaKeystoreTarget ?? certificateJvmTargets.FirstOrDefault();
    }

    /// <summary>
    /// The auth-config discovery runs first because every later step takes its paths from it. Its
    /// log lines are copied in ahead of this section, which is separated by a blank line.
    /// </summary>
    private CertificateToolsDiscoveryResult DiscoverCertificateTools()
    {
      CertificateToolsDiscoveryResult result = new CertificateToolsDiscoveryResult();

      AuthConfigDiscoveryResult authDiscovery = DiscoverAuthConfig();
      result.LogLines.AddRange(authDiscovery.LogLines);
      result.LogLines.Add(string.Empty);
      result.LogLines.Add("Certificate tools discovery:");
      result.InstallationRootDirectory = ResolveInstallationRootDirectory(authDiscovery);
      result.LogLines.Add("Installation root: " + (result.InstallationRootDirectory ?? "not found"));

      result.ServerSetupDirectory = FindServerSetupDirectory(authDiscovery);
      result.LogLines.Add("ServerSetup2 directory: " + (result.ServerSetupDirectory ?? "not found"));

      // rootca.pem is searched for only when a serversetup2 folder was found; otherwise
      // RootCaPemPath stays unset.
      if (!string.IsNullOrWhiteSpace(result.ServerSetupDirectory))
      {
        result.RootCaPemPath = FindRootCaPem(result.ServerSetupDirectory);
        result.LogLines.Add("rootca.pem: " + (result.RootCaPemPath ?? "not found"));
      }

      foreach (JavaKeystoreTarget jvm in FindJavaKeystoreTargets(authDiscovery, result.LogLines))
      {
        result.JavaKeystoreTargets.Add(jvm);
      }

      result.LogLines.Add("Detected JVM targets: " + result.JavaKeystoreTargets.Count.ToString());
      return result;
    }

    /// <summary>
    /// Candidates are built above the IX executable first, then the context directory, then the
    /// auth config folder. Distinct keeps the first occurrence, so that priority holds and the
    /// first folder that exists wins; null means none was found.
    /// </summary>
    private string FindServerSetupDirectory(AuthConfigDiscoveryResult authDiscovery)
    {
      List<string> candidates = new List<string>();
      AddServerSetupCandidates(candidates, authDiscovery.IxExePath);
      AddServerSetupCandidates(candidates, authDiscovery.ContextDirectory);
      // Path.GetDirectoryName returns null for a null path, and AddServerSetupCandidates ignores
      // blank input, so a missing auth config path only adds nothing.
      AddServerSetupCandidates(candidates, Path.GetDirectoryName(authDiscovery.AuthConfigPath));

      foreach (string candidate in candidates.Distinct(StringComparer.OrdinalIgnoreCase))
      {
        if (Directory.Exists(candidate))
        {
          return candidate;
        }
      }

      return null;
    }

    /// <summary>
    /// Tries candidates in insertion order: those derived from the Tomcat, context, auth config and
    /// IX paths, then two fixed roots. If none exists it returns the first fixed root anyway, so
    /// the result is never null or blank.
    /// </summary>
    private string ResolveInstallationRootDirectory(AuthConfigDiscoveryResult authDiscovery)
    {
      List<string> candidates = new List<string>();
      AddInstallationRootCandidates(candidates, authDiscovery?.TomcatDirectory);
      AddInstallationRootCandidates(candidates, authDiscovery?.ContextDirectory);
      AddInstallationRootCandidates(candidates, Path.GetDirectoryName(authDiscovery?.AuthConfigPath));
      AddInstallationRootCandidates(candidates, authDiscovery?.IxExePath);
      candidates.Add(@"C:\ELOprofessional");
      candidates.Add(@"C:\ELOenterprise");

      foreach (string candidate in candidates.Where(x => !string.IsNullOrWhiteSpace(x)).Distinct(StringComparer.OrdinalIgnoreCase))
      {
        if (Directory.Exists(candidate))
        {
          return candidate;
        }
      }

      return @"C:\ELOprofessional";
    }

    /// <summary>
    /// Starts at sourcePath if it is a folder, otherwise at its parent if that exists, and walks up
    /// to the drive root adding every level. It also adds extra entries: the folder above data for
    /// data\serversetup2, the parent of data, and a Tomcat-looking folder plus its parent.
    /// Duplicates are left for the caller's Distinct. Tracing C:\ELOprofessional\data\serversetup2
    /// adds serversetup2, C:\ELOprofessional, data, C:\ELOprofessional, C:\ELOprofessional, then
    /// C:\.
    /// </summary>
    private void AddInstallationRootCandidates(ICollection<string> candidates, string sourcePath)
    {
      if (string.IsNullOrWhiteSpace(sourcePath))
      {
        return;
      }

      DirectoryInfo currentDirectory = null;
      if (Directory.Exists(sourcePath))
      {
        currentDirectory = new DirectoryInfo(sourcePath);
      }
      else
      {
        string parentPath = Path.GetDirectoryName(sourcePath);
        if (!string.IsNullOrWhiteSpace(parentPath) && Directory.Exists(parentPath))
        {
          currentDirectory = new DirectoryInfo(parentPath);
        }
      }

      while (currentDirectory != null)
      {
        candidates.Add(currentDirectory.FullName);

        if (string.Equals(currentDirectory.Name, "serversetup2", StringComparison.OrdinalIgnoreCase))
        {
          if (currentDirectory.Parent != null && string.Equals(currentDirectory.Parent.Name, "data", StringComparison.OrdinalIgnoreCase) && currentDirectory.Parent.Parent != null)
          {
            candidates.Add(currentDirectory.Parent.Parent.FullName);
          }
        }

        if (string.Equals(currentDirectory.Name, "data", StringComparison.OrdinalIgnoreCase) && currentDirectory.Parent != null)
        {
          candidates.Add(currentDirectory.Parent.FullName);
        }

        if (LooksLikeTomcatDirectory(currentDirectory))
        {
          candidates.Add(currentDirectory.FullName);
          if (currentDirectory.Parent != null)
          {
            candidates.Add(currentDirectory.Parent.FullName);
          }
        }

        currentDirectory = currentDirectory.Parent;
      }
    }

    /// <summary>
    /// A folder counts as Tomcat when its name contains "tomcat" in any case, or when it has a
    /// conf\Catalina\localhost subfolder.
    /// </summary>
    private static bool LooksLikeTomcatDirectory(DirectoryInfo directory)
    {
      if (directory == null)
      {
        return false;
      }

      string name = directory.Name ?? string.Empty;
      if (name.IndexOf("tomcat", StringComparison.OrdinalIgnoreCase) >= 0)
      {
        return true;
      }

      return Directory.Exists(Path.Combine(directory.FullName, "conf", "Catalina", "localhost"));
    }

    /// <summary>
    /// Returns the "ca" folder under the discovered installation root. When that root is blank or
    /// missing, it repeats the auth-config discovery to resolve one.
    /// </summary>
    private string ResolveDefaultCertificateAuthorityDirectory(CertificateToolsDiscoveryResult discovery)
    {
      string baseDir = discovery?.InstallationRootDirectory;
      if (string.IsNullOrWhiteSpace(baseDir) || !Directory.Exists(baseDir))
      {
        baseDir = ResolveInstallationRootDirectory(DiscoverAuthConfig());
      }

      if (string.IsNullOrWhiteSpace(baseDir))
      {
        baseDir = Directory.Exists(@"C:\ELOprofessional") ? @"C:\ELOprofessional" : @"C:\ELOenterprise";
      }

      return Path.Combine(baseDir, "ca");
    }

    /// <summary>
    /// Opens or creates the CA, then normalizes the path box. A blank path or one whose last
    /// segment has an extension is replaced with the CA's PFX file name, while a folder path is
    /// kept as typed. For example C:\ca stays and C:\ca\root.pfx becomes CAPFXFileName.
    /// </summary>
    private void CreateOrInitCertificateAuthority()
    {
      try
      {
        string inputAuthorityPath = GetEditorText(txtServerCertAuthorityPath).Trim();
        CACertificateAuthority authority = GetCertificateAuthority(true);
        string normalizedAuthorityPath = inputAuthorityPath;
        if (string.IsNullOrWhiteSpace(normalizedAuthorityPath))
        {
          normalizedAuthorityPath = authority.CAPFXFileName;
        }
        else if (LooksLikeFilePath(normalizedAuthorityPath))
        {
          normalizedAuthorityPath = authority.CAPFXFileName;
        }

        SetEditorText(txtServerCertAuthorityPath, normalizedAuthorityPath);
        DialogTools.ShowInfoBox("Certificate authority ready: " + authority.CAPFXFileName, null, false);
      }
      catch (Exception ex)
      {
        DialogTools.ShowAlertBox("Error creating certificate authority: " + ex.Message, "Server certificates", false);
      }
    }

    private void CreateServerCertificate()
    {
      try
      {
        CACertificateAuthority authority = GetCertificateAuthority(true);
        string hostName = GetEditorText(txtServerCertHostName).Trim();
        if (string.IsNullOrWhiteSpace(hostName))
        {
          throw new InvalidOperationException("Host name is required.");
        }

        // An empty alternative-name list is passed as null rather than as an empty array.
        string[] altNames = ParseAlternativeDnsNames();
        string generatedPfx = authority.MakeDeviceCertificate(hostName, null, altNames.Length == 0 ? null : altNames, null, false);
        // Storing the PFX path in the editor is what lets EnsureServerCertificateExists find and
        // reuse it later.
        SetEditorText(txtServerCertGeneratedPfx, generatedPfx ?? string.Empty);
        DialogTools.ShowInfoBox("Server certificate created: " + generatedPfx, null, false);
      }
      catch (Exception ex)
      {
        DialogTools.ShowAlertBox("Error creating server certificate: " + ex.Message, "Server certificates", false);
      }
    }

    /// <summary>
    /// Processes every target in eloTomcatTargets. A failure on one target is written to its Status
    /// and the loop goes on, so the count in the message includes successes only.
    /// </summary>
    private void ReplaceCertificatesInTomcats()
    {
      try
      {
        string pfxFile = EnsureServerCertificateExists();
        int updated = 0;

        foreach (EloTomcatTargetRow target in eloTomcatTargets)
        {
          try
          {
            // Uses the same "changeit" fallback as GetCertificateAuthority when the password box
            // is blank.
            ReplaceCertificateInTomcat(target, pfxFile, string.IsNullOrWhiteSpace(txtServerCertAuthorityPassword.Text) ? "changeit" : txtServerCertAuthorityPassword.Text);
            updated++;
          }
          catch (Exception ex)
          {
            target.Status = "Error: " + ex.Message;
          }
        }

        // Refreshes the grid so the Status and certificate path changes made per row become
        // visible.
        viewServerTomcats?.RefreshData();
        DialogTools.ShowInfoBox("Updated " + updated.ToString() + " Tomcat instance(s).", null, false);
      }
      catch (Exception ex)
      {
        DialogTools.ShowAlertBox("Error replacing Tomcat certificates: " + ex.Message, "Server certificates", false);
      }
    }

    /// <summary>
    /// Throws when the path is blank. A path without any dot is created as a folder; otherwise only
    /// its parent is created. The dot can be anywhere, so a folder such as C:\ca.v2 is treated as a
    /// file and only C:\ is ensured.
    /// </summary>
    private CACertificateAuthority GetCertificateAuthority(bool createIfMissing)
    {
      string authorityPath = GetEditorText(txtServerCertAuthorityPath).Trim();
      if (string.IsNullOrWhiteSpace(authorityPath))
      {
        throw new InvalidOperationException("CA directory/PFX path is required.");
      }

      if (authorityPath.IndexOf('.') < 0)
      {
        Directory.CreateDirectory(authorityPath);
      }
      else
      {
        string authorityPathParent = Path.GetDirectoryName(authorityPath);
        if (!string.IsNullOrWhiteSpace(authorityPathParent))
        {
          Directory.CreateDirectory(authorityPathParent);
        }
      }

      // Falls back to a fixed CA name and to "changeit" when the corresponding boxes are blank.
      // The name is trimmed, but the password is used exactly as typed.
      CACertificateAuthority authority = new CACertificateAuthority(
        authorityPath,
        string.IsNullOrWhiteSpace(txtServerCertAuthorityName.Text) ? "Toolbox4ELO Root CA" : txtServerCertAuthorityName.Text.Trim(),
        string.IsNullOrWhiteSpace(txtServerCertAuthorityPassword.Text) ? "changeit" : txtServerCertAuthorityPassword.Text);

      // Init runs only when creation is requested and the CA does not exist yet, so an existing CA
      // is never reinitialized here.
      if (createIfMissing && !authority.Exists)
      {
        authority.Init(null, false);
      }

      return authority;
    }

    /// <summary>
    /// Returns true when the last path segment has an extension. For example C:\ca gives false,
    /// while C:\ca\root.pfx and C:\ca.d both give true.
    /// </summary>
    private static bool LooksLikeFilePath(string path)
    {
      if (string.IsNullOrWhiteSpace(path))
      {
        return false;
      }

      string fileName = Path.GetFileName(path);
      return !string.IsNullOrWhiteSpace(Path.GetExtension(fileName));
    }

    /// <summary>
    /// Splits on commas, semicolons and line breaks, trims each entry, drops blanks and removes
    /// case-insensitive duplicates while keeping the first spelling. For example "web1, web2;WEB1"
    /// gives ["web1", "web2"].
    /// </summary>
    private string[] ParseAlternativeDnsNames()
    {
      return GetEditorText(txtServerCertAltNames)
        .Split(new char[] { ',', ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
        .Select(x => x.Trim())
        .Where(x => !string.IsNullOrWhiteSpace(x))
        .Distinct(StringComparer.OrdinalIgnoreCase)
        .ToArray();
    }

    /// <summary>
    /// Reuses the PFX named in the editor when that file exists; otherwise it generates one.
    /// </summary>
    private string EnsureServerCertificateExists()
    {
      string pfxFile = GetEditorText(txtServerCertGeneratedPfx);
      if (!string.IsNullOrWhiteSpace(pfxFile) && File.Exists(pfxFile))
      {
        return pfxFile;
      }

      // CreateServerCertificate catches its own errors and shows its own alert. A failure
      // therefore surfaces here only as an empty or stale path, which the check below turns into
      // an exception for the caller.
      CreateServerCertificate();
      pfxFile = GetEditorText(txtServerCertGeneratedPfx);
      if (string.IsNullOrWhiteSpace(pfxFile) || !File.Exists(pfxFile))
      {
        throw new InvalidOperationException("Server certificate was not generated.");
      }

      return pfxFile;
    }

    /// <summary>
    /// Rows whose server.xml is missing end up here and throw FileNotFoundException, which the
    /// caller records in the row's Status.
    /// </summary>
    private void ReplaceCertificateInTomcat(EloTomcatTargetRow target, string pfxFile, string password)
    {
      if (target == null)
      {
        throw new InvalidOperationException("Tomcat target is missing.");
      }

      if (string.IsNullOrWhiteSpace(target.ServerXmlPath) || !File.Exists(target.ServerXmlPath))
      {
        throw new FileNotFoundException("server.xml not found.", target.ServerXmlPath);
      }

      // Places the PFX in an ssl folder beside server.xml and overwrites any earlier copy. The
      // file name is kept with its extension forced to .pfx, so C:\ca\host.p12 becomes
      // <conf>\ssl\host.pfx.
      string targetDirectory = Path.Combine(Path.GetDirectoryName(target.ServerXmlPath) ?? string.Empty, "ssl");
      Directory.CreateDirectory(targetDirectory);
      string targetPfx = Path.Combine(targetDirectory, Path.GetFileNameWithoutExtension(pfxFile) + ".pfx");
      File.Copy(pfxFile, targetPfx, true);

      // PreserveWhitespace keeps the existing formatting of server.xml when the document is saved.
      System.Xml.Linq.XDocument document = System.Xml.Linq.XDocument.Load(target.ServerXmlPath, System.Xml.Linq.LoadOptions.PreserveWhitespace);
      // Picks the first Connector that has SSLEnabled="true" in any case, or that contains an
      // SSLHostConfig element at any depth.
      System.Xml.Linq.XElement connector = document.Descendants("Connector")
        .FirstOrDefault(x => string.Equals((string)x.Attribute("SSLEnabled"), "true", StringComparison.OrdinalIgnoreCase) || x.Descendants("SSLHostConfig").Any());

      if (connector == null)
      {
        throw new InvalidOperationException("No SSL connector found in server.xml.");
      }

      // Looks only for a direct child. If none is found, a new SSLHostConfig and Certificate are
      // appended, so an existing connector gains the keystore settings.
      System.Xml.Linq.XElement sslHostConfig = connector.Element("SSLHostConfig");
      if (sslHostConfig == null)
      {
        sslHostConfig = new System.Xml.Linq.XElement("SSLHostConfig");
        connector.Add(sslHostConfig);
      }

      System.Xml.Linq.XElement certificateElement = sslHostConfig.Element("Certificate");
      if (certificateElement == null)
      {
        certificateElement = new System.Xml.Linq.XElement("Certificate");
        sslHostConfig.Add(certificateElement);
      }

      certificateElement.SetAttributeValue("certificateKeystoreFile", targetPfx);
      certificateElement.SetAttributeValue("certificateKeystorePassword", password);
      certificateElement.SetAttributeValue("certificateKeystoreType", "PKCS12");
      // The key type written comes from the global UseRSA flag: RSA when set, EC otherwise.
      if (CertificateGlobals.UseRSA)
        certificateElement.SetAttributeValue("type", "RSA");
      else
        certificateElement.SetAttributeValue("type", "EC");

      // Each run overwrites the single .bak copy before saving, so only the state just before the
      // latest change is kept.
      File.Copy(target.ServerXmlPath, target.ServerXmlPath + ".bak", true);
      document.Save(target.ServerXmlPath);
      target.CertificateFilePath = targetPfx;
      target.Status = "Updated";
    }

    /// <summary>
    /// Tries three sources in order. First the host of the first sync repository URL that parses as
    /// an absolute URI; the filter ensures syncUrl parses, or it is null and TryCreate fails. Next
    /// the name of the serversetup2 folder's immediate parent. Last the machine name.
    /// </summary>
    private string ResolveDefaultServerCertificateHostName(CertificateToolsDiscoveryResult discovery)
    {
      string syncUrl = syncRepositories.Select(x => x.Url).FirstOrDefault(x =>
      {
        Uri parsed;
        return Uri.TryCreate(x, UriKind.Absolute, out parsed);
      });

      Uri syncUri;
      if (Uri.TryCreate(syncUrl, UriKind.Absolute, out syncUri))
      {
        return syncUri.Host;
      }

      if (!string.IsNullOrWhiteSpace(discovery.ServerSetupDirectory))
      {
        DirectoryInfo parent = Directory.GetParent(discovery.ServerSetupDirectory);
        if (parent != null)
        {
          return parent.Name;
        }
      }

      return Environment.MachineName;
    }

		/// <summary>
		/// Queries every Windows service through WMI and treats the parent of the executable's
		/// folder as the Tomcat home. For example C:\X\tomcat\bin\svc.exe gives C:\X\tomcat and
		/// C:\X\tomcat\conf\server.xml.
		/// </summary>
		private IEnumerable<EloTomcatTargetRow> DiscoverEloTomcatTargets(IList<string> logLines)
		{
			List<EloTomcatTargetRow> targets = new List<EloTomcatTargetRow>();
			HashSet<string> serverXmlCandidates = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

			using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Name, DisplayName, PathName FROM Win32_Service"))
			{
				foreach (ManagementObject service in searcher.Get())
				{
					string serviceName = service["Name"] as string ?? string.Empty;
					string displayName = service["DisplayName"] as string ?? serviceName;
					string pathName = service["PathName"] as string;
					string normalizedPath = NormalizeServicePath(pathName);

					if (string.IsNullOrWhiteSpace(normalizedPath))
					{
						continue;
					}

					string tomcatDirectory = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(normalizedPath) ?? string.Empty, ".."));
					string serverXmlPath = Path.Combine(tomcatDirectory, "conf", "server.xml");
					string candidateText = (serviceName + " " + displayName + " " + pathName + " " + tomcatDirectory).ToLowerInvariant();
					// These are plain substring tests on the combined lowercase text, so any word
					// containing the letters "elo" passes the first test.
					bool looksLikeElo = candidateText.Contains("elo");
					bool looksLikeTomcat = candidateText.Contains("tomcat");
					bool hasServerXml = File.Exists(serverXmlPath);

					if (!looksLikeElo)
					{
						continue;
					}

					// Keeps a service only if it also mentions "tomcat" or has an existing
					// server.xml. Such a service can still be listed with the "server.xml missing"
					// status.
					if (!looksLikeTomcat && !hasServerXml)
					{
						continue;
					}

					// HashSet.Add returns false for a server.xml path already seen, so two
					// services sharing one installation yield a single row.
					if (!serverXmlCandidates.Add(serverXmlPath))
					{
						continue;
					}

          EloTomcatTargetRow item = new EloTomcatTargetRow
          {
            ServiceName = serviceName,
            DisplayName = displayName,
            TomcatDirectory = tomcatDirectory,
            ServerXmlPath = serverXmlPath,
            Status = hasServerXml ? "Detected" : "server.xml missing",
          };
          targets.Add(item);

					logLines.Add("Tomcat target: " + serviceName + " -> " + serverXmlPath);
				}
			}

			return targets;
		}

    /// <summary>
    /// Adds &lt;folder&gt;\data\serversetup2 for the starting folder and up to five ancestors, six
    /// levels in all. For a file path it starts at the file's folder; otherwise it uses the path as
    /// given, even if that path does not exist.
    /// </summary>
    private void AddServerSetupCandidates(ICollection<string> target, string sourcePath)
    {
      if (string.IsNullOrWhiteSpace(sourcePath))
      {
        return;
      }

      string currentPath = sourcePath;
      if (File.Exists(sourcePath))
      {
        currentPath = Path.GetDirectoryName(sourcePath);
      }

      DirectoryInfo currentDirectory = string.IsNullOrWhiteSpace(currentPath) ? null : new DirectoryInfo(currentPath);
      for (int i = 0; i < 6 && currentDirectory != null; i++)
      {
        target.Add(Path.Combine(currentDirectory.FullName, "data", "serversetup2"));
        currentDirectory = currentDirectory.Parent;
      }
    }

    /// <summary>
    /// Prefers a rootca.pem directly in the folder and otherwise takes the first match from a
    /// recursive search. An access error inside that search is not caught here or in
    /// DiscoverCertificateTools.
    /// </summary>
    private string FindRootCaPem(string serverSetupDirectory)
    {
      string rootCaDirectPath = Path.Combine(serverSetupDirectory, "rootca.pem");
      if (File.Exists(rootCaDirectPath))
      {
        return rootCaDirectPath;
      }

      return Directory.GetFiles(serverSetupDirectory, "rootca.pem", SearchOption.AllDirectories).FirstOrDefault();
    }

    /// <summary>
    /// Pairs each runner root with each jvm.dll found for it. Targets for which
    /// BuildJavaKeystoreTarget returns null are skipped, and targets are deduplicated by cacerts
    /// path, keeping the first. The result is sorted by display name, then by JVM home.
    /// </summary>
    private IEnumerable<JavaKeystoreTarget> FindJavaKeystoreTargets(AuthConfigDiscoveryResult authDiscovery, IList<string> logLines)
    {
      List<JavaKeystoreTarget> targets = new List<JavaKeystoreTarget>();
      HashSet<string> seenCacerts = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

      foreach (RunnerRootInfo root in DiscoverRunnerRoots(authDiscovery, logLines))
      {
        foreach (string jvmDllPath in FindJvmDllCandidates(root.RootPath, logLines))
        {
          JavaKeystoreTarget target = BuildJavaKeystoreTarget(root.DisplayName, root.RootPath, jvmDllPath);
          if (target == null)
          {
            continue;
          }

          if (seenCacerts.Add(target.CacertsPath))
          {
            targets.Add(target);
          }
        }
      }

      return targets.OrderBy(x => x.DisplayName).ThenBy(x => x.JvmHomePath);
    }

    /// <summary>
    /// Takes services whose name, display name or path contains "ftp4elo" or "ddi4elo", then adds
    /// the IX executable as one more root. The shared seen set passed to AddRunnerRoot avoids
    /// duplicate roots.
    /// </summary>
    private IEnumerable<RunnerRootInfo> DiscoverRunnerRoots(AuthConfigDiscoveryResult authDiscovery, IList<string> logLines)
    {
      List<RunnerRootInfo> results = new List<RunnerRootInfo>();
      HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

      using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Name, DisplayName, PathName FROM Win32_Service"))
      {
        foreach (ManagementObject service in searcher.Get().Cast<ManagementObject>())
        {
          string serviceName = (service["Name"] as string) ?? string.Empty;
          string displayName = (service["DisplayName"] as string) ?? serviceName;
          string pathName = service["PathName"] as string;
          if (string.IsNullOrWhiteSpace(pathName))
          {
            continue;
          }

          string lowerCandidate = (serviceName + " " + displayName + " " + pathName).ToLowerInvariant();
          if (!lowerCandidate.Contains("ftp4elo") && !lowerCandidate.Contains("ddi4elo"))
          {
            continue;
          }

          string normalizedPath = NormalizeServicePath(pathName);
          AddRunnerRoot(displayName, normalizedPath, results, seen, logLines);
        }
      }

      if (!string.IsNullOrWhiteSpace(authDiscovery.IxExePath))
      {
        AddRunnerRoot("IX root", authDiscovery.IxExePath, results, seen, logLines);
      }

      return results;
    }

    /// <summary>
    /// Collects jvm.dll paths from two sources that share one seen set, so a path found both ways
    /// is listed once, in config-first order. Config-file matches count only if the file exists.
    /// </summary>
    private IEnumerable<string> FindJvmDllCandidates(string rootPath, IList<string> logLines)
    {
      List<string> results = new List<string>();
      HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

      foreach (string configFile in SafeGetFiles(rootPath, "*.*", SearchOption.AllDirectories)
        .Where(x => HasRunnerConfigExtension(x)))
      {
        foreach (string line in SafeReadAllLines(configFile))
        {
          // Matches a drive letter, colon and backslash, then any run of characters except quotes,
          // angle brackets and line breaks, ending in jvm.dll. In
          // JVM="C:\App\java\bin\server\jvm.dll" it captures the path without the quotes.
          System.Text.RegularExpressions.MatchCollection matches = System.Text.RegularExpressions.Regex.Matches(line, @"[A-Za-z]:\\[^""'<>\r\n]*jvm\.dll", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
          foreach (System.Text.RegularExpressions.Match match in matches)
          {
            string candidate = match.Value.Trim();
            if (!File.Exists(candidate) || !seen.Add(candidate))
            {
              continue;
            }

            results.Add(candidate);
            logLines.Add("JVM from config " + Path.GetFileName(configFile) + ": " + candidate);
          }
        }
      }

      // Also scans a java folder inside the root and one beside it. GetFullPath resolves the ".."
      // so the existence check and the logged paths use the canonical folder.
      foreach (string javaFolder in new string[] { Path.Combine(rootPath, "java"), Path.Combine(rootPath, "..", "java") })
      {
        string normalizedJavaFolder = Path.GetFullPath(javaFolder);
        if (!Directory.Exists(normalizedJavaFolder))
        {
          continue;
        }

        foreach (string candidate in SafeGetFiles(normalizedJavaFolder, "jvm.dll", SearchOption.AllDirectories))
        {
          if (!seen.Add(candidate))
          {
            continue;
          }

          results.Add(candidate);
          logLines.Add("JVM from java folder: " + candidate);
        }
      }

      return results;
    }

    /// <summary>
    /// Only these six extensions, compared case-insensitively, are read as runner configuration
    /// when looking for jvm.dll paths.
    /// </summary>
    private bool HasRunnerConfigExtension(string filePath)
    {
      string extension = Path.GetExtension(filePath);
      return string.Equals(extension, ".ini", StringComparison.OrdinalIgnoreCase)
        || string.Equals(extension, ".json", StringComparison.OrdinalIgnoreCase)
        || string.Equals(extension, ".xml", StringComparison.OrdinalIgnoreCase)
        || string.Equals(extension, ".cfg", StringComparison.OrdinalIgnoreCase)
        || string.Equals(extension, ".conf", StringComparison.OrdinalIgnoreCase)
        || string.Equals(extension, ".txt", StringComparison.OrdinalIgnoreCase);
    }
  }
}
