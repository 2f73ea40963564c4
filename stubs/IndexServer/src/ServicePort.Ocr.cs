// Stand-in for the IndexServer client library: the server's OCR (processOcr). It hands the image on to the
// `tesseract` program (Debian: tesseract-ocr, tesseract-ocr-eng) where one is on the PATH; the rectangles
// become a UZN zone file beside the image. Without the program it fails as a server without OCR does.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace JalteTia.IndexServer
{
	public partial class IXConnIXServicePortIF_2
	{
		public OcrResult processOcr(OcrInfo info)
		{
			Do(me => { });
			string exe = (Environment.GetEnvironmentVariable("PATH") ?? "").Split(Path.PathSeparator)
				.SelectMany(d => new[] { Path.Combine(d, "tesseract"), Path.Combine(d, "tesseract.exe") }).FirstOrDefault(File.Exists);
			if (exe == null)
				throw new IXServerException("[ELOIX:5030]", "OCR service not available on this server");

			string dir = Path.Combine(Path.GetTempPath(), "ixocr-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			try
			{
				string image = Path.Combine(dir, "image.img");
				File.WriteAllBytes(image, info?.imageData?.data ?? new byte[0]);
				string args = "\"" + image + "\" stdout";
				var langs = (info?.languages ?? new string[0]).Where(x => !string.IsNullOrEmpty(x)).ToArray();
				if (langs.Length > 0) args += " -l " + string.Join("+", langs);
				if (info?.rects != null && info.rects.Length > 0)
				{
					File.WriteAllLines(Path.Combine(dir, "image.uzn"), info.rects.Select(x => x.left + " " + x.top + " " + (x.right - x.left) + " " + (x.bottom - x.top) + " Text/Latin"));
					args += " --psm 4";
				}
				var psi = new ProcessStartInfo(exe, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, CreateNoWindow = true };
				using (var p = System.Diagnostics.Process.Start(psi))
				{
					var output = p.StandardOutput.ReadToEndAsync();
					var errors = p.StandardError.ReadToEndAsync();
					if (!p.WaitForExit(info != null && info.timeoutSeconds > 0 ? info.timeoutSeconds * 1000 : -1))
					{
						p.Kill();
						throw new IXServerException("[ELOIX:5030]", "OCR timed out after " + info.timeoutSeconds + " seconds");
					}
					p.WaitForExit();
					if (p.ExitCode != 0)
						throw new IXServerException("[ELOIX:5030]", "OCR failed: " + errors.Result.Trim());
					return new OcrResult { text = output.Result.TrimEnd('\f', '\n', '\r', ' ') };
				}
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}
	}
}
