// Stand-in for the automation server (rule engine) that Call-ELOASRule calls: a small HTTP listener on 127.0.0.1
// (a free port; its address is Url) that answers the rule URL "<Url>?cmd=run|get&name=<rule>&param1..3&ticket=...".
// The rules are registered by whoever starts it (AddRule). "get" runs a direct rule and answers with its result,
// "run" starts the rule in the background and answers at once; an unknown rule gets 404, a missing or unknown cmd 400.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ASServer
{
	/// <summary>One call of a rule: its name and the values the URL carried.</summary>
	public class RuleCall
	{
		public string Name, Param1, Param2, Param3, Ticket;
	}

	public sealed class AutomationServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly Dictionary<string, Func<RuleCall, string>> rules = new Dictionary<string, Func<RuleCall, string>>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Address of the rule URL, e.g. http://127.0.0.1:41234/as/</summary>
		public string Url { get; }

		public AutomationServer()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Url = "http://127.0.0.1:" + port + "/as/";
			listener.Prefixes.Add(Url);
			listener.Start();
			new Thread(Serve) { IsBackground = true, Name = "AutomationServer" }.Start();
		}

		public void AddRule(string name, Func<RuleCall, string> rule)
		{
			lock (rules) rules[name] = rule;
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
			var q = ctx.Request.QueryString;
			var call = new RuleCall { Name = q["name"], Param1 = q["param1"], Param2 = q["param2"], Param3 = q["param3"], Ticket = q["ticket"] };
			string cmd = q["cmd"];
			Func<RuleCall, string> rule = null;
			lock (rules) if (call.Name != null) rules.TryGetValue(call.Name, out rule);
			int status = 200;
			string text;
			if (cmd != "run" && cmd != "get") { status = 400; text = "Unknown command: " + cmd; }
			else if (rule == null) { status = 404; text = "Rule not found: " + call.Name; }
			else if (cmd == "run")
			{
				Task.Run(() => rule(call));
				text = "Rule " + call.Name + " started";
			}
			else
			{
				try { text = rule(call); }
				catch (Exception e) { status = 500; text = "Rule " + call.Name + " failed: " + e.Message; }
			}
			byte[] data = Encoding.UTF8.GetBytes(text ?? "");
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = "text/plain; charset=utf-8";
			ctx.Response.ContentLength64 = data.Length;
			ctx.Response.OutputStream.Write(data, 0, data.Length);
			ctx.Response.Close();
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
