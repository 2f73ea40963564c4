/*
 * Adds a way to open a connection from a token. CreateByToken fills in defaults, wraps the token
 * in an IXAuthentication_Token, and passes it to the base factory's connection routine, then waits
 * for the asynchronous result.
 */
using System;
using byps;

namespace JalteTia.IndexServer
{
	/// <summary>
	/// Helper class for creating an IXConnection with connection properties.
	/// </summary>
	public class IXConnFactoryEx : IXConnFactory
	{
		/// <summary>
		/// Create a factory to create an Index Server connection. 
		/// </summary>
		/// <param name="props">Connection properties.</param>
		/// <param name="sessOpts">Session Options</param>
		public IXConnFactoryEx(IXProperties props, IXProperties sessOpts) : base(props, sessOpts)
		{ }

		/// <summary>
		/// Create a factory to create an Index Server connection. 
		/// </summary>
		/// <param name="url">URL with optional #sessionid suffix</param>
		/// <param name="appName">Applocation name (digsigID)</param>
		/// <param name="appVersion">Application version</param>
		public IXConnFactoryEx(string url, string appName, string appVersion) : base(url, appName, appVersion)
		{ }		

		/// <summary>
		/// A null client info falls back to MakeDefaultClientInfo. A null or empty computer name
		/// falls back to this machine's name, which is what the audit logs report.
		/// </summary>
		public virtual IXConnection CreateByToken(string token, string computerName = null, ClientInfo ci = null) 
		{
			if (ci == null)	
				ci = MakeDefaultClientInfo();
			if (String.IsNullOrEmpty(computerName)) 
				computerName = Environment.MachineName;
			EAuthenticationType authType = EAuthenticationType.SSO;
			IXAuthentication auth = new IXAuthentication_Token(ci, sessOpts, authType, computerName, token, connProps);

			// Blocks the calling thread until the asynchronous creation reports back, which turns
			// the callback into a plain return value.
			BSyncResult<IXConnection> bres = new BSyncResult<IXConnection>();
			internalCreateConnection(auth, IXWireClient.NEW_HTTP_SESSION, bres.ToDelegate());
			return bres.GetResult();
		}
	}
}
