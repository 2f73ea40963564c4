/*
 * Transport from this repository (the source) to another one (the target wrapper): objects with
 * their document versions, whole folders, masks and workflow templates. Objects keep their guid,
 * so a second transport updates what the first one created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Transport;

namespace Belveza.Runtime.Wrappers.ELOIndexServerBS
{
    public partial class PELRIRIOWrapper
    {
        public ELOTransportContext NewTransportContext(PELRIRIOWrapper target)
        {
            return new ELOTransportContext(this, target);
        }

        /// <summary>
        /// Transports one object into a target folder (by default: the folder of the same path,
        /// created where missing), with targetMaskId instead of its own mask if given, and with a
        /// new guid if newGuids is set.
        /// </summary>
        public ELOTransportObjectResult TransportObject(string objId, PELRIRIOWrapper target, string targetMaskId, bool newGuids, string parentId, ELOTransportContext context)
        {
            context = context ?? NewTransportContext(target);
            Sord sord = m_ix.checkoutSord(objId, SordC.mbAll, LockC.NO);
            if (string.IsNullOrEmpty(parentId))
            {
                string path = GetPath(sord);
                string folderPath = path.Substring(0, path.LastIndexOf('/'));
                parentId = folderPath.Length == 0 ? "1" : target.CreateRepositoryPath(folderPath, "/", null, null);
            }
            else
                parentId = target.GetSordID(parentId).ToString();
            return TransportSord(sord, target, targetMaskId, newGuids, parentId, context);
        }

        /// <summary>Transports a folder with everything below it into a target folder.</summary>
        public ELOTransportFolderResult TransportFolder(string sourceFolderId, string targetFolderId, PELRIRIOWrapper target, string targetMaskId, ELOTransportContext context)
        {
            context = context ?? NewTransportContext(target);
            var result = new ELOTransportFolderResult { SourceFolderId = sourceFolderId, TargetFolderId = targetFolderId };
            Sord folder = m_ix.checkoutSord(sourceFolderId, SordC.mbAll, LockC.NO);
            TransportTree(folder, target, targetMaskId, target.GetSordID(targetFolderId).ToString(), context, result);
            return result;
        }

        private void TransportTree(Sord sord, PELRIRIOWrapper target, string targetMaskId, string targetParentId, ELOTransportContext context, ELOTransportFolderResult result)
        {
            ELOTransportObjectResult res = TransportSord(sord, target, targetMaskId, false, targetParentId, context);
            result.Objects.Add(res);
            if (res.Action == ELOTransportAction.Failed || sord.type >= DOCUMENT_TYPE_MIN)
                return;
            foreach (Sord child in FindChildren(sord.id.ToString(), SordC.mbAll, false).ToList())
                TransportTree(child, target, targetMaskId, res.TargetId, context, result);
        }

        private ELOTransportObjectResult TransportSord(Sord source, PELRIRIOWrapper target, string targetMaskId, bool newGuids, string targetParentId, ELOTransportContext context)
        {
            var result = new ELOTransportObjectResult { SourceId = source.id.ToString(), SourceGuid = source.guid, Name = source.name };
            IXConnIXServicePortIF_2 tix = target.IndexServer;
            bool isDocument = source.type >= DOCUMENT_TYPE_MIN;
            try
            {
                string mask = targetMaskId ?? TargetMask(source, target, context);
                Sord existing = newGuids ? null : TryCheckoutSord(tix, source.guid);
                if (existing == null && context.ReverseNameLookup)
                    existing = target.FindChildren(targetParentId, SordC.mbLean, true)
                        .FirstOrDefault(s => (s.type >= DOCUMENT_TYPE_MIN) == isDocument && string.Compare(s.name, source.name, StringComparison.OrdinalIgnoreCase) == 0);

                Sord sord;
                Document document = null;
                if (existing != null)
                {
                    result.Action = ELOTransportAction.Updated;
                    if (existing.deleted)
                    {
                        if (!context.RestoreDeleted)
                            throw new InvalidOperationException("The object is deleted in the target");
                        tix.restoreSord(existing.id.ToString(), new RestoreOptions());
                        result.Action = ELOTransportAction.Restored;
                    }
                    if (existing.parentId.ToString() != targetParentId)
                        target.MoveObject(existing.id.ToString(), targetParentId);
                    sord = tix.checkoutSord(existing.id.ToString(), SordC.mbAll, LockC.NO);
                    if (mask != null && string.Compare(sord.maskName, mask, StringComparison.OrdinalIgnoreCase) != 0 && sord.mask.ToString() != mask)
                        sord = tix.changeSordMask(sord, mask, EditInfoC.mbSord).sord;
                }
                else
                {
                    result.Action = ELOTransportAction.Created;
                    EditInfo ei = isDocument ? tix.createDoc(targetParentId, mask, null, EditInfoC.mbSordDoc) : tix.createSord(targetParentId, mask, EditInfoC.mbSord);
                    sord = ei.sord;
                    document = ei.document;
                    if (!newGuids)
                        sord.guid = source.guid;
                }

                CopySordData(source, sord, target, context);
                if (!isDocument)
                {
                    sord.type = source.type;
                    result.TargetId = tix.checkinSord(sord, SordC.mbAll, LockC.NO).ToString();
                }
                else
                    result.TargetId = TransportVersions(source, sord, document, existing != null, target, context, result);

                foreach (ELOAspect aspect in ReadAllAspects())
                {
                    Dictionary<string, string> values = ReadAspectValues(aspect.Name, source.id);
                    if (values.Count > 0 && target.ReadAspect(aspect.Name) != null)
                        target.WriteAspectValues(aspect.Name, int.Parse(result.TargetId), values);
                }
            }
            catch (Exception ex)
            {
                result.Action = ELOTransportAction.Failed;
                result.Error = ex.Message;
            }
            return result;
        }

        /// <summary>Uploads the document's current version (or all of them) that the target doesn't have yet; returns the target id.</summary>
        private string TransportVersions(Sord source, Sord sord, Document document, bool exists, PELRIRIOWrapper target, ELOTransportContext context, ELOTransportObjectResult result)
        {
            IXConnIXServicePortIF_2 tix = target.IndexServer;
            Document sourceDoc = m_ix.checkoutDoc(source.id.ToString(), context.AllVersions ? "-1" : null, EditInfoC.mbDocument, LockC.NO).document;
            List<DocVersion> versions = (sourceDoc?.docs ?? new DocVersion[0]).OrderBy(d => d.id).ToList();
            if (!context.AllVersions && versions.Count > 0)
                versions = new List<DocVersion> { CurrentVersion(sourceDoc) };

            var present = new HashSet<string>();
            if (exists)
            {
                Document targetDoc = tix.checkoutDoc(sord.id.ToString(), "-1", EditInfoC.mbDocument, LockC.NO).document;
                foreach (DocVersion dv in targetDoc?.docs ?? new DocVersion[0])
                    present.Add(dv.md5);
            }

            string targetId = sord.id > 0 ? sord.id.ToString() : null;
            foreach (DocVersion version in versions.Where(v => v.md5 == null || !present.Contains(v.md5)))
            {
                string temp = DownloadToTempFile(version.url, version.ext);
                try
                {
                    if (targetId != null)
                        document = tix.checkoutDoc(targetId, null, EditInfoC.mbDocument, LockC.NO).document;
                    var dv = new DocVersion { ext = version.ext, version = version.version, comment = version.comment, contentType = version.contentType, createDateIso = version.createDateIso, updateDateIso = version.updateDateIso };
                    targetId = target.CheckinDocument(sord, document ?? new Document(), dv, temp, null, null, null).objId;
                    sord = tix.checkoutSord(targetId, SordC.mbAll, LockC.NO);
                    CopySordData(source, sord, target, context);
                    result.Versions++;
                }
                finally
                {
                    DeleteTempFile(temp);
                }
            }
            if (targetId == null || result.Versions == 0)
                targetId = tix.checkinSord(sord, SordC.mbAll, LockC.NO).ToString();
            return targetId;
        }

        private void CopySordData(Sord source, Sord sord, PELRIRIOWrapper target, ELOTransportContext context)
        {
            sord.name = source.name;
            sord.desc = source.desc;
            sord.IDateIso = source.IDateIso;
            sord.XDateIso = source.XDateIso;
            if (sord.details == null)
                sord.details = new SordDetails();
            if (source.details != null)
                sord.details.sortOrder = source.details.sortOrder;

            var keys = (sord.objKeys ?? new ObjKey[0]).ToList();
            foreach (ObjKey sk in source.objKeys ?? new ObjKey[0])
                SetObjKey(keys, sk.name, sk.data);
            if (context.Metadata != null)
            {
                foreach (DictionaryEntry entry in context.Metadata)
                    SetObjKey(keys, Convert.ToString(entry.Key), ELORepositoryNode.ToStrings(entry.Value));
            }
            sord.objKeys = keys.ToArray();

            if (context.TranslateUsers)
            {
                int owner = TranslateUser(source.ownerId, target, context);
                if (owner >= 0)
                    sord.ownerId = owner;
                if (source.aclItems != null)
                {
                    sord.aclItems = TranslateAcl(source.aclItems, target, context);
                    sord.acl = null;
                }
            }
            else
            {
                sord.aclItems = source.aclItems;
                sord.acl = source.acl;
            }
        }

        private static void SetObjKey(List<ObjKey> keys, string name, string[] data)
        {
            ObjKey key = keys.FirstOrDefault(k => string.Compare(k.name, name, StringComparison.OrdinalIgnoreCase) == 0);
            if (key == null)
                keys.Add(key = new ObjKey { id = keys.Count, name = name });
            key.data = data;
        }

        /// <summary>The target's name for the mask of a source object; a missing mask is transported (TransportMasks) or null (target default).</summary>
        private string TargetMask(Sord source, PELRIRIOWrapper target, ELOTransportContext context)
        {
            string name = source.maskName ?? MaskCache[source.mask.ToString()]?.Name;
            if (name == null || target.MaskCache[name] != null)
                return name;
            if (!context.TransportMasks)
                return null;
            TransportMask(source.mask.ToString(), target);
            return name;
        }

        private AclItem[] TranslateAcl(AclItem[] items, PELRIRIOWrapper target, ELOTransportContext context)
        {
            var res = new List<AclItem>();
            foreach (AclItem item in items)
            {
                if (item.type != AclItemC.TYPE_USER && item.type != AclItemC.TYPE_GROUP)
                {
                    res.Add(item);
                    continue;
                }
                int id = TranslateUser(item.id, target, context);
                if (id >= 0)
                    res.Add(new AclItem { id = id, access = item.access, type = item.type, name = item.name });
            }
            return res.ToArray();
        }

        /// <summary>The target's id of the source user or group of that id; -1 if the target has none (and none is created).</summary>
        private int TranslateUser(int sourceId, PELRIRIOWrapper target, ELOTransportContext context)
        {
            if (sourceId < 0)
                return sourceId;
            int targetId;
            if (context.UserIds.TryGetValue(sourceId, out targetId))
                return targetId;

            UserInfo user = m_ix.checkoutUsers(new[] { sourceId.ToString() }, CheckoutUsersC.BY_IDS_RAW, LockC.NO)[0];
            string name = context.TransportUsers ? (context.TransportUserPrefix ?? "") + user.name : user.name;
            UserInfo existing = TryCheckoutUser(target.IndexServer, name);
            if (existing != null)
                targetId = existing.id;
            else if (context.TransportUsers)
            {
                UserInfo created = target.IndexServer.createUser(null);
                created.name = name;
                created.desc = user.desc;
                created.type = user.type;
                created.flags = user.flags;
                created.userProps = user.userProps;
                targetId = target.IndexServer.checkinUsers(new[] { created }, CheckinUsersC.NEW_USER, LockC.NO)[0];
            }
            else
                targetId = -1;
            context.UserIds[sourceId] = targetId;
            return targetId;
        }

        /// <summary>Copies a mask (by guid or name) into the target; a mask there with that guid or name is replaced.</summary>
        public void TransportMask(string maskId, PELRIRIOWrapper target)
        {
            DocMask mask = m_ix.checkoutDocMask(maskId, DocMaskC.mbAll, LockC.NO);
            IXConnIXServicePortIF_2 tix = target.IndexServer;
            DocMask existing = TryCheckoutMask(tix, mask.guid) ?? TryCheckoutMask(tix, mask.name);
            var context = NewTransportContext(target);
            mask.id = existing?.id ?? -1;
            if (existing != null)
                mask.guid = existing.guid;
            if (mask.aclItems != null)
            {
                mask.aclItems = TranslateAcl(mask.aclItems, target, context);
                mask.acl = null;
            }
            foreach (DocMaskLine line in mask.lines ?? new DocMaskLine[0])
            {
                if (line.aclItems != null)
                    line.aclItems = TranslateAcl(line.aclItems, target, context);
            }
            tix.checkinDocMask(mask, DocMaskC.mbAll, LockC.NO);
            target.m_maskCache = null;
        }

        /// <summary>Copies a workflow template (by id, guid or name) into the target; a template there with that guid or name is replaced.</summary>
        public void TransportWorkflow(string workflowId, PELRIRIOWrapper target)
        {
            WFDiagram diagram = m_ix.checkoutWorkFlow(workflowId, WFTypeC.TEMPLATE, WFDiagramC.mbAll, LockC.NO);
            IXConnIXServicePortIF_2 tix = target.IndexServer;
            WFDiagram existing = TryCheckoutTemplate(tix, diagram.guid) ?? TryCheckoutTemplate(tix, diagram.name);
            var context = NewTransportContext(target);
            diagram.id = existing?.id ?? -1;
            if (existing != null)
                diagram.guid = existing.guid;
            int owner = TranslateUser(diagram.ownerId, target, context);
            if (owner >= 0)
                diagram.ownerId = owner;
            if (diagram.aclItems != null)
            {
                diagram.aclItems = TranslateAcl(diagram.aclItems, target, context);
                diagram.acl = null;
            }
            foreach (WFNode node in diagram.nodes ?? new WFNode[0])
            {
                if (node.userId >= 0)
                {
                    node.userId = TranslateUser(node.userId, target, context);
                    node.userName = node.userId >= 0 ? target.LookupUserID(node.userId) : null;
                }
                if (node.designDepartment >= 0)
                    node.designDepartment = TranslateUser(node.designDepartment, target, context);
                if (node.department2 >= 0)
                    node.department2 = TranslateUser(node.department2, target, context);
                foreach (WFTimeLimit limit in node.timeLimitEscalations ?? new WFTimeLimit[0])
                    limit.userId = TranslateUser(limit.userId, target, context);
            }
            tix.checkinWorkFlow(diagram, WFDiagramC.mbAll, LockC.NO);
        }

        /// <summary>The current version of a document: the work version, else the newest.</summary>
        internal static DocVersion CurrentVersion(Document document)
        {
            if (document?.docs == null || document.docs.Length == 0)
                return null;
            return document.docs.FirstOrDefault(d => d.workVersion) ?? document.docs.OrderByDescending(d => d.id).First();
        }

        private static Sord TryCheckoutSord(IXConnIXServicePortIF_2 ix, string objId)
        {
            try { return string.IsNullOrEmpty(objId) ? null : ix.checkoutSord(objId, SordC.mbLean, LockC.NO); }
            catch (Exception) { return null; }
        }

        private static UserInfo TryCheckoutUser(IXConnIXServicePortIF_2 ix, string name)
        {
            try { return ix.checkoutUsers(new[] { name }, CheckoutUsersC.BY_IDS_RAW, LockC.NO).FirstOrDefault(); }
            catch (Exception) { return null; }
        }

        private static DocMask TryCheckoutMask(IXConnIXServicePortIF_2 ix, string maskId)
        {
            try { return string.IsNullOrEmpty(maskId) ? null : ix.checkoutDocMask(maskId, DocMaskC.mbAll, LockC.NO); }
            catch (Exception) { return null; }
        }

        private static WFDiagram TryCheckoutTemplate(IXConnIXServicePortIF_2 ix, string id)
        {
            try { return string.IsNullOrEmpty(id) ? null : ix.checkoutWorkFlow(id, WFTypeC.TEMPLATE, WFDiagramC.mbLean, LockC.NO); }
            catch (Exception) { return null; }
        }
    }
}
