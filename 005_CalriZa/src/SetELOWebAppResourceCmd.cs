/*
 * Adds or updates one resource entry in a Tomcat context descriptor XML file and writes the file
 * back in place. The cmdlet loads the file, requires a Context root, finds or creates its
 * Resources child, then looks for an entry with the same className and base. A matching entry
 * whose element name differs from Type is replaced by a new element of that name. Otherwise the
 * match is reused, so its other attributes survive. When no parameters override them, ClassName
 * and Type default to a DirResourceSet pre-resource.
 */
using System;
using System.Management.Automation;
using System.Xml;
using System.IO;
using System.Reflection;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using JalteTia.IndexServer;
using Newtonsoft.Json;
using System.Linq;


namespace CalriZa
{
    /// <summary>
    /// Sets a resource configuration in the context descriptor of an ELO web application.
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "ELOWebAppResource")]
	public class SetELOWebAppResourceCmd : Cmdlet
	{
        /// <summary>
        /// These defaults apply when the optional ClassName and Type parameters are not bound; with
        /// both defaults the mount point later falls back to /WEB-INF/lib.
        /// </summary>
        public SetELOWebAppResourceCmd()
        {
            ClassName = "org.apache.catalina.webresources.DirResourceSet";
            Type = "PreResources";
        }

        /// <summary>
        /// Context xml for the resource
        /// </summary>
        [Parameter(Mandatory=true,HelpMessage="Context XML file for web application")]
        public string FileName { get; set; }

        /// <summary>
        /// base to be appended
        /// </summary>
        [Parameter(Mandatory=true,HelpMessage="Pointer path of resource")]
        public string BasePath { get; set; }

        /// <summary>
        /// Class to add to the resource
        /// </summary>
        [Parameter(Mandatory=false,HelpMessage="Class name for resource")]
        public string ClassName { get; set; }

        /// <summary>
        /// Set as pre or post resource
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Type of resource. Use PreResources or PostResources")]
        public string Type { get; set; }

        /// <summary>
        ///mount directory or file within the webapp
        /// </summary>
        [Parameter(Mandatory=false,HelpMessage="Mount point within the webapp")]
        public string WebAppMount { get; set; }

        /// <summary>
        /// Update the file and save it
        /// </summary>
		protected override void ProcessRecord()
		{
			base.ProcessRecord();

			// Checking first makes a missing path give a clear FileNotFoundException instead of an
			// error from XmlDocument.Load.
			if (!File.Exists(FileName)) throw new FileNotFoundException("Cannot find file: "+FileName);
            
            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(FileName);

            // Selecting from the document node only matches the root element, so a Context element
            // nested deeper is not found.
            XmlElement eContext = (XmlElement)xDoc.SelectSingleNode("Context");

            if (eContext == null) throw new Exception("Invalid context descriptor. Cannot find Context root node");


            XmlElement eResources = (XmlElement)eContext.SelectSingleNode("Resources");
            if (eResources == null) 
            {
                // A descriptor without Resources gets an empty one appended as the last child of
                // Context.
                eResources = (XmlElement)eContext.AppendChild(xDoc.CreateElement("Resources"));
            }

            XmlElement eResource = null;
            
            foreach (object node in eResources.ChildNodes)
            {
                XmlElement eNode = node as XmlElement;
                if (eNode != null)
                {
                    string className = eNode.GetAttribute("className");
                    string basePath = eNode.GetAttribute("base");
                    // className must match exactly, while base is compared ignoring case, so
                    // "C:\Res" and "c:\res" count as the same entry. Only the first match is used.
                    if (string.Compare(ClassName, className) == 0 && string.Compare(BasePath, basePath, true) == 0)
                    {
                        eResource = eNode;
                        break;
                    }
                }
            }

            if (eResource != null)
            {
                // Type is the element name itself, so switching an entry from PreResources to
                // PostResources removes it and recreates it at the end of Resources.
                if (eResource.Name != Type)
                {
                    eResources.RemoveChild(eResource);
                    eResource = null;
                }
            }

            if (eResource == null)
            {
                eResource = (XmlElement)eResources.AppendChild(xDoc.CreateElement(Type));
            }

            string newMntPoint = WebAppMount;
            // An empty or missing WebAppMount picks a default from the class name: a
            // JarResourceSet mounts at /WEB-INF/classes, and any other class mounts at
            // /WEB-INF/lib.
            if (string.IsNullOrEmpty(newMntPoint))
            {
                if (ClassName.Contains("JarResourceSet")) newMntPoint = "/WEB-INF/classes";
                else newMntPoint = "/WEB-INF/lib";
            }

            eResource.SetAttribute("base", BasePath);
            eResource.SetAttribute("className", ClassName);
            eResource.SetAttribute("webAppMount", newMntPoint);
            
            // Saves over the original file.
            xDoc.Save(FileName);
		}
	}
}
