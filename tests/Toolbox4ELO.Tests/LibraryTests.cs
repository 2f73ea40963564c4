using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Belveza.Net.WebClient;
using Belveza.Runtime.Wrappers.ECM.Flows;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Toolbox4ELO.Tests
{
    /// <summary>
    /// 009: WebClient6 against a small HttpListener on 127.0.0.1 that serves a page and two files.
    /// </summary>
    public class WebClientTests : IDisposable
    {
        private static readonly byte[] s_pdf = Enumerable.Range(0, 70000).Select(i => (byte)(i * 7)).ToArray();
        private readonly HttpListener m_listener = new HttpListener();
        private readonly string m_url;

        public WebClientTests()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            m_url = "http://127.0.0.1:" + port + "/";
            m_listener.Prefixes.Add(m_url);
            m_listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (m_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = m_listener.GetContext(); }
                catch (Exception) { return; }
                HttpListenerRequest request = context.Request;
                byte[] body = null;
                if (request.Url.AbsolutePath == "/page.html")
                    body = Encoding.UTF8.GetBytes("<html>" + request.HttpMethod + " name=" + request.QueryString["name"] + " token=" + request.Headers["X-Token"] + "</html>");
                else if (request.Url.AbsolutePath == "/files/scan.pdf")
                    body = s_pdf;
                else if (request.Url.AbsolutePath == "/files/readme.txt")
                    body = Encoding.UTF8.GetBytes("read me");
                else if (request.Url.AbsolutePath == "/cookie")
                    body = Encoding.UTF8.GetBytes("cookie=" + request.Headers["Cookie"]);
                request.InputStream.CopyTo(System.IO.Stream.Null);
                try
                {
                    context.Response.StatusCode = body == null ? 404 : 200;
                    if (body != null)
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
                catch (Exception) { }
            }
        }

        public void Dispose()
        {
            m_listener.Close();
        }

        [Fact]
        public void FetchesAPageAndDownloadsFiles()
        {
            using (WebClient6 client = new WebClient6(new Dictionary<string, string> { { "X-Token", "t1" } },
                new Dictionary<string, string> { { "name", "Jörg" } }))
            {
                Assert.Equal("<html>GET name=Jörg token=t1</html>", client.DownloadString(m_url + "page.html"));
                Assert.Equal(s_pdf, client.DownloadData(m_url + "files/scan.pdf"));
                Assert.Equal("read me", Encoding.UTF8.GetString(client.DownloadData(client.BuildUrl(m_url, "files/readme.txt"))));
            }
        }

        [Fact]
        public void DownloadStringWithAMethodBuildsTheQueryIntoTheUrl()
        {
            using (WebClient6 client = new WebClient6(new Dictionary<string, string> { { "X-Token", "t2" } },
                new Dictionary<string, string> { { "name", "a b" } }))
            {
                Assert.Equal("<html>GET name=a b token=t2</html>", client.DownloadString(m_url + "page.html", "GET"));
                Assert.Equal(m_url + "files?name=a+b", client.BuildUrl(m_url, "files"));

                // a cookie container assigned later is the one that both kinds of request send
                client.CookieContainer = new CookieContainer();
                client.CookieContainer.Add(new Cookie("session", "s1", "/", "127.0.0.1"));
                client.UseCookies = true;
                Assert.Equal("cookie=session=s1", client.DownloadString(m_url + "cookie", "GET"));
                Assert.Equal("cookie=session=s1", client.DownloadString(m_url + "cookie"));
            }
        }

        [Fact]
        public void UploadingAFileSendsTheHeadersAndTheValuesInTheQuery()
        {
            string file = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(file, "scan");
            using (WebClient6 client = new WebClient6(new Dictionary<string, string> { { "X-Token", "t3" } }))
            {
                Assert.Equal("<html>POST name=scan token=t3</html>",
                    client.UploadFileString(m_url + "page.html", file, new System.Collections.Specialized.NameValueCollection { { "name", "scan" } }));
                client.QueryString["name"] = "stream";
                Assert.Equal("<html>POST name=stream token=t3</html>",
                    Encoding.UTF8.GetString(client.UploadStream(m_url + "page.html", new System.IO.MemoryStream(s_pdf))));
            }
            System.IO.File.Delete(file);
        }

        [Fact]
        public void AMissingPageFailsWithNotFound()
        {
            using (WebClient6 client = new WebClient6())
            {
                WebException plain = Assert.Throws<WebException>(() => client.DownloadString(m_url + "missing.html"));
                Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)plain.Response).StatusCode);
                WebException withMethod = Assert.Throws<WebException>(() => client.DownloadString(m_url + "missing.html", "GET"));
                Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)withMethod.Response).StatusCode);
                Assert.Throws<WebException>(() => client.DownloadData(m_url + "files/missing.pdf"));
            }
        }
    }

    /// <summary>
    /// 012: a flows trigger read from JSON and written back to JSON.
    /// </summary>
    public class FlowsTriggerTests
    {
        [Fact]
        public void DefaultTriggerGoesToJsonAndBack()
        {
            FlowsTriggerClass trigger = FlowsTriggerClass.CreateDefault();
            trigger.Description = "new file";
            string json = JsonConvert.SerializeObject(trigger);

            JObject written = JObject.Parse(json);
            Assert.Equal("TRIGGER_MANUAL", (string)written["type"]);
            Assert.Equal("new file", (string)written["description"]);
            Assert.Equal("insert", (string)written["actionDefinition"]["clientInfo"]["ribbon"]["positions"][0]["group"]["id"]);
            Assert.Equal("object", (string)written["flowAction"]["outputSchema"]["type"]);

            FlowsTriggerClass read = FlowsTriggerClass.FromJson(json);
            Assert.Equal("b9c175ce-7af4-4929-aedf-09619ab65e27", read.Id);
            Assert.Equal("new file", read.Description);
            Assert.Equal("1.2", read.Version);
            Assert.True(read.Synchronous);
            Assert.True(read.IsTile());
            Assert.Equal("bc387665-c3f6-4a1f-a3ba-40d19f73d23c", read.GetIconId());
            Assert.Equal(new[] { "MIMEVEX.FLOW_TRIGGER_LABEL.NEW_FILE_AVQW", "MIMEVEX.FLOW_TRIGGER_HINT.NEW_FILE_AVQW", "insert", "new" },
                read.GetTranslationKeys());
        }

        [Fact]
        public void TriggerWithoutClientInfoIsNoTileAndAddsOnlyNewKeys()
        {
            FlowsTriggerClass trigger = FlowsTriggerClass.FromJson(
                "{\"id\":\"t1\",\"actionDefinition\":{\"label\":\"L\",\"hint\":\"H\"},\"multiActive\":true}");

            Assert.True(trigger.MultiActive);
            Assert.False(trigger.IsTile());
            Assert.Null(trigger.GetIconId());
            List<string> keys = new List<string> { "L" };
            Assert.Same(keys, trigger.GetTranslationKeys(keys));
            Assert.Equal(new[] { "L", "H" }, keys);
            Assert.Empty(FlowsTriggerClass.FromJson("{\"id\":\"t2\"}").GetTranslationKeys());
        }
    }
}
