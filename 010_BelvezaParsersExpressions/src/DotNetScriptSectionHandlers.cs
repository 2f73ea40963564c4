/*
 * Reads the script engine's custom configuration sections into plain data objects. The .NET
 * configuration system calls Create once per section and passes that section's XML node. The
 * assembly and language handlers each add one entry read from the node's attributes to a static
 * collection and return that same collection, while the preferences handler builds a fresh
 * UserPreferences value. AssemblyGenerator later reads the DotNetLanguage records to choose a code
 * provider and late-bind it. Every attribute read is required: a missing one makes Attributes[...]
 * return null, and Create then throws.
 */
using System.Collections;
using System.Configuration;
using System.Xml;

namespace Belveza.Parsers.Expressions
{
	// ****************************
	// DotNetScriptAssemblySectionHandler
	// ****************************
	/// <summary>
	/// DotNetScriptAssemblySectionHandler class is a custom configureation section handler for the 
	/// assemblies section in the application config file.
	/// </summary>
	internal class DotNetScriptAssemblySectionHandler : IConfigurationSectionHandler
	{
		/// <summary>
		/// The constructor
		/// </summary>
		internal DotNetScriptAssemblySectionHandler()
		{
			// Each new handler instance replaces the shared static list, so paths gathered through
			// an earlier instance are no longer reachable from the field.
			assemblies = new ArrayList();
		}

		/// <summary>the section handler. InResponse to the Create call from the .NET framework</summary>
		/// <param name="parent">the parent object to this section</param>
		/// <param name="configContext">runtime config context information</param>
		/// <param name="section">the XMLNode for this section</param>
		/// <returns>Dictionary containing collection of section handlers</returns>
		public object Create(object parent, object configContext, XmlNode section)
		{	
			// Only the path attribute is kept; the list returned is the static field itself, so
			// anyone holding it sees later additions.
			assemblies.Add(section.Attributes["path"].Value);

			return assemblies;
		}

		/// <summary>
		/// The collection of assemblies. 
		/// In an elegant solution, we would pass in the section name as part of the instance to 
		/// the handler, however, the handler is instanced by .NFWK and passed to 
		/// us as a static instance, so we cannot get any hints from the instance as to our section.
		/// </summary>
		internal static ArrayList assemblies; 
	}

	// ****************************
	// DotNetScriptLanguageSectionHandler
	// ****************************
	/// <summary>
	/// DotNetScriptLanguageSectionHandler class is a custom configureation section handler for the 
	/// languages section in the application config file.
	/// </summary>
	internal class DotNetScriptLanguageSectionHandler : IConfigurationSectionHandler
	{
		/// <summary>
		/// The constructor
		/// </summary>
		internal DotNetScriptLanguageSectionHandler()
		{
			// Constructing another instance points the static field at a new empty table; tables
			// returned earlier are left as they were.
			assemblies = new Hashtable();
		}

		/// <summary>the section handler. InResponse to the Create call from the .NET framework</summary>
		/// <param name="parent">the parent object to this section</param>
		/// <param name="configContext">runtime config context information</param>
		/// <param name="section">the XMLNode for this section</param>
		/// <returns>Dictionary containing collection of section handlers</returns>
		public object Create(object parent, object configContext, XmlNode section)
		{	
			string languageName = section.Attributes["name"].Value;
			string assembly = section.Attributes["assembly"].Value;
			string codeProviderName = section.Attributes["codeProviderName"].Value;

			// Entries are keyed by language name, the same string AssemblyGenerator compares with
			// "C#" and "VB"; Hashtable.Add throws ArgumentException when a name repeats in the
			// same table.
			assemblies.Add(languageName, new DotNetLanguage(languageName, assembly, codeProviderName));

			return assemblies;
		}

		/// <summary>
		/// The collection of assemblies. 
		/// In an elegant solution, we would pass in the section name as part of the instance to 
		/// the handler, however, the handler is instanced by .NFWK and passed to 
		/// us as a static instance, so we cannot get any hints from the instance as to our section.
		/// </summary>
		internal static Hashtable assemblies; 
	}

	// ****************************
	// DotNetLanguage struct
	// ****************************
	/// <summary>
	/// DotNetLanguage class is a basic data object holding the data from the <languages>
	/// config file section.  It stores the language name (usually C# or VB), the assembly path
	/// on disk and the code provider that is in the assembly.
	/// </summary>
	internal class DotNetLanguage
	{
		/// <summary>
		/// assembly is the file path handed to Assembly.LoadFrom and codeProviderName the type name
		/// passed to Assembly.CreateInstance; AssemblyGenerator uses both only when languageName is
		/// neither "C#" nor "VB".
		/// </summary>
		internal DotNetLanguage(string languageName, string assembly, string codeProviderName)
		{
			this.languageName = languageName;
			this.assembly = assembly;
			this.codeProviderName = codeProviderName;
		}

		internal readonly string languageName = string.Empty;	
		internal readonly string assembly = string.Empty;
		internal readonly string codeProviderName = string.Empty;
	}

	// ****************************
	// DotNetScriptUserPreferencesSectionHandler
	// ****************************
	/// <summary>
	/// DotNetScriptUserPreferencesSectionHandler class is a custom configureation section handler for the 
	/// UserPreference section in the application config file.
	/// </summary>
	internal class DotNetScriptUserPreferencesSectionHandler : IConfigurationSectionHandler
	{
		/// <summary>
		/// The constructor
		/// </summary>
		internal DotNetScriptUserPreferencesSectionHandler()
		{
		}

		/// <summary>the section handler. InResponse to the Create call from the .NET framework</summary>
		/// <param name="parent">the parent object to this section</param>
		/// <param name="configContext">runtime config context information</param>
		/// <param name="section">the XMLNode for this section</param>
		/// <returns>Dictionary containing collection of section handlers</returns>
		public object Create(object parent, object configContext, XmlNode section)
		{	
			string defaultLanguage = section.Attributes["defaultLanguage"].Value;
			string entryPoint = section.Attributes["entryPoint"].Value;
			// bool.Parse accepts only "true" or "false" in any letter case, and throws
			// FormatException for anything else.
			bool waitForUserAction = bool.Parse(section.Attributes["waitForUserAction"].Value);

			// Unlike the other handlers this keeps no static state; each call returns a new boxed
			// UserPreferences.
			return new UserPreferences(defaultLanguage, waitForUserAction, entryPoint);
		}


	}

	// ****************************
	// UserPreferences Structure
	// ****************************
	/// <summary>
	/// UserPreferences class is a basic data object holding the data that the user specified 
	/// in the application's <DotNetScript> config file. 
	/// </summary>
	internal struct UserPreferences
	{
		internal UserPreferences(string defaultLanguage, bool waitForUserAction, string entryPoint)
		{
			this.defaultLanguage = defaultLanguage;
			this.waitForUserAction = waitForUserAction;
			this.entryPoint = entryPoint;
		}

		/// <summary>
		/// These fields are mutable, but because this is a struct, a change made to an unboxed copy
		/// does not reach the value the configuration system returned.
		/// </summary>
		internal string defaultLanguage;	
		internal bool waitForUserAction;
		internal string entryPoint;
	}
}
