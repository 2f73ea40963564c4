using JalteTia.IndexServer;
using System.Collections;
using System.Collections.Generic;
using System.Management.Automation;
using System.Windows.Forms;

namespace CalriZa
{
    [Cmdlet(VerbsData.Export, "ELOXpoClasses")]
    public class ExportELOXpoClassesCmd : IXCmdlet
    {
        [Parameter(Mandatory = false, Position = 0)]
        public string ObjectID { get; set; }

        /// <summary>
        /// Returns the path where the classes were exported
        /// </summary>
        [Parameter(Mandatory = false, Position = 1)]
        public string ExportPath { get; set; }

        /// <summary>
        /// Dictionary key = entity name, value = Comma seperated list of subclass names
        /// </summary>
        [Parameter(Mandatory = false, Position = 2)]
        public Hashtable SubClasses { get; set; }


        /// <summary>
        /// Predefine the class name (instead of the maskname)
        /// </summary>
        [Parameter(Mandatory = false, Position = 3)]
        public string ClassName { get; set; }

        /// <summary>
        /// Predefine the business solution name (defaults to first part of class name)
        /// </summary>
        [Parameter(Mandatory = false, Position = 4)]
        public string BusinessSolutionName { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();


            // prepare parameter
            if (string.IsNullOrEmpty(this.ExportPath))
                this.ExportPath = SessionState.Path.CurrentFileSystemLocation.Path;
            if (!System.IO.Directory.Exists(this.ExportPath))
            {
                System.IO.Directory.CreateDirectory(this.ExportPath);
            }


            Dictionary<string, string> subgrids = new Dictionary<string, string>();
            if (this.SubClasses != null)
            {
                foreach (DictionaryEntry entry in this.SubClasses)
                {
                    subgrids[entry.Key.ToString()] = entry.Value?.ToString();
                }
            }


            EditInfo ei = ((IXServicePortIFAuth)Connection.IXConnection.Ix).checkoutSord(this.ObjectID, EditInfoC.mbAll, LockC.NO);

            MapData md = ((IXServicePortIFAuth)Connection.IXConnection.Ix).checkoutMap("objekte", ei.sord.id.ToString(), null, LockC.NO);
            
            // build Xpo class builder
            ELOXpoClassBuilder classBuilder = new ELOXpoClassBuilder(ei, md, this.ClassName, subgrids);

              
            // export    
            var xpoClassExporter = new XpoClassExporter();

            xpoClassExporter.Export(new XpoClassBuilder[] { classBuilder }, this.ExportPath);
        }
    }
}
