/*
 * Finds objects with objstatus 0 whose named index field has no row in objkeys or an empty value,
 * and returns them either as a DataTable or as Sord objects. The SQL text is built in a fixed
 * order: SELECT with an optional TOP, a left join for the checked field, one more left join per
 * OtherCriteria entry, and then every collected WHERE fragment joined with AND. A DBConnection
 * must be set before processing. The Sord path also uses Connection to run a search by the ids the
 * query found.
 */
using JalteTia.IndexServer;
using Belveza.DMS.EloNativeClient;
using Belveza.DMS.EloNativeClient.Profiles;
using Belveza.Security;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Management.Automation;

namespace CalriZa.DB
{
    /// <summary>
    /// The DataTable is written by default; Sord objects are written only in the ReturnSords
    /// parameter set.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "ELOEmptyFieldEntries")]
    [OutputType(typeof(DataTable))]
    [OutputType(typeof(Sord),ParameterSetName = new []{ "ReturnSords" })]
    public class GetELOEmptyFieldEntriesCmd : IXCmdlet
    {
        /// <summary>
        /// Id of the document mask
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Mask id of the document mask")]
        public String MaskId { get; set; }

        // Defaults to 1000. When it has no value, the query gets no TOP clause and the Sord search
        // asks for as many results as there are ids.
        [Parameter(Mandatory = false, HelpMessage = "Maximum of objects to return")]
        public Int32? MaxObjects { get; set; } = 1000;

        // Each key is a field name and each value is a match rule; the join loop in ProcessRecord
        // explains the rules.
        [Parameter(Mandatory = false, HelpMessage = "Other criteria to filter the objects")]
        public Hashtable OtherCriteria { get; set; } = new Hashtable();

        // These fragments are inserted into the WHERE clause exactly as given. ProcessRecord also
        // appends its own fragments to this same list.
        [Parameter(Mandatory = false, HelpMessage = "Additional where list.")]
        public List<String> WhereList
        {
            get;
            set;
        } = new List<string>();

        // A null value is treated as an empty field name when the join is built.
        [Parameter(Mandatory = false, HelpMessage = "Field name to check if it is empty")]
        public String FieldName
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Return the objects instead of a datatable", ParameterSetName = "ReturnSords")]
        public SwitchParameter ReturnSords { get; set; }

        // Only takes effect on the Sord path, where each Sord is passed to
        // SordUtils.ApplyVariables before it is written.
        [Parameter(Mandatory = false, HelpMessage = "Transfers objKeys values into session variables.")]
        public SwitchParameter SetVariables { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            if (DBConnection == null)
                throw new Exception("DBConnection is empty. Must be filled");

            DBHelper dbHelper = GetDBHelper();

            String sql = "SELECT ";

            if (this.MaxObjects.HasValue)
                sql += " TOP " + this.MaxObjects.Value.ToString();

            // A left join keeps objects that have no objkeys row for the field at all. The final
            // WHERE fragment then accepts both a missing row (NULL) and an empty value.
            sql += " objid FROM objekte obj LEFT OUTER JOIN objkeys ok ON ok.parentid = obj.objid AND ok.okeyname = '" + (FieldName ?? String.Empty).Replace("'", "''") + "'";

            // This is the same list object as WhereList, not a copy, so fragments added under
            // either name all end up in one WHERE clause.
            List<string> whereList = this.WhereList;
            // Fill other params and join
            if (OtherCriteria != null && OtherCriteria.Count > 0)
            {
                // Each criterion gets its own alias ok1, ok2 and so on, so every join and its
                // WHERE fragment refer to a separate objkeys row. For example, two entries produce
                // aliases ok1 and ok2.
                Int32 joinCount = 1;

                foreach (DictionaryEntry crit in OtherCriteria)
                {
                    string joinTableName = "ok" + joinCount.ToString();
                    string dataValue = Convert.ToString(crit.Value);
                    string criteriaOperator = "=";

                    // SQL inject protection
                    dataValue = dataValue.Replace("'", "''");

                    sql += " LEFT OUTER JOIN objkeys " + joinTableName + " ON " + joinTableName + string.Format(".parentid = obj.objid AND {0}.okeyname = '{1}'", joinTableName, Convert.ToString(crit.Key).Replace("'", "''"));

                    // Quotes are already doubled at this point, which does not change "*" or
                    // "###". The value "*" requires a non-empty field and "###" requires an empty
                    // or missing one. For example, "12*" becomes ok1.okeydata LIKE '12%', while
                    // "12" becomes ok1.okeydata = '12'.
                    if (dataValue == "*")
                        whereList.Add("(" + joinTableName + ".okeydata IS NOT NULL AND LEN(" + joinTableName + ".okeydata) > 0)");
                    else if (dataValue == "###")
                        whereList.Add("(" + joinTableName + ".okeydata IS NULL OR LEN(" + joinTableName + ".okeydata) =0 )");
                    else
                    {
                        if (dataValue.Contains("*"))
                        {
                            dataValue = dataValue.Replace("*", "%");
                            criteriaOperator = "LIKE";
                        }
                        whereList.Add("(" + joinTableName + ".okeydata " + criteriaOperator + " '" + dataValue + "')");
                    }

                    ++joinCount;
                }
            }
            else
            {
                WriteVerbose("No other criteria specified");
            }

            // This fragment is always added, so the WHERE clause is never empty.
            WhereList.Add("objstatus = 0");

            if (!String.IsNullOrEmpty(MaskId))
            {
                Int32 maskId;

                // Mask name given instead of Id
                if( !Int32.TryParse(MaskId, out maskId ))
                {
                    var dm = Connection.IXConnection.Ix.checkoutDocMask(MaskId, new DocMaskZ(1), LockC.NO);

                    maskId = dm.id;
                }

                WhereList.Add("objmask = " + maskId.ToString());
            }

            // This is the actual empty-field test, applied to the ok alias joined on FieldName.
            WhereList.Add(" (ok.okeydata IS NULL OR LEN(ok.okeydata) =0 )");

            if (WhereList.Count > 0)
                sql += " WHERE " + String.Join(" AND ", WhereList.ToArray());

            WriteVerbose("SQL: " + sql);

            DataTable dtRows = dbHelper.GetDataTable(sql);

            // The SQL result only supplies the ids. The Sord objects themselves come from an index
            // server search limited to those ids.
            if (ReturnSords.ToBool())
            {
                FindInfo f = new FindInfo();
                FindOptions fo = new FindOptions();

                FindByType fbt = new FindByType();
                // Both structures and documents are searched, and deleted objects are included, so
                // the search does not drop ids by object type.
                fbt.typeStructures = true;
                fbt.typeDocuments = true;

                List<String> ids = new List<string>();

                foreach ( DataRow row in dtRows.Rows )
                {
                    // The ids are passed to the search as strings.
                    Int32 id = Convert.ToInt32(row["objid"]);
                    ids.Add(id.ToString());
                }

                fo.objIds = ids.ToArray();
                fo.inclDeleted = true;
                f.findByType = fbt;
                f.findOptions = fo;

                // MaxObjects caps the number of results; when it has no value, the number of ids
                // found is used instead.
                var result = Connection.IXConnection.Ix.findFirstSords(f, MaxObjects ?? ids.Count, SordC.mbLean);

                // The finally block closes the search by its searchId even if writing or
                // ApplyVariables throws.
                try
                {
                    foreach( var sord in result.sords )
                    {
                        if(SetVariables.ToBool())
                            SordUtils.ApplyVariables(sord, this);

                        WriteObject(sord);
                    }
                }
                finally
                {
                    Connection.IXConnection.Ix.findClose(result.searchId);
                }

            }
            else
            {
                WriteObject(dtRows);
            }
        }
    }
}
