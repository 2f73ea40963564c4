/*
 * Turns an object's index fields into a DataSet holding one table with one row. RepNode is used
 * when given; otherwise a node is built from Sord. The table is named after the node's short name
 * and has one object-typed column per field key. If neither input is set, nothing is written.
 */
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using System.Data.Common;
using System.Linq;
using System.Management.Automation;
using System.Windows.Forms;

namespace CalriZa
{
    [Cmdlet(VerbsData.ConvertTo, "ELOObjectDataSet")]
    [OutputType(typeof(System.Data.DataSet))]
    public class ConvertToELOObjectDataSetCmd : IXCmdlet
    {
        [Parameter(Mandatory = true)]
        public Sord Sord { get; set; }

        [Parameter(Mandatory = true)]
        public ELORepositoryNode RepNode { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            ELORepositoryNode rn = RepNode;
            System.Data.DataSet ds = null;
            if (rn == null)
            {
                if (Sord != null)
                {
                    rn = new ELORepositoryNode(Sord, null, null);
                }
            }
            if (rn != null)
            {
                var values = rn.GetMetaData(IndexValueType.OBJECT_KEYS, null, null);
                ds = new System.Data.DataSet();
                var table = ds.Tables.Add(rn.ShortName);
                foreach (var name in values.Keys)
                    table.Columns.Add(name, typeof(object));
                // The row array comes from Values, and it relies on Values enumerating in the same
                // order as Keys so each value lands in its own column.
                table.Rows.Add(values.Values.ToArray());
            }

            // write object
            if (ds != null)
            {
                WriteObject(ds);
            }
        }
    }
}
