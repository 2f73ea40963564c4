using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Reflection;

namespace CalriZa.Tests
{
	/// <summary>
	/// PowerShell in process with the built module imported, as a script runs it. With connect, the host opens a
	/// connection to a repository of its own on the IndexServer stand-in through Open-ELOConnection and marks that
	/// handle licence-verified (test code alone; the stand-in server reports more licences than the free tier).
	/// </summary>
	public sealed class ModuleHost : IDisposable
	{
		public static readonly string ModulePath = Path.Combine(AppContext.BaseDirectory, "CalriZa.dll");

		public PowerShell Shell { get; } = PowerShell.Create(InitialSessionState.CreateDefault2());
		/// <summary>URL of this host's own repository (the stand-in keeps one per URL).</summary>
		public string Url { get; } = "http://127.0.0.1:8080/ix-" + Guid.NewGuid().ToString("N") + "/ix";
		/// <summary>The session's connection handle ($IXConnection), when connected.</summary>
		public IXConnectionHandle Connection { get; private set; }
		/// <summary>Errors of the last RunWithErrors.</summary>
		public List<ErrorRecord> Errors { get; private set; } = new List<ErrorRecord>();

		public ModuleHost(bool connect = true, string user = "Administrator", string password = "admin")
		{
			Run("Import-Module $args[0] -WarningAction SilentlyContinue", ModulePath);
			if (connect)
			{
				Connection = Connect(user, password);
				Verify(Connection);
			}
		}

		/// <summary>Open-ELOConnection to this host's repository; returns the handle it writes.</summary>
		public IXConnectionHandle Connect(string user, string password) =>
			(IXConnectionHandle)Run("Open-ELOConnection -Url $args[0] -UserName $args[1] -Password $args[2]", Url, user, password).Single().BaseObject;

		/// <summary>Marks a handle licence-verified (test code only).</summary>
		public static void Verify(IXConnectionHandle handle) =>
			typeof(IXConnectionHandle).GetField("m_licenseOk", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(handle, true);

		/// <summary>Runs a script ($args = args); throws with the messages of any error it wrote.</summary>
		public Collection<PSObject> Run(string script, params object[] args)
		{
			var res = RunWithErrors(script, args);
			if (Errors.Count > 0)
				throw new InvalidOperationException(string.Join("; ", Errors.Select(e => e.Exception.Message)));
			return res;
		}

		/// <summary>Runs a script ($args = args); its errors are left in Errors.</summary>
		public Collection<PSObject> RunWithErrors(string script, params object[] args)
		{
			Shell.Commands.Clear();
			Shell.Streams.ClearStreams();
			Shell.AddScript(script);
			foreach (var a in args)
				Shell.AddArgument(a);
			var res = Shell.Invoke();
			Errors = Shell.Streams.Error.ToList();
			return res;
		}

		public void Dispose() => Shell.Dispose();
	}
}
