/*
 * Renames a host inside the option tables of the access manager and archive databases. Each column
 * is rewritten with an SQL REPLACE of OldName by NewName, through the inherited Execute, against
 * tables named by GetFullTableName. Each database block runs only when its name is given.
 * Afterwards DeleteIXOptOtherHosts can remove eloixopt rows whose ixid is not _ALL, and any AddSQL
 * statements run last.
 */
using System;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet("Update", "ELOHostName"), CmdletDescription("Change ELO host name")]
    public class UpdateELOHostNameCmd : OdbcCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage = "Old host name")]
        public string OldName
        {
            get;
            set;
        }


        [Parameter(Mandatory = true, HelpMessage = "New host name")]
        public string NewName
        {
            get;
            set;
        }


        [Parameter(Mandatory = false, HelpMessage = "Name of the AccessManager db")]
        public string AMDBName
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "Name of the archive db")]
        public string ArcName
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "full path of the fulltext dir")]
        public string FulltextDir
        {
            get;
            set;
        }

        [Parameter(Mandatory = false, HelpMessage = "additional SQL statements")]
        public string[] AddSQL
        {
            get;
            set;
        }


        [Parameter(Mandatory = false, HelpMessage = "delete all IX ids not matching with _ALL")]
        public SwitchParameter DeleteIXOptOtherHosts
        {
            get;
            set;
        }


        /// <summary>
        /// Doubles single quotes so the names fit inside the '...' literals built below, e.g.
        /// O'Neil becomes O''Neil.
        /// </summary>
        private static string quoteLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }


        protected override void ProcessRecord()
        {
            base.ProcessRecord();


            string stmt;
            string oldName = quoteLiteral(OldName);
            string newName = quoteLiteral(NewName);

            // AM options
            if (!String.IsNullOrEmpty(AMDBName))
            {
                // optval changes only on amoptions rows with optid 2000 or higher. REPLACE matches
                // substrings, so with OldName srv and NewName host, the value srv2 becomes host2.
                stmt = "UPDATE " + GetFullTableName("amoptions", AMDBName) + " SET optval = REPLACE(optval, '" + oldName + "', '" + newName + "') WHERE optid >= 2000";
                Execute(stmt);
                // instance name
                stmt = "UPDATE " + GetFullTableName("amoptions", AMDBName) + " SET instancename = REPLACE(instancename, '" + oldName + "', '" + newName + "')";
                // instancename is rewritten on every row of amoptions, with no id filter.
                Execute(stmt);
            }

            // IX option tables
            if (!String.IsNullOrEmpty(ArcName))
            {
                // datapath, keypath
                stmt = "UPDATE " + GetFullTableName("elodmopt", ArcName) + " SET optval = REPLACE(optval, '" + oldName + "', '" + newName + "') WHERE optno IN(101,144)";
                // Unlike amoptions, elodmopt limits the optval rewrite to optno 101 and 144 only.
                Execute(stmt);
                // instance name
                stmt = "UPDATE " + GetFullTableName("elodmopt", ArcName) + " SET instancename = REPLACE(instancename, '" + oldName + "', '" + newName + "')";
                Execute(stmt);
                // change ix id in tables
                stmt = "UPDATE " + GetFullTableName("eloixopt", ArcName) + " SET ixid = REPLACE(ixid, '" + oldName + "', '" + newName + "')";
                // In eloixopt, both ixid and optval are rewritten on every row, with no filter.
                Execute(stmt);

                stmt = "UPDATE " + GetFullTableName("eloixopt", ArcName) + " SET optval = REPLACE(optval, '" + oldName + "', '" + newName + "')";
                Execute(stmt);


                if (!String.IsNullOrEmpty(FulltextDir))
                {
                    if (!FulltextDir.EndsWith(@"\")) FulltextDir += @"\";
                }

                


            }

            if (DeleteIXOptOtherHosts.ToBool())
            {
                // This runs whenever the switch is set, whether or not ArcName was given, and it
                // runs after the renames above.
                stmt = "DELETE " + GetFullTableName("eloixopt", ArcName) + " WHERE ixid <> '_ALL'";
                Execute(stmt);
            }

            if (AddSQL != null)
            {
                // Extra statements run verbatim, one Execute call each, in array order and after
                // all built-in updates.
                foreach (string addSQL in AddSQL)
                {
                    Execute(addSQL);
                }
            }
        }
    }
}
