using System;
using JalteTia.IndexServer;
using Xunit;

namespace CalriZa.Tests
{
	/// <summary>IXConnFactoryEx.CreateByToken of 001: the token goes to the server's helper plugin, which logs in the ticket of an open session.</summary>
	public class IndexServerTokenTests
	{
		const string Url = "http://127.0.0.1:9090/ix-tokentests/ix";

		[Fact]
		public void CreateByToken_TicketOfOpenSession_LogsInAsItsUser()
		{
			var factory = new IXConnFactoryEx(Url, "CalriZa.Tests", "1.0");
			using (IXConnection first = factory.Create("jdoe", "secret", "testhost", null))
			using (IXConnection conn = factory.CreateByToken(first.LoginResult.clientInfo.ticket))
			{
				Assert.Equal("jdoe", conn.UserName);
				Assert.NotEqual(first.LoginResult.clientInfo.ticket, conn.LoginResult.clientInfo.ticket);
				Assert.Equal("2024", conn.Ix.checkoutSord("ARCPATH:¶Invoices¶2024", SordC.mbLean, LockC.NO).name);
			}
		}

		[Fact]
		public void CreateByToken_UnknownToken_IsRefused()
		{
			var factory = new IXConnFactoryEx(Url, "CalriZa.Tests", "1.0");
			var ex = Assert.ThrowsAny<Exception>(() => factory.CreateByToken("NO-SUCH-TOKEN"));
			Assert.Contains("Token authentication refused", ex.Message);
		}
	}
}
