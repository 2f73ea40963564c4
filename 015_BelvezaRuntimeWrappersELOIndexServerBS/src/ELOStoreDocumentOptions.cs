/*
 * What PELRIRIOWrapper.StoreDocumentVersion adds: a new version of a document given by ObjectID
 * or by the id/guid of one of its versions (DocumentGUID). After the call DocumentGUID holds the
 * guid of the new version.
 */
using System;
using System.IO;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS
{
    public class ELOStoreDocumentOptions
    {
        public string ObjectID { get; set; }
        public string DocumentGUID { get; set; }
        public string FileName { get; set; }
        public Stream FileStream { get; set; }
        public string SigFileName { get; set; }
        public string Version { get; set; }
        public string Comment { get; set; }
        public string DocPathID { get; set; }
        public DateTime? CreateDate { get; set; }
        public DateTime? UpdateDate { get; set; }
    }
}
