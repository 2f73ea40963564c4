/*
 * Creates a repository path from a delimited string and writes the id of its last folder, or all
 * ids with ReturnAllIds. SortOrders are first translated to numeric codes, the optional ARCPATH
 * prefix is stripped, and segments may be cut to 128 characters. The path is then built either by
 * the wrapper's CreateRepositoryPath or by checking in one Sord per segment with checkinSordPath.
 * The wrapper is created up front and disposed in the finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using JalteTia.IndexServer;
using Belveza.Parsers.Expressions;
using CalriZa.Schema;
namespace CalriZa
{
    [Cmdlet("Create", "ELOPath")]
    [OutputType(typeof(String))]
    public class CreateELOPathCmd : IXCmdlet
    {
        #region Private members
        private string m_arcPath = null;
        private string m_parentID = null;
        #endregion

        #region Properties
        [Parameter(Mandatory = true,
            HelpMessage = "Archive path")]
        public String ArcPath
        {
            get
            {
                return m_arcPath;
            }
            set
            {

                m_arcPath = value;
            }
        }
        [Parameter(Mandatory = false,
            HelpMessage = "Offset parent id")]
        public String ParentID
        {
            get
            {
                return m_parentID;
            }
            set
            {

                m_parentID = value;
            }
        }
        [Parameter(Mandatory = false,
            HelpMessage = "Return all ids")]
        public SwitchParameter ReturnAllIds { get; set; }
        [Parameter(Mandatory = false,
            HelpMessage = "use internal function to create the path")]
        public SwitchParameter UseInternalFunction { get; set; }
        [Parameter(Mandatory = false,
            HelpMessage = "sort orders for the path")]
        public SortOrder?[] SortOrders { get; set; }
        [Parameter(Mandatory = false,
            HelpMessage = "truncates elements having a too long short name")]
        public SwitchParameter Truncate { get; set; }
        /// <summary>
        /// This is not a cmdlet parameter, and this command does not read it.
        /// </summary>
        public ExpressionDictionary ExpressionDictionary { get; set; }
        #endregion

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            PELRIRIOWrapper ew=null;
            // Holds one entry per SortOrders element, null where no code applies, so positions
            // stay aligned with path segments.
            List<Nullable<Int32>> sortOrders = new List<Int32?>();
            try
            {
                ew = new PELRIRIOWrapper(Connection.IXConnection.Ix);
            }
            catch (Exception e)
            {
                // A failed wrapper creation is reported as a warning, and the record is skipped
                // without an error.
                WriteWarning("Cannot create IX Wrapper: " + e.ToString());
                return;
            }
            try
            {
            if (SortOrders != null)
            {
                // Example: SortOrders Alphabetic, $null, InsertDate gives 1001, null, 1003.
                for (Int32 i = 0; i < SortOrders.Length; i++)
                {
                    Int32? s = null;
                    if (SortOrders[i].HasValue)
                    {
                        switch (SortOrders[i].Value)
                        {
                            case SortOrder.Alphabetic:
                                s = 1001;
                                break;
                            case SortOrder.AlphabeticInverse:
                                s = 1006;
                                break;
                            case SortOrder.InsertDate:
                                s = 1003;
                                break;
                            case SortOrder.InsertDateInverse:
                                s = 1005;
                                break;
                            case SortOrder.ExternalDateInverse:
                                s = 1004;
                                break;
                            case SortOrder.UserName:
                                s = 1001;
                                break;
                            case SortOrder.ExternalDate:
                                s = 1002;
                                break;
                            case SortOrder.Manual:
                                s = 1000;
                                break;
                            default:
                                break;
                        }
                    }
                    sortOrders.Add(s);
                }
            }
            String prefix = "ARCPATH:";
            if (ArcPath.StartsWith(prefix))
            {
                ArcPath = ArcPath.Substring(prefix.Length);
            }

            // The first character is the delimiter, so the path must start with it and be at least
            // one character long. For example, "/A/B" splits into "", "A", "B".
            String delimiter = ArcPath.Substring(0, 1);

            if (Truncate.ToBool())
            {
                String[] p = ArcPath.Split(new String[] { delimiter }, StringSplitOptions.None);
                Boolean change = false;
                for (Int32 i = 0; i < p.Length; i++)
                {
                    // Each segment longer than 128 characters is cut to its first 128. The path is
                    // rebuilt only when something changed.
                    if (p[i].Length > 128)
                    {
                        p[i] = p[i].Substring(0, 128);
                        change = true;
                    }
                }
                if (change)
                {
                    String Arc = String.Join(delimiter, p);
                    WriteVerbose("Truncating archive path " + ArcPath + " --> " + Arc);
                    ArcPath = Arc;
                }
            }

            if (UseInternalFunction.ToBool())
            {
                #region Uses the internal ELOClient function
                String path_sort_orders = null;
                if (sortOrders.Count > 0)
                    path_sort_orders = String.Join(delimiter, sortOrders.Select(i => i.HasValue ? i.ToString() : string.Empty).ToArray());
                else
                    path_sort_orders = 1001.ToString(); // ALPHABETIC
                String Path = ew.CreateRepositoryPath(ArcPath, delimiter, path_sort_orders, ParentID);
                WriteObject(Path);
                #endregion
            }
            else
            {	
                #region use extended version of checkinSordPath
                String[] p = ArcPath.Split(new String[] { delimiter }, StringSplitOptions.None);
                // The empty segment before the first delimiter is skipped, so segment i maps to
                // Sord i-1 and sort order i-1.
                Sord[] s = new Sord[p.Length - 1];
                SordZ sz = new SordZ(32L);
                for (Int32 i = 1; i < p.Length; i++)
                {
                    s[i - 1] = new Sord() { name = p[i] };
                    // Orders beyond the list length, or null ones, are left unset. Any order that
                    // is set adds the details bit to the member mask so the server stores it.
                    if (sortOrders.Count >= i && sortOrders[i - 1].HasValue)
                    {
                        s[i - 1].details = new SordDetails();
                        s[i - 1].details.sortOrder = sortOrders[i - 1].Value;
                        sz.bset |= 16L;
                    }
                }
                String ppid = ParentID;
                // Without ParentID the path starts at object id 1.
                if (String.IsNullOrEmpty(ppid))
                    ppid = "1";
                Int32[] ids =
                    ew.IndexServer.checkinSordPath(ppid, s, sz);
                if (ReturnAllIds.ToBool())
                    WriteObject(ids);
                else
                    WriteObject(Convert.ToString(ids[ids.Length - 1]));
                #endregion

            }
            }
            finally
            {
                // Runs after either branch, and also when the check-in throws.
                ew.Dispose();
            }
        }
    }
}
