using System;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Xunit;

namespace CalriZa.Tests
{
	/// <summary>Expand-ZipFile of WelvaRio.Core, imported into PowerShell as a script would.</summary>
	public class ExpandZipFileTests : IDisposable
	{
		readonly string dir = Directory.CreateTempSubdirectory("zip").FullName;

		public void Dispose() => Directory.Delete(dir, true);

		string MakeZip(string name, string password = null)
		{
			string path = Path.Combine(dir, name);
			using (var zip = new Ionic.Zip.ZipFile()) {
				if (password != null) zip.Password = password;
				zip.AddEntry("a.txt", "alpha");
				zip.AddEntry("sub/b.txt", "beta");
				zip.Save(path);
			}
			return path;
		}

		static void Run(string script)
		{
			using var ps = PowerShell.Create(InitialSessionState.CreateDefault2());
			ps.AddScript("Import-Module '" + Path.Combine(AppContext.BaseDirectory, "WelvaRio.Core.dll") + "'; " + script);
			ps.Invoke();
			if (ps.HadErrors)
				throw new InvalidOperationException(string.Join("; ", ps.Streams.Error.Select(e => e.Exception.Message)));
		}

		[Fact]
		public void ExpandsIntoSubDirAndDeletesTheZip()
		{
			string zip = MakeZip("pack.zip");
			Run($"Expand-ZipFile -FileName '{zip}' -OutputDir '{dir}' -MakeSubDir -DeleteFile");
			Assert.Equal("alpha", File.ReadAllText(Path.Combine(dir, "pack", "a.txt")));
			Assert.Equal("beta", File.ReadAllText(Path.Combine(dir, "pack", "sub", "b.txt")));
			Assert.False(File.Exists(zip));
		}

		[Fact]
		public void ExpandsWithSharpCompressAndPassword()
		{
			string zip = MakeZip("secret.zip", "pw1");
			string outDir = Path.Combine(dir, "out");
			Run($"Expand-ZipFile -FileName '{zip}' -OutputDir '{outDir}' -UseSharpCompress -Password pw1");
			Assert.Equal("beta", File.ReadAllText(Path.Combine(outDir, "sub", "b.txt")));
			Assert.True(File.Exists(zip));
		}

		[Fact]
		public void WrongPasswordIsReported()
		{
			string zip = MakeZip("locked.zip", "right");
			var e = Assert.ThrowsAny<Exception>(() => Run($"Expand-ZipFile -FileName '{zip}' -OutputDir '{dir}' -Password wrong"));
			Assert.Contains("password", e.Message, StringComparison.OrdinalIgnoreCase);
		}
	}
}
