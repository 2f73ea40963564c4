/*
 * Edits Windows Installer databases through the Microsoft.Deployment.WindowsInstaller API. OpenMSI
 * wraps a Database in an MSIContext, opened read-only or in transacted mode. Writes made in
 * transacted mode persist only when Update commits them before Dispose closes the handle. The
 * private UpdateTable does all the row work: it selects the requested columns, assigns new values
 * to the first matching row, and can insert a row instead. InsertUpdateStream and the two
 * MergeCABFile methods build on it to embed a cabinet as a stream and point the Media table's
 * Cabinet column at it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Deployment.WindowsInstaller;

namespace CalriZa
{
    /// <summary>
    /// Helper for patching msi files
    /// </summary>
    public class MSIHelper
    {
        /// <summary>
        /// Owns the Database handle. Callers should call Update to commit and then dispose the
        /// context, typically with a using block.
        /// </summary>
        public class MSIContext : IDisposable
        {
            public Database Database;
            public bool ReadOnly;

            public void Update()
            {
                if (Database != null)
                {
                    Database.Commit();
                }
            }

            #region IDisposable Members

            public void Dispose()
            {
                if (this.Database != null) this.Database.Dispose();
            }

            #endregion
        }

        /// <summary>
        /// Update-only form: returns false and changes nothing when no row matches searchWhere.
        /// </summary>
        public static bool UpdateTable(Database database, string tableName, string searchWhere,
            Dictionary<string, object> updateFields)
        {
            return UpdateTable(database, tableName, searchWhere, updateFields, false);
        }

        /// <summary>
        /// The file is opened read-only and closed once the nested call returns, which is after
        /// UpdateTable has stored the stream.
        /// </summary>
        public static void InsertUpdateStream(MSIContext ctx, string streamName, string fileName)
        {
            using (FileStream fs = File.OpenRead(fileName))
            {
                InsertUpdateStream(ctx, streamName, fs);
            }
        }

        /// <summary>
        /// _Streams is the Installer's table of embedded streams, keyed by Name. Insert is enabled,
        /// so a missing stream is added, and an existing stream with the same name has its Data
        /// replaced.
        /// </summary>
        public static void InsertUpdateStream(MSIContext ctx, string streamName, Stream stm)
        {
            Dictionary<string, object> updateFields = new Dictionary<string, object>();
            updateFields.Add("Name", streamName);
            updateFields.Add("Data", stm);
            UpdateTable(ctx.Database, "_Streams", "`Name` = ?", updateFields, true, streamName);
        }

        /// <summary>
        /// Runs msidb.exe with -a to add the cabinet to the package, then rewrites the Media row.
        /// For example, for C:\build\data1.cab, the row whose Cabinet is "data1.cab" becomes
        /// "#data1.cab". The leading '#' marks the cabinet as stored inside the package. If no
        /// Media row matches, the table is left unchanged and no error is raised.
        /// </summary>
        public static void MergeCABFile(string msiFileName, string cabFileName)
        {
            ProcessStartInfo psi = new ProcessStartInfo();
            psi.Arguments = string.Format("-a \"{0}\" -d \"{1}\"", cabFileName, msiFileName);
            // No directory is given, so msidb.exe must be findable by the normal Windows
            // executable search.
            psi.FileName = "msidb.exe";
            psi.UseShellExecute = false;
            
            using (Process p = Process.Start(psi))
            {
                // msidb must finish writing the package before it is reopened below.
                p.WaitForExit();

                if (p.ExitCode == 0)
                {
                    using (MSIContext ctx = OpenMSI(msiFileName, false))
                    {

                    Dictionary<string, object> updateFields = new Dictionary<string, object>();
                    updateFields.Add("Cabinet", "#" + Path.GetFileName(cabFileName));
                    UpdateTable(ctx.Database, "Media", "`Cabinet` = ?", updateFields, false, Path.GetFileName(cabFileName));

                    ctx.Update();
                    }
                }
                else
                {
                    // On a non-zero exit code the package is not opened or changed.
                    throw new Exception("Msidb.exe exit code " + p.ExitCode.ToString());
                }
            }
        }

        /// <summary>
        /// Stores the cabinet as a stream in the context's own database instead of using msidb.exe.
        /// The caller must call ctx.Update to commit. The method throws when no Media row has the
        /// bare file name as its Cabinet value, but the stream written just before stays pending in
        /// the transaction.
        /// </summary>
        public static void MergeCABFile(MSIContext ctx, string cabFileName)
        {
            InsertUpdateStream(ctx, Path.GetFileName(cabFileName), cabFileName);

            Dictionary<string, object> updateFields = new Dictionary<string, object>();
            updateFields.Add("Cabinet", "#" + Path.GetFileName(cabFileName));
            bool Result = UpdateTable(ctx.Database, "Media", "`Cabinet` = ?", updateFields, false, Path.GetFileName(cabFileName));
            if (!Result) throw new Exception( "Cannot update table media. Cannot find entry for CAB file " + System.IO.Path.GetFileName(cabFileName) );
        }

        public static bool UpdateTable(Database database, string tableName, string searchWhere,
            Dictionary<string, object> updateFields, bool insert)
        {
            return UpdateTable(database, tableName, searchWhere, updateFields, insert, null);
        }

        /// <summary>
        /// Dictionary keys and values are copied in the same enumeration order, so colNames[i] and
        /// colValues[i] belong to the same column. For example, Media with {Cabinet} and "`Cabinet`
        /// = ?" gives SELECT `Cabinet` FROM `Media` WHERE `Cabinet` = ?.
        /// </summary>
        private static bool UpdateTable(Database database, string tableName, string searchWhere,
            Dictionary<string, object> updateFields, bool insert, string whereValue)
        {
            bool ret = false;

            string[] colNames = new string[updateFields.Count];
            object[] colValues = new object[updateFields.Count];

            updateFields.Keys.CopyTo(colNames, 0);
            updateFields.Values.CopyTo(colValues, 0);

            // Backticks quote identifiers in Windows Installer SQL.
            for (int Idx = 0; Idx < colNames.Length; Idx++) colNames[Idx] = "`" + colNames[Idx] + "`";

            string sql = "SELECT " + string.Join(", ", colNames) + " FROM `" + tableName + "` WHERE " + searchWhere;

            View msiView = database.OpenView(sql);
            Record record = null;
            try
            {

            // whereValue fills the single '?' placeholder. When it is null, the view runs with no
            // parameters, so searchWhere must then contain no '?'.
            if (whereValue != null)
            {
                record = database.CreateRecord(1);
                record.SetString(1, whereValue);
            }

            msiView.Execute(record);
            // Only the first fetched row is changed; any further matching rows stay as they are.
            record = msiView.Fetch();

            if (record != null)
            {
                for (int Idx = 0; Idx < colValues.Length; Idx++)
                {
                    object val = colValues[Idx];

                    // Record fields are 1-based, in SELECT order. A value that is neither a string
                    // nor a Stream goes through Convert.ToInt32: null becomes 0, and a long
                    // outside the Int32 range throws OverflowException.
                    if (val is string)
                        record.SetString(Idx + 1, (string)val);
                    else if (val is Stream)
                        record.SetStream(Idx + 1, (Stream)val);
                    else
                        record.SetInteger(Idx + 1, Convert.ToInt32(val));
                }

                msiView.Modify(ViewModifyMode.Assign, record);
                ret = true;
            }

            // The inserted record has only the dictionary's columns, in the same order as the
            // SELECT list, so the view can map them.
            if (insert && !ret)
            {
                record = database.CreateRecord(colValues.Length);

                for (int Idx = 0; Idx < colValues.Length; Idx++)
                {
                    object val = colValues[Idx];

                    if (val is string)
                        record.SetString(Idx + 1, (string)val);
                    else if (val is Stream)
                        record.SetStream(Idx + 1, (Stream)val);
                    else
                        record.SetInteger(Idx + 1, Convert.ToInt32(val));
                }

                msiView.Modify(ViewModifyMode.Insert, record);
                ret = true;
            }

            }
            finally
            {
                // The view is closed even when Execute or Modify throws.
                msiView.Close();
            }

            return ret;
        }

        /// <summary>
        /// Transact mode queues changes until Commit; ReadOnly mode allows no changes.
        /// </summary>
        public static MSIContext OpenMSI(string msiFileName, bool readOnly)
        {
            MSIContext ctx = new MSIContext();
            ctx.Database = new Database(msiFileName, readOnly ? DatabaseOpenMode.ReadOnly : DatabaseOpenMode.Transact);
            ctx.ReadOnly = readOnly;

            return ctx;
        }
    }
}
