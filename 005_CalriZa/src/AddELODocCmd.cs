using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELODirectAccess;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Management.Automation;
using System.Text;

namespace CalriZa
{
    /// <summary>
    /// The Add-ELODoc command
    /// </summary>
    [Cmdlet(VerbsCommon.Add, "ELODoc")]
    [OutputType(typeof(string))]
    public class AddELODocCmd : IXCmdlet
    {
        #region auto properties
        /// <summary>
        /// Gets or sets the filename to archive
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "File name to import")]
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the file stream to archive
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "File stream to import")]
        public Stream FileStream { get; set; }

        /// <summary>
        /// Gets or sets an alternate filename for the archive
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "File name to put in ELO_FNAME")]
        public string AltFileName { get; set; }

        /// <summary>
        /// Gets or sets the filename of the digital signature
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Signature file name to import")]
        public string SigFileName { get; set; }

        /// <summary>
        /// Gets or sets the stream of digital signuture
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Sig stream to import")]
        public Stream SigStream { get; set; }

        /// <summary>
        /// Gets or sets the version string
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Version number to set")]
        public string Version { get; set; }

        /// <summary>
        /// Gets or sets the version comment
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Version comment to set")]
        public string Comment { get; set; }

        /// <summary>
        /// Gets or sets the parent id
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Parent id to set")]
        public string ParentID { get; set; }

        /// <summary>
        /// Gets or sets the short name
        /// </summary>
        [Parameter(Mandatory = true, HelpMessage = "Short name to set")]
        public string ShortName { get; set; }

        /// <summary>
        /// Gets or sets the insert date
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Insert date")]
        public DateTime? InsertDate { get; set; }

        /// <summary>
        /// Gets or sets the external date
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "External date date")]
        public DateTime? ExternalDate { get; set; }

        /// <summary>
        /// Gets or sets the metadata hashtable
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "The metadata hash table")]
        public Hashtable Metadata { get; set; }

        /// <summary>
        /// Gets or sets the map data hash table
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "The map data hash table")]
        public Hashtable MapData { get; set; }

        /// <summary>
        /// Gets or sets the memo text
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Memo text")]
        public string Memo { get; set; }

        /// <summary>
        /// Gets or sets the user id
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "User id")]
        public string UserID { get; set; }

        /// <summary>
        /// Gets or sets the keywording form mask
        /// 
        /// Note: The default is the default deposit mask in the user filing cabinet 
        /// of the specified user, or the default deposit mask in the system filing 
        /// cabinet if no user deposit mask is defined
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Document mask")]
        public string MaskName
        {

            get
            {
                if (string.IsNullOrEmpty(this.m_maskName))
                {
                    try
                    {
                        var editInfo = this.Connection.IXConnection.Ix.createDoc("0", null, null, EditInfoC.mbSord);
                        this.m_maskName = editInfo.sord.maskName;
                    }
                    catch (Exception)
                    {
                    }

                }
                return this.m_maskName;
            }
            set
            {
                this.m_maskName = value;
            }
        }
        private string m_maskName = null;

        /// <summary>
        /// Gets or sets the fulltext flag
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Index as fulltext document")]
        [AllowNull]
        public bool? FullText { get; set; }

        /// <summary>
        /// Gets or sets whether to insert the keywording values MultiDataRecords instead of single DataRecord sets
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Flag whether to use multi data values")]
        public bool MultiDataValues { get; set; } = true;

        /// <summary>
        /// Gets or sets whether to truncate short name/object key values that are too long
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Truncate short name/object key values if too long")]
        public SwitchParameter Truncate
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets whether to return the guid instead of the sord id
        /// </summary>
        [Parameter(Mandatory = false, HelpMessage = "Returns the GUID instead of the ID")]
        public SwitchParameter ReturnGuid { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Specifies the document path ID where the documet has to be placed")]
        public string PathID { get; set; }

        [Parameter(Mandatory = false)]
        public string SpaceGUID { get; set; }

        #endregion
        public string ArcPath { get; set; }

        [Parameter(Mandatory = false)]
        public string MapFieldSQLFile { get; set; }
        #region methods
        public string ProcessDirect(IXConnection ixConn)
        {
            try
            {
                using (PELRIRIOWrapper ixWrapper = new PELRIRIOWrapper(ixConn.Ix))
                {
                    ELOStoreDocumentParameters archiveParams = new ELOStoreDocumentParameters();
                    string[] mapKeys = null;
                    string[] mapValues = null;

                    archiveParams.DocFileStream = FileStream;
                    archiveParams.SigFileStream = SigStream;
                    archiveParams.ParentGuid = ParentID;
                    archiveParams.ShortName = ShortName;
                    archiveParams.DocFileName = FileName;
                    archiveParams.SigFileName = SigFileName;
                    archiveParams.KeywordingFormName = MaskName;
                    archiveParams.AltFileName = AltFileName;
                    archiveParams.KeywordingMultiDataValues = MultiDataValues;
                    archiveParams.UserID = UserID;
                    archiveParams.FullText = FullText;
                    archiveParams.DocPathID = PathID;
                    archiveParams.ArcPath = ArcPath;
                    if (Truncate.IsPresent)
                        archiveParams.TruncateFields = Truncate.ToBool();
                    if (InsertDate.HasValue)
                        archiveParams.InsertDate = InsertDate.Value;
                    if (ExternalDate.HasValue)
                        archiveParams.ExternalDate = ExternalDate.Value;
                    if (Comment != null)
                        archiveParams.VersionComment = Comment;
                    if (Version != null)
                        archiveParams.VersionNumber = Version;
                    if (Memo != null)
                        archiveParams.MemoText = Memo;

                    if (Metadata != null)
                    {
                        var kwindices = new List<string>();
                        var kwvalues = new List<string>();
                        foreach (DictionaryEntry entry in Metadata)
                        {
                            kwindices.Add(Convert.ToString(entry.Key));
                            kwvalues.Add(Convert.ToString(entry.Value));
                        }
                        archiveParams.KeywordingFormValues = kwvalues.ToArray();
                        archiveParams.KeywordingFormIndexes = kwindices.ToArray();
                    }

                    if (MapData != null)
                    {
                        var keys = new List<string>();
                        var values = new List<string>();
                        foreach (DictionaryEntry entry in MapData)
                        {
                            keys.Add(Convert.ToString(entry.Key));
                            values.Add(Convert.ToString(entry.Value));
                        }
                        mapKeys = keys.ToArray();
                        mapValues = values.ToArray();
                    }

                    if (ixWrapper == null)
                        throw new Exception("ixWrapper is null");

                    WriteVerbose("Storing the document");
                    string guid = ixWrapper.StoreDocument(archiveParams);
                    Int32 sordID = -1;

                    if (ReturnGuid.ToBool())
                    {
                        if (Int32.TryParse(guid, out sordID))
                        {
                            guid = ixWrapper.GetSordGuid(sordID);
                        }
                    }
                    if (mapKeys != null)
                    {
                        try
                        {
                            WriteVerbose($"Setting the map keys for {mapKeys.Length} map field values through {(string.IsNullOrEmpty(this.MapFieldSQLFile) ? "IndexServer" : "SQLFile")}");
                            if (!string.IsNullOrEmpty(this.MapFieldSQLFile))
                            {
                                if (sordID == -1) 
                                    Int32.TryParse(guid, out sordID);
                                if (sordID <= 0)
                                    sordID = ixWrapper.GetSordID(guid);
                                var objectType = "objekte";
                                var mapTableName = $"map_{objectType}";
                                var maphead = $"maphead_{objectType}";
                                var mapguid = ELOTools.NewGuid();
                                var maptstamp = ELOTimestamp.Now().ToString();
                                var sb = new StringBuilder();
                                sb.AppendLine($"DELETE FROM {mapTableName} WHERE mapid = '{sordID}'");
                                sb.AppendLine($"DELETE FROM {maphead} WHERE mapid = '{sordID}'");
                                foreach (DictionaryEntry entry in MapData)
                                {
                                    var s = Convert.ToString(entry.Value);
                                    if (s.Length > 255) 
                                        s = s.Substring(0, 255);
                                    s = s.Replace("'", "''"); ;
                                    var key = Convert.ToString(entry.Key).Replace("'", "''");
                                    sb.AppendLine($"INSERT INTO {mapTableName} (mapid,mapkey,mapvalue,mapcontenttype) VALUES ({sordID}, '{key}', '{s}', '')");
                                }
                                sb.AppendLine($"INSERT INTO {maphead} (mapid, maplockid, mapobjid, mapguid, maptstamp, maptstampsync) VALUES ({sordID}, -1, {sordID}, '{mapguid}', '{maptstamp}', NULL)");
                                File.AppendAllText(this.MapFieldSQLFile, sb.ToString());
                            }
                            else
                            {
                                ixWrapper.SetObjectMapKeys(guid, mapKeys, mapValues);
                            }
                        }
                        catch (Exception ex)
                        {
                            WriteWarning($"Cannot set map fields for document guid {guid}: {ex.Message}");
                        }
                    }
                    return guid;
                }
            }
            catch (Exception ex)
            {
                WriteVerbose(ex.ToString());
                throw;
            }
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            WriteObject(ProcessDirect(Connection.IXConnection));
        }
        #endregion
    }
}
