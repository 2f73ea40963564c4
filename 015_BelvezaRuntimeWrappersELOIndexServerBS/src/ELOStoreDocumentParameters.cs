/*
 * What PELRIRIOWrapper.StoreDocument stores: the file (by name or stream), its place (parent id or
 * guid, else a folder path), mask and index values, dates, memo and version data.
 */
using System;
using System.IO;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS
{
    public class ELOStoreDocumentParameters
    {
        public string DocFileName { get; set; }
        public Stream DocFileStream { get; set; }
        /// <summary>File name put into the index field ELO_FNAME instead of the name of DocFileName.</summary>
        public string AltFileName { get; set; }
        public string SigFileName { get; set; }
        public Stream SigFileStream { get; set; }
        /// <summary>Parent folder id, guid or path ("ARCPATH:...").</summary>
        public string ParentGuid { get; set; }
        /// <summary>Folder path, created where missing, used when ParentGuid is empty; its first character is the delimiter.</summary>
        public string ArcPath { get; set; }
        public string ShortName { get; set; }
        public string KeywordingFormName { get; set; }
        /// <summary>Mask field keys (or field numbers) for KeywordingFormValues, pairwise.</summary>
        public string[] KeywordingFormIndexes { get; set; }
        public string[] KeywordingFormValues { get; set; }
        /// <summary>Splits each value at "¶" into several values of its field.</summary>
        public bool KeywordingMultiDataValues { get; set; }
        public bool TruncateFields { get; set; }
        public DateTime InsertDate { get; set; }
        public DateTime ExternalDate { get; set; }
        public string MemoText { get; set; }
        /// <summary>Owner of the new document (id or name).</summary>
        public string UserID { get; set; }
        public bool? FullText { get; set; }
        public string DocPathID { get; set; }
        public string VersionComment { get; set; }
        public string VersionNumber { get; set; }
    }
}
