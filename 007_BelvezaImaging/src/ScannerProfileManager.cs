using System;
using System.IO;
using System.Xml;
using System.Data;
using Microsoft.Win32;
using Belveza.Imaging.TWAIN;

namespace Belveza.Imaging
{
    public class ScannerProfileManager
    {
        private XmlNode m_rootnode = null;
        private string m_xmlfilename = "";

        public ScannerProfileManager(XmlNode rootNode)
        {
            m_rootnode = rootNode;
        }

        public ScannerProfileManager(string xmlfilename)
        {
            XmlDocument xd = new XmlDocument();
            m_xmlfilename = xmlfilename;
            if (File.Exists(xmlfilename)) xd.Load(xmlfilename);
            m_rootnode = xd.SelectSingleNode("profiles");
            if (m_rootnode == null) m_rootnode = xd.AppendChild(xd.CreateElement("profiles"));
        }

        public ScannerProfile DefaultProfile
		{
			get 
			{ 
				ScannerProfile profile = null;
				
                // read the default scan device from the registry

				object o_profile_name=Registry.CurrentUser.GetValue("ScanDevice");
				
				if (o_profile_name is string && o_profile_name!=null)
				{
					string profile_name=((string)o_profile_name).ToLower();
					// find device in configuration
					foreach(XmlNode n in m_rootnode.ChildNodes)
					{
						if (n.Attributes!=null && n.Attributes["name"]!=null && n.Attributes["name"].InnerText.ToLower()==profile_name)
						{
							profile=new TWAINProfile();
							profile.XmlNode=n;
						}
					}
				}

                return profile; 
			}
			set 
			{ 
                // save current profile using the ScanDevice registry value

                if (value==null) Registry.CurrentUser.DeleteValue("ScanDevice",false); 
                else Registry.CurrentUser.SetValue("ScanDevice",value.Name);
			}
		}

		/// <summary>Creates a new profile and stores it to the data store.</summary>
		public ScannerProfile AddProfile(ScannerProfile profile)
		{
			int new_id=GetNextId(m_rootnode);
			profile.XmlNode.Attributes.SetNamedItem(m_rootnode.OwnerDocument.CreateAttribute("id")).InnerText=new_id.ToString();
			m_rootnode.AppendChild(profile.XmlNode);
			
			return profile; 
		}

		/// <summary>Finds the largest id in the flat xml document and returns the next number in the series.</summary>
		/// <param name="xml">Node being scanned</param>
		private static int GetNextId(XmlNode xml)
		{
			return GetNextId(xml, "id");
		}

        /// <summary>Finds the largest id in the flat xml document and returns the next number in the series.</summary>
		/// <param name="xml">Node being scanned</param>
		/// <param name="fieldName">Name of the attribute holding the id</param>
		private static int GetNextId(XmlNode xml, string fieldName)
		{
			// search the current config tree for the highest id and return it incremented
			
			int next=0;
			
			foreach(XmlNode child in xml.ChildNodes)
			{
				XmlAttribute att_id=(XmlAttribute)child.Attributes.GetNamedItem(fieldName);
				if (att_id!=null)
				{
					try
					{
						int node_id=Convert.ToInt32(att_id.InnerText);
						if (node_id>next) next=node_id;
					}
					catch(Exception) { }
				}
			}
			return next=next+1;
		}


		/// <summary>Returns a collection of all the profiles available</summary>
		public DataTable GetProfileList()
		{
			DataTable dt=new DataTable();
			XmlNode root= this.m_rootnode;
			dt.Columns.Add("id",typeof(Int32));
			dt.Columns.Add("name",typeof(string));
			dt.Columns.Add("node",typeof(XmlNode));
			foreach(XmlNode n in root.ChildNodes)
			{
				DataRow dr =dt.NewRow();
				dr["id"]=Convert.ToInt32(n.Attributes["id"].InnerText);
				dr["name"]=n.Attributes["name"]!=null ? n.Attributes["name"].InnerText : "";
				dr["node"]=n;
				dt.Rows.Add(dr);
			}
			return dt;
		}

		/// <summary>Creates a new empty instance of the appropriate profile type.</summary>
		public ScannerProfile NewProfile(Type profileType)
		{
			ScannerProfile p=(ScannerProfile)Activator.CreateInstance(profileType);
			p.XmlNode= this.m_rootnode.OwnerDocument.CreateElement("profile");
			return p;
		}
		
		/// <summary>Saves the current profiles to the selected data source.</summary>
		public bool SaveProfiles()
		{
			bool saved=true;
			
			if (this.m_xmlfilename!=null && this.m_xmlfilename.CompareTo("")!=0)
				m_rootnode.OwnerDocument.Save(this.m_xmlfilename);
			
			else saved=false;
			
			return saved;
		}


		
		/// <summary>Allows access to individual scanner profiles</summary>
		public ScannerProfile this[int id]
		{
			get 
			{ 
				ScannerProfile p=null;
				string xpath="profile[@id='" + id + "']";
				XmlNode profile_node=m_rootnode.SelectSingleNode(xpath);
				if (profile_node!=null)
				{
					p=new TWAINProfile();
					p.XmlNode = profile_node;
				}
                return p; 
			}
		}

		/// <summary>Allows access to individual scanner profiles</summary>
		public ScannerProfile this[string name]
		{
			get 
			{ 
				ScannerProfile p=null;
				string wanted=name ?? "";
				XmlNode profile_node=null;
				foreach(XmlNode n in m_rootnode.SelectNodes("profile"))
				{
					XmlAttribute name_att=n.Attributes["name"];
					if (name_att!=null && name_att.Value==wanted)
					{
						profile_node=n;
						break;
					}
				}
				if (profile_node!=null)
				{
					p=new TWAINProfile();
					p.XmlNode=profile_node;
				}
				return p; 
			}
		}

		public string XmlFileName
		{
			get { return this.m_xmlfilename; }
			set { this.m_xmlfilename=value; }
		}
	}
}
