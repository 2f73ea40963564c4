// Stand-in for the IndexServer client library: connection factory, authentication, connection,
// transport and the bclient services. Everything runs in process against the in-memory
// repository of the URL (see Repository.cs); a "server" is the repository registered for a URL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using byps;
using JalteTia.IndexServer.plugin;
using Newtonsoft.Json;

namespace JalteTia.IndexServer
{
	public class IXProperties : Dictionary<string, string>
	{
		public IXProperties() : base(StringComparer.OrdinalIgnoreCase) { }
		public new string this[string key]
		{
			get { string v; return TryGetValue(key, out v) ? v : null; }
			set { base[key] = value; }
		}
	}

	public class IXConnFactoryBase
	{
		public const string PROP_URL = "IX.URL";
		public const string PROP_APP_NAME = "IX.APP_NAME";
		public const string PROP_APP_VERSION = "IX.APP_VERSION";
	}

	public class IXConnFactory : IXConnFactoryBase
	{
		protected IXProperties connProps;
		protected IXProperties sessOpts;

		public IXConnFactory(IXProperties props, IXProperties sessOpts)
		{
			connProps = props ?? new IXProperties();
			this.sessOpts = sessOpts ?? new IXProperties();
		}

		public IXConnFactory(string url, string appName, string appVersion)
		{
			connProps = new IXProperties();
			sessOpts = new IXProperties();
			connProps[PROP_URL] = url;
			connProps[PROP_APP_NAME] = appName;
			connProps[PROP_APP_VERSION] = appVersion;
		}

		public ClientInfo MakeDefaultClientInfo()
		{
			return new ClientInfo { language = "en", country = "US", timeZone = "UTC" };
		}

		public IXConnection Create(string user, string pwd, string computer, string runAs) => Create(null, user, pwd, computer, runAs);

		public IXConnection Create(ClientInfo ci, string user, string pwd, string computer, string runAs)
		{
			return Run(new IXAuthentication(ci ?? MakeDefaultClientInfo(), sessOpts, EAuthenticationType.NAME_PASSWORD) { user = user, pwd = pwd, computer = computer, runAs = runAs });
		}

		public IXConnection CreateSso(string computer) => CreateSso(null, computer);
		public IXConnection CreateSso(string computer, string runAs, string reserved1, string reserved2) => CreateSso(null, computer);

		public IXConnection CreateSso(ClientInfo ci, string computer)
		{
			return Run(new IXAuthentication(ci ?? MakeDefaultClientInfo(), sessOpts, EAuthenticationType.SSO) { user = Environment.UserName, computer = computer });
		}

		public IXConnection CreateFromTicket(ClientInfo ci)
		{
			return Run(new IXAuthentication(ci, sessOpts, EAuthenticationType.TICKET));
		}

		/// <summary>Ends the factory; connections made by it stay open until they are logged out.</summary>
		public void Done() { }

		IXConnection Run(IXAuthentication auth)
		{
			BSyncResult<IXConnection> res = new BSyncResult<IXConnection>();
			internalCreateConnection(auth, IXWireClient.NEW_HTTP_SESSION, res.ToDelegate());
			return res.GetResult();
		}

		protected void internalCreateConnection(IXAuthentication auth, int sessionMode, BAsyncResult<IXConnection> asyncResult)
		{
			Repository repo;
			try { repo = Repository.Open(connProps[PROP_URL]); }
			catch (Exception e) { asyncResult(null, e); return; }
			BClient_Indexserver client = new BClient_Indexserver(repo, connProps[PROP_URL]);
			auth.connProps = connProps;
			auth.internalAuthenticate(client, (bool ok, Exception e) =>
			{
				if (e == null && !ok)
					e = new IXServerException("[ELOIX:2000]", "Authentication failed.");
				if (e != null) { asyncResult(null, e); return; }
				IXConnection conn = null;
				try
				{
					Repository.Session sess = repo.GetSession(auth.loginResult?.clientInfo?.ticket);
					client.session = sess;
					conn = new IXConnection(repo, sess, client, auth.loginResult, connProps);
				}
				catch (Exception ex) { asyncResult(null, ex); return; }
				asyncResult(conn, null);
			});
		}
	}

	public class IXAuthentication
	{
		protected ClientInfo clientInfo;
		protected IXProperties sessOpts;
		protected EAuthenticationType authType;
		internal string user, pwd, computer, runAs;
		internal IXProperties connProps;
		internal LoginResult loginResult;

		public IXAuthentication(ClientInfo ci, IXProperties sessOpts, EAuthenticationType authType)
		{
			clientInfo = ci;
			this.sessOpts = sessOpts;
			this.authType = authType;
		}

		/// <summary>Logs in against the repository the client talks to.</summary>
		protected internal virtual void internalAuthenticate(BClient_Indexserver client, BAsyncResult<bool> asyncResult)
		{
			try
			{
				string app = connProps?[IXConnFactoryBase.PROP_APP_NAME];
				if (authType == EAuthenticationType.TICKET)
					setLoginResult(client.repo.LoginByTicket(clientInfo, computer, app));
				else if (authType == EAuthenticationType.SSO)
					setLoginResult(client.repo.LoginSso(clientInfo, user, computer, app));
				else
					setLoginResult(client.repo.Login(clientInfo, user, pwd, computer, runAs, app));
			}
			catch (Exception e) { asyncResult(false, e); return; }
			asyncResult(true, null);
		}

		protected void setLoginResult(LoginResult lr) { loginResult = lr; }
	}

	/// <summary>An error reported by the server: the message starts with the server's error code.</summary>
	public class IXServerException : Exception
	{
		public IXServerException(string code, string message) : base(code + " " + message) { }
	}

	public class IXWireClient
	{
		public const int NEW_HTTP_SESSION = 1;
		readonly BClient_Indexserver client;
		internal IXWireClient(BClient_Indexserver client) { this.client = client; }

		/// <summary>Answers a GET on the server: only the paths this server serves (the helper plugin's token path and document URLs).</summary>
		public void httpGet(string url, BAsyncResult<ByteBuffer> asyncResult)
		{
			byte[] data;
			try { data = client.repo.HttpGet(url); }
			catch (Exception e) { asyncResult(null, e); return; }
			asyncResult(new ByteBuffer(data), null);
		}
	}

	public class BClient_Indexserver
	{
		internal readonly Repository repo;
		internal Repository.Session session;
		readonly BTransport transport;

		internal BClient_Indexserver(Repository repo, string url)
		{
			this.repo = repo;
			transport = new BTransport(new IXWireClient(this));
			PluginService = new PluginService(this);
			PackageService = new PackageService(this);
			FeedService = new FeedService(this);
		}

		public BTransport getTransport() => transport;
		public PluginService PluginService { get; private set; }
		public PackageService PackageService { get; private set; }
		public FeedService FeedService { get; private set; }
	}

	public class PluginService
	{
		readonly BClient_Indexserver client;
		internal PluginService(BClient_Indexserver client) { this.client = client; }
		public PluginInfo getPlugin(string name) => client.repo.GetPlugin(client.session, name);
		public List<PluginInfo> getPlugins() => client.repo.GetPlugins(client.session);
		public void start(long id) => client.repo.SetPluginState(client.session, id, "ACTIVE");
		public void stop(long id) => client.repo.SetPluginState(client.session, id, "RESOLVED");
		public void uninstall(long id) => client.repo.UninstallPlugin(client.session, id);
		public long upload(Stream stream) => client.repo.UploadPlugin(client.session, stream);
	}

	public class PackageService
	{
		readonly BClient_Indexserver client;
		internal PackageService(BClient_Indexserver client) { this.client = client; }
		public PackageResult checkoutPackages(PackageCheckoutInfo info, PackageDataZ z, LockZ l) => client.repo.CheckoutPackages(client.session, info);
		public string checkinPackage(PackageData p, PackageDataZ z, LockZ l) => client.repo.CheckinPackage(client.session, p);
	}

	public class FeedService
	{
		readonly BClient_Indexserver client;
		internal FeedService(BClient_Indexserver client) { this.client = client; }
		public string checkinAction(FeedAction a) => client.repo.CheckinFeedAction(client.session, a);
	}

	public class IXConnection : IDisposable
	{
		readonly Repository repo;
		readonly Repository.Session session;
		readonly IXConnIXServicePortIF_2 ix;

		internal IXConnection(Repository repo, Repository.Session session, BClient_Indexserver client, LoginResult lr, IXProperties props)
		{
			this.repo = repo;
			this.session = session;
			bclient = client;
			LoginResult = lr;
			ix = new IXConnIXServicePortIF_2(repo, session, this);
		}

		public IXConnIXServicePortIF_2 Ix => ix;
		public BClient_Indexserver bclient { get; private set; }
		public LoginResult LoginResult { get; private set; }
		public string UserName => LoginResult.user.name;
		public int UserId => LoginResult.user.id;
		public string Version => repo.Version;

		/// <summary>Writes the content behind a document URL of this server (a file URL into its storage path) to a file.</summary>
		public void Download(string url, string path)
		{
			Uri u = new Uri(url);
			File.WriteAllBytes(path, u.IsFile ? File.ReadAllBytes(u.LocalPath) : repo.HttpGet(url));
		}

		/// <summary>Sends a file to an upload URL from checkinDocBegin; returns the upload result for checkinDocEnd.</summary>
		public string Upload(string url, string localPath) => repo.Upload(session, url, File.ReadAllBytes(localPath));

		public void Logout() => repo.Logout(session);
		public void Dispose() { }
	}
}

namespace JalteTia
{
	public class AnyToObjectEx
	{
		/// <summary>Converts a .NET value (string, bool, number, array or list) to an Any.</summary>
		public static IndexServer.Any fromObject(object o) => IndexServer.AnyToObject.FromObject(o);
	}
}

namespace byps
{
	public delegate void BAsyncResult<T>(T result, Exception e);

	public class BSyncResult<T>
	{
		readonly ManualResetEvent done = new ManualResetEvent(false);
		T result;
		Exception error;
		public BAsyncResult<T> ToDelegate() => (T r, Exception e) => { result = r; error = e; done.Set(); };
		public T GetResult()
		{
			done.WaitOne();
			if (error != null) throw error;
			return result;
		}
	}

	public class ByteBuffer
	{
		readonly byte[] data;
		public ByteBuffer(byte[] data) { this.data = data; }
		public byte[] array() => data;
	}

	public class BTransport
	{
		readonly object wire;
		public BTransport(object wire) { this.wire = wire; }
		public object getWire() => wire;
	}
}
