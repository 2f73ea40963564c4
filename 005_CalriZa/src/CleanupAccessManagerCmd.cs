/*
 * Deletes user records from the userdata table, together with their userrel rows, through the ODBC
 * helpers inherited from OdbcCmdlet, which must already have opened the connection in
 * BeginProcessing. ProcessRecord selects every row except userid 0 and 9999, optionally narrowed
 * by SQLWhere, and reports each one. Only with Commit does it run each user's deletes as one
 * Execute transaction and then write the highest remaining userid into the countinfo counter row.
 * Without Commit nothing is changed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace CalriZa
{
    /// <summary>
    /// Cleanup THE ELO AccessManager
    /// </summary>
    [Cmdlet("Cleanup", "AccessManager")]
    [CmdletDescription("Resets an AccessManager database to its initial configuration")]
    public class CleanupAccessManagerCmd : OdbcCmdlet
    {
        /// <summary>
        /// SQL WHERE
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Additional infringment for user deletion")]
        public string SQLWhere { get; set; }

        /// <summary>
        /// Commit mode
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Commit on/off parameter")]
        public SwitchParameter Commit { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // select stm
            String sql = "SELECT * FROM " + GetFullTableName("userdata") + " WHERE  ";
            // 0 and 9999 are always excluded, and SQLWhere is appended verbatim after AND. For
            // example, SQLWhere "username LIKE 'x%'" yields WHERE userid NOT IN (0,9999) AND
            // username LIKE 'x%' ORDER BY username.
            sql += " userid NOT IN (0,9999)";
            if (!String.IsNullOrEmpty(this.SQLWhere))
                sql += " AND " + this.SQLWhere;
            sql += " ORDER BY username";

            try
            {
                base.WriteObject("Collecting user data ...");

                // fill table
                DataTable dt = this.GetDataTable(sql);
                foreach (DataRow dr in dt.Rows)
                {
                    String m = String.Format("Deleting user record '{0}' ({1}) ...", dr["username"], dr["userid"]);
                    base.WriteObject(m);
                    // Rows are listed in both modes, but statements are built and run only when
                    // Commit is set.
                    if (this.Commit)
                    {
                        // delete user record
                        List<String> stm = new List<string>();
                        stm.Add("DELETE FROM " + GetFullTableName("userdata") + " WHERE userid = " + dr["userid"]);
                        stm.Add("DELETE FROM " + GetFullTableName("userrel") + " WHERE userid = " + dr["userid"]);

                        // check user type - if group check additinal infringements
                        int utype = Convert.ToInt32(dr["utype"]);
                        // Rows with utype 2 also lose every userrel row whose parentid is their
                        // userid, inside the same transaction as the two deletes above.
                        if (utype == 2)
                        {
                            stm.Add("DELETE FROM " + GetFullTableName("userrel") + " WHERE parentid = " + dr["userid"]);
                        }

                        // Execute rolls back this user's statements on failure, so a user is
                        // removed completely or not at all. The error is reported as
                        // non-terminating and the loop goes on with the next row.
                        try
                        {
                            // command excution
                            this.Execute(stm.ToArray());
                        }
                        catch (Exception error)
                        {
                            base.WriteError(new ErrorRecord(error, "Error deleting user " + dr["userid"], ErrorCategory.ObjectNotFound, DSN));
                        }
                    }
                }

                // summary
                if (!this.Commit)
                {
                    base.WriteObject("Simulation mode activated. No changes made!");
                    base.WriteObject("Provide -commit");
                }
                else
                {
                    // reset command
                    String sqlCmd = "AM LAST NEW USER";
                    // 9999 is left out of MAX so the counter takes the highest remaining other id.
                    // For example, when only 0 and 9999 survive, the counter becomes 0.
                    sql = "SELECT MAX(userid) As LastUserId FROM " + GetFullTableName("userdata") + " WHERE userid <> 9999";
                    DataTable dtLast = this.GetDataTable(sql); // dt keeps the user records for the count below
                    int id = 0;
                    if (dtLast.Rows.Count > 0)
                    {
                        id = Convert.ToInt32(dtLast.Rows[0]["LastUserId"]);
                    }

                    // finally set last user id to new value
                    sql = "UPDATE " + GetFullTableName("countinfo") + " SET STATE = '" + id + "' WHERE COUNTER = '" + sqlCmd + "'";
                    this.Execute(sql);

                    // finish
                    base.WriteObject("Changes have been made");
                    base.WriteObject("Restart ELO access manager to purge cache");
                }

                // ok
                base.WriteObject($"{dt.Rows.Count} records processed");
            }
            catch (Exception error)
            {
                // A failure of the initial select or of the counter update ends the record here as
                // a non-terminating error, and deletes already committed stay committed.
                base.WriteError(new ErrorRecord(error, "Error collecting user data", ErrorCategory.ObjectNotFound, DSN));
            }
        }
    }
}
