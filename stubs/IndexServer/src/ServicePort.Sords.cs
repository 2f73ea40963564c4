// Stand-in for the IndexServer client library: service port calls on sords (folders and
// documents), their documents and versions, notes, links, references, map fields, reminders,
// history and searches, done on the in-memory repository.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using static JalteTia.IndexServer.Repository;

namespace JalteTia.IndexServer
{
	public partial class IXConnIXServicePortIF_2
	{
		T Do<T>(Func<UserInfo, T> f) { lock (r.Sync) return f(r.Check(s)); }
		void Do(Action<UserInfo> f) { lock (r.Sync) f(r.Check(s)); }

		SordRec Readable(string objId)
		{
			var rec = r.FindSord(objId);
			if (!r.HasAccess(s, rec.s, AccessRead)) throw Denied("objId=" + objId);
			return rec;
		}

		EditInfo EditOut(SordRec rec, EditInfoZ z, string docId)
		{
			long b = z?.bset ?? -1;
			var ei = new EditInfo();
			if ((b & EditInfoC.mbSordBit) != 0)
			{
				ei.sord = rec.s.id > 0 && r.sords.ContainsKey(rec.s.id) ? r.SordOut(rec, z?.sordZ) : Clone(rec.s);
				ei.maskNames = r.masks.Values.OrderBy(m => m.id).Select(m => new MaskName { id = m.id, name = m.name, guid = m.guid }).ToArray();
			}
			if ((b & EditInfoC.mbDocumentBit) != 0)
			{
				bool phys = ((z?.sordZ?.bset ?? 0) & SordC.mbPhysPathBit) != 0;
				IEnumerable<DocVersion> docs;
				if (string.IsNullOrEmpty(docId)) docs = rec.docs.Where(d => d.workVersion && !d.deleted);
				else if (docId == "-1") docs = rec.docs.Where(d => !d.deleted).OrderByDescending(d => d.id);
				else docs = rec.docs.Where(d => d.id.ToString() == docId || d.guid == docId);
				ei.document = new Document { objId = rec.s.id.ToString(), docs = docs.Select(d => r.VersionOut(rec, d, phys)).ToArray(), previews = rec.previews.Select(d => r.VersionOut(rec, d, phys)).ToArray() };
				if ((b & EditInfoC.mbAttachmentBit) != 0) ei.document.atts = rec.atts.Where(d => !d.deleted).Select(d => r.VersionOut(rec, d, phys)).ToArray();
			}
			if ((b & EditInfoC.mbNotesBit) != 0) ei.notes = rec.notes.Select(Clone).ToArray();
			if ((b & EditInfoC.mbMaskBit) != 0 && r.masks.ContainsKey(rec.s.mask)) ei.mask = Clone(r.masks[rec.s.mask]);
			return ei;
		}

		public EditInfo checkoutSord(string objId, EditInfoZ z, LockZ l) => Do(me =>
		{
			var rec = Readable(objId);
			r.Lock("S" + rec.s.id, s, l);
			return EditOut(rec, z, null);
		});

		public Sord checkoutSord(string objId, SordZ z, LockZ l) => Do(me =>
		{
			var rec = Readable(objId);
			r.Lock("S" + rec.s.id, s, l);
			return r.SordOut(rec, z);
		});

		public EditInfo checkoutDoc(string objId, string docId, EditInfoZ z, LockZ l) => Do(me =>
		{
			SordRec rec;
			if (string.IsNullOrEmpty(objId))
			{
				rec = r.sords.Values.FirstOrDefault(x => x.docs.Any(d => d.id.ToString() == docId || d.guid == docId));
				if (rec == null) throw NotFound("document version " + docId);
				if (!r.HasAccess(s, rec.s, AccessRead)) throw Denied("objId=" + rec.s.id);
			}
			else rec = Readable(objId);
			if (!string.IsNullOrEmpty(docId) && docId != "-1" && !rec.docs.Any(d => d.id.ToString() == docId || d.guid == docId)) throw NotFound("document version " + docId);
			r.Lock("S" + rec.s.id, s, l);
			return EditOut(rec, z, docId);
		});

		/// <summary>A new sord below the parent with the mask's keys and the parent's ACL; it is stored by checkinSord.</summary>
		Sord NewSord(string parentId, string maskId, bool document, UserInfo me)
		{
			var sord = new Sord { id = -1, guid = null, name = "", type = document ? 254 : 1, ownerId = me.id, IDateIso = Now(), details = new SordDetails(), objKeys = new ObjKey[0], aclItems = new AclItem[0] };
			if (!string.IsNullOrEmpty(parentId) && parentId != "0")
			{
				var parent = Readable(parentId);
				sord.parentId = parent.s.id;
				sord.aclItems = Clone(parent.s.aclItems) ?? new AclItem[0];
			}
			sord.mask = string.IsNullOrEmpty(maskId) ? 0 : r.FindMask(maskId).id;
			r.FillMask(sord);
			sord.acl = r.AclToString(sord.aclItems);
			return sord;
		}

		public EditInfo createSord(string parentId, string maskId, EditInfoZ z) => Do(me => EditOut(new SordRec { s = NewSord(parentId, maskId, false, me) }, z, null));
		public Sord createSord(string parentId, string maskId, SordZ z) => Do(me => NewSord(parentId, maskId, false, me));

		public EditInfo createDoc(string parentId, string maskId, string docTemplate, EditInfoZ z) => Do(me =>
		{
			var ei = EditOut(new SordRec { s = NewSord(parentId, maskId, true, me) }, z, null);
			ei.document = new Document { docs = new DocVersion[0] };
			return ei;
		});

		public EditInfo changeSordMask(Sord sord, string maskId, EditInfoZ z) => Do(me =>
		{
			var n = Clone(sord);
			n.mask = r.FindMask(maskId).id;
			var m = r.masks[n.mask];
			n.objKeys = (n.objKeys ?? new ObjKey[0]).Where(k => m.lines.Any(li => string.Equals(li.key, k.name, StringComparison.OrdinalIgnoreCase))).ToArray();
			r.FillMask(n);
			return new EditInfo { sord = n, maskNames = r.masks.Values.Select(x => new MaskName { id = x.id, name = x.name, guid = x.guid }).ToArray() };
		});

		/// <summary>Stores a sord: a new one (id &lt; 1) below its parent, else the members the selector names.</summary>
		int StoreSord(Sord sord, SordZ z)
		{
			long b = z?.bset ?? SordC.mbAll.bset;
			SordRec rec;
			if (sord.id <= 0 && !(sord.guid != null && r.sords.Values.Any(x => x.s.guid == sord.guid)))
			{
				if (!r.sords.ContainsKey(sord.parentId)) throw NotFound("parent " + sord.parentId);
				var parent = r.sords[sord.parentId];
				if (!r.HasAccess(s, parent.s, AccessWrite)) throw Denied("parent " + sord.parentId);
				var n = Clone(sord);
				n.id = r.NewId();
				n.guid = string.IsNullOrEmpty(n.guid) ? NewGuid() : n.guid;
				n.ownerId = sord.ownerId > 0 && r.users.ContainsKey(sord.ownerId) ? sord.ownerId : s.userId;
				n.IDateIso = n.IDateIso ?? Now();
				n.details = n.details ?? new SordDetails();
				n.objKeys = n.objKeys ?? new ObjKey[0];
				// the ACL the caller changed from the parent's wins: its items, else its ACL string
				string parentAcl = r.AclToString(parent.s.aclItems);
				if (!string.IsNullOrEmpty(sord.acl) && (sord.aclItems == null || sord.aclItems.Length == 0 || r.AclToString(sord.aclItems) == parentAcl && sord.acl != parentAcl)) n.aclItems = r.AclFromString(sord.acl);
				n.aclItems = n.aclItems ?? Clone(parent.s.aclItems);
				n.acl = r.AclToString(n.aclItems);
				n.deleted = false; n.deleteDateIso = null; n.docVersion = null; n.refPaths = null;
				if (n.type <= 0) n.type = 1;
				r.FillMask(n);
				n.TStamp = TStampNow();
				r.sords[n.id] = new SordRec { s = n };
				r.Report(s, 10, "Insert", n.id, n.name);
				return n.id;
			}
			rec = sord.id > 0 ? r.FindSord(sord.id.ToString()) : r.FindSord(sord.guid);
			if (!r.HasAccess(s, rec.s, AccessWrite)) throw Denied("objId=" + rec.s.id);
			var o = rec.s;
			var hist = new List<HistKey>();
			Action<string, string, string> change = (key, oldV, newV) => { if (oldV != newV) hist.Add(new HistKey { keyName = key, keyData = oldV }); };
			if ((b & 32) != 0 && sord.name != null) { change("NAME", o.name, sord.name); o.name = sord.name; }
			if ((b & 64) != 0) o.desc = sord.desc;
			if ((b & 16) != 0 && sord.details != null) { o.details.sortOrder = sord.details.sortOrder; o.details.fulltext = sord.details.fulltext; }
			if ((b & SordZ.ARCHIVE) != 0 && sord.details != null) o.details.archivingMode = sord.details.archivingMode;
			if ((b & 128) != 0 && sord.mask != o.mask && r.masks.ContainsKey(sord.mask)) { change("MASK", o.mask.ToString(), sord.mask.ToString()); o.mask = sord.mask; }
			if ((b & 256) != 0 && sord.objKeys != null) o.objKeys = Clone(sord.objKeys);
			if ((b & 512) != 0 && sord.type > 0) o.type = sord.type;
			if ((b & 1024) != 0) o.kind = sord.kind;
			if ((b & 8) != 0 && sord.ownerId > 0) o.ownerId = sord.ownerId;
			if ((b & 2048) != 0) { if (sord.XDateIso != null) o.XDateIso = sord.XDateIso; if (sord.IDateIso != null) o.IDateIso = sord.IDateIso; if (sord.deleteDateIso != null) o.deleteDateIso = sord.deleteDateIso; }
			if ((b & (SordC.mbAclItemsBit | SordC.mbAclBit)) != 0)
			{
				AclItem[] items = (b & SordC.mbAclItemsBit) != 0 && sord.aclItems != null ? sord.aclItems : (b & SordC.mbAclBit) != 0 && sord.acl != null ? r.AclFromString(sord.acl) : null;
				if (items != null)
				{
					string acl = r.AclToString(items);
					change("ACL", o.acl, acl);
					o.aclItems = Clone(items); o.acl = acl;
				}
			}
			r.FillMask(o);
			if (b != 0)
			{
				o.TStamp = TStampNow();
				var me = r.users[s.userId];
				rec.hist.Add(new SordHist { histKeys = hist.ToArray(), timeStampLocal = Now(), userName = me.name, userNo = me.id });
				r.Report(s, 11, "Update", o.id, o.name);
			}
			return o.id;
		}

		public int checkinSord(Sord sord, SordZ z, LockZ l) => Do(me =>
		{
			if (sord == null) throw Invalid("sord is null");
			if (sord.id > 0) r.Unlock("S" + sord.id, s, l);
			return StoreSord(sord, z);
		});

		public int[] checkinSordPath(string parentId, Sord[] sords, SordZ z) => Do(me =>
		{
			var ids = new List<int>();
			var cur = Readable(parentId);
			foreach (var part in sords)
			{
				var child = r.Children(cur.s.id, true, false).FirstOrDefault(c => c.s.type < 254 && string.Equals(c.s.name, part.name, StringComparison.OrdinalIgnoreCase));
				if (child == null)
				{
					var n = NewSord(cur.s.id.ToString(), part.mask > 0 ? part.mask.ToString() : null, false, me);
					n.name = part.name;
					if (((z?.bset ?? 0) & 16) != 0 && part.details != null) n.details.sortOrder = part.details.sortOrder;
					if (part.objKeys != null) n.objKeys = part.objKeys;
					if (((z?.bset ?? 0) & SordC.mbAclItemsBit) != 0 && part.aclItems != null && part.aclItems.Length > 0) n.aclItems = Clone(part.aclItems);
					else if (((z?.bset ?? 0) & SordC.mbAclBit) != 0 && !string.IsNullOrEmpty(part.acl)) n.aclItems = r.AclFromString(part.acl);
					child = r.sords[StoreSord(n, SordC.mbAll)];
				}
				ids.Add(child.s.id);
				cur = child;
			}
			return ids.ToArray();
		});

		public bool deleteSord(string parentId, string objId, LockZ l, DeleteOptions o) => Do(me =>
		{
			var rec = r.FindSord(objId);
			o = o ?? new DeleteOptions();
			if (!r.HasAccess(s, rec.s, AccessDelete)) throw Denied("objId=" + objId);
			r.Unlock("S" + rec.s.id, s, l);
			if (o.deleteDocumentVersionsOnly)
			{
				foreach (var d in rec.docs.Where(d => !d.workVersion)) File.Delete(d.physPath);
				rec.docs.RemoveAll(d => !d.workVersion);
				return true;
			}
			if (!string.IsNullOrEmpty(parentId))
			{
				var parent = r.FindSord(parentId);
				if (parent.s.id != rec.s.parentId)
				{
					if (!rec.refs.Remove(parent.s.id)) throw NotFound("reference of " + objId + " in " + parentId);
					return true;
				}
			}
			if (rec.s.id == 1) throw Invalid("the root folder cannot be deleted");
			if (o.folderMustBeEmpty && r.Children(rec.s.id, true, false).Any()) throw new IXServerException("[ELOIX:5025]", "Folder is not empty: " + objId);
			if (o.deleteExpiredOnly && (string.IsNullOrEmpty(rec.s.deleteDateIso) || string.CompareOrdinal(rec.s.deleteDateIso, Now()) > 0)) return false;
			if (o.deleteFinally)
			{
				if (!rec.s.deleted) throw Invalid("objId=" + objId + " must be deleted before it is removed finally");
				foreach (var id in Subtree(rec.s.id))
				{
					foreach (var d in r.sords[id].docs.Concat(r.sords[id].atts).Concat(r.sords[id].previews).Concat(r.sords[id].sigs)) File.Delete(d.physPath);
					r.sords.Remove(id);
				}
				r.Report(s, 13, "Delete finally", rec.s.id, rec.s.name);
				return true;
			}
			foreach (var id in Subtree(rec.s.id).Where(x => !r.sords[x].s.deleted)) { r.sords[id].s.deleted = true; r.sords[id].s.deleteDateIso = Now(); }
			foreach (var other in r.sords.Values) other.refs.Remove(rec.s.id);
			r.Report(s, 12, "Delete", rec.s.id, rec.s.name);
			return true;
		});

		List<int> Subtree(int id)
		{
			var res = new List<int> { id };
			for (int i = 0; i < res.Count; i++)
				res.AddRange(r.sords.Values.Where(x => x.s.parentId == res[i] && x.s.id != res[i]).Select(x => x.s.id).Where(x => !res.Contains(x)));
			return res;
		}

		public void restoreSord(string objId, RestoreOptions opts) => Do(me =>
		{
			var rec = r.FindSord(objId);
			if (!rec.s.deleted) return;
			if (!r.HasAccess(s, rec.s, AccessDelete)) throw Denied("objId=" + objId);
			rec.s.deleted = false; rec.s.deleteDateIso = null;
			r.Report(s, 14, "Restore", rec.s.id, rec.s.name);
		});

		public void copySord(string newParentId, string objId, CopyInfo ci, CopySordZ z) => Do(me =>
		{
			var rec = r.FindSord(objId);
			var parent = Readable(newParentId);
			if (!r.HasAccess(s, parent.s, AccessWrite)) throw Denied("parent " + newParentId);
			if (Subtree(rec.s.id).Contains(parent.s.id)) throw Invalid("a sord cannot be moved below itself");
			if ((z?.bset ?? 1) == CopySordC.REFERENCE.bset)
			{
				if (parent.s.id != rec.s.parentId && !rec.refs.Contains(parent.s.id)) rec.refs.Add(parent.s.id);
			}
			else
			{
				rec.refs.Remove(parent.s.id);
				rec.s.parentId = parent.s.id;
				r.Report(s, 15, "Move", rec.s.id, parent.s.name);
			}
		});

		public void refSord(string oldParentId, string newParentId, string objId, int manSortIdx) => Do(me =>
		{
			var rec = r.FindSord(objId);
			if (!string.IsNullOrEmpty(oldParentId) && oldParentId != "0")
			{
				var oldP = r.FindSord(oldParentId);
				if (oldP.s.id == rec.s.parentId)
				{
					if (string.IsNullOrEmpty(newParentId)) throw Invalid("the main parent of " + objId + " cannot be removed");
					rec.s.parentId = r.FindSord(newParentId).s.id;
					rec.refs.Remove(rec.s.parentId);
					return;
				}
				if (!rec.refs.Remove(oldP.s.id)) throw NotFound("reference of " + objId + " in " + oldParentId);
			}
			if (!string.IsNullOrEmpty(newParentId))
			{
				var np = r.FindSord(newParentId);
				if (rec.s.parentId == 0 && rec.s.id != 1) rec.s.parentId = np.s.id;
				else if (np.s.id != rec.s.parentId && !rec.refs.Contains(np.s.id)) rec.refs.Add(np.s.id);
			}
		});

		public void linkSords(string fromId, string[] toIds, object z) => Do(me =>
		{
			var from = r.FindSord(fromId);
			foreach (var t in toIds ?? new string[0])
			{
				var to = r.FindSord(t);
				if (!from.links.Contains(to.s.id)) from.links.Add(to.s.id);
				if (!to.links.Contains(from.s.id)) to.links.Add(from.s.id);
				r.Report(s, 16, "Link", from.s.id, to.s.id.ToString());
			}
		});

		public SordHist[] checkoutSordHistory(string objId) => Do(me => Readable(objId).hist.Select(Clone).Reverse().ToArray());

		// ---- documents ----

		public Document checkinDocBegin(Document d) => Do(me =>
		{
			foreach (var list in new[] { d.docs, d.atts, d.previews, d.sigs })
				foreach (var v in list ?? new DocVersion[0])
					if (v.id <= 0) v.url = r.UploadUrl(Guid.NewGuid().ToString("N"));
			return d;
		});

		public Document checkinDocEnd(Sord sord, SordZ z, Document d, LockZ l) => Do(me =>
		{
			int objId;
			int known;
			if (sord != null && sord.id <= 0 && int.TryParse(d.objId, out known) && r.sords.ContainsKey(known))
			{
				// a document already stored by an earlier checkinDocEnd of the same new sord
				sord = Clone(sord); sord.id = known; sord.guid = r.sords[known].s.guid;
			}
			if (sord != null)
			{
				if (sord.id > 0) r.Unlock("S" + sord.id, s, l);
				if (sord.type < 254) sord.type = 254;
				objId = StoreSord(sord, sord.id > 0 ? z : SordC.mbAll);
			}
			else objId = r.FindSord(d.objId).s.id;
			var rec = r.sords[objId];
			if (sord == null) r.Unlock("S" + objId, s, l);
			if (!r.HasAccess(s, rec.s, AccessWrite)) throw Denied("objId=" + objId);
			StoreVersions(rec, rec.docs, d.docs, true);
			StoreVersions(rec, rec.atts, d.atts, true);
			StoreVersions(rec, rec.previews, d.previews, false);
			StoreVersions(rec, rec.sigs, d.sigs, false);
			rec.s.TStamp = TStampNow();
			return new Document { objId = objId.ToString(), docs = rec.docs.Where(x => !x.deleted).OrderByDescending(x => x.id).Select(x => r.VersionOut(rec, x, false)).ToArray() };
		});

		/// <summary>New versions (with an upload) become the work version; known ones take their changed attributes.</summary>
		void StoreVersions(SordRec rec, List<DocVersion> store, DocVersion[] given, bool versioned)
		{
			foreach (var v in given ?? new DocVersion[0])
			{
				var old = v.id > 0 ? store.FirstOrDefault(x => x.id == v.id) : null;
				if (old == null && !string.IsNullOrEmpty(v.uploadResult))
				{
					byte[] data;
					if (!r.uploads.TryGetValue(v.uploadResult, out data)) throw Invalid("no upload for " + v.uploadResult);
					r.uploads.Remove(v.uploadResult);
					var n = new DocVersion
					{
						id = r.NewId(), guid = NewGuid(), ext = (v.ext ?? "").TrimStart('.'), comment = v.comment, ownerId = s.userId, size = data.Length, md5 = Md5(data),
						createDateIso = v.createDateIso ?? Now(), updateDateIso = Now(), pathId = v.pathId > 0 ? v.pathId : (r.storages.FirstOrDefault()?.id ?? 0),
						version = string.IsNullOrEmpty(v.version) ? (store.Count + 1) + ".0" : v.version, workVersion = true, contentType = v.contentType
					};
					r.StoreFile(rec, n, data);
					if (!versioned) store.Clear();
					foreach (var x in store) x.workVersion = false;
					store.Add(n);
					r.Report(s, 20, "Checkin document", rec.s.id, n.version);
				}
				else if (old != null)
				{
					old.deleted = v.deleted; old.comment = v.comment; old.version = v.version ?? old.version;
					if (v.createDateIso != null) old.createDateIso = v.createDateIso;
					if (v.updateDateIso != null) old.updateDateIso = v.updateDateIso;
					if (v.workVersion && !old.deleted) { foreach (var x in store) x.workVersion = false; old.workVersion = true; }
					if (old.deleted && old.workVersion)
					{
						old.workVersion = false;
						var next = store.Where(x => !x.deleted).OrderByDescending(x => x.id).FirstOrDefault();
						if (next != null) next.workVersion = true;
					}
				}
				else throw NotFound("document version " + v.id);
			}
		}

		// ---- notes and reminders ----

		public Note createNote(string objId) => Do(me =>
		{
			var rec = Readable(objId);
			return new Note { id = -1, objId = rec.s.id, ownerId = me.id, ownerName = me.name, createDateIso = Now(), type = 1 };
		});

		public Note[] checkinNotes(string objId, Note[] notes, NoteZ z, LockZ l) => Do(me =>
		{
			var rec = Readable(objId);
			var res = new List<Note>();
			foreach (var n in notes ?? new Note[0])
			{
				var c = Clone(n);
				c.objId = rec.s.id;
				if (c.id <= 0) { c.id = r.NewId(); c.guid = NewGuid(); c.createDateIso = c.createDateIso ?? Now(); }
				else rec.notes.RemoveAll(x => x.id == c.id);
				if (c.ownerId <= 0 && c.ownerName == null) { c.ownerId = me.id; c.ownerName = me.name; }
				rec.notes.Add(c);
				res.Add(Clone(c));
			}
			return res.ToArray();
		});

		public Reminder createReminder(string objId) => Do(me =>
		{
			var rec = Readable(objId);
			return new Reminder { id = -1, objId = rec.s.id, objGuid = rec.s.guid, objType = rec.s.type, name = rec.s.name, senderId = me.id, senderName = me.name, createDateIso = Now() };
		});

		public int[] checkinReminder(Reminder rem, string[] receivers, bool expandGroups, LockZ l) => Do(me =>
		{
			var rec = r.FindSord(rem.objId > 0 ? rem.objId.ToString() : rem.objGuid);
			var targets = new List<UserInfo>();
			foreach (var name in receivers ?? new string[0])
			{
				var u = r.FindUser(name);
				if (u.type == 0 && expandGroups) targets.AddRange(r.users.Values.Where(x => x.type == 1 && r.GroupsOf(x.id, true).Contains(u.id)));
				else targets.Add(u);
			}
			var ids = new List<int>();
			foreach (var u in targets.Distinct())
			{
				var n = Clone(rem);
				n.id = r.NewId(); n.guid = NewGuid(); n.objId = rec.s.id; n.objGuid = rec.s.guid; n.receiverId = u.id; n.receiverName = u.name;
				n.senderId = me.id; n.senderName = me.name; n.createDateIso = n.createDateIso ?? Now();
				r.reminders.Add(n);
				r.Report(s, 31, "Reminder", rec.s.id, u.name + ": " + n.desc);
				ids.Add(n.id);
			}
			return ids.ToArray();
		});

		// ---- map fields ----

		public MapData checkoutMap(string domainName, string id, string[] keys, LockZ l) => Do(me =>
		{
			Dictionary<string, Dictionary<string, MapValue>> dom;
			if (!r.maps.TryGetValue(domainName ?? "", out dom)) throw NotFound("map domain " + domainName);
			int objId = 0;
			if (string.Equals(domainName, "objekte", StringComparison.OrdinalIgnoreCase)) { var rec = Readable(id); objId = rec.s.id; id = objId.ToString(); }
			Dictionary<string, MapValue> items;
			dom.TryGetValue(id ?? "", out items);
			var res = new Dictionary<string, MapValue>();
			foreach (var kv in items ?? new Dictionary<string, MapValue>())
				if (keys == null || keys.Length == 0 || keys.Contains(kv.Key)) res[kv.Key] = Clone(kv.Value);
			return new MapData { domainName = domainName, id = id, objId = objId, mapItems = res };
		});

		public void checkinMap(string domainName, string id, string objId, MapValue[] items, LockZ l) => Do(me =>
		{
			Dictionary<string, Dictionary<string, MapValue>> dom;
			if (!r.maps.TryGetValue(domainName ?? "", out dom)) throw NotFound("map domain " + domainName);
			if (string.Equals(domainName, "objekte", StringComparison.OrdinalIgnoreCase))
			{
				var rec = r.FindSord(id);
				if (!r.HasAccess(s, rec.s, AccessWrite)) throw Denied("objId=" + id);
				id = rec.s.id.ToString();
			}
			Dictionary<string, MapValue> map;
			if (!dom.TryGetValue(id ?? "", out map)) dom[id ?? ""] = map = new Dictionary<string, MapValue>();
			foreach (var v in items ?? new MapValue[0])
			{
				if (string.IsNullOrEmpty(v.key)) throw Invalid("map key is empty");
				var c = Clone(v);
				if (v.blobValue?.stream != null && v.blobValue.data == null)
				{
					var ms = new System.IO.MemoryStream(); v.blobValue.stream.CopyTo(ms); c.blobValue.data = ms.ToArray();
				}
				if (c.value == null && c.blobValue == null) map.Remove(v.key); else map[v.key] = c;
			}
		});

		public void checkinMapDomain(MapDomain d, LockZ l) => Do(me =>
		{
			if (string.IsNullOrEmpty(d?.name)) throw Invalid("map domain name is empty");
			if (!r.maps.ContainsKey(d.name)) r.maps[d.name] = new Dictionary<string, Dictionary<string, MapValue>>();
		});

		// ---- searches ----

		string NewSearch(List<object> items)
		{
			string id = Guid.NewGuid().ToString("N");
			r.searches[id] = items;
			return id;
		}

		List<object> Search(string searchId)
		{
			List<object> items;
			if (searchId == null || !r.searches.TryGetValue(searchId, out items)) throw NotFound("search " + searchId);
			return items;
		}

		public void findClose(string searchId) => Do(me => { if (searchId != null) r.searches.Remove(searchId); });

		public FindResult findFirstSords(FindInfo i, int max, SordZ z) => Do(me =>
		{
			IEnumerable<SordRec> found;
			var opts = i?.findOptions ?? new FindOptions();
			if (i?.findByRegisteredFunction != null)
				found = RunFindFunction(i.findByRegisteredFunction);
			else if (opts.objIds != null && opts.objIds.Length > 0)
				found = opts.objIds.Select(x => { try { return r.FindSord(x); } catch (IXServerException) { return null; } }).Where(x => x != null).ToList();
			else if (i?.findChildren != null)
			{
				var fc = i.findChildren;
				var start = Readable(fc.parentId);
				int levels = fc.endLevel == 0 ? 1 : fc.endLevel < 0 ? int.MaxValue : fc.endLevel;
				var res = new List<SordRec>();
				var level = new List<SordRec> { start };
				for (int n = 0; n < levels && level.Count > 0; n++)
				{
					level = level.SelectMany(p => r.Children(p.s.id, !fc.mainParent, opts.inclDeleted)).Where(c => !res.Contains(c)).ToList();
					res.AddRange(level);
				}
				found = res;
			}
			else
				found = r.sords.Values.Where(x => x.s.id != 1 && (opts.inclDeleted || !x.s.deleted));
			if (i?.findByType != null && (i.findByType.typeDocuments || i.findByType.typeStructures))
				found = found.Where(x => x.s.type >= 254 ? i.findByType.typeDocuments : i.findByType.typeStructures);
			if (i?.findByIndex != null)
			{
				var fi = i.findByIndex;
				if (!string.IsNullOrEmpty(fi.maskId)) { int mid = r.FindMask(fi.maskId).id; found = found.Where(x => x.s.mask == mid); }
				if (!string.IsNullOrEmpty(fi.name)) found = found.Where(x => Like(x.s.name, fi.name));
				foreach (var k in fi.objKeys ?? new ObjKey[0])
					if (k.data != null && k.data.Length > 0) found = found.Where(x => Like(KeyValueOf(x.s, k.name), k.data[0]));
			}
			if (!opts.inclDeleted) found = found.Where(x => !x.s.deleted);
			var list = found.Where(x => r.HasAccess(s, x.s, AccessRead)).Select(x => (object)x.s.id).Distinct().ToList();
			if (opts.totalCount > 0 && list.Count > opts.totalCount) list = list.Take(opts.totalCount).ToList();
			string sid = NewSearch(list);
			return Page(sid, list, 0, max, z);
		});

		static bool Like(string value, string pattern)
		{
			if (value == null) return false;
			string re = "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
			return System.Text.RegularExpressions.Regex.IsMatch(value, re, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
		}

		FindResult Page(string sid, List<object> items, int idx, int max, SordZ z)
		{
			var page = items.Skip(idx).Take(Math.Max(0, max)).ToList();
			var res = new FindResult { searchId = sid, moreResults = idx + page.Count < items.Count };
			var recs = page.Select(o => r.sords.ContainsKey((int)o) ? r.sords[(int)o] : null).Where(x => x != null).ToList();
			res.sords = recs.Select(x => r.SordOut(x, z)).ToArray();
			res.ids = recs.Select(x => x.s.id.ToString()).ToArray();
			return res;
		}

		public FindResult findNextSords(string searchId, int idx, int max, SordZ z) => Do(me => Page(searchId, Search(searchId), idx, max, z));

		public JobState processFindResult(string searchId, ProcessInfo p) => Do(me => Process(Search(searchId).Cast<int>(), p, false));

		public JobState processTrees(NavigationInfo n, ProcessInfo p) => Do(me =>
		{
			var ids = new List<int>();
			foreach (var start in n?.startIDs ?? new string[0])
			{
				var rec = Readable(start);
				var todo = new Queue<SordRec>(); todo.Enqueue(rec);
				while (todo.Count > 0)
				{
					var x = todo.Dequeue();
					if (ids.Contains(x.s.id)) continue;
					if (x.s.type >= 254 && n.ignoreDocuments) continue;
					ids.Add(x.s.id);
					foreach (var c in r.Children(x.s.id, p?.inclReferences ?? false, false)) todo.Enqueue(c);
				}
			}
			return Process(ids, p, true);
		});

		/// <summary>Runs a processing job on the sords at once; its state stays queryable under its guid.</summary>
		JobState Process(IEnumerable<int> ids, ProcessInfo p, bool tree)
		{
			var job = new JobState { jobGuid = NewGuid(), procInfo = Clone(p) ?? new ProcessInfo() };
			foreach (int id in ids)
			{
				SordRec rec;
				if (!r.sords.TryGetValue(id, out rec)) { job.countErrors++; continue; }
				if (p?.procMoveDocumentsToStoragePath != null && rec.s.type >= 254)
				{
					var st = r.storages.FirstOrDefault(x => x.id.ToString() == p.procMoveDocumentsToStoragePath.pathId || string.Equals(x.name, p.procMoveDocumentsToStoragePath.pathId, StringComparison.OrdinalIgnoreCase));
					if (st == null) { job.countErrors++; continue; }
					foreach (var d in rec.docs.Where(x => x.pathId != st.id))
					{
						string old = d.physPath;
						d.pathId = st.id;
						r.StoreFile(rec, d, File.ReadAllBytes(old));
						File.Delete(old);
					}
				}
				job.countProcessed++;
			}
			if (job.procInfo.procCountElem != null) job.procInfo.procCountElem.countResult = job.countProcessed;
			r.jobs[job.jobGuid] = job;
			return Clone(job);
		}

		public JobState queryJobState(string jobGuid, bool activeJobs, bool finishedJobs, bool fullInfo) => Do(me =>
		{
			JobState j;
			if (jobGuid == null || !r.jobs.TryGetValue(jobGuid, out j)) throw NotFound("job " + jobGuid);
			return Clone(j);
		});
	}
}
