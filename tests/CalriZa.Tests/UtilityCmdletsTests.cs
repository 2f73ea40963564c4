using System;
using System.Collections;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using JalteTia.IndexServer;
using Xunit;

namespace CalriZa.Tests
{
	/// <summary>Imaging, OCR, QR codes, conversions and utilities of the module, run as a script runs them.</summary>
	public class UtilityCmdletsTests : IDisposable
	{
		readonly string dir = Directory.CreateTempSubdirectory("utils").FullName;

		public void Dispose() => Directory.Delete(dir, true);

		string WriteFile(string name, string text) => WriteFile(name, Encoding.UTF8.GetBytes(text));

		string WriteFile(string name, byte[] data)
		{
			string path = Path.Combine(dir, name);
			File.WriteAllBytes(path, data);
			return path;
		}

		// ---- OCR ----

		static readonly bool HasTesseract = (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator).Any(d => File.Exists(Path.Combine(d, "tesseract")));

		// Block letters of 5x7 dots, one string per row.
		static readonly Hashtable Glyphs = new Hashtable {
			['A'] = "01110 10001 10001 11111 10001 10001 10001", ['B'] = "11110 10001 10001 11110 10001 10001 11110",
			['D'] = "11110 10001 10001 10001 10001 10001 11110", ['E'] = "11111 10000 10000 11110 10000 10000 11111",
			['H'] = "10001 10001 10001 11111 10001 10001 10001", ['L'] = "10000 10000 10000 10000 10000 10000 11111",
			['O'] = "01110 10001 10001 10001 10001 10001 01110", ['R'] = "11110 10001 10001 11110 10100 10010 10001",
			['T'] = "11111 00100 00100 00100 00100 00100 00100", ['W'] = "10001 10001 10001 10101 10101 10101 01010",
			[' '] = "00000 00000 00000 00000 00000 00000 00000" };

		/// <summary>A grey scale image (PGM) of 460x220 pixels: "HELLO WORLD" at y 20-62, "ORDER TABLE" at y 140-182.</summary>
		static byte[] ScanImage()
		{
			const int W = 460, H = 220, S = 6;
			var px = Enumerable.Repeat((byte)255, W * H).ToArray();
			foreach (var (text, y0) in new[] { ("HELLO WORLD", 20), ("ORDER TABLE", 140) })
				for (int i = 0; i < text.Length; i++)
				{
					var rows = ((string)Glyphs[text[i]]).Split(' ');
					for (int r = 0; r < 7; r++)
						for (int c = 0; c < 5; c++)
							if (rows[r][c] == '1')
								for (int d = 0; d < S * S; d++)
									px[(y0 + r * S + d / S) * W + 20 + i * 6 * S + c * S + d % S] = 0;
				}
			return Encoding.ASCII.GetBytes($"P5 {W} {H} 255\n").Concat(px).ToArray();
		}

		[Fact]
		public void GetELOOCRReadsTheTextOfAnImageThroughTheServer()
		{
			using var host = new ModuleHost();
			string image = WriteFile("scan.pgm", ScanImage());
			if (!HasTesseract)
			{
				var ex = Assert.Throws<InvalidOperationException>(() => host.Run("Get-ELOOCR -FileName $args[0] -Language eng", image));
				Assert.Contains("OCR service not available", ex.Message);
				return;
			}
			string text = (string)host.Run("Get-ELOOCR -FileName $args[0] -Language eng", image).Single().BaseObject;
			Assert.Equal(new[] { "HELLO WORLD", "ORDER TABLE" }, text.Split('\n', StringSplitOptions.RemoveEmptyEntries));
		}

		[Fact]
		public void GetELOOCRRectangleLimitsTheRecognitionToItsArea()
		{
			using var host = new ModuleHost();
			string image = WriteFile("scan.pgm", ScanImage());
			var rect = host.Run("Get-ELOOCRRectangle -Left 0 -Top 120 -Width 460 -Height 100").Single().BaseObject;
			Assert.Equal((120, 0, 100), ((int)rect.GetType().GetProperty("Top").GetValue(rect), (int)rect.GetType().GetProperty("Bottom").GetValue(rect), (int)rect.GetType().GetProperty("Height").GetValue(rect)));
			if (!HasTesseract)
				return;
			string text = (string)host.Run("Get-ELOOCR -FileName $args[0] -Language eng -Rectangles $args[1]", image, rect).Single().BaseObject;
			Assert.Equal("ORDER TABLE", text.Trim());
			// Right and Bottom, when given, take the place of Width and Height.
			text = (string)host.Run("Get-ELOOCR -FileName $args[0] -Language eng -Rectangles (Get-ELOOCRRectangle -Left 10 -Top 10 -Right 450 -Bottom 80)", image).Single().BaseObject;
			Assert.Equal("HELLO WORLD", text.Trim());
		}

		[Fact]
		public void GetELOOCRReportsAMissingFileAndAnUnknownLanguage()
		{
			using var host = new ModuleHost();
			var ex = Assert.Throws<InvalidOperationException>(() => host.Run("Get-ELOOCR -FileName $args[0] -Language eng", Path.Combine(dir, "none.png")));
			Assert.Contains("none.png", ex.Message);
			if (!HasTesseract)
				return;
			ex = Assert.Throws<InvalidOperationException>(() => host.Run("Get-ELOOCR -FileName $args[0] -Language xx9", WriteFile("scan.pgm", ScanImage())));
			Assert.Contains("OCR failed", ex.Message);
		}

		// ---- QR codes ----

		[Fact]
		public void BuildQRCodePayloadBuildsThePayloadOfEachKind()
		{
			using var host = new ModuleHost(connect: false);
			Assert.Equal("WIFI:T:WPA;S:office;P:pw1;;", host.Run("Build-QRCodePayload -SSID office -Password pw1 -AsString").Single().BaseObject);
			Assert.Equal("http://example.org/a", host.Run("Build-QRCodePayload -Url http://example.org/a").Single().ToString());
			Assert.Equal("sms:+4930123?body=hi", host.Run("Build-QRCodePayload -PhoneNumber +4930123 -SMSMessage hi").Single().ToString());
			Assert.StartsWith("mms", host.Run("Build-QRCodePayload -PhoneNumber +4930123 -MMSMessage hi").Single().ToString());
			Assert.Equal("tel:+4930123", host.Run("Build-QRCodePayload -PhoneNumber +4930123").Single().ToString());
			string giro = host.Run("Build-QRCodePayload -IBAN DE89370400440532013000 -BIC COBADEFFXXX -ReceiverName Max -Amount 12.5 -PaymentReference Inv1").Single().ToString();
			Assert.Equal(new[] { "BCD", "COBADEFFXXX", "Max", "DE89370400440532013000", "EUR12.50", "Inv1" }, giro.Split('\n').Where(l => l.Length > 0 && l != "001" && l != "2" && l != "SCT"));
			// A Girocode without BIC, or no value at all, gives no payload.
			Assert.Empty(host.Run("Build-QRCodePayload -IBAN DE89370400440532013000 -ReceiverName Max -Amount 1"));
			Assert.Empty(host.Run("Build-QRCodePayload"));
		}

		[Fact]
		public void BuildQRCodeImageRendersThroughSystemDrawing()
		{
			using var host = new ModuleHost(connect: false);
			string png = Path.Combine(dir, "qr.png");
			if (OperatingSystem.IsWindows())
			{
				host.Run("Build-QRCodePayload -Url http://example.org | Build-QRCodeImage -FileName $args[0] -PixelsPerModule 4", png);
				Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(png).Take(4));
				return;
			}
			// The code is encoded, then GDI+ (Windows only on .NET 10) is asked for the bitmap.
			var ex = Assert.Throws<InvalidOperationException>(() => host.Run("Build-QRCodeImage -BarcodeText hello -FileName $args[0]", png));
			Assert.Contains("gdiplus", ex.Message, StringComparison.OrdinalIgnoreCase);
			Assert.False(File.Exists(png));
		}

		// ---- dates, time stamps, JSON ----

		[Fact]
		public void ConvertFromELODateReadsEachFormOfPipelineInput()
		{
			using var host = new ModuleHost(connect: false);
			var res = host.Run("65000000, '20240131', '20240131123456', '2024.01.31.12.34.56' | ConvertFrom-ELODate").Select(o => (DateTime)o.BaseObject).ToList();
			Assert.Equal(new DateTime(1899, 12, 30).AddMinutes(65000000), res[0]);
			Assert.Equal(new DateTime(2024, 1, 31), res[1]);
			Assert.Equal(new DateTime(2024, 1, 31, 12, 34, 56), res[2]);
			Assert.Equal(new DateTime(2024, 1, 31, 12, 34, 56, DateTimeKind.Utc).ToLocalTime(), res[3]);
			// An explicit type is taken as given; text of no known form is refused.
			Assert.Equal(new DateTime(1899, 12, 30).AddMinutes(20240131), host.Run("ConvertFrom-ELODate 20240131 -DateType NumericDate").Single().BaseObject);
			Assert.Throws<InvalidOperationException>(() => host.Run("ConvertFrom-ELODate 'abc'"));
		}

		[Fact]
		public void ConvertToELODateGivesTheNumericDateOrTheTimestamp()
		{
			using var host = new ModuleHost(connect: false);
			var date = new DateTime(2024, 1, 31, 12, 34, 56, DateTimeKind.Local);
			Assert.Equal((int)(date - new DateTime(1899, 12, 30)).TotalMinutes, host.Run("ConvertTo-ELODate -Input $args[0]", date).Single().BaseObject);
			string stamp = (string)host.Run("ConvertTo-ELODate -Input $args[0] -Timestamp", date).Single().BaseObject;
			Assert.Equal(date.ToUniversalTime().ToString("yyyy.MM.dd.HH.mm.ss"), stamp);
			Assert.Equal(date, host.Run("ConvertFrom-ELODate $args[0]", stamp).Single().BaseObject);
		}

		[Fact]
		public void GetELOTimestampGivesNowOrTheParsedStamp()
		{
			using var host = new ModuleHost(connect: false);
			Assert.Equal("2024.01.31.12.34.56", host.Run("(Get-ELOTimestamp -TimestampString '2024.01.31.12.34.56').ToString()").Single().BaseObject);
			var now = DateTime.ParseExact(host.Run("(Get-ELOTimestamp).ToString()").Single().ToString(), "yyyy.MM.dd.HH.mm.ss", null);
			Assert.InRange(now, DateTime.UtcNow.AddMinutes(-1), DateTime.UtcNow.AddMinutes(1));
			Assert.Throws<InvalidOperationException>(() => host.Run("Get-ELOTimestamp -TimestampString 31.01.2024"));
		}

		[Fact]
		public void ConvertFromELOJsonReadsTextOrFileAsTokenHashtableOrList()
		{
			using var host = new ModuleHost(connect: false);
			Assert.Equal("x", host.Run("(ConvertFrom-ELOJson -InputObject '{\"a\":1,\"b\":{\"c\":\"x\"}}' -Path b.c).ToString()").Single().BaseObject);
			var h = (Hashtable)host.Run("ConvertFrom-ELOJson -InputObject '{\"a\":1,\"b\":\"y\"}' -AsHashtable").Single().BaseObject;
			Assert.Equal(("1", "y"), (h["a"], h["b"]));
			string file = WriteFile("list.json", "[{\"name\":\"a\"},{\"name\":\"b\"}]");
			var list = (ArrayList)host.Run("ConvertFrom-ELOJson -InputObject $args[0] -AsList", file).Single().BaseObject;
			Assert.Equal(new[] { "a", "b" }, list.Cast<Hashtable>().Select(x => x["name"]));
			Assert.Throws<InvalidOperationException>(() => host.Run("ConvertFrom-ELOJson -InputObject '{\"a\":'"));
		}

		[Fact]
		public void ConvertToELOJsonConvertsXmlObjectsAndHashtables()
		{
			using var host = new ModuleHost(connect: false);
			Assert.Equal("{\"r\":{\"a\":[\"1\",\"2\"]}}", host.Run("ConvertTo-ELOJson -XMLData '<r><a>1</a><a>2</a></r>'").Single().BaseObject);
			Assert.Equal("{\"firstName\":\"Max\"}", host.Run("ConvertTo-ELOJson -Hashtable @{FirstName='Max'} -CamelCasing").Single().BaseObject);
			Assert.Equal("{\n  \"Key\": \"a\",\n  \"Value\": 1\n}",
				((string)host.Run("ConvertTo-ELOJson -InputObject ([System.Collections.Generic.KeyValuePair[string,int]]::new('a', 1)) -Formatted").Single().BaseObject).Replace("\r\n", "\n"));
			Assert.Throws<InvalidOperationException>(() => host.Run("ConvertTo-ELOJson -XMLData '<r>'"));
		}

		// ---- text and names ----

		[Fact]
		public void FormatCSVJoinsValuesAndFieldsOfObjectsAndSords()
		{
			using var host = new ModuleHost();
			Assert.Equal("'a';'b'", host.Run("Format-CSV -Data ([string[]]('a','b')) -FieldList ';' -Quotes \"'\"").Single().BaseObject);
			Assert.Equal(Path.GetFileName(dir) + "!;" + dir, host.Run("Get-Item $args[0] | Format-CSV -FieldList ';{Name} & ''!'';FullName'", dir).Single().BaseObject);
			host.Run("Set-ELOObjectKey -ObjectID 2 -MaskId Invoice -Name INVOICE_NO -Value 'R-17'");
			var sord = (Sord)host.Run("Get-ELOObject -ObjectID 2 -ReturnSord").Single().BaseObject;
			Assert.Equal("R-17|elodms://" + sord.guid + "|", host.Run("Get-ELOObject -ObjectID 2 -ReturnSord | Format-CSV -Delimiter '|' -FieldList ';INVOICE_NO;{$DmsLink};nofield'").Single().BaseObject);
		}

		[Fact]
		public void FormatELOUserNameReplacesDiacritics()
		{
			using var host = new ModuleHost(connect: false);
			Assert.Equal("Juergen Muessig-Lopez", host.Run("Format-ELOUserName -UserName 'Jürgen Müßig-López'").Single().BaseObject);
		}

		[Fact]
		public void NewComparerSortsByItsScript()
		{
			using var host = new ModuleHost(connect: false);
			var res = host.Run("$c = New-Comparer { param($a, $b) $a.Length - $b.Length }; $l = [System.Collections.ArrayList]@('ccc','a','bb'); $l.Sort($c); $l");
			Assert.Equal(new[] { "a", "bb", "ccc" }, res.Select(o => o.BaseObject));
		}

		[Fact]
		public void NewRandomPasswordFollowsMaskCharacterSetsAndLength()
		{
			using var host = new ModuleHost(connect: false);
			Assert.Matches("^[0-9]{2}[A-Z]{2}[a-z]{2}[^A-Za-z0-9]$", (string)host.Run("New-RandomPassword -Mask nnAAaac").Single().BaseObject);
			Assert.Matches("^[0-9]{12}$", (string)host.Run("New-RandomPassword -Min 12 -Max 12 -Numbers").Single().BaseObject);
			var two = host.Run("New-RandomPassword; New-RandomPassword").Select(o => (string)o.BaseObject).ToList();
			Assert.NotEqual(two[0], two[1]);
			string enc = (string)host.Run("New-RandomPassword -Mask nnnn -Encrypt").Single().BaseObject;
			Assert.Matches("^[0-9]{4}$", Belveza.Security.Utils.DecryptPassword(enc));
		}

		[Fact]
		public void TestELOGuidAcceptsBracedGuidsOnly()
		{
			using var host = new ModuleHost(connect: false);
			var res = host.Run("'(8B7A5C2D-1E3F-4A5B-9C8D-7E6F5A4B3C2D)', ' {8b7a5c2d-1e3f-4a5b-9c8d-7e6f5a4b3c2d} ', '8B7A5C2D-1E3F-4A5B-9C8D-7E6F5A4B3C2D', '(nope)' | % { Test-ELOGuid $_ }");
			Assert.Equal(new object[] { true, true, false, false }, res.Select(o => o.BaseObject));
		}

		[Fact]
		public void OutELOGuidWritesEachGuidLineOnce()
		{
			using var host = new ModuleHost(connect: false);
			string file = WriteFile("ids.txt", "(8B7A5C2D-1E3F-4A5B-9C8D-7E6F5A4B3C2D)\nnote (11111111-2222-3333-4444-555555555555)\n11111111222233334444555555555555\n(8B7A5C2D-1E3F-4A5B-9C8D-7E6F5A4B3C2D)\n");
			var res = host.Run("Out-ELOGuid -InputFile $args[0]", file).Select(o => o.BaseObject);
			Assert.Equal(new[] { "(8B7A5C2D-1E3F-4A5B-9C8D-7E6F5A4B3C2D)", "11111111222233334444555555555555" }, res);
			string outFile = Path.Combine(dir, "out.txt");
			Assert.Empty(host.Run("Out-ELOGuid -InputFile $args[0] -OutputFile $args[1]", file, outFile));
			Assert.Equal("(8B7A5C2D-1E3F-4A5B-9C8D-7E6F5A4B3C2D)\r\n11111111222233334444555555555555\r\n", File.ReadAllText(outFile));
			Assert.Throws<InvalidOperationException>(() => host.Run("Out-ELOGuid -InputFile $args[0]", Path.Combine(dir, "none.txt")));
		}

		// ---- web ----

		/// <summary>An HttpListener on 127.0.0.1 answering each request with the handler's text (status 404 for null);
		/// with basicAuth, a request without credentials gets the Basic challenge (401).</summary>
		sealed class WebServer : IDisposable
		{
			readonly HttpListener listener = new HttpListener();
			public readonly string Url;
			public WebServer(Func<HttpListenerContext, string> handler, bool basicAuth = false)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
				probe.Stop();
				listener.Prefixes.Add(Url);
				listener.Start();
				Task.Run(() =>
				{
					while (listener.IsListening)
					{
						HttpListenerContext ctx;
						try { ctx = listener.GetContext(); } catch (Exception) { return; }
						bool challenge = basicAuth && ctx.Request.Headers["Authorization"] == null;
						if (challenge) ctx.Response.AddHeader("WWW-Authenticate", "Basic realm=\"test\"");
						string text = challenge ? "" : handler(ctx);
						ctx.Response.StatusCode = challenge ? 401 : text == null ? 404 : 200;
						var data = Encoding.UTF8.GetBytes(text ?? "");
						ctx.Response.OutputStream.Write(data, 0, data.Length);
						ctx.Response.Close();
					}
				});
			}
			public void Dispose() => listener.Close();
		}

		static string Page(HttpListenerContext ctx)
		{
			string auth = ctx.Request.Headers["Authorization"];
			string user = auth == null ? null : Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring("Basic ".Length)));
			switch (ctx.Request.Url.AbsolutePath)
			{
				case "/": return "<html><head><meta http-equiv=\"refresh\" content=\"0; URL=next.html\"></head></html>";
				case "/next.html": return "next page" + (user != null ? " for " + user : "");
				case "/echo/": return ctx.Request.Url.Query;
				default: return null;
			}
		}

		[Fact]
		public void GetWebPageDownloadsAndFollowsTheMetaRefresh()
		{
			using var server = new WebServer(Page);
			using var host = new ModuleHost(connect: false);
			Assert.Equal("next page", host.Run("Get-WebPage -URL $args[0]", server.Url.TrimEnd('/')).Single().BaseObject);
			var ex = Assert.Throws<InvalidOperationException>(() => host.Run("Get-WebPage -URL $args[0]", server.Url + "missing"));
			Assert.Contains("404", ex.Message);
		}

		[Fact]
		public void GetWebPageSendsTheCredentials()
		{
			using var server = new WebServer(Page, basicAuth: true);
			using var host = new ModuleHost(connect: false);
			Assert.Equal("next page for jdoe:secret", host.Run("Get-WebPage -URL $args[0] -UserName jdoe -Password secret", server.Url).Single().BaseObject);
			Assert.Throws<InvalidOperationException>(() => host.Run("Get-WebPage -URL $args[0]", server.Url));
		}

		[Fact]
		public void NewELOWebClientCarriesTheQueryStringAndDecryptedCredentials()
		{
			using var server = new WebServer(Page, basicAuth: true);
			using var host = new ModuleHost(connect: false);
			string enc = Belveza.Security.Utils.EncryptPassword("secret");
			var res = host.Run("$wc = New-ELOWebClient -UserName jdoe -Password $args[0] -QueryString @{ a = '1' }; $wc.DownloadString($args[1] + 'next.html'); $wc.DownloadString($args[1] + 'echo/')", enc, server.Url);
			Assert.Equal(new object[] { "next page for jdoe:secret", "?a=1" }, res.Select(o => o.BaseObject));
			Assert.Equal("plain", ((NetworkCredential)((WebClient)host.Run("New-ELOWebClient -UserName u -Password plain").Single().BaseObject).Credentials).Password);
		}

		[Fact]
		public void GetHTMLDataSetReadsEveryTableOfTheFile()
		{
			using var host = new ModuleHost(connect: false);
			string file = WriteFile("page.html", "<html><body><table><tr><th>Name</th><th>Name</th></tr><tr><td>a</td><td>1</td></tr><tr><td>b</td><td>2</td></tr></table>"
				+ "<p>text</p><table><tr><td>Key</td><td>Value</td></tr><tr><td>x</td><td>y</td></tr></table></body></html>");
			var ds = (DataSet)host.Run("Get-HTMLDataSet -FileName $args[0]", file).Single().BaseObject;
			Assert.Equal(2, ds.Tables.Count);
			Assert.Equal(new[] { "Name", "Name1" }, ds.Tables[0].Columns.Cast<DataColumn>().Select(c => c.ColumnName));
			Assert.Equal(new[] { "a|1", "b|2" }, ds.Tables[0].Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));
			Assert.Equal(new[] { "Key", "Value" }, ds.Tables[1].Columns.Cast<DataColumn>().Select(c => c.ColumnName));
			Assert.Equal("x|y", string.Join("|", ds.Tables[1].Rows[0].ItemArray));
			Assert.Empty(((DataSet)host.Run("Get-HTMLDataSet -FileName $args[0]", WriteFile("none.html", "<p>no tables</p>")).Single().BaseObject).Tables);
			Assert.Throws<InvalidOperationException>(() => host.Run("Get-HTMLDataSet -FileName $args[0]", Path.Combine(dir, "missing.html")));
		}

		// ---- files ----

		/// <summary>A compound file (header, one FAT sector, one directory sector) whose root holds one empty stream.</summary>
		static byte[] CompoundFile(string streamName)
		{
			var f = new byte[3 * 512];
			new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 }.CopyTo(f, 0);
			void I16(int at, int v) => BitConverter.GetBytes((ushort)v).CopyTo(f, at);
			void I32(int at, uint v) => BitConverter.GetBytes(v).CopyTo(f, at);
			I16(24, 0x3E); I16(26, 3); I16(28, 0xFFFE); I16(30, 9); I16(32, 6);
			I32(44, 1); I32(48, 1); I32(56, 0x1000); I32(60, 0xFFFFFFFE); I32(68, 0xFFFFFFFE);
			for (int i = 0; i < 109; i++) I32(76 + 4 * i, i == 0 ? 0 : 0xFFFFFFFF);
			for (int i = 0; i < 128; i++) I32(512 + 4 * i, i == 0 ? 0xFFFFFFFD : i == 1 ? 0xFFFFFFFE : 0xFFFFFFFF);
			void Entry(int n, string name, byte type, uint child)
			{
				int at = 1024 + 128 * n;
				Encoding.Unicode.GetBytes(name).CopyTo(f, at);
				I16(at + 64, name.Length == 0 ? 0 : (name.Length + 1) * 2);
				f[at + 66] = type; f[at + 67] = 1;
				I32(at + 68, 0xFFFFFFFF); I32(at + 72, 0xFFFFFFFF); I32(at + 76, child);
				I32(at + 116, type == 0 ? 0 : 0xFFFFFFFE);
			}
			Entry(0, "Root Entry", 5, 1);
			Entry(1, streamName, 2, 0xFFFFFFFF);
			Entry(2, "", 0, 0xFFFFFFFF);
			Entry(3, "", 0, 0xFFFFFFFF);
			return f;
		}

		[Fact]
		public void IsMSGFileAndIsPDFTellTheFileKinds()
		{
			using var host = new ModuleHost(connect: false);
			string msg = WriteFile("mail.msg", CompoundFile("__properties_version1.0"));
			string doc = WriteFile("word.doc", CompoundFile("WordDocument"));
			string pdf = WriteFile("a.pdf", "%PDF-1.4\n1 0 obj<<>>endobj\ntrailer<<>>\n%%EOF\n");
			string missing = Path.Combine(dir, "none.msg");
			var res = host.Run("foreach ($f in $args) { Is-MSGFile -FileName $f; Is-PDF -FileName $f }", msg, doc, pdf, missing).Select(o => o.BaseObject);
			Assert.Equal(new object[] { true, false, false, false, false, true, false, false }, res);
		}

		[Fact]
		public void ExportELOMailMessageWritesAnEmlFile()
		{
			using var host = new ModuleHost(connect: false);
			string eml = Path.Combine(dir, "mail.eml");
			host.Run("$m = New-Object System.Net.Mail.MailMessage 'a@example.org', 'b@example.org', 'Offer 7', 'Body line'; $m.CC.Add('c@example.org'); Export-ELOMailMessage -EMLFileName $args[0] -Message $m", eml);
			string text = File.ReadAllText(eml);
			foreach (var line in new[] { "X-Sender: a@example.org", "X-Receiver: c@example.org", "From: a@example.org", "To: b@example.org", "Cc: c@example.org", "Subject: Offer 7", "\r\n\r\nBody line" })
				Assert.Contains(line, text);
		}

		[Fact]
		public void ExpandELOZipFileExtractsIntoASubDirectory()
		{
			using var host = new ModuleHost(connect: false);
			string zip = Path.Combine(dir, "pack.zip");
			using (var z = ZipFile.Open(zip, ZipArchiveMode.Create))
			{
				using (var w = new StreamWriter(z.CreateEntry("a.txt").Open())) w.Write("alpha");
				using (var w = new StreamWriter(z.CreateEntry("sub/b.txt").Open())) w.Write("beta");
			}
			host.Run("Expand-ELOZipFile -FileName $args[0] -OutputDir $args[1] -MakeSubDir", zip, dir);
			Assert.Equal("alpha", File.ReadAllText(Path.Combine(dir, "pack", "a.txt")));
			Assert.Equal("beta", File.ReadAllText(Path.Combine(dir, "pack", "sub", "b.txt")));
			Assert.Throws<InvalidOperationException>(() => host.Run("Expand-ELOZipFile -FileName $args[0] -OutputDir $args[1]", Path.Combine(dir, "none.zip"), dir));
		}

		[Fact]
		public void BuildMAMLDescribesTheModuleCmdlets()
		{
			using var host = new ModuleHost(connect: false);
			var xd = (XmlDocument)host.Run("Build-MAML").Single().BaseObject;
			var ns = new XmlNamespaceManager(xd.NameTable);
			ns.AddNamespace("command", "http://schemas.microsoft.com/maml/dev/command/2004/10");
			ns.AddNamespace("maml", "http://schemas.microsoft.com/maml/2004/10");
			var names = xd.SelectNodes("//command:command/command:details/command:name", ns).Cast<XmlNode>().Select(n => n.InnerText).ToList();
			var cmdlets = host.Run("Get-Command -Module CalriZa -CommandType Cmdlet | % Name").Select(o => (string)o.BaseObject).ToList();
			Assert.Equal(cmdlets.OrderBy(x => x), names.OrderBy(x => x));
			var ocr = xd.SelectSingleNode("//command:command[command:details/command:name='Get-ELOOCR']", ns);
			var file = ocr.SelectSingleNode("command:parameters/command:parameter[maml:name='FileName']", ns);
			Assert.Equal(("true", "File name to recognize", "String"), (file.Attributes["required"].Value, file.SelectSingleNode("maml:description/maml:para", ns).InnerText, file.SelectSingleNode("command:parameterValue", ns).InnerText));
			Assert.Equal("Build MAML documentation for PowerShell commands", xd.SelectSingleNode("//command:command[command:details/command:name='Build-MAML']/maml:description/maml:para", ns).InnerText);
		}
	}
}
