/*
 * Signs a session in by sending a single sign-on token to a server plugin over an HTTP GET, rather
 * than through the normal login call. internalAuthenticate builds the plugin URL from the
 * connection URL, parses the JSON reply into a LoginResult, stores it, and then reports success.
 */
using System;
using byps;
using Newtonsoft.Json;

namespace JalteTia.IndexServer
{
	/// <summary>
	/// This class performs an SSO user authentication using a token.
	/// </summary>
	public class IXAuthentication_Token : IXAuthentication
	{
		readonly string computerName;
		string token;
		IXProperties connProps;

		/// <summary>
		/// Is instantiated by the IXConnFactory class.
		/// </summary>
		/// <param name="clientInfo">Contains client information.</param>
		/// <param name="sessOpts">Session options.</param>
		/// <param name="authType">User authentication type.</param>
		/// <param name="computerName">Computer to be reported in audit logs.</param>
		/// <param name="token">Token obtained from the (Enterprise) Server.</param>
		/// <param name="connProps">Connection properties of the Index Server connection.</param>
		internal IXAuthentication_Token(ClientInfo clientInfo, IXProperties sessOpts, EAuthenticationType authType, string computerName, string token, IXProperties connProps) : base(clientInfo, sessOpts, authType)
		{
			this.computerName = computerName;
			this.token = token;
			this.connProps = connProps;
		}

		/// <summary>
		/// Reports back through asyncResult only from inside the HTTP callback, never directly when
		/// this method returns.
		/// </summary>
		protected override void internalAuthenticate(BClient_Indexserver client, BAsyncResult<bool> asyncResult) {
			IXWireClient wireClient = (IXWireClient) client.getTransport().getWire();
		
			// Create the sso sid using a HTTP-GET
			string url = connProps[IXConnFactoryBase.PROP_URL];
			if (url.EndsWith ("/ix")) 
				url = url.Substring (0, url.Length - 3);
			if (!url.EndsWith ("/"))
				url += "/";

			LoginResult lr = null;

			string path = "plugin/eu.belveza.elo.ix.helperplugins/tokenauth?token=" + Uri.EscapeDataString(token);
			string httpUrl = url + path;

			wireClient.httpGet(httpUrl, new BAsyncResult<ByteBuffer>((ByteBuffer buf, Exception e) =>
			{
				if (e != null)
				{
					asyncResult(false, e);
				}
				else
				{
					string resultJson = System.Text.Encoding.UTF8.GetString(buf.array());
					try
					{
						lr = JsonConvert.DeserializeObject<LoginResult>(resultJson);
					}
					catch (JsonException ex)
					{
						asyncResult(false, ex);
						return;
					}

					// The login result is stored before success is signalled, so code continuing
					// on success already sees it.
					setLoginResult(lr);

					asyncResult(true, null);
				}
			}));
		}
	}
}
