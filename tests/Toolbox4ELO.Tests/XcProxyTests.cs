using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using AzureGraph;
using Belveza.Azure.Common.Authentication;
using Belveza.Azure.Graph;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTab;
using Newtonsoft.Json.Linq;
using Xunit;
using static Toolbox4ELO.Tests.FormTestHost;

namespace Toolbox4ELO.Tests
{
    /// <summary>
    /// 014, tabs ELO XC and Proxy (licensed: the tabs are built with the form's own builders on a page of their own and
    /// their buttons pressed). Their config files (eloxc.json, proxy.json in the toolbox settings folder) are put back
    /// after each test; Azure sign-in and Graph are the stand-in of stubs/AzureGraph on 127.0.0.1.
    /// </summary>
    public class XcProxyTests : IDisposable
    {
        // two self-signed certificates (public part, DER, valid until 2126): the machine store of Mono keeps no private keys
        private const string CertificateA = "MIICBjCCAW+gAwIBAgIUDGcUAvGFVyAbMWxw2eekmuRvr38wDQYJKoZIhvcNAQELBQAwFDESMBAGA1UEAwwJeGMtYS50ZXN0MCAXDTI2MTIxODExNDgxOVoYDzIxMjYxMTI0MTE0ODE5WjAUMRIwEAYDVQQDDAl4Yy1hLnRlc3QwgZ8wDQYJKoZIhvcNAQEBBQADgY0AMIGJAoGBAMl0TxnRkG7IqpajpjlH8GtAyQ9fTUqTVEIAoT856DiDowEClYPKhq2fti7Cj+oH8p3FkOK6bJoIUUFDDh4P2AetktvbvZgZvcf2jI0oUfd/eeuR1/jDfeWcrKrVo9TLaK02hUKgai0EGTkPV1JVy+nQMvzJ/7Aqk/8dHdjSWukXAgMBAAGjUzBRMB0GA1UdDgQWBBQ4/GzgX8gM9B8965ZJxYaI+HP4+TAfBgNVHSMEGDAWgBQ4/GzgX8gM9B8965ZJxYaI+HP4+TAPBgNVHRMBAf8EBTADAQH/MA0GCSqGSIb3DQEBCwUAA4GBAClDOkZFP8ef7qCGJ8uOS8Q+0tYTcKLoAYLzONcqcyjoqQNNcJuw4AeIVJaghCj6ssbKp6yeJMPJc0nHAYSggHy3xlz+iW32m7bl1wI1+7aAmntmSRf3XFqthRKbmse2S59COmBdAHFN0MGDr5U0skbEtgMhmhb2yvpVtWHoK9BL";
        private const string CertificateB = "MIICBjCCAW+gAwIBAgIUKGfkK9WgHdnghHY6MvU7KWkvMvswDQYJKoZIhvcNAQELBQAwFDESMBAGA1UEAwwJeGMtYi50ZXN0MCAXDTI2MTIxODExNDgxOVoYDzIxMjYxMTI0MTE0ODE5WjAUMRIwEAYDVQQDDAl4Yy1iLnRlc3QwgZ8wDQYJKoZIhvcNAQEBBQADgY0AMIGJAoGBAM2ZJpCgpoXGqG3w2lNZjJpEBkHcCKiks50xk7U5UV6q+UAKnRbBbGGv+zjh2H01ApuekdmfqOF+TbmOb7qCQr5xfACj2ef+2c01dTs7TackCIigN2BH0LciSoMRXm/mVKMXd3LOzUXFd7L+8sUHuu6M7FKI5il4SLT5zqApx7mrAgMBAAGjUzBRMB0GA1UdDgQWBBQC5bLAOK41Ez8if0Jw9ur85YJPSTAfBgNVHSMEGDAWgBQC5bLAOK41Ez8if0Jw9ur85YJPSTAPBgNVHRMBAf8EBTADAQH/MA0GCSqGSIb3DQEBCwUAA4GBAIvd+dqAtCT/IJUqt6AYPwWs2zq/gRnNyQ2D3vSxnw3chBVvLxtgZkVf9Lg5O/tWzhYA5MdLQqiExxHAYve7hvi5Ao3RwFzf+Zae6rlYoN0KKTlAj6jZEbCbqLyKAfEsNO91A1cRS5jHEcZVlw1pbRAv6keQGVyjL+6mDMRV2kFZ";

        private static readonly string s_settings = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Toolbox4ELO");
        private readonly string work = Path.Combine(Path.GetTempPath(), "xcproxy-" + Guid.NewGuid().ToString("N"));
        private readonly Dictionary<string, byte[]> saved = new Dictionary<string, byte[]>();
        private readonly List<X509Certificate2> added = new List<X509Certificate2>();

        public XcProxyTests()
        {
            Directory.CreateDirectory(work);
            foreach (string name in new[] { "eloxc.json", "proxy.json" })
            {
                string file = Path.Combine(s_settings, name);
                saved[file] = File.Exists(file) ? File.ReadAllBytes(file) : null;
                File.Delete(file);
            }
        }

        public void Dispose()
        {
            foreach (KeyValuePair<string, byte[]> file in saved)
            {
                if (file.Value == null)
                    File.Delete(file.Key);
                else
                    File.WriteAllBytes(file.Key, file.Value);
            }
            using (var store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
            {
                store.Open(OpenFlags.ReadWrite);
                added.ForEach(store.Remove);
            }
            Directory.Delete(work, true);
        }

        // ---------------------------------------------------------------- ELO XC

        [Fact]
        public void XcConfigIsSavedByItsButtonAndLoadedAtTheNextStart()
        {
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    // mailboxes as the grid holds them (a blank row is left out)
                    var mailboxes = Field<IList>(form, "xcMailboxes");
                    foreach (string mail in new[] { " info@example.test", "", "archive@example.test" })
                    {
                        object row = Activator.CreateInstance(mailboxes.GetType().GetGenericArguments()[0], true);
                        row.GetType().GetProperty("EmailAddress").SetValue(row, mail);
                        mailboxes.Add(row);
                    }

                    using (ShowTab(form, "BuildEloXcTab", out XtraTabPage page))
                    {
                        SetText(form, "cmbXcType", "EWS");
                        SetText(form, "txtXcClientId", "11111111-2222-3333-4444-555555555555");
                        SetText(form, "cmbXcAuthMode", "Client Secret (Confidential)");
                        SetText(form, "txtXcRepositoryDirectory", Path.Combine(work, "xc"));
                        SetText(form, "txtXcAuthAppId", "auth-app");
                        SetText(form, "txtXcAuthTenantId", "tenant-1");
                        SetText(form, "txtXcAuthClientSecret", "s3cret");

                        List<string> messages = CollectMessages(() => Press(page, "Save ELO XC config"));
                        string file = Path.Combine(s_settings, "eloxc.json");
                        Assert.Equal(new[] { "Information|ELO XC config saved to " + file }, messages);
                        JObject json = JObject.Parse(File.ReadAllText(file));
                        Assert.Equal("EWS", (string)json["type"]);
                        Assert.Equal("11111111-2222-3333-4444-555555555555", (string)json["clientId"]);
                        Assert.Equal("Client Secret (Confidential)", (string)json["authMode"]);
                        Assert.Equal("s3cret", (string)json["authClientSecret"]);
                        Assert.Equal(new[] { "info@example.test", "archive@example.test" }, json["mailboxes"].Select(x => (string)x["emailAddress"]));
                        Assert.Null(json["azureEndpoint"]);
                    }
                }

                FormMain next = null;
                List<string> alerts = CollectMessages(() => next = Open());
                using (next)
                {
                    Assert.Empty(alerts);
                    Assert.Equal("EWS", Text(next, "cmbXcType"));
                    Assert.Equal("Client Secret (Confidential)", Text(next, "cmbXcAuthMode"));
                    Assert.Equal("auth-app", Text(next, "txtXcAuthAppId"));
                    Assert.Equal(Path.Combine(work, "xc"), Text(next, "txtXcRepositoryDirectory"));
                    Assert.Equal(2, Field<IList>(next, "xcMailboxes").Count);
                }
            });
        }

        [Fact]
        public void XcConfigThatIsNoJsonIsReportedAtStartAndDefaultsStay()
        {
            Directory.CreateDirectory(s_settings);
            File.WriteAllText(Path.Combine(s_settings, "eloxc.json"), "{ \"type\": ");
            OnUiThread(() =>
            {
                FormMain form = null;
                List<string> alerts = CollectMessages(() => form = Open());
                using (form)
                {
                    Assert.Single(alerts);
                    Assert.StartsWith("ELO XC|ELO XC config could not be loaded: ", alerts[0]);
                    // the defaults were set before reading
                    Assert.Equal("Graph", Text(form, "cmbXcType"));
                    Assert.Equal("Interactive (Public)", Text(form, "cmbXcAuthMode"));
                    Assert.Equal(Call(form, "GetDefaultRepositoryDirectory"), Text(form, "txtXcRepositoryDirectory"));
                }
            });
        }

        [Fact]
        public void ThumbprintButtonsCreateOrChooseACertificateOfTheMachineStore()
        {
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                using (ShowTab(form, "BuildEloXcTab", out XtraTabPage page))
                {
                    var thumbprint = Field<ButtonEdit>(form, "txtXcCertificateThumbprint");
                    SetText(form, "txtXcClientId", "XC Mail App!");

                    // '+': a self-signed certificate for the DNS name of the XC ApplicationId, put into LocalMachine\My
                    List<string> created = CollectMessages(() => Press(thumbprint, "+"));
                    if (!(bool)Call(form, "IsAdministrator"))
                    {
                        Assert.Equal(new[] { "ELO XC|Creating a certificate in LocalMachine\\My requires Administrator rights." }, created);
                    }
                    else
                    {
                        Assert.Equal(new[] { "Information|Self-signed certificate created in LocalMachine\\My." + Environment.NewLine + "Thumbprint: " + thumbprint.Text }, created);
                        using (var store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
                        {
                            store.Open(OpenFlags.ReadOnly);
                            X509Certificate2 made = store.Certificates.Find(X509FindType.FindByThumbprint, thumbprint.Text, false)[0];
                            added.Add(made);
                            Assert.Equal("CN=xc-mail-app", made.Subject);
                            Assert.Equal(3650, (made.NotAfter - made.NotBefore).TotalDays, 0);
                        }
                    }

                    // '...': choose among the certificates with a private key (Mono's machine store keeps none)
                    bool anyKey;
                    using (var store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
                    {
                        store.Open(OpenFlags.ReadOnly);
                        anyKey = store.Certificates.Cast<X509Certificate2>().Any(x => x.HasPrivateKey);
                    }
                    if (!anyKey)
                    {
                        SetText(form, "txtXcCertificateThumbprint", "");
                        List<string> chosen = CollectMessages(() => Press(thumbprint, "..."));
                        Assert.Equal(new[] { "ELO XC|LocalMachine\\My holds no certificate with a private key." }, chosen);
                        Assert.Equal("", thumbprint.Text);
                    }
                }
            });
        }

        [Fact]
        public void RegisterCertificateChecksItsFieldsAndTheCertificateBeforeSigningIn()
        {
            X509Certificate2 certificate = AddToMachineStore(CertificateA);
            using (var azure = new AzureGraphServer())
            {
                WriteXcConfig(azure.Url, "secret");
                OnUiThread(() =>
                {
                    using (FormMain form = Open())
                        using (ShowTab(form, "BuildEloXcTab", out XtraTabPage page, "LoadEloXcConfiguration"))
                    {
                        SetText(form, "txtXcClientId", "");
                        Assert.Equal(new[] { "ELO XC|Could not register XC certificate: XC ApplicationId is required." },
                            CollectMessages(() => Press(page, "Register certificate"), 1));

                        SetText(form, "txtXcClientId", "xc-app");
                        SetText(form, "txtXcCertificateThumbprint", "00 11 22");
                        Assert.Equal(new[] { "ELO XC|Could not register XC certificate: Certificate with thumbprint 00 11 22 was not found in LocalMachine\\My." },
                            CollectMessages(() => Press(page, "Register certificate"), 1));

                        // the thumbprint as Windows shows it (pairs, spaces); Mono's machine store gives the certificate without its key
                        string shown = string.Join(" ", Enumerable.Range(0, 20).Select(i => certificate.Thumbprint.Substring(i * 2, 2).ToLowerInvariant()));
                        SetText(form, "txtXcCertificateThumbprint", shown);
                        Assert.Equal(new[] { "ELO XC|Could not register XC certificate: The selected certificate does not have a private key." },
                            CollectMessages(() => Press(page, "Register certificate"), 1));
                        Assert.Empty(azure.Requests);

                        // the config was saved first, the endpoint setting kept
                        JObject json = JObject.Parse(File.ReadAllText(Path.Combine(s_settings, "eloxc.json")));
                        Assert.Equal(shown, (string)json["certificateThumbprint"]);
                        Assert.Equal(azure.Url, (string)json["azureEndpoint"]);
                    }
                });
            }
        }

        [Fact]
        public async System.Threading.Tasks.Task RegisterCertificateUploadsTheKeyToTheAppRegistrationOverGraph()
        {
            X509Certificate2 first = AddToMachineStore(CertificateA);
            X509Certificate2 second = AddToMachineStore(CertificateB);
            using (var azure = new AzureGraphServer())
            {
                azure.AddClient("tenant-1", "auth-app", "secret");
                azure.AddApplication("xc-app", "ELO XC");
                azure.AddApplication("other-app", "Other");
                WriteXcConfig(azure.Url, "secret");
                AzureAuthenticationConfig config = null;
                OnUiThread(() =>
                {
                    using (FormMain form = Open())
                        config = (AzureAuthenticationConfig)Call(form, "CreateEloXcAzureConfig");
                });
                Assert.Equal(azure.Url, config.Instance);
                Assert.Equal(azure.Url + "v1.0/", config.GraphEndpoint);
                Assert.True(config.UseClientSecret);

                var graph = new GraphHelper();
                graph.Initialize(config);
                await graph.RegisterAppCertificate("xc-app", first.Thumbprint, false, first.Subject, 730);
                await graph.RegisterAppCertificate("xc-app", second.Thumbprint, false, second.Subject, 730);

                JArray keys = azure.KeyCredentials("xc-app");
                Assert.Equal(new[] { first.Thumbprint, second.Thumbprint }, keys.Select(x => (string)x["customKeyIdentifier"]));
                Assert.Equal(Convert.ToBase64String(first.RawData), (string)keys[0]["key"]);
                Assert.Equal("CN=xc-a.test", (string)keys[0]["displayName"]);
                Assert.Equal("AsymmetricX509Cert", (string)keys[1]["type"]);
                Assert.Equal(730, ((DateTime)keys[1]["endDateTime"] - (DateTime)keys[1]["startDateTime"]).TotalDays, 3);
                Assert.Empty(azure.KeyCredentials("other-app"));
                Assert.Equal(new[] { "POST /tenant-1/oauth2/v2.0/token", "GET /v1.0/applications" }, azure.Requests.Take(2));
            }
        }

        [Fact]
        public void GraphRegistrationFailsForAWrongSecretAnUnknownAppAndInteractiveSignIn()
        {
            X509Certificate2 certificate = AddToMachineStore(CertificateA);
            using (var azure = new AzureGraphServer())
            {
                azure.AddClient("tenant-1", "auth-app", "secret");
                azure.AddApplication("xc-app", "ELO XC");
                Func<AzureAuthenticationConfig, string, Exception> register = (config, appId) =>
                {
                    var graph = new GraphHelper();
                    graph.Initialize(config);
                    return Record.Exception(() => graph.RegisterAppCertificate(appId, certificate.Thumbprint, false, null, 30).GetAwaiter().GetResult());
                };
                Func<string, bool, AzureAuthenticationConfig> configOf = (secret, confidential) => new AzureAuthenticationConfig
                {
                    TenantId = "tenant-1", ClientId = "auth-app", ClientSecret = secret, UseClientSecret = confidential,
                    Instance = azure.Url, GraphEndpoint = azure.Url + "v1.0/"
                };

                Assert.Contains(" failed: 401 ", register(configOf("wrong", true), "xc-app").Message);
                Assert.Equal("No app registration with application id unknown-app was found.", register(configOf("secret", true), "unknown-app").Message);
                Assert.IsType<NotSupportedException>(register(configOf("secret", false), "xc-app"));
                Assert.Contains("was not found in LocalMachine", Record.Exception(() =>
                {
                    var graph = new GraphHelper();
                    graph.Initialize(configOf("secret", true));
                    graph.RegisterAppCertificate("xc-app", "0011", false, null, 30).GetAwaiter().GetResult();
                }).Message);
                Assert.Throws<ArgumentException>(() => new GraphHelper().Initialize(new AzureAuthenticationConfig { ClientId = "auth-app" }));
                Assert.Empty(azure.KeyCredentials("xc-app"));
            }
        }

        [Fact]
        public void CertificateDnsNamesComeFromTheApplicationIdOrTheMachine()
        {
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    Assert.Equal("xc-mail-app", Call(form, "NormalizeCertificateDnsName", " XC Mail App! "));
                    Assert.Equal("mail.example.test", Call(form, "NormalizeCertificateDnsName", "Mail.Example.Test."));
                    Assert.Equal(Environment.MachineName.ToLowerInvariant(), Call(form, "NormalizeCertificateDnsName", " !! "));
                }
            });
        }

        // ---------------------------------------------------------------- Proxy

        [Fact]
        public void ProxyConfigIsSavedByItsButtonAndLoadedWithTheTomcatApplications()
        {
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    AddTomcats(form);
                    using (ShowTab(form, "BuildProxyTab", out XtraTabPage page, "LoadProxyConfiguration"))
                    {
                        // no config yet: defaults, every application of the Tomcats listed and checked
                        Assert.Equal(Path.Combine((string)Call(form, "GetDefaultRepositoryDirectory"), "Apache"), Text(form, "txtProxyRepositoryPath"));
                        Assert.Equal("Apache24", Text(form, "txtProxyServiceName"));
                        Assert.Equal("https", Text(form, "cmbProxyProtocol"));
                        var list = Field<CheckedListBox>(form, "listProxyApplications");
                        Assert.Equal(new[] { "IX | /ix-Archiv -> 8440 (tomcat-a)", "WEB | /web-Archiv -> 8440 (tomcat-a)", "WF | /wf-Archiv -> 9090 (tomcat-b)" },
                            list.Items.Cast<object>().Select(x => x.ToString()));
                        Assert.Equal(3, list.CheckedItems.Count);
                        Assert.Contains("Service Apache24: not installed", Text(form, "memoProxyStatus"));

                        SetText(form, "txtProxyRepositoryPath", Path.Combine(work, "repo"));
                        SetText(form, "txtProxyInstallDirectory", Path.Combine(work, "Apache24"));
                        SetText(form, "txtProxyServiceName", "ApacheELO");
                        SetText(form, "txtProxyHostName", "proxy.example.test");
                        SetText(form, "cmbProxyProtocol", "http");
                        list.SetItemChecked(1, false);

                        List<string> messages = CollectMessages(() => Press(page, "Save proxy config"));
                        string file = Path.Combine(s_settings, "proxy.json");
                        Assert.Equal(new[] { "Information|Proxy config saved to " + file }, messages);
                        JObject json = JObject.Parse(File.ReadAllText(file));
                        Assert.Equal(Path.Combine(work, "Apache24"), (string)json["installDirectory"]);
                        Assert.Equal("ApacheELO", (string)json["serviceName"]);
                        Assert.Equal("http", (string)json["protocol"]);
                        Assert.Equal(new[] { "/ix-Archiv", "/wf-Archiv" }, json["applications"].Values<string>());
                        Assert.Contains("ELO applications: 3 detected, 2 selected", Text(form, "memoProxyStatus"));
                    }
                }

                using (FormMain next = Open())
                {
                    AddTomcats(next);
                    using (ShowTab(next, "BuildProxyTab", out XtraTabPage page, "LoadProxyConfiguration"))
                    {
                        Assert.Equal(Path.Combine(work, "repo"), Text(next, "txtProxyRepositoryPath"));
                        Assert.Equal("proxy.example.test", Text(next, "txtProxyHostName"));
                        Assert.Equal("http", Text(next, "cmbProxyProtocol"));
                        Assert.Equal(new[] { "/ix-Archiv", "/wf-Archiv" }, SelectedContexts(next));
                        Assert.Equal("Proxy configuration loaded.", Text(next, "memoProxyStatus").Split('\n')[0].TrimEnd('\r'));
                    }
                }

                File.WriteAllText(Path.Combine(s_settings, "proxy.json"), "[ 1, ");
                using (FormMain broken = Open())
                using (ShowTab(broken, "BuildProxyTab", out XtraTabPage page, "LoadProxyConfiguration"))
                    Assert.StartsWith("Proxy configuration could not be loaded:", Text(broken, "memoProxyStatus"));
            });
        }

        [Fact]
        public void ApacheInstallExtractsTheNewestPackageAndEnablesTheChosenModules()
        {
            string repo = Path.Combine(work, "repo");
            string apache = Path.Combine(work, "Apache24");
            MakeApachePackage(Path.Combine(repo, "httpd-2.4.58-win64-VS17.zip"), "httpd 2.4.58", DateTime.Now.AddDays(-30));
            MakeApachePackage(Path.Combine(repo, "httpd-2.4.62-win64-VS17.zip"), "httpd 2.4.62", DateTime.Now);
            WriteProxyConfig(repo, apache);
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                using (ShowTab(form, "BuildProxyTab", out XtraTabPage page, "LoadProxyConfiguration"))
                {
                    Assert.Equal(Path.Combine(repo, "httpd-2.4.62-win64-VS17.zip"), Text(form, "txtProxyPackagePath"));

                    string[] offered = null;
                    List<string> messages;
                    using (DismissWhenOpen(f => f.Text == "Apache modules", f =>
                    {
                        var modules = Descendants(f).OfType<CheckedListBox>().Single();
                        offered = modules.Items.Cast<object>().Select(x => x.ToString()).ToArray();
                        modules.SetItemChecked(Array.IndexOf(offered, "ssl_module"), false);
                    }))
                        messages = CollectMessages(() => Press(page, "Apache 2 install"));

                    Assert.Equal(new[] { "proxy_module", "proxy_http_module", "proxy_connect_module", "proxy_wstunnel_module", "rewrite_module", "headers_module", "ssl_module" }, offered);
                    Assert.Equal("httpd 2.4.62", File.ReadAllText(Path.Combine(apache, "bin", "httpd.exe")));
                    Assert.True(File.Exists(Path.Combine(apache, "modules", "mod_proxy.so")));
                    string[] conf = File.ReadAllLines(Path.Combine(apache, "conf", "httpd.conf"));
                    Assert.Contains("LoadModule proxy_module modules/mod_proxy.so", conf);
                    Assert.Contains("LoadModule proxy_http_module modules/mod_proxy_http.so", conf);
                    Assert.Contains("#LoadModule ssl_module modules/mod_ssl.so", conf);
                    Assert.Contains("#LoadModule status_module modules/mod_status.so", conf);
                    File.WriteAllText(Path.Combine(apache, "conf", "httpd.conf"), "#LoadModule rewrite_module modules/mod_rewrite.so\r\nListen 80\r\n");   // Windows line ends
                    Call(form, "EnableApacheModules", apache, new[] { "rewrite_module" });
                    Assert.Equal("LoadModule rewrite_module modules/mod_rewrite.so\r\nListen 80\r\n", File.ReadAllText(Path.Combine(apache, "conf", "httpd.conf")));
                    Assert.Empty(Directory.GetDirectories(Path.GetTempPath(), "Toolbox4ELO_Apache_*"));
                    // the service is installed by running httpd.exe -k install (Windows); here it cannot run
                    Assert.StartsWith("Proxy|Apache install/update failed: ", Assert.Single(messages));
                    Assert.Contains("-k install -n \"Apache24\" -f \"" + Path.Combine(apache, "conf", "httpd.conf") + "\"", messages[0]);
                }
            });
        }

        [Fact]
        public void ApacheUpdateAsksFirstKeepsTheConfigurationAndNeedsAPackage()
        {
            string repo = Path.Combine(work, "repo");
            string apache = Path.Combine(work, "Apache24");
            WriteProxyConfig(repo, apache);
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                using (ShowTab(form, "BuildProxyTab", out XtraTabPage page, "LoadProxyConfiguration"))
                {
                    Assert.Equal(new[] { "Proxy|No downloaded Apache package found. Download Apache first." },
                        CollectMessages(() => Press(page, "Apache 2 install")));

                    MakeApachePackage(Path.Combine(repo, "httpd-2.4.62-win64-VS17.zip"), "httpd 2.4.62", DateTime.Now);
                    Directory.CreateDirectory(Path.Combine(apache, "bin"));
                    Directory.CreateDirectory(Path.Combine(apache, "conf"));
                    File.WriteAllText(Path.Combine(apache, "bin", "httpd.exe"), "httpd 2.4.50");
                    File.WriteAllText(Path.Combine(apache, "conf", "httpd.conf"), "# mine");

                    // the question "Apache appears to be installed already. Update ...?" (a Yes/No message box)
                    string answers = null;
                    using (DismissWhenOpen(f => f.Text == "Proxy", f => answers = string.Join("/", Descendants(f).OfType<Button>().Select(x => x.Text.Replace("&", "")).OrderByDescending(x => x)), "No"))
                        Assert.Empty(CollectMessages(() => Press(page, "Apache 2 install")));
                    Assert.Equal("Yes/No", answers);
                    Assert.Equal("httpd 2.4.50", File.ReadAllText(Path.Combine(apache, "bin", "httpd.exe")));

                    List<string> messages;
                    using (DismissWhenOpen(f => f.Text == "Proxy", null, "Yes"))
                        messages = CollectMessages(() => Press(page, "Apache 2 install"));
                    Assert.Equal("httpd 2.4.62", File.ReadAllText(Path.Combine(apache, "bin", "httpd.exe")));
                    Assert.Equal("# mine", File.ReadAllText(Path.Combine(apache, "conf", "httpd.conf")));
                    Assert.StartsWith("Proxy|Apache install/update failed: ", Assert.Single(messages));

                    Call(form, "RefreshProxyStatus", "Updated.");
                    Assert.Equal(new[] { "Updated.", "Apache: " + Path.Combine(apache, "bin", "httpd.exe"), "Service Apache24: not installed", "ELO applications: 0 detected, 0 selected" },
                        Text(form, "memoProxyStatus").Split('\n').Select(x => x.TrimEnd('\r')));
                    Assert.NotEqual("not installed", Text(form, "txtProxyInstalledVersion"));
                }
            });
        }

        [Fact]
        public void ConfigureProxyWritesTomcatConnectorsAndTheApacheProxyConf()
        {
            string apache = Path.Combine(work, "Apache24");
            Directory.CreateDirectory(Path.Combine(apache, "conf"));
            File.WriteAllText(Path.Combine(apache, "conf", "httpd.conf"), "Listen 80\n");
            WriteProxyConfig(Path.Combine(work, "repo"), apache, "/ix-Archiv", "/wf-Archiv");
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    AddTomcats(form);
                    using (ShowTab(form, "BuildProxyTab", out XtraTabPage page, "LoadProxyConfiguration"))
                    {
                        var list = Field<CheckedListBox>(form, "listProxyApplications");
                        SetText(form, "txtProxyInstallDirectory", Path.Combine(work, "missing"));
                        Assert.Equal(new[] { "Proxy|Proxy configuration failed: Apache install directory not found." }, CollectMessages(() => Press(page, "Configure proxy")));
                        SetText(form, "txtProxyInstallDirectory", apache);
                        SetText(form, "txtProxyHostName", "");
                        Assert.Equal(new[] { "Proxy|Proxy configuration failed: Proxy host is required." }, CollectMessages(() => Press(page, "Configure proxy")));
                        SetText(form, "txtProxyHostName", "proxy.example.test");
                        list.SetItemChecked(0, false);
                        list.SetItemChecked(2, false);
                        Assert.Equal(new[] { "Proxy|Proxy configuration failed: No ELO applications selected." }, CollectMessages(() => Press(page, "Configure proxy")));
                        list.SetItemChecked(0, true);
                        list.SetItemChecked(2, true);
                        Assert.False(File.Exists(Path.Combine(apache, "conf", "extra", "elo-proxy.conf")));

                        Assert.Equal(new[] { "Information|Apache proxy configuration updated." }, CollectMessages(() => Press(page, "Configure proxy")));
                        Assert.Equal(new[] { "Information|Apache proxy configuration updated." }, CollectMessages(() => Press(page, "Configure proxy")));
                        Assert.StartsWith("Proxy configuration written for 2 application(s).", Text(form, "memoProxyStatus"));
                    }
                }
            });

            // Tomcat A had only its SSL connector: a plain one was added (SSL port - 3), the original kept as .proxy.bak
            string serverA = Path.Combine(work, "tomcat-a", "conf", "server.xml");
            XElement added = XDocument.Load(serverA).Descendants("Connector").Single(x => (string)x.Attribute("port") == "8440");
            Assert.Equal("HTTP/1.1", (string)added.Attribute("protocol"));
            AssertProxyAttributes(added);
            Assert.Single(XDocument.Load(serverA + ".proxy.bak").Descendants("Connector"));
            Assert.True(File.Exists(serverA + ".proxycfg.bak"));
            // Tomcat B's own HTTP connector got the proxy attributes
            string serverB = Path.Combine(work, "tomcat-b", "conf", "server.xml");
            AssertProxyAttributes(XDocument.Load(serverB).Descendants("Connector").Single(x => (string)x.Attribute("port") == "9090"));
            Assert.Equal(2, XDocument.Load(serverB).Descendants("Connector").Count());
            Assert.False(File.Exists(serverB + ".proxy.bak"));

            Assert.Equal(new[]
            {
                "# Generated by Toolbox4ELO", "ProxyPreserveHost On", "RequestHeader set X-Forwarded-Proto \"https\"", "RequestHeader set X-Forwarded-Host \"proxy.example.test\"", "",
                "ProxyPass \"/ix-Archiv\" \"http://127.0.0.1:8440/ix-Archiv\"", "ProxyPassReverse \"/ix-Archiv\" \"http://127.0.0.1:8440/ix-Archiv\"", "",
                "ProxyPass \"/wf-Archiv\" \"http://127.0.0.1:9090/wf-Archiv\"", "ProxyPassReverse \"/wf-Archiv\" \"http://127.0.0.1:9090/wf-Archiv\"", ""
            }, File.ReadAllLines(Path.Combine(apache, "conf", "extra", "elo-proxy.conf")));
            string httpd = File.ReadAllText(Path.Combine(apache, "conf", "httpd.conf"));
            Assert.StartsWith("Listen 80\n", httpd);
            Assert.Single(httpd.Split('\n'), x => x.Trim() == "Include conf/extra/elo-proxy.conf");
        }

        [Fact]
        public void TomcatHttpConnectorPortFollowsTheSslConnectorOr8080()
        {
            OnUiThread(() =>
            {
                using (FormMain form = Open())
                {
                    Func<string, bool, object> port = (service, create) =>
                    {
                        string dir = Path.Combine(work, Guid.NewGuid().ToString("N"));
                        Directory.CreateDirectory(Path.Combine(dir, "conf"));
                        File.WriteAllText(Path.Combine(dir, "conf", "server.xml"), "<Server port=\"8005\">" + service + "</Server>");
                        return Call(form, "GetOrCreateTomcatHttpConnectorPort", TomcatRow(dir, "t"), create);
                    };
                    Assert.Equal(8080, port("<Service><Connector port=\"8081\" SSLEnabled=\"true\"/></Service>", false));
                    Assert.Equal(9440, port("<Service><Connector port=\"9443\"><SSLHostConfig/></Connector></Service>", true));
                    Assert.Equal(8080, port("<Service/>", false));
                    Assert.Equal("No <Service> element found in server.xml.", Assert.Throws<InvalidOperationException>(() => port("", true)).Message);
                }
            });
        }

        [Fact]
        public void ApacheDownloadWritesThePackageIntoTheRepositoryWhereInstallFindsIt()
        {
            // the download itself (the Apache sites' addresses are fixed in the code) is not reached here;
            // its file download runs against a listener on 127.0.0.1
            using (var listener = new System.Net.HttpListener())
            {
                var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
                probe.Start();
                string url = "http://127.0.0.1:" + ((System.Net.IPEndPoint)probe.LocalEndpoint).Port + "/";
                probe.Stop();
                listener.Prefixes.Add(url);
                listener.Start();
                byte[] package = Encoding.ASCII.GetBytes("PK package");
                System.Threading.Tasks.Task.Run(() =>
                {
                    while (listener.IsListening)
                    {
                        System.Net.HttpListenerContext ctx;
                        try { ctx = listener.GetContext(); } catch (Exception) { return; }
                        bool known = ctx.Request.Url.AbsolutePath == "/httpd-2.4.62-win64-VS17.zip";
                        ctx.Response.StatusCode = known ? 200 : 404;
                        if (known)
                            ctx.Response.OutputStream.Write(package, 0, package.Length);
                        ctx.Response.Close();
                    }
                });

                string repo = Path.Combine(work, "repo");
                OnUiThread(() =>
                {
                    using (FormMain form = Open())
                    {
                        string target = Path.Combine(repo, "httpd-2.4.62-win64-VS17.zip");
                        Assert.True(((System.Threading.Tasks.Task<bool>)Call(form, "DownloadFileWithHttpClient", url + "httpd-2.4.62-win64-VS17.zip", target)).GetAwaiter().GetResult());
                        Assert.Equal(package, File.ReadAllBytes(target));
                        Assert.Equal(new[] { target }, Directory.GetFiles(repo));
                        Assert.Equal(target, Call(form, "FindDownloadedApachePackage", repo));

                        Exception missing = Record.Exception(() => ((System.Threading.Tasks.Task<bool>)Call(form, "DownloadFileWithHttpClient", url + "httpd-2.4.99.zip", Path.Combine(repo, "httpd-2.4.99.zip"))).GetAwaiter().GetResult());
                        Assert.Contains("404", missing.Message);
                        Assert.Equal(new[] { target }, Directory.GetFiles(repo));
                        Assert.Null(Call(form, "FindDownloadedApachePackage", Path.Combine(work, "nothing")));
                    }
                });
            }
        }

        // ---------------------------------------------------------------- helpers

        private static string Text(FormMain form, string field)
        {
            return Field<BaseEdit>(form, field).Text;
        }

        private static void SetText(FormMain form, string field, string value)
        {
            Field<BaseEdit>(form, field).Text = value;
        }

        private static void AssertProxyAttributes(XElement connector)
        {
            Assert.Equal("proxy.example.test", (string)connector.Attribute("proxyName"));
            Assert.Equal("https", (string)connector.Attribute("scheme"));
            Assert.Equal("true", (string)connector.Attribute("secure"));
            Assert.Equal("443", (string)connector.Attribute("proxyPort"));
        }

        private static string[] SelectedContexts(FormMain form)
        {
            return Field<CheckedListBox>(form, "listProxyApplications").CheckedItems.Cast<CheckedListBoxItem>()
                .Select(x => (string)x.Value.GetType().GetProperty("ContextPath").GetValue(x.Value)).ToArray();
        }

        /// <summary>Two ELO Tomcats as the service discovery (WMI, Windows) finds them: A with an SSL connector only, B with HTTP 9090 and SSL 9443.</summary>
        private void AddTomcats(FormMain form)
        {
            var targets = Field<IList>(form, "eloTomcatTargets");
            targets.Add(MakeTomcat("tomcat-a", "<Connector port=\"8443\" protocol=\"org.apache.coyote.http11.Http11NioProtocol\" SSLEnabled=\"true\">\n      <SSLHostConfig><Certificate certificateKeystoreFile=\"conf/ssl/a.pfx\" type=\"RSA\"/></SSLHostConfig>\n    </Connector>", "ix-Archiv", "web-Archiv"));
            targets.Add(MakeTomcat("tomcat-b", "<Connector port=\"9090\" protocol=\"HTTP/1.1\" connectionTimeout=\"20000\"/>\n    <Connector port=\"9443\" SSLEnabled=\"true\"/>", "wf-Archiv"));
        }

        private object MakeTomcat(string name, string connectors, params string[] applications)
        {
            string dir = Path.Combine(work, name);
            string contexts = Path.Combine(dir, "conf", "Catalina", "localhost");
            Directory.CreateDirectory(contexts);
            File.WriteAllText(Path.Combine(dir, "conf", "server.xml"),
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<Server port=\"8005\" shutdown=\"SHUTDOWN\">\n  <Service name=\"Catalina\">\n    " + connectors +
                "\n    <Engine name=\"Catalina\" defaultHost=\"localhost\"/>\n  </Service>\n</Server>\n");
            foreach (string application in applications)
                File.WriteAllText(Path.Combine(contexts, application + ".xml"), "<Context/>");
            File.WriteAllText(Path.Combine(contexts, "readme.txt"), "not a context");
            return TomcatRow(dir, name);
        }

        private static object TomcatRow(string dir, string serviceName)
        {
            object row = Activator.CreateInstance(typeof(FormMain).GetNestedType("EloTomcatTargetRow", System.Reflection.BindingFlags.NonPublic), true);
            row.GetType().GetProperty("ServiceName").SetValue(row, serviceName);
            row.GetType().GetProperty("TomcatDirectory").SetValue(row, dir);
            row.GetType().GetProperty("ServerXmlPath").SetValue(row, Path.Combine(dir, "conf", "server.xml"));
            return row;
        }

        private static void WriteProxyConfig(string repository, string installDirectory, params string[] applications)
        {
            Directory.CreateDirectory(s_settings);
            File.WriteAllText(Path.Combine(s_settings, "proxy.json"), new JObject
            {
                ["repositoryPath"] = repository, ["installDirectory"] = installDirectory, ["serviceName"] = "Apache24",
                ["hostName"] = "proxy.example.test", ["protocol"] = "https", ["applications"] = new JArray(applications)
            }.ToString());
        }

        /// <summary>An Apache for Windows package as the download sites ship it: one folder Apache24 with bin, conf, modules.</summary>
        private static void MakeApachePackage(string zip, string httpdExe, DateTime written)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(zip));
            using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                Action<string, string> add = (name, text) =>
                {
                    using (var writer = new StreamWriter(archive.CreateEntry(name).Open()))
                        writer.Write(text);
                };
                add("Apache24/bin/httpd.exe", httpdExe);
                add("Apache24/modules/mod_proxy.so", "module");
                add("Apache24/conf/httpd.conf", string.Join("\n", "Define SRVROOT \"c:/Apache24\"", "LoadModule authz_core_module modules/mod_authz_core.so",
                    "#LoadModule proxy_module modules/mod_proxy.so", "#LoadModule proxy_http_module modules/mod_proxy_http.so",
                    "#LoadModule ssl_module modules/mod_ssl.so", "#LoadModule status_module modules/mod_status.so", "Listen 80", ""));
            }
            File.SetLastWriteTime(zip, written);
        }

        private static void WriteXcConfig(string endpoint, string secret)
        {
            Directory.CreateDirectory(s_settings);
            File.WriteAllText(Path.Combine(s_settings, "eloxc.json"), new JObject
            {
                ["type"] = "Graph", ["clientId"] = "xc-app", ["authMode"] = "Client Secret (Confidential)",
                ["authAppId"] = "auth-app", ["authTenantId"] = "tenant-1", ["authClientSecret"] = secret,
                ["azureEndpoint"] = endpoint, ["mailboxes"] = new JArray()
            }.ToString());
        }

        private X509Certificate2 AddToMachineStore(string base64)
        {
            var certificate = new X509Certificate2(Convert.FromBase64String(base64));
            using (var store = new X509Store(StoreName.My, StoreLocation.LocalMachine))
            {
                store.Open(OpenFlags.ReadWrite);
                store.Add(certificate);
            }
            added.Add(certificate);
            return certificate;
        }
    }
}
