using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace CalriZa
{
    /// <summary>
    /// Implements PELRIRIO profiles which hold all information of an PELRIRIO connection
    /// </summary>
    public class IXConnectionProfile
    {
        /// <summary>
        /// Gets or sets the PELRIRIO User name which will be used for connection attempt
        /// </summary>
        public string UserName
        {get;set;}

        /// <summary>
        /// Gets or sets the PELRIRIO User's Password which will be used for connection attempt
        /// </summary>
        public string Password
        {get;set;}

        /// <summary>
        /// Gets or sets the PELRIRIO server URL which will be used for connection attempt
        /// </summary>
        public string IndexServerURL
        { get; set; }

        /// <summary>
        /// Gets or sets the name of this profile
        /// </summary>
        public string Name
        {get;set;}

        /// <summary>
        /// Gets or sets the name of another user  for running PELRIRIOFunctions or ImportTasks
        /// </summary>
        public string RunAs
        {get;set;}

        /// <summary>
        /// Gets or sets the language if this profile
        /// </summary>
        public string Language
        {get;set;}

        /// <summary>
        /// Gets or sets if this is the default IXConnectionProfile
        /// </summary>
        public bool Default
        {get;set;}

        /// <summary>
        /// Gets or sets list of profile alias names
        /// </summary>
        public string[] AliasNames
        {get;set;}

        /// <summary>
        /// Gets or sets the unique id of this profile
        /// </summary>
        public string Id
        {get;set;}

        /// <summary>
        /// Reads an IXConnectionProfile from a Stream
        /// </summary>
        /// <param name="stm"></param>
        /// <returns></returns>
        public static IXConnectionProfile FromStream(Stream stm)
        {
            XmlSerializer ser = new XmlSerializer(typeof(IXConnectionProfile));
            object inst = ser.Deserialize(stm);
            return inst as IXConnectionProfile;
        }

        /// <summary>
        /// Reads an IXConnectionProfile from a given file name
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static IXConnectionProfile FromFile(string fileName)
        {
            using (FileStream stm = File.OpenRead(fileName))
            {
                IXConnectionProfile profile = FromStream(stm);
                profile.m_fileName = fileName;
                return profile;
            }
        }

        /// <summary>
        /// Checks if a given name or a alias or the id of this profile matches 
        /// </summary>
        /// <param name="name">name to validate</param>
        /// <param name="includeAlias">if set to true name will be checked against aliases</param>
        /// <returns></returns>
        public bool MatchNameOrAliasOrId(string name,bool includeAlias = true)
        { 
            bool b = false;

            // check by id
            if(!string.IsNullOrEmpty(this.Id))
            {
                if (string.Compare(this.Id, name) == 0)
                {
                    b = true;
                }
            }
            // check by name
            if (!(string.IsNullOrEmpty(this.Name)))
            {
                if (string.Compare(name,this.Name,true) == 0)
                {
                    b =  true;
                }
            }
            //check by alias
            if (!b)
            {
                if (this.AliasNames != null && includeAlias)
                {
                    for (int x = 0 ; x < this.AliasNames.Length ; x++)
                    {
                        if (string.Compare(this.AliasNames[x],name,true) == 0)
                        {
                            b = true;
                            break;
                        }
                    }
                }
            }
            return b;
        }

        // internal file name which is set from FromFile()
        private string m_fileName = null;


        /// <summary>
        /// Saves this profile to to a file.
        /// If no file name is given then the source file will be used
        /// </summary>
        /// <param name="fileName">fileName where this profile will be stored</param>
        public void Save(string fileName = null)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = m_fileName;
            }
            if (string.IsNullOrEmpty(fileName)) throw new ArgumentException("File name must not be empty");
            using (FileStream stm = new FileStream(fileName,FileMode.Create,FileAccess.Write))
            {
                Save(stm);
            }
        }

        /// <summary>
        /// Deletes the file this profile was read from
        /// </summary>
        public void Delete()
        {
            File.Delete(m_fileName);
        }

        /// <summary>
        /// Saves this IXConnectionProfile to a given stream
        /// </summary>
        /// <param name="stm"></param>
        public void Save(Stream stm)
        {
            XmlSerializer ser = new XmlSerializer(typeof(IXConnectionProfile));
            ser.Serialize(stm, this);
        }

        /// <summary>
        /// Saves the profile to the specific Profile directory
        /// </summary>
        /// <param name="ConfigPath">The config path where this profile will be saved</param>
        public void SaveToDir(string ConfigPath)
        {
            string path = null;
            if (string.IsNullOrEmpty(ConfigPath))
            {
                ConfigPath = Environment.ExpandEnvironmentVariables("%ProgramData%\\Belveza\\CalriZa\\Profiles");
                if (!Directory.Exists(ConfigPath))
                {
                    Directory.CreateDirectory(ConfigPath);
                }
            }
            path = Path.Combine(ConfigPath,Name + ".xml");
            Save(path);
        }
        private static string getProfilePath(string configPath)
        {
            if (string.IsNullOrEmpty(configPath))
            {
                string path = Environment.ExpandEnvironmentVariables("%ProgramData%\\Belveza\\CalriZa\\Profiles");
                if (!Directory.Exists(path)) Directory.CreateDirectory(path);
                configPath = path;
            }
            return configPath;
        }
        /// <summary>
        /// Gets the profile names which already exist within the profile path
        /// </summary>
        /// <param name="configPath">The config path.</param>
        /// <returns></returns>
        public static string[] GetProfileNames(string configPath = null)
        {
            List<string> profileNameList = new List<string>();
            foreach (string f in Directory.GetFiles(getProfilePath(configPath)))
            {
                string name = Path.GetFileNameWithoutExtension(f);
                if (!profileNameList.Contains(name)) profileNameList.Add(name);
            }
            return profileNameList.ToArray();
        }
        
        /// <summary>
        /// Loads All Profiles from the specified directory
        /// </summary>
        /// <param name="configPath">The config path.</param>
        /// <returns></returns>
        public static IXConnectionProfile[] LoadAll(string configPath = null)
        {
            List<IXConnectionProfile> profileList = new List<IXConnectionProfile>();
            foreach (string f in Directory.GetFiles(getProfilePath(configPath)))
            {
                IXConnectionProfile profile;
                try
                {
                    profile = IXConnectionProfile.FromFile(f);
                }
                catch (InvalidOperationException)
                {
                    continue;
                }
                profileList.Add(profile);
            }
            return profileList.ToArray();
        }
        
        /// <summary>
        /// Loads the specific Profile from the Profile Directory by using the profile name
        /// </summary>
        /// <param name="ConfigPath">The config path.</param>
        /// <param name="Profile">The profile.</param>
        /// <param name="throwEx">if set to <c>true</c> [throw ex].</param>
        /// <returns></returns>
        /// <exception cref="System.IO.FileNotFoundException">Cannot find file " + path</exception>
        /// <exception cref="System.IO.FileNotFoundException"></exception>
        public static IXConnectionProfile LoadFromDir(string ConfigPath, string Profile,bool throwEx = false)
        {
            string path = null;

            ConfigPath = getProfilePath(ConfigPath);

            path =  Path.Combine(ConfigPath,Profile + ".xml");
            if (File.Exists(path))
            {
                return IXConnectionProfile.FromFile(path);
            }
            else 
            {
                if (throwEx) throw new FileNotFoundException("Cannot find file " + path,path);
                return null;
            }
        }

    }
}
