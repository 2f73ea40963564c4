// Stand-in for Azure AD (Entra ID) sign-in and Microsoft Graph, as far as Belveza.Azure.Graph.GraphHelper (the desktop
// program's "Register certificate") calls them: a small HTTP listener on 127.0.0.1 (a free port; its address is Url),
// started by the test. It answers
//   POST  <Url><tenant>/oauth2/v2.0/token          client credentials (client_id, client_secret, scope <Url>.default)
//   GET   <Url>v1.0/applications?$filter=appId eq '<appId>'[&$select=...]
//   PATCH <Url>v1.0/applications/<id>                {"keyCredentials":[...]}
// Sign-in clients and app registrations are added by whoever starts it (AddClient, AddApplication); Graph calls need a
// token it issued. As Graph does, listed key credentials carry no key: a PATCH keeps a listed credential by its keyId,
// a new one needs its key (a base64 X.509 certificate) and gets a keyId; credentials left out are removed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json.Linq;

namespace AzureGraph
{
	public sealed class AzureGraphServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly Dictionary<string, string> clients = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		readonly HashSet<string> tokens = new HashSet<string>();
		readonly List<JObject> applications = new List<JObject>();

		/// <summary>Base address of sign-in and Graph, e.g. http://127.0.0.1:41234/</summary>
		public string Url { get; }

		/// <summary>The requests served, "METHOD path" each.</summary>
		public List<string> Requests { get; } = new List<string>();

		public AzureGraphServer()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			new Thread(Serve) { IsBackground = true, Name = "AzureGraphServer" }.Start();
		}

		/// <summary>A confidential client that may sign in to the tenant with its secret.</summary>
		public void AddClient(string tenantId, string clientId, string clientSecret)
		{
			lock (clients) clients[tenantId + "/" + clientId] = clientSecret;
		}

		/// <summary>An app registration with the application id; returns its object id.</summary>
		public string AddApplication(string appId, string displayName)
		{
			string id = Guid.NewGuid().ToString();
			lock (applications) applications.Add(new JObject { ["id"] = id, ["appId"] = appId, ["displayName"] = displayName, ["keyCredentials"] = new JArray() });
			return id;
		}

		/// <summary>The key credentials stored for the app registration (with their keys).</summary>
		public JArray KeyCredentials(string appId)
		{
			lock (applications) return (JArray)applications.Single(x => (string)x["appId"] == appId)["keyCredentials"].DeepClone();
		}

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { return; }
				Task.Run(() => Answer(ctx));
			}
		}

		void Answer(HttpListenerContext ctx)
		{
			int status;
			JObject body;
			try
			{
				string path = ctx.Request.Url.AbsolutePath;
				string text;
				using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
					text = reader.ReadToEnd();
				lock (Requests) Requests.Add(ctx.Request.HttpMethod + " " + path);

				Match token = Regex.Match(path, "^/([^/]+)/oauth2/v2.0/token$");
				if (token.Success && ctx.Request.HttpMethod == "POST")
					status = SignIn(Uri.UnescapeDataString(token.Groups[1].Value), HttpUtility.ParseQueryString(text), out body);
				else if (!path.StartsWith("/v1.0/"))
					status = GraphError(404, "Request_ResourceNotFound", "Unknown resource " + path, out body);
				else if (!IsSignedIn(ctx.Request.Headers["Authorization"]))
					status = GraphError(401, "InvalidAuthenticationToken", "Access token is empty or invalid.", out body);
				else if (path == "/v1.0/applications" && ctx.Request.HttpMethod == "GET")
					status = ListApplications(ctx.Request.QueryString["$filter"], ctx.Request.QueryString["$select"], out body);
				else if (path.StartsWith("/v1.0/applications/") && ctx.Request.HttpMethod == "PATCH")
					status = UpdateApplication(path.Substring("/v1.0/applications/".Length), JObject.Parse(text), out body);
				else
					status = GraphError(405, "Request_BadRequest", "Unsupported request " + ctx.Request.HttpMethod + " " + path, out body);
			}
			catch (Exception e)
			{
				status = GraphError(400, "Request_BadRequest", e.Message, out body);
			}

			ctx.Response.StatusCode = status;
			if (body != null)
			{
				byte[] data = Encoding.UTF8.GetBytes(body.ToString());
				ctx.Response.ContentType = "application/json; charset=utf-8";
				ctx.Response.ContentLength64 = data.Length;
				ctx.Response.OutputStream.Write(data, 0, data.Length);
			}
			ctx.Response.Close();
		}

		int SignIn(string tenantId, System.Collections.Specialized.NameValueCollection form, out JObject body)
		{
			string secret;
			lock (clients) clients.TryGetValue(tenantId + "/" + form["client_id"], out secret);
			string error = form["grant_type"] != "client_credentials" ? "unsupported_grant_type"
				: secret == null || secret != form["client_secret"] ? "invalid_client"
				: form["scope"] != Url + ".default" ? "invalid_scope" : null;
			if (error != null)
			{
				body = new JObject { ["error"] = error, ["error_description"] = "Sign-in of client " + form["client_id"] + " to tenant " + tenantId + " refused: " + error };
				return error == "invalid_client" ? 401 : 400;
			}

			string accessToken = Guid.NewGuid().ToString("N");
			lock (tokens) tokens.Add(accessToken);
			body = new JObject { ["token_type"] = "Bearer", ["expires_in"] = 3599, ["access_token"] = accessToken };
			return 200;
		}

		bool IsSignedIn(string authorization)
		{
			lock (tokens) return authorization != null && authorization.StartsWith("Bearer ") && tokens.Contains(authorization.Substring(7));
		}

		int ListApplications(string filter, string select, out JObject body)
		{
			Match appId = Regex.Match(filter ?? string.Empty, @"^appId eq '((?:[^']|'')*)'$");
			if (!appId.Success)
				return GraphError(400, "Request_UnsupportedQuery", "Unsupported filter: " + filter, out body);

			string[] properties = string.IsNullOrEmpty(select) ? null : select.Split(',');
			var found = new JArray();
			lock (applications)
			{
				foreach (JObject app in applications.Where(x => (string)x["appId"] == appId.Groups[1].Value.Replace("''", "'")))
				{
					var listed = (JObject)app.DeepClone();
					foreach (JObject key in listed["keyCredentials"])
						key["key"] = null;
					foreach (JProperty property in listed.Properties().Where(x => properties != null && !properties.Contains(x.Name)).ToList())
						property.Remove();
					found.Add(listed);
				}
			}
			body = new JObject { ["value"] = found };
			return 200;
		}

		int UpdateApplication(string id, JObject patch, out JObject body)
		{
			lock (applications)
			{
				JObject app = applications.FirstOrDefault(x => (string)x["id"] == id);
				if (app == null)
					return GraphError(404, "Request_ResourceNotFound", "Resource '" + id + "' does not exist.", out body);

				if (patch["keyCredentials"] is JArray requested)
				{
					var stored = (JArray)app["keyCredentials"];
					var result = new JArray();
					foreach (JObject key in requested.OfType<JObject>())
					{
						JObject existing = stored.OfType<JObject>().FirstOrDefault(x => (string)x["keyId"] == (string)key["keyId"]);
						if (existing != null && key["key"]?.Type != JTokenType.String)
						{
							result.Add(existing.DeepClone());
							continue;
						}

						X509Certificate2 certificate;
						try { certificate = new X509Certificate2(Convert.FromBase64String((string)key["key"] ?? string.Empty)); }
						catch (Exception) { return GraphError(400, "Request_BadRequest", "Key credential " + key["displayName"] + ": key is not a valid certificate.", out body); }

						var added = (JObject)key.DeepClone();
						added["keyId"] = (string)key["keyId"] ?? Guid.NewGuid().ToString();
						added["customKeyIdentifier"] = certificate.Thumbprint;
						result.Add(added);
					}
					app["keyCredentials"] = result;
				}
			}
			body = null;
			return 204;
		}

		static int GraphError(int status, string code, string message, out JObject body)
		{
			body = new JObject { ["error"] = new JObject { ["code"] = code, ["message"] = message } };
			return status;
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
