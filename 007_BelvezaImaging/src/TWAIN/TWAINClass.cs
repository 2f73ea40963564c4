using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Belveza.Imaging.Forms;

namespace Belveza.Imaging.TWAIN
{
	public class TWAINClass
	{
		private static ScannerProfileManager	m_profilemanager;

		#region utils
		/// <summary>
		/// returns the next free id in the given xml  tree
		/// </summary>
		/// <param name="xml"></param>
		/// <returns></returns>
		public static int GetNextId(XmlNode xml)
		{
			return GetNextId(xml, "id");
		}

		/// <summary>
		/// returns the next free id in the given xml  tree
		/// </summary>
		/// <param name="xml"></param>
		/// <param name="fieldName"></param>
		/// <returns></returns>
		public static int GetNextId(XmlNode xml, string fieldName)
		{
			int nextid = 0;
			foreach(XmlNode node in xml.ChildNodes)
			{
				XmlAttribute xa = (XmlAttribute)node.Attributes.GetNamedItem(fieldName);
				if(xa != null)
				{
					try
					{
						// cast the string to an integer
						int currentid = Convert.ToInt32(xa.InnerText);
						if(currentid > nextid)
							nextid = currentid;
					}
					catch(Exception)
					{}
				}
			}
			return nextid += 1;
		}

		/// <summary>
		/// returns a databview of availiable data sources on the system
		/// </summary>
		/// <returns></returns>
		public static DataTable GetSourcesDataTable()
		{
			DataTable dtb = new DataTable();
			TWAINSource[] sources = GetSources();
			dtb.Columns.Add("id",	  typeof(int));
			dtb.Columns.Add("index",  typeof(int));
			dtb.Columns.Add("name",	  typeof(string));
			dtb.Columns.Add("object", typeof(TWAINSource));

			dtb.PrimaryKey = new DataColumn[]{dtb.Columns["id"]};

			for(int i=0;i<=sources.GetUpperBound(0);i++)
			{
				DataRow dr = dtb.NewRow();
				dr["id"]	= sources[i].ID;
				dr["index"]	= sources[i].Index;
				dr["name"]	= sources[i].ProductName;
				dr["object"]= sources[i];
				dtb.Rows.Add(dr);
			}
			return dtb;
		}

		/// <summary>
		/// gets all the availiable TWAIN sources
		/// </summary>
		/// <returns></returns>
		public static TWAINSource[] GetSources()
		{
			ArrayList al = new ArrayList();
			TwainDLL.TWAIN_DS ds = new TwainDLL.TWAIN_DS();
			
			TWAINSource source;
			Form f = new Form();
			
			if(TwainDLL.TW_Start(f.Handle) == 1)
			{
				int index = 0;
				while(true)
				{
					if(TwainDLL.TW_QueryDataSource(index, ref ds) == 1)
					{
						source = new TWAINSource();
						
						source.ID = ds.ID;
						source.Index = index;
						source.Major = ds.ProtocolMajor;
						source.Minor = ds.ProtocolMinor;
						source.Manufacturer = ds.Manufacturer;
						source.ProductName = ds.ProductName;
						
						al.Add(source);
					}
					else
						break;
					index++;
				}
				TwainDLL.TW_Stop();
			}
			f.Dispose();
			
			// convert the arraylist to a TWAINSource array and return it
			return (TWAINSource[])al.ToArray(typeof(TWAINSource));
		}

		/// <summary>
		/// loads the (last) selected profile
		/// </summary>
		/// <returns></returns>
		public static object LoadProfile(string name)
		{
			return null;
		}

		/// <summary>
		/// loads the (last) selected profile
		/// </summary>
		/// <returns></returns>
		public static object LoadProfile(int id)
		{
			return null;
		}

		/// <summary>
		/// looks the TWAIN capability id from the name
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public static int LookupCapability(string name)
		{
			string xpath = "resource/capabilities/capability[@name='" + name.ToUpper() + "']";
			int id = -1;

			try
			{
				XmlNode node = TWAINClass.Xml.SelectSingleNode(xpath);
				if(node != null)
				{
					id = Convert.ToInt32(node.Attributes["id"].InnerText);
				}
			}
			catch(Exception)
			{}

			return id;
		}

		/// <summary>
		/// looks up the name of a value for the capability
		/// </summary>
		/// <param name="capid"></param>
		/// <param name="val"></param>
		/// <returns></returns>
		public static string LookupValName(int capid, int val)
		{
			string xpath = "resource/capabilities/capability[@id='" + Convert.ToString(capid) + "']";
			string result = null;
			try
			{
				XmlNode node = TWAINClass.Xml.SelectSingleNode(xpath);
				XmlAttribute xa = (XmlAttribute)node.Attributes.GetNamedItem("xpath");
				if(xa != null)
				{
					xpath = "resource/" + xa.InnerText + "[@id='" + Convert.ToString(val) + "']";
					node = TWAINClass.Xml.SelectSingleNode(xpath);
					if(node != null)
					{
						result = node.Attributes["name"].InnerText;
					}
				}
			}
			catch(Exception)
			{}
			return result;
		}

		public static string ProfileFileName
		{
			get
			{
				// get setting from app context
				string file = (string)AppDomain.CurrentDomain.GetData("ProfileFileName");
				
				//  fallback if not set
				if(file == null || file == "")
                    file = Path.Combine(Path.GetTempPath(), "profile.xml");
				return file;
			}
			set
			{
				AppDomain.CurrentDomain.SetData("ProfileFileName", value);
			}
		}


		public static ScannerProfileManager ProfileManager
		{
			get
			{
				if(m_profilemanager == null)
				{
					string profiles = ProfileFileName;
					XmlDocument profdoc = new XmlDocument();
                    
					if(File.Exists(profiles))
						profdoc.Load(profiles);
					else
						profdoc.AppendChild(profdoc.CreateElement("profiles"));
					m_profilemanager = new ScannerProfileManager(profiles);
				}
				return m_profilemanager;
			}
		}

		
		/// <summary>
		/// refreshes and show the profiles..
		/// </summary>
		public static void ShowProfiles()
		{
			FormProfileList fpl = new FormProfileList();
			fpl.ShowDialog();
		}

		/// <summary>
		/// property for the loaded TWAIN resource document
		/// </summary>
		public static XmlDocument Xml
		{
			get
			{
				XmlDocument doc = (XmlDocument)AppDomain.CurrentDomain.GetData("twainxml");
				if(doc == null)
				{
					// load the xml file...
					string[] resnames = Assembly.GetExecutingAssembly().GetManifestResourceNames();
					for(int i=0;i<resnames.Length;i++)
					{
						if(resnames[i].ToLower().EndsWith("twain.xml"))
						{
							// found the resource
							doc = new XmlDocument();
							using(Stream xset = Assembly.GetExecutingAssembly().GetManifestResourceStream(resnames[i]))
								doc.Load(xset);
							AppDomain.CurrentDomain.SetData("twainxml", doc);
							break;
						}
					}
				}
				return doc;
			}
		}
		#endregion


	}
}
