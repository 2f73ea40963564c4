/*
 * Documents: storing new documents and versions (upload of the file, then checkin with the mask
 * fields), previews, the URL and text content of a version, and the server's OCR.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS
{
    public partial class PELRIRIOWrapper
    {
        private const int SHORT_NAME_MAX = 255;
        private const string FILE_NAME_KEY = "ELO_FNAME";
        private static readonly string[] TEXT_EXTENSIONS = { "txt", "csv", "xml", "htm", "html", "json", "md", "log", "ini", "js", "css", "properties" };

        /// <summary>
        /// Stores a new document: creates it in its folder with its mask, fills short name, dates,
        /// memo, owner and index fields, uploads the file (and signature) and checks it in.
        /// Returns the new object id.
        /// </summary>
        public string StoreDocument(ELOStoreDocumentParameters parameters)
        {
            string parentId = parameters.ParentGuid;
            if (string.IsNullOrEmpty(parentId))
                parentId = string.IsNullOrEmpty(parameters.ArcPath) ? "1" : CreateRepositoryPath(parameters.ArcPath, parameters.ArcPath.Substring(0, 1), null, null);

            EditInfo ei = m_ix.createDoc(parentId, string.IsNullOrEmpty(parameters.KeywordingFormName) ? null : parameters.KeywordingFormName, null, EditInfoC.mbSordDoc);
            Sord sord = ei.sord;

            string fileName = parameters.DocFileName;
            sord.name = parameters.ShortName ?? Path.GetFileNameWithoutExtension(fileName);
            if (parameters.TruncateFields && sord.name != null && sord.name.Length > SHORT_NAME_MAX)
                sord.name = sord.name.Substring(0, SHORT_NAME_MAX);
            if (parameters.InsertDate != default(DateTime))
                sord.IDateIso = ELOTools.GetISODate(parameters.InsertDate);
            if (parameters.ExternalDate != default(DateTime))
                sord.XDateIso = ELOTools.GetISODate(parameters.ExternalDate);
            if (parameters.MemoText != null)
                sord.desc = parameters.MemoText;
            if (!string.IsNullOrEmpty(parameters.UserID))
            {
                UserInfo owner = m_ix.checkoutUsers(new[] { parameters.UserID }, CheckoutUsersC.BY_IDS_RAW, LockC.NO)[0];
                sord.ownerId = owner.id;
                sord.ownerName = owner.name;
            }
            if (parameters.FullText.HasValue)
            {
                if (sord.details == null)
                    sord.details = new SordDetails();
                sord.details.fulltext = parameters.FullText.Value;
            }

            DocMask mask = MaskCache[sord.mask.ToString()]?.Mask;
            if (parameters.KeywordingFormIndexes != null)
            {
                for (int i = 0; i < parameters.KeywordingFormIndexes.Length; i++)
                {
                    string value = parameters.KeywordingFormValues != null && i < parameters.KeywordingFormValues.Length ? parameters.KeywordingFormValues[i] : null;
                    SetIndexValue(sord, mask, parameters.KeywordingFormIndexes[i], value, parameters.KeywordingMultiDataValues, parameters.TruncateFields);
                }
            }
            string storedName = parameters.AltFileName ?? (fileName == null ? null : Path.GetFileName(fileName));
            if (storedName != null)
                SetIndexValue(sord, mask, FILE_NAME_KEY, storedName, false, parameters.TruncateFields);

            var version = new DocVersion
            {
                ext = Extension(fileName ?? parameters.AltFileName),
                version = parameters.VersionNumber,
                comment = parameters.VersionComment,
                pathId = ParsePathId(parameters.DocPathID)
            };
            Document doc = ei.document ?? new Document();
            return CheckinDocument(sord, doc, version, fileName, parameters.DocFileStream, parameters.SigFileName, parameters.SigFileStream).objId;
        }

        /// <summary>
        /// Adds a version to a document given by ObjectID or by one of its versions (DocumentGUID);
        /// afterwards DocumentGUID holds the guid of the new version.
        /// </summary>
        public void StoreDocumentVersion(ELOStoreDocumentOptions options)
        {
            EditInfo ei = m_ix.checkoutDoc(string.IsNullOrEmpty(options.ObjectID) ? null : options.ObjectID, string.IsNullOrEmpty(options.DocumentGUID) ? null : options.DocumentGUID, EditInfoC.mbSordDoc, LockC.NO);
            var version = new DocVersion
            {
                ext = Extension(options.FileName) ?? ei.sord.docVersion?.ext,
                version = options.Version,
                comment = options.Comment,
                pathId = ParsePathId(options.DocPathID),
                createDateIso = options.CreateDate.HasValue ? ELOTools.GetISODate(options.CreateDate.Value) : null,
                updateDateIso = options.UpdateDate.HasValue ? ELOTools.GetISODate(options.UpdateDate.Value) : null
            };
            Document doc = ei.document ?? new Document();
            Document res = CheckinDocument(ei.sord, doc, version, options.FileName, options.FileStream, options.SigFileName, null);
            options.DocumentGUID = res.docs?.FirstOrDefault()?.guid;
        }

        /// <summary>Sets the preview file of a document.</summary>
        public void StoreDocumentPreview(string objId, string fileName)
        {
            EditInfo ei = m_ix.checkoutDoc(objId, null, EditInfoC.mbDocument, LockC.NO);
            var doc = new Document { objId = ei.document?.objId ?? objId, previews = new[] { new DocVersion { ext = Extension(fileName) } } };
            doc = m_ix.checkinDocBegin(doc);
            doc.previews[0].uploadResult = Connection.Upload(doc.previews[0].url, fileName);
            m_ix.checkinDocEnd(null, null, doc, LockC.NO);
        }

        /// <summary>The URL of the current version of a document.</summary>
        public string GetDocumentURL(string objId)
        {
            EditInfo ei = m_ix.checkoutDoc(objId, null, EditInfoC.mbDocument, LockC.NO);
            return CurrentVersion(ei.document).url;
        }

        /// <summary>
        /// The text of a document version (the current one without docId): the content of a text
        /// file (txt, csv, xml, html, json, ...); null for other file types.
        /// </summary>
        public string GetFulltextContent(string objId, string docId)
        {
            EditInfo ei = m_ix.checkoutDoc(objId, string.IsNullOrEmpty(docId) ? null : docId, EditInfoC.mbDocument, LockC.NO);
            DocVersion dv = string.IsNullOrEmpty(docId)
                ? CurrentVersion(ei.document)
                : ei.document.docs.FirstOrDefault(d => d.id.ToString() == docId || d.guid == docId) ?? ei.document.docs[0];
            if (dv?.ext == null || !TEXT_EXTENSIONS.Contains(dv.ext.ToLowerInvariant()))
                return null;
            string path = DownloadToTempFile(dv.url, dv.ext);
            try
            {
                return File.ReadAllText(path);
            }
            finally
            {
                DeleteTempFile(path);
            }
        }

        /// <summary>
        /// Recognizes the text of an image (a file, or the stream when no file name is given) by
        /// the server's OCR, in the given languages and, if any, only within the rectangles.
        /// </summary>
        public string ProcessOCR(string fileName, string[] languages, Stream stream, int timeout, ELOOcrRect[] rectangles)
        {
            byte[] data;
            if (!string.IsNullOrEmpty(fileName))
                data = File.ReadAllBytes(fileName);
            else
            {
                using (var ms = new MemoryStream())
                {
                    stream.CopyTo(ms);
                    data = ms.ToArray();
                }
            }

            var info = new OcrInfo
            {
                imageData = new FileData { data = data, contentType = ContentType(Extension(fileName)) },
                languages = languages,
                rects = rectangles?.Select(r => new OcrRect { left = r.Left, top = r.Top, right = r.EffectiveRight, bottom = r.EffectiveBottom }).ToArray(),
                timeoutSeconds = timeout
            };
            return m_ix.processOcr(info).text;
        }

        /// <summary>Uploads a version (and signature) of a document and checks document and sord in.</summary>
        private Document CheckinDocument(Sord sord, Document doc, DocVersion version, string fileName, Stream fileStream, string sigFileName, Stream sigStream)
        {
            var temps = new List<string>();
            try
            {
                string docPath = fileName;
                if (string.IsNullOrEmpty(docPath) && fileStream != null)
                    temps.Add(docPath = StreamToTempFile(fileStream, version.ext));
                string sigPath = sigFileName;
                if (string.IsNullOrEmpty(sigPath) && sigStream != null)
                    temps.Add(sigPath = StreamToTempFile(sigStream, "sig"));

                doc.docs = docPath == null ? new DocVersion[0] : new[] { version };
                doc.sigs = sigPath == null ? null : new[] { new DocVersion { ext = Extension(sigPath) } };
                doc.atts = null;
                doc.previews = null;
                if (version.contentType == null)
                    version.contentType = ContentType(version.ext);

                doc = m_ix.checkinDocBegin(doc);
                if (docPath != null)
                    doc.docs[0].uploadResult = Connection.Upload(doc.docs[0].url, docPath);
                if (sigPath != null)
                    doc.sigs[0].uploadResult = Connection.Upload(doc.sigs[0].url, sigPath);

                return m_ix.checkinDocEnd(sord, SordC.mbAll, doc, LockC.NO);
            }
            finally
            {
                foreach (string t in temps)
                    DeleteTempFile(t);
            }
        }

        /// <summary>Sets one index field, given by key or by its number in the mask.</summary>
        private static void SetIndexValue(Sord sord, DocMask mask, string field, string value, bool multiValues, bool truncate)
        {
            List<ObjKey> keys = (sord.objKeys ?? new ObjKey[0]).ToList();
            DocMaskLine line = mask?.lines?.FirstOrDefault(l => string.Compare(l.key, field, StringComparison.OrdinalIgnoreCase) == 0);
            int lineNo;
            if (line == null && mask?.lines != null && int.TryParse(field, out lineNo) && lineNo >= 0 && lineNo < mask.lines.Length)
                line = mask.lines[lineNo];
            string key = line?.key ?? field;

            ObjKey objKey = keys.FirstOrDefault(k => string.Compare(k.name, key, StringComparison.OrdinalIgnoreCase) == 0);
            if (objKey == null)
            {
                objKey = new ObjKey { id = line?.id ?? keys.Count, name = key };
                keys.Add(objKey);
            }

            string[] data = value == null ? new string[0] : (multiValues ? value.Split(ELORepositoryNode.MULTI_VALUE_SEPARATOR) : new[] { value });
            if (truncate && line != null && line.max > 0)
                data = data.Select(d => d.Length > line.max ? d.Substring(0, line.max) : d).ToArray();
            objKey.data = data;
            sord.objKeys = keys.ToArray();
        }

        private static int ParsePathId(string pathId)
        {
            int id;
            return int.TryParse(pathId, out id) ? id : 0;
        }

        internal static string Extension(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return null;
            string ext = Path.GetExtension(fileName);
            return string.IsNullOrEmpty(ext) ? null : ext.Substring(1);
        }

        internal static string ContentType(string ext)
        {
            switch ((ext ?? "").ToLowerInvariant())
            {
                case "pdf": return "application/pdf";
                case "txt": case "log": return "text/plain";
                case "xml": return "text/xml";
                case "htm": case "html": return "text/html";
                case "json": return "application/json";
                case "csv": return "text/csv";
                case "png": return "image/png";
                case "jpg": case "jpeg": return "image/jpeg";
                case "tif": case "tiff": return "image/tiff";
                case "gif": return "image/gif";
                case "bmp": return "image/bmp";
                default: return "application/octet-stream";
            }
        }
    }
}
