/*
 * Compiles the source code held by a Script into an in-memory library assembly. The script's
 * DotNetLanguage picks the CodeDom provider: the exact names "C#" and "VB" use the built-in
 * providers, and any other name loads a provider type from the assembly path configured for that
 * language. Compile errors are written to the log and turn into a null result, so callers must
 * check for null rather than catch an exception.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Reflection;

using Microsoft.CSharp;
using Microsoft.VisualBasic;

namespace Belveza.Parsers.Expressions {
	/// <summary>
	/// AssemblyGenerator is a wrapper for a code compiler that compiles a given source code into an Assembly.
	/// </summary>
	public class AssemblyGenerator
	{
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		public Script m_script;

        /// <summary>
		/// constructor with script source code as string.  Usually C#
		/// </summary>
		/// <param name="sourceCode">C# as a string</param>
		public AssemblyGenerator(string sourceCode)
		{
			m_script = new Script(sourceCode);
		}

		/// <summary>
		/// Constructor is given a script holding the .net language and the source code for it.
		/// </summary>
		/// <param name="script">Script with its .Net language and source code</param>
		public AssemblyGenerator(Script script)
		{
			m_script = script;
		}

		public Script Script {
			get { return m_script; }
		}

		/// <summary>
		/// Method that uses the .NET Framework code provider to compile an assembly.
		/// </summary>
		/// <returns>a compiled assembly based on the C# or VB source </returns>
		public Assembly CreateAssembly()
		{
			// An empty source is logged and returns null before any provider is created.
			if (m_script.SourceCode.Length == 0)
			{
				log.ErrorFormat("Error:  There was no CS script code to compile");
				return null;
			}

            DotNetLanguage language = m_script.Language;

			CodeDomProvider provider = null;
			
			// Names are compared exactly and case-sensitively, so "c#" or "CSharp" falls through
			// to the late-bound path and needs its own configured entry.
			if (language.languageName == "C#") 
			{
				provider = new CSharpCodeProvider();
			}
			else if (language.languageName == "VB") 
			{
				provider = new VBCodeProvider();
			}
			else 
			{
				provider = LateBindCodeProvider(language);
				// A null here means the assembly loaded but has no type named codeProviderName; a
				// missing assembly file throws from Assembly.LoadFrom instead.
				if (provider == null)
					throw new Exception("Could not create Code Provider from " + language.codeProviderName + " from assembly " + language.assembly);
			}

			CompilerParameters options = new CompilerParameters();
			options.CompilerOptions = "/target:library /optimize";
			options.GenerateExecutable = false;
			// The compiled library is loaded straight into the current process rather than kept as
			// an output file.
			options.GenerateInMemory = true;
            options.IncludeDebugInformation = false;

            // Add extra references
            //
            foreach (string reference in m_script.References)
                options.ReferencedAssemblies.Add(reference);

            // Always add Microsoft's mscorlib.  If not added, C# will assume one to use.
            // Mono (the open source C# .Net-compatable compiler) assumes its own 
            // mscorlib, which is unacceptable.
            if (!options.ReferencedAssemblies.Contains("mscorlib.dll"))
                options.ReferencedAssemblies.Add("mscorlib.dll");

            // Always add MS's System.dll too.
            if (!options.ReferencedAssemblies.Contains("System.dll"))
            options.ReferencedAssemblies.Add("System.dll");

			// By this point mscorlib.dll and System.dll are always referenced; the checks compare
			// exact strings, so a reference given as a full path does not count and the bare name
			// is added as well.
			CompilerResults results = provider.CompileAssemblyFromSource(options, m_script.SourceCode);
			provider.Dispose();

			// Errors also holds warnings; only a script with errors is rejected, and every entry
			// is logged before null is returned.
			if (results.Errors.HasErrors)
			{
				foreach (CompilerError compileError in results.Errors)
					log.ErrorFormat("Compile Error:  " + compileError.ErrorText);
				return null;
			}

			Assembly assembly = results.CompiledAssembly;

			return assembly;
		}

		/// <summary>
		/// Method that uses late-binding to a code provider in another assembly to create the code provider.
		/// </summary>
		/// <param name="language">the programming language to be compiled.  defines both assembly and code provider.</param>
		/// <returns>a Code Provider for the given language.</returns>
		private CodeDomProvider LateBindCodeProvider(DotNetLanguage language) 
		{
			// The configured path is loaded with LoadFrom, and CreateInstance builds the provider
			// through its public parameterless constructor.
			Assembly providerAssembly = Assembly.LoadFrom(language.assembly);

			return (CodeDomProvider)providerAssembly.CreateInstance(language.codeProviderName);
		}
	}
}
