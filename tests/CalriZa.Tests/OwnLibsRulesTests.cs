using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Belveza.DMS.EloNativeClient.ELO.Security;
using Belveza.Parsers.Expressions;
using Belveza.Security;
using Belveza.Security.LicenseManagement;
using Belveza.Utils;
using Xunit;
using Assert = Xunit.Assert;

namespace CalriZa.Tests
{
	/// <summary>Rules of the own libraries the cmdlets rest on: profile passwords, ACL strings, ISO dates, expressions, licence containers.</summary>
	public class OwnLibsRulesTests
	{
		[Fact]
		public void PasswordsRoundTripAndOnlyOwnCipherTextCountsAsEncrypted()
		{
			string enc = Belveza.Security.Utils.EncryptPassword("Geheim ÄÖÜ 1!");
			Assert.True(Belveza.Security.Utils.IsEncrypted(enc));
			Assert.Equal("Geheim ÄÖÜ 1!", Belveza.Security.Utils.DecryptPassword(enc));
			Assert.NotEqual(enc, Belveza.Security.Utils.EncryptPassword("Geheim ÄÖÜ 1!"));

			Assert.False(Belveza.Security.Utils.IsEncrypted("Geheim"));
			Assert.False(Belveza.Security.Utils.IsEncrypted("{AES}not base64"));
			Assert.False(Belveza.Security.Utils.IsEncrypted(null));
			Assert.Throws<FormatException>(() => Belveza.Security.Utils.DecryptPassword("Geheim"));
			string foreign = "{AES}" + Convert.ToBase64String(new byte[32]);
			Assert.True(Belveza.Security.Utils.IsEncrypted(foreign));
			Assert.ThrowsAny<CryptographicException>(() => Belveza.Security.Utils.DecryptPassword(foreign));
		}

		[Fact]
		public void AclStringsParseSortAndFormat()
		{
			var acl = new EloACL("G12:RW, U0:RWDEL,K3:r,bogus");
			Assert.False(acl.Is12Format);
			var aces = acl.ToList();
			Assert.Equal(new[] { 12, 0, -1, -1 }, aces.Select(a => a.UserID));
			Assert.Equal(new[] { -1, -1, 3, -1 }, aces.Select(a => a.KeyID));
			Assert.Equal(EloACERights.READ | EloACERights.WRITE, aces[0].Rights);
			Assert.True(aces[1].Rights.HasFlag(EloACERights.DOWNLOADSTAMPED));
			Assert.Equal("RWDEL", aces[1].RightsAsString);

			acl.SortByUserId();
			Assert.Equal("U0:RWDEL,G12:RW,K3:R,bogus", acl.ToString());

			var built = new EloACL();
			built.AddEntry(new EloACE { UserID = 7, Rights = EloACERights.READ | EloACERights.PERMISSION });
			Assert.Equal("U7:R", built.ToString());
			built.Is12Format = true;
			Assert.Equal("U7:RP", built.ToString());
			Assert.True(new EloACL("U7:RP").Is12Format);
		}

		[Fact]
		public void IsoDatesParseCompactAndDashedForms()
		{
			Assert.Equal(new DateTime(2024, 1, 31, 15, 30, 5), "20240131153005".ParseISODate());
			Assert.Equal(new DateTime(2024, 1, 31, 15, 30, 0), "202401311530".ParseISODate());
			Assert.Equal(new DateTime(2024, 1, 31), "20240131".ParseISODate());
			Assert.Equal(new DateTime(2024, 1, 31, 15, 30, 5), "2024-01-31T15:30:05".ParseISODate());
			Assert.Equal(new DateTime(2024, 1, 31, 15, 30, 5, DateTimeKind.Utc), "2024-01-31T15:30:05Z".ParseISODate().ToUniversalTime());
			Assert.Throws<FormatException>(() => "31.01.2024".ParseISODate());
		}

		[Fact]
		public void ExpressionsEvaluateAgainstTheDictionary()
		{
			var dict = new ExpressionDictionary();
			dict.Add("{name}", "Smith");
			dict.Add("{INVOICE_ID}", 42);
			dict.Add("{amount}", "41.5");
			var parser = new ExpressionParser();

			Assert.Equal(7m, parser.Eval("1 + 2 * 3", dict));
			Assert.Equal(-4m, parser.Eval("-2^2", dict));
			Assert.Equal(2m, parser.Eval("10 \\ 4", dict));
			Assert.Equal(true, parser.Eval("[INVOICE_ID] = 42", dict));
			Assert.Equal(42m, parser.Eval("{amount} + 0.5", dict));
			Assert.Equal("Smith-SM", parser.Eval("{name} & \"-\" & UCase(Left({name}, 2))", dict));
			Assert.Equal("big", parser.Eval("IIf({INVOICE_ID} > 40, 'big', 'small')", dict));
			Assert.Equal("no", parser.Eval("{INVOICE_ID} > 50 ? \"yes\" : \"no\"", dict));
			Assert.Equal(true, parser.Eval("Not (1 = 2) And {name} Like 'Sm*'", dict));
			Assert.Throws<DivideByZeroException>(() => parser.Eval("1 / 0", dict));

			// text that is no expression, or no calculation, is a template
			Assert.Equal("Name: Smith", parser.Eval("Name: {name}", dict));
			Assert.Equal("Smith-41.5", parser.Eval("{name}-{amount}", dict));
			Assert.Equal(42, ExpressionParser.ReplaceVariables("{INVOICE_ID}", dict));
			Assert.Equal("Hi Smith, !", ExpressionParser.ReplaceVariables("Hi {name}, {missing}!", dict));
			Assert.Contains("{missing}", dict.MissingItems.Cast<string>());

			Assert.True(ExpressionParser.IsExpression("{name}"));
			Assert.True(ExpressionParser.IsExpression("Left({name}, 3)"));
			Assert.False(ExpressionParser.IsExpression("42"));
			Assert.False(ExpressionParser.IsExpression("Invoice 42"));
			Assert.False(ExpressionParser.IsExpression("NoSuchFunction(1)"));
		}

		[Fact]
		public void ExpressionUtilsFunctionsSeeTheDictionaryValues()
		{
			var dict = new ExpressionDictionary();
			dict.AddObject(new { Name = "Smith", Tags = new[] { "a", "b" } }, "Account");
			Assert.True(dict.ContainsKey("{Account.name}"));
			Assert.False(dict.ContainsKey("{Account.tags}"));
			Assert.Equal("a-b-c", new ExpressionParser().Eval("Join('-', Split('a;b;c', ';', Nothing))", dict));
			Assert.Equal("1.3.0.0", new ExpressionParser().Eval("IncrementVersion('1.2.0.0', 'minor', '1.0', Nothing)", dict));
		}

		[Fact]
		public void LicenceContainersNotSignedByTheIssuerAreRefused()
		{
			string file = Path.Combine(Path.GetTempPath(), "ownlibs-" + Guid.NewGuid().ToString("N") + ".lic");
			try
			{
				File.WriteAllText(file, MakeContainer("Customer Ltd", "AllowedCommands", "Get-ELOObject"));
				Assert.True(LicenseCertificateContainer.IsContainerFile(file));
				var container = LicenseCertificateContainer.FromFile(file);
				Assert.Equal("Get-ELOObject", container.PlainVersion.Options.Single(o => o.Name == "AllowedCommands").Value);
				Assert.False(container.CheckPassword("Customer Ltd"));
				Assert.False(container.CheckPassword("Someone else"));

				var cert = LicenseCertificate.Load(file, "Customer Ltd");
				Assert.False(cert.Verify(false));
				Assert.ThrowsAny<CryptographicException>(() => cert.Verify(true));
				Assert.ThrowsAny<CryptographicException>(() => LicenseCertificate.Load(file, "Someone else"));

				File.WriteAllText(file, "ps4elo licence\n");
				Assert.False(LicenseCertificateContainer.IsContainerFile(file));
			}
			finally
			{
				File.Delete(file);
			}
		}

		/// <summary>A container in the file format, signed with a key made here (not the issuer's).</summary>
		private static string MakeContainer(string password, string option, string value)
		{
			using (RSA rsa = RSA.Create(2048))
			{
				var p = rsa.ExportParameters(false);
				byte[] sig = rsa.SignData(Encoding.UTF8.GetBytes("CalriZa\t" + option + "\t" + value + "\n"), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				string xml = "<LicenseCertificate><Options><Option ProductName=\"CalriZa\" Name=\"" + option + "\" Value=\"" + value + "\" /></Options>"
					+ "<IssuerKey Modulus=\"" + Convert.ToBase64String(p.Modulus) + "\" Exponent=\"" + Convert.ToBase64String(p.Exponent) + "\" />"
					+ "<Signature>" + Convert.ToBase64String(sig) + "</Signature></LicenseCertificate>";
				byte[] salt = RandomNumberGenerator.GetBytes(16);
				byte[] key = Rfc2898DeriveBytes.Pbkdf2(password, salt, 100000, HashAlgorithmName.SHA256, 32);
				using (Aes aes = Aes.Create())
				{
					aes.Key = key;
					aes.GenerateIV();
					byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(xml), aes.IV);
					byte[] prot = salt.Concat(aes.IV).Concat(cipher).ToArray();
					return "BELVEZA-LICENSE-CONTAINER/1\n" + Convert.ToBase64String(Encoding.UTF8.GetBytes(xml)) + "\n" + Convert.ToBase64String(prot) + "\n";
				}
			}
		}
	}
}
