// Stand-in for the IndexServer client library: service port calls on users, groups, substitutes,
// profile options, keyword lists, masks, colours, counters, storage paths, server info, sessions,
// registered functions, export/import jobs and the full text configuration.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using de.elo.ix.client.subs;
using Newtonsoft.Json;
using static JalteTia.IndexServer.Repository;

namespace JalteTia.IndexServer
{
	public partial class IXConnIXServicePortIF_2
	{
		// ---- users and groups ----

		public UserInfo[] checkoutUsers(string[] ids, CheckoutUsersZ z, LockZ l) => Do(me =>
		{
			long b = z?.bset ?? 1;
			IEnumerable<UserInfo> res;
			if ((b & 8) != 0)
			{
				var g = r.FindUser(ids?.FirstOrDefault() ?? "");
				res = r.users.Values.Where(u => (u.groupList ?? new int[0]).Contains(g.id) || (b & 32) != 0 && r.GroupsOf(u.id, true).Contains(g.id));
			}
			else if ((b & 16) != 0)
			{
				var u = r.FindUser(ids?.FirstOrDefault() ?? "");
				res = r.GroupsOf(u.id, (b & 32) != 0).Select(id => r.users[id]);
			}
			else if ((b & 6) != 0)
				res = r.users.Values.Where(u => u.type == 1 ? (b & 2) != 0 : (b & 4) != 0);
			else
				res = (ids ?? new string[0]).Select(r.FindUser);
			var list = res.OrderBy(u => u.id).ToList();
			foreach (var u in list) r.Lock("U" + u.id, s, l);
			return list.Select(UserOut).ToArray();
		});

		public UserInfo checkoutUser(string id, CheckoutUsersZ z, LockZ l) => Do(me =>
		{
			var u = string.IsNullOrEmpty(id) ? me : r.FindUser(id);
			r.Lock("U" + u.id, s, l);
			return UserOut(u);
		});

		public UserInfo createUser(string rightsAs) => Do(me =>
		{
			var u = new UserInfo { id = -1, type = 1, flags2 = 1 | 4, groupList = new int[0], userProps = PadProps(null), superiorId = -1, parent = me.id, ldapProperties = new Dictionary<string, string>() };
			if (!string.IsNullOrEmpty(rightsAs)) { var src = r.FindUser(rightsAs); u.flags = src.flags; u.flags2 = src.flags2; }
			return u;
		});

		/// <summary>Writes users: bit 1 the data, bit 2 the password, bit 4 new users; the users' locks are released.</summary>
		public int[] checkinUsers(UserInfo[] users, CheckinUsersZ z, LockZ l) => Do(me =>
		{
			long b = z?.bset ?? 1;
			var ids = new List<int>();
			foreach (var u in users ?? new UserInfo[0])
			{
				if (b == 0) { if (r.users.ContainsKey(u.id)) r.Unlock("U" + u.id, s, l); ids.Add(u.id); continue; }
				if (me.id != u.id) RequireAdminOrSub(me);
				UserInfo target;
				if (u.id < 0 || (b & 4) != 0 && !r.users.ContainsKey(u.id))
				{
					if (string.IsNullOrEmpty(u.name)) throw Invalid("user name is empty");
					if (r.users.Values.Any(x => string.Equals(x.name, u.name, StringComparison.OrdinalIgnoreCase)))
						throw new IXServerException("[ELOIX:5026]", "User or group exists: " + u.name);
					target = new UserInfo { id = r.users.Keys.Where(k => k < 9999).DefaultIfEmpty(0).Max() + 1, guid = u.guid != null && u.guid.StartsWith("(") ? u.guid : NewGuid(), pwd = u.pwd };
					r.users[target.id] = target;
				}
				else
				{
					if (!r.users.TryGetValue(u.id, out target)) throw NotFound("user " + u.id);
					r.Unlock("U" + u.id, s, l);
					if ((b & 2) != 0) target.pwd = u.pwd;
				}
				target.name = u.name ?? target.name; target.desc = u.desc; target.type = u.type; target.flags = u.flags; target.flags2 = u.flags2;
				target.groupList = (u.groupList ?? new int[0]).Where(r.users.ContainsKey).ToArray();
				target.userProps = PadProps(u.userProps); target.superiorId = u.superiorId; target.parent = u.parent;
				target.ldapProperties = u.ldapProperties; target.packageName = u.packageName; target.tStamp = TStampNow();
				ids.Add(target.id);
			}
			return ids.ToArray();
		});

		void RequireAdminOrSub(UserInfo me)
		{
			if ((me.flags & (FlagMainAdmin | 64)) == 0) throw Denied("user administration needs administrator rights, user " + me.name);
		}

		public void deleteUser(string id, LockZ l) => Do(me =>
		{
			RequireAdminOrSub(me);
			var u = r.FindUser(id);
			if (u.id == me.id) throw Invalid("the own user cannot be deleted");
			r.Unlock("U" + u.id, s, l);
			r.users.Remove(u.id);
			foreach (var x in r.users.Values) x.groupList = (x.groupList ?? new int[0]).Where(g => g != u.id).ToArray();
			r.subs.RemoveAll(x => x.userId == u.id || x.subsId == u.id);
		});

		public FindResult findFirstUsers(FindUserInfo i, int max) => Do(me =>
		{
			var list = r.users.Values.Where(u => (!i.onlyUsers || u.type == 1) && (!i.onlyGroups || u.type == 0)
				&& (string.IsNullOrEmpty(i.name) || Like(u.name, i.name)) && (string.IsNullOrEmpty(i.desc) || Like(u.desc, i.desc)))
				.OrderBy(u => u.id).Select(u => (object)u.id).ToList();
			return UserPage(NewSearch(list), list, 0, max);
		});

		public FindResult findNextUsers(string searchId, int idx, int max) => Do(me => UserPage(searchId, Search(searchId), idx, max));

		FindResult UserPage(string sid, List<object> items, int idx, int max)
		{
			var page = items.Skip(idx).Take(Math.Max(0, max)).Cast<int>().Where(r.users.ContainsKey).ToList();
			return new FindResult { searchId = sid, moreResults = idx + page.Count < items.Count, ids = page.Select(x => x.ToString()).ToArray(),
				userInfos = page.ToDictionary(x => x, x => UserOut(r.users[x])) };
		}

		public KeyInfo[] checkoutKeys(string[] ids, LockZ l) => Do(me =>
			r.keys.Where(k => ids == null || ids.Length == 0 || ids.Contains(k.id.ToString()) || ids.Contains(k.name)).Select(Clone).ToArray());

		// ---- substitutes and profile options ----

		public SubsInfo[] checkoutSubs(string userId, LockZ l) => Do(me =>
		{
			var u = string.IsNullOrEmpty(userId) ? me : r.FindUser(userId);
			return r.subs.Where(x => x.userId == u.id).Select(x => Named(Clone(x))).ToArray();
		});

		SubsInfo Named(SubsInfo x)
		{
			UserInfo u;
			if (r.users.TryGetValue(x.userId, out u)) x.userName = u.name;
			if (r.users.TryGetValue(x.subsId, out u)) x.subsName = u.name;
			return x;
		}

		public CheckoutSubstitutionsResult checkoutSubstitutions(CheckoutSubstitutionsInfo i, SubstitutionZ z, LockZ l) => Do(me =>
		{
			var list = r.subs.Where(x => (i?.userIds == null || i.userIds.Count == 0 || i.userIds.Contains(x.userId))
				&& (i?.substituteIds == null || i.substituteIds.Count == 0 || i.substituteIds.Contains(x.subsId))).Select(x => Named(Clone(x)));
			return new CheckoutSubstitutionsResult
			{
				substitutions = list.Select(x => new Substitution
				{
					guid = NewGuid(), userId = x.userId, userName = x.userName, substituteId = x.subsId, substituteName = x.subsName,
					status = x.active ? SubstitutionStatus.ACTIVE : SubstitutionStatus.INACTIVE,
					settings = new SubstitutionSettings { canAccessPersonalTasks = true, canAccessPostbox = x.active },
					groupsToInheritRights = x.inheritRights ? r.GroupsOf(x.userId, false).ToList() : new List<int>()
				}).ToList()
			};
		});

		static KeyValue[] Options(Dictionary<string, string> d) => d == null ? new KeyValue[0] : d.Select(kv => new KeyValue(kv.Key, kv.Value)).ToArray();

		/// <summary>Profile options of a user: the user's own, those of its groups and the defaults, each as stored.
		/// User id 2147483647 (all users) is the defaults' own profile: its options are the defaults, it has no groups or defaults below.</summary>
		public UserProfile checkoutUserProfile(UserProfile p, LockZ l) => Do(me =>
		{
			Dictionary<string, string> d;
			if (p?.userId == int.MaxValue.ToString())
				return new UserProfile { userId = p.userId, userOptions = Options(r.profiles.TryGetValue("default", out d) ? d : null),
					groupOptions = p.excludeGroupValues ? null : new KeyValue[0], defaultOptions = p.excludeDefaultValues ? null : new KeyValue[0],
					excludeDefaultValues = p.excludeDefaultValues, excludeGroupValues = p.excludeGroupValues };
			var u = string.IsNullOrEmpty(p?.userId) ? me : r.FindUser(p.userId);
			var res = new UserProfile { userId = u.id.ToString(), groupId = p?.groupId ?? 0, excludeDefaultValues = p?.excludeDefaultValues ?? false, excludeGroupValues = p?.excludeGroupValues ?? false };
			res.userOptions = Options(r.profiles.TryGetValue(u.id.ToString(), out d) ? d : null);
			if (!res.excludeGroupValues)
			{
				var merged = new Dictionary<string, string>();
				foreach (int g in r.GroupsOf(u.id, true))
					if (r.profiles.TryGetValue(g.ToString(), out d)) foreach (var kv in d) merged[kv.Key] = kv.Value;
				res.groupOptions = Options(merged);
			}
			if (!res.excludeDefaultValues) res.defaultOptions = Options(r.profiles.TryGetValue("default", out d) ? d : null);
			return res;
		});

		public void checkinUserProfile(UserProfile p, LockZ l) => Do(me =>
		{
			var u = string.IsNullOrEmpty(p?.userId) ? me : r.FindUser(p.userId);
			if (u.id != me.id) RequireAdminOrSub(me);
			Dictionary<string, string> d;
			if (!r.profiles.TryGetValue(u.id.ToString(), out d)) r.profiles[u.id.ToString()] = d = new Dictionary<string, string>();
			foreach (var kv in p.userOptions ?? new KeyValue[0])
				if (string.IsNullOrEmpty(kv.value)) d.Remove(kv.key); else d[kv.key] = kv.value;
		});

		// ---- keyword lists ----

		static Keyword[] Cut(Keyword[] k, int max, int depth) =>
			k == null ? null : max >= 0 && depth >= max ? null : k.Select(x => new Keyword { id = x.id, text = x.text, enabled = x.enabled, raw = x.raw, children = Cut(x.children, max, depth + 1) }).ToArray();

		public Keyword[] checkoutKeywords(string[] ids, KeywordZ z, int max, LockZ l) => Do(me =>
		{
			var lists = ids == null || ids.Length == 0 ? r.keywordLists.Values.ToList() : ids.Select(id =>
			{
				KeywordList kl;
				if (!r.keywordLists.TryGetValue(id, out kl)) throw NotFound("keyword list " + id);
				return kl;
			}).ToList();
			foreach (var kl in lists) r.Lock("K" + kl.id, s, l);
			return lists.Select(kl => new Keyword { id = kl.id, text = kl.id, children = Cut(kl.children, max, 0) }).ToArray();
		});

		public KeywordList checkoutKeywordList(string id, KeywordZ z, int max, LockZ l) => Do(me =>
		{
			KeywordList kl;
			if (id == null || !r.keywordLists.TryGetValue(id, out kl)) throw NotFound("keyword list " + id);
			r.Lock("K" + kl.id, s, l);
			var c = Clone(kl); c.children = Cut(kl.children, max, 0);
			return c;
		});

		public string[] checkinKeywords(Keyword[] kws, LockZ l) => Do(me =>
		{
			var res = new List<string>();
			foreach (var k in kws ?? new Keyword[0])
			{
				if (string.IsNullOrEmpty(k.id)) throw Invalid("keyword list id is empty");
				r.Unlock("K" + k.id, s, l);
				KeywordList kl;
				if (!r.keywordLists.TryGetValue(k.id, out kl)) r.keywordLists[k.id] = kl = new KeywordList { id = k.id, guid = NewGuid() };
				kl.children = Clone(k.children); kl.tStamp = TStampNow();
				res.Add(kl.id);
			}
			return res.ToArray();
		});

		public void checkinKeywordList(KeywordList kl, LockZ l) => Do(me =>
		{
			if (string.IsNullOrEmpty(kl?.id)) throw Invalid("keyword list id is empty");
			r.Unlock("K" + kl.id, s, l);
			var c = Clone(kl); c.guid = c.guid ?? NewGuid(); c.tStamp = TStampNow();
			r.keywordLists[c.id] = c;
		});

		public void deleteKeywordList(string id, LockZ l) => Do(me =>
		{
			if (id == null || !r.keywordLists.ContainsKey(id)) throw NotFound("keyword list " + id);
			r.Unlock("K" + id, s, l);
			r.keywordLists.Remove(id);
		});

		/// <summary>Dynamic keywords: the line's server script (or the map script) names a keyword list whose
		/// texts, starting with what the focused field holds, make the rows.</summary>
		public KeywordsDynamicResult checkoutKeywordsDynamic(KeywordsDynamicInfo i) => Do(me =>
		{
			string script = i.maskLineFocus?.serverScriptName ?? i.mapScriptName;
			KeywordList kl;
			if (string.IsNullOrEmpty(script) || !r.keywordLists.TryGetValue(script, out kl)) throw NotFound("dynamic keyword script " + script);
			string key = i.maskLineFocus?.key ?? i.mapLineFocus;
			string typed = i.maskLineFocus != null ? (i.sord == null ? null : KeyValueOf(i.sord, key)) : (i.mapData != null && key != null && i.mapData.ContainsKey(key) ? i.mapData[key] : null);
			var texts = new List<string>();
			Action<Keyword[]> walk = null;
			walk = ks => { foreach (var k in ks ?? new Keyword[0]) { if (k.enabled && k.text != null) texts.Add(k.text); walk(k.children); } };
			walk(kl.children);
			return new KeywordsDynamicResult
			{
				title = script, keyNames = new List<string> { key }, header = new List<string> { i.maskLineFocus?.name ?? key },
				table = texts.Where(t => string.IsNullOrEmpty(typed) || t.StartsWith(typed, StringComparison.OrdinalIgnoreCase)).Select(t => (IList<string>)new List<string> { t }).ToList()
			};
		});

		// ---- masks ----

		public DocMask checkoutDocMask(string maskId, DocMaskZ z, LockZ l) => Do(me =>
		{
			var m = r.FindMask(maskId);
			r.Lock("M" + m.id, s, l);
			return Clone(m);
		});

		public DocMask createDocMask(string maskId) => Do(me =>
		{
			var m = string.IsNullOrEmpty(maskId) ? new DocMask { lines = new DocMaskLine[0], aspectAssocs = new Dictionary<string, AspectAssoc>() } : Clone(r.FindMask(maskId));
			m.id = -1; m.guid = null; m.TStamp = null;
			return m;
		});

		public int checkinDocMask(DocMask m, DocMaskZ z, LockZ l) => Do(me =>
		{
			if (m == null) throw Invalid("mask is null");
			if ((z?.bset ?? 1) == 0) { if (r.masks.ContainsKey(m.id)) r.Unlock("M" + m.id, s, l); return m.id; }
			if ((me.flags & (FlagMainAdmin | 32768)) == 0) throw Denied("editing masks, user " + me.name);
			if (string.IsNullOrEmpty(m.name)) throw Invalid("mask name is empty");
			var c = Clone(m);
			DocMask old = null;
			if (c.id >= 0) r.masks.TryGetValue(c.id, out old);
			if (old == null && c.guid != null) old = r.masks.Values.FirstOrDefault(x => x.guid == c.guid);
			if (old == null)
			{
				if (r.masks.Values.Any(x => string.Equals(x.name, c.name, StringComparison.OrdinalIgnoreCase))) throw new IXServerException("[ELOIX:5026]", "Mask exists: " + c.name);
				c.id = r.masks.Keys.DefaultIfEmpty(0).Max() + 1;
				c.guid = c.guid ?? NewGuid();
			}
			else { r.Unlock("M" + old.id, s, l); c.id = old.id; c.guid = old.guid; }
			var seen = new HashSet<int>();
			int next = (c.lines ?? new DocMaskLine[0]).Select(x => x.id).DefaultIfEmpty(0).Max() + 1;
			foreach (var line in c.lines ?? new DocMaskLine[0])
				if (line.id < 0 || !seen.Add(line.id)) { line.id = next++; seen.Add(line.id); }
			c.lines = c.lines ?? new DocMaskLine[0];
			c.TStamp = TStampNow();
			r.masks[c.id] = c;
			foreach (var rec in r.sords.Values.Where(x => x.s.mask == c.id)) r.FillMask(rec.s);
			return c.id;
		});

		public void deleteDocMask(string maskId, string assignMaskId, LockZ l) => Do(me =>
		{
			RequireAdminOrSub(me);
			var m = r.FindMask(maskId);
			var target = string.IsNullOrEmpty(assignMaskId) ? null : r.FindMask(assignMaskId);
			if (target == null && r.sords.Values.Any(x => x.s.mask == m.id)) throw new IXServerException("[ELOIX:5025]", "Mask is in use: " + m.name);
			r.Unlock("M" + m.id, s, l);
			r.masks.Remove(m.id);
			foreach (var rec in r.sords.Values.Where(x => x.s.mask == m.id)) { rec.s.mask = target.id; r.FillMask(rec.s); }
		});

		public DocMaskLineTemplate[] checkoutDocMaskLineTemplates(string[] keys, DocMaskLineTemplateZ z, LockZ l) => Do(me =>
			r.lineTemplates.Where(t => keys == null || keys.Length == 0 || keys.Any(k => string.Equals(k, t.key, StringComparison.OrdinalIgnoreCase) || k == t.id.ToString())).Select(Clone).ToArray());

		public int checkinDocMaskLineTemplate(DocMaskLineTemplate t, DocMaskLineTemplateZ z, CheckInDocMaskLineTemplateOptions o, LockZ l) => Do(me =>
		{
			if (string.IsNullOrEmpty(t?.key)) throw Invalid("line template key is empty");
			var c = Clone(t);
			var old = r.lineTemplates.FirstOrDefault(x => string.Equals(x.key, c.key, StringComparison.OrdinalIgnoreCase));
			c.id = old?.id ?? r.lineTemplates.Select(x => x.id).DefaultIfEmpty(0).Max() + 1;
			if (old != null) r.lineTemplates.Remove(old);
			r.lineTemplates.Add(c);
			return c.id;
		});

		public void invalidateCache(EIXCacheObject what) => Do(me => { });

		// ---- colours, counters, storage, ACLs ----

		public ColorData[] checkoutColors(LockZ l) => Do(me => r.colors.Select(Clone).ToArray());

		public void checkinColors(ColorData[] colors, LockZ l) => Do(me =>
		{
			foreach (var c in colors ?? new ColorData[0])
			{
				if (string.IsNullOrEmpty(c.name)) throw Invalid("colour name is empty");
				var old = r.colors.FirstOrDefault(x => string.Equals(x.name, c.name, StringComparison.OrdinalIgnoreCase));
				if (old != null) old.RGB = c.RGB;
				else r.colors.Add(new ColorData { id = r.colors.Select(x => x.id).DefaultIfEmpty(0).Max() + 1, name = c.name, RGB = c.RGB });
			}
		});

		public CounterInfo[] checkoutCounters(string[] names, bool incrementCounters, LockZ l) => Do(me =>
		{
			var list = names == null || names.Length == 0 ? r.counters.Keys.ToList() : names.ToList();
			return list.Select(n =>
			{
				if (!r.counters.ContainsKey(n)) throw NotFound("counter " + n);
				if (incrementCounters) r.counters[n]++;
				return new CounterInfo { name = n, value = r.counters[n] };
			}).ToArray();
		});

		public StoreInfo[] checkoutStorage(string[] ids, LockZ l) => Do(me =>
			r.storages.Where(x => ids == null || ids.Length == 0 || ids.Contains(x.id.ToString()) || ids.Contains(x.name)).Select(Clone).ToArray());

		public CombineAclResult combineAcl(AclItem[] a, AclItem[] b, CombineAclOptions o) => Do(me =>
		{
			var sum = new List<AclItem>();
			foreach (var item in (a ?? new AclItem[0]).Concat(b ?? new AclItem[0]))
			{
				var old = sum.FirstOrDefault(x => x.id == item.id && x.type == item.type);
				if (old != null) old.access |= item.access; else sum.Add(Clone(item));
			}
			return new CombineAclResult { sum = sum.ToArray() };
		});

		// ---- server ----

		public ServerInfo getServerInfo() => Do(me => new ServerInfo
		{
			version = r.Version, instanceName = r.Name,
			license = new LicenseInfo { nbOfServerLicenses = r.Licenses, serno = r.Serial, productName = "Index Server (in-process stand-in)" }
		});

		public SessionInfo[] getSessionInfos(ClientInfo ci) => Do(me => r.sessions.Values.Where(x => IsAdminUser(me) || x.userId == me.id)
			.Select(x => new SessionInfo { ticket = x.ticket, userId = x.userId, userName = r.users.ContainsKey(x.userId) ? r.users[x.userId].name : null, clientComputer = x.computer, appName = x.app, startDateIso = x.startIso }).ToArray());

		static bool IsAdminUser(UserInfo u) => (u.flags & FlagMainAdmin) != 0;

		public void adminMode(int mode) => Do(me =>
		{
			if (!IsAdminUser(me)) throw Denied("admin mode, user " + me.name);
			s.adminMode = mode;
			// admin mode on: the sessions of other users end and only administrators may log in until it is off
			r.AdminMode = mode != 0;
			if (r.AdminMode)
				foreach (var o in r.sessions.Values.Where(x => !IsAdminUser(r.users[x.userId])).ToList()) r.Logout(o);
		});

		public void reload() => Do(me => { if (!IsAdminUser(me)) throw Denied("reload, user " + me.name); });
		public void reloadScripts() => Do(me => { if (!IsAdminUser(me)) throw Denied("reload scripts, user " + me.name); });

		public FulltextConfig configureFulltext(string arg, FulltextConfig c) => Do(me =>
		{
			if (c?.indexerConfig?.updaterConfig != null)
			{
				if (!IsAdminUser(me)) throw Denied("full text configuration, user " + me.name);
				r.fulltext = Clone(c.indexerConfig.updaterConfig);
			}
			var u = Clone(r.fulltext);
			u.nextRunAt = DateTime.Now.AddMinutes(Math.Max(1, u.intervalMinutes)).ToString("yyyyMMddHHmmss");
			return new FulltextConfig { indexerConfig = new IndexerConfig { updaterConfig = u } };
		});

		public FindResult findFirstReportInfos(FindReportInfo i, int max) => Do(me =>
		{
			if (!IsAdminUser(me)) throw Denied("report, user " + me.name);
			var q = r.report.AsEnumerable();
			if (!string.IsNullOrEmpty(i?.objId)) { int oid = r.FindSord(i.objId).s.id; q = q.Where(x => x.objId == oid); }
			if (!string.IsNullOrEmpty(i?.userId)) { var u = r.FindUser(i.userId); q = q.Where(x => x.userName == u.name); }
			if (!string.IsNullOrEmpty(i?.startDateIso)) q = q.Where(x => string.CompareOrdinal(x.actTimeISO, i.startDateIso) >= 0);
			if (!string.IsNullOrEmpty(i?.endDateIso)) q = q.Where(x => string.CompareOrdinal(x.actTimeISO, i.endDateIso) <= 0);
			var list = q.Select(Clone).Cast<object>().ToList();
			return ReportPage(NewSearch(list), list, 0, max);
		});

		public FindResult findNextReportInfos(string searchId, int idx, int max) => Do(me => ReportPage(searchId, Search(searchId), idx, max));

		static FindResult ReportPage(string sid, List<object> items, int idx, int max)
		{
			var page = items.Skip(idx).Take(Math.Max(0, max)).Cast<ReportInfo>().ToArray();
			return new FindResult { searchId = sid, moreResults = idx + page.Length < items.Count, reportInfos = page };
		}

		// ---- registered functions: those of the helper plugin while it is active ----

		bool HelperActive => r.plugins.Any(p => p.info.name == HelperPlugin && p.info.state == "ACTIVE");

		static IXServerException NoFunction(string name) => new IXServerException("[ELOIX:2011]", "Registered function not found: " + name);

		public string executeRegisteredFunctionString(string name, string arg) => Do(me =>
		{
			if (!HelperActive) throw NoFunction(name);
			switch (name)
			{
				case "RF_SYLERIXTools_OSGI_getPluginBuildVersion": return r.plugins.First(p => p.info.name == HelperPlugin).info.version;
				case "RF_SYLERIXTools_OSGI_getStageName":
				case "RF_SWXTools_OSGI_getStageName": return r.Stage;
				case "RF_SWXTools_OSGI_isProductionStage": return string.Equals(r.Stage, "production", StringComparison.OrdinalIgnoreCase) ? "true" : "false";
				case "RF_SWXTools_OSGI_isDevelopmentStage": return string.Equals(r.Stage, "development", StringComparison.OrdinalIgnoreCase) ? "true" : "false";
				case "RF_SYLERIXTools_OSGI_lockUser":
					try
					{
						if (!IsAdminUser(me)) throw Denied("locking users, user " + me.name);
						r.FindUser(arg).flags |= FlagLocked;
						return JsonConvert.SerializeObject(new { responseCode = "OK" });
					}
					catch (Exception e) { return JsonConvert.SerializeObject(new { responseCode = "Error", exceptionText = e.Message }); }
				default: throw NoFunction(name);
			}
		});

		public Any executeRegisteredFunction(string name, Any arg) => Do(me =>
		{
			if (!HelperActive || name != "RF_SYLERIXTools_insertMaskLine") throw NoFunction(name);
			// arguments: mask id, line id to insert after, add to end, key, name, type, flags, min, max, comment, default value, ...
			var a = AnyToObject.ToObject(arg) as object[];
			try
			{
				if (a == null || a.Length < 11) throw Invalid("insertMaskLine needs 11 arguments");
				var m = r.FindMask(Convert.ToString(a[0]));
				if ((me.flags & (FlagMainAdmin | 32768)) == 0) throw Denied("editing masks, user " + me.name);
				string key = Convert.ToString(a[3]);
				if (m.lines.Any(x => string.Equals(x.key, key, StringComparison.OrdinalIgnoreCase))) throw Invalid("line " + key + " exists in mask " + m.name);
				int flags = Convert.ToInt32(a[6]);
				var line = new DocMaskLine
				{
					id = m.lines.Select(x => x.id).DefaultIfEmpty(0).Max() + 1, key = key, name = Convert.ToString(a[4]), type = Convert.ToInt32(a[5]),
					min = Convert.ToInt32(a[7]), max = Convert.ToInt32(a[8]), defaultValue = Convert.ToString(a[10]),
					readOnly = (flags & (int)EDocMaskLineFlags.mlfReadonly) != 0, hidden = (flags & (int)EDocMaskLineFlags.mlfNoEdit) != 0,
					prefixAsterix = (flags & (int)EDocMaskLineFlags.mlfPrefixAsterisk) != 0, postfixAsterix = (flags & (int)EDocMaskLineFlags.mlfPostfixAsterisk) != 0,
					important = (flags & (int)EDocMaskLineFlags.mlfImportant) != 0, version = (flags & (int)EDocMaskLineFlags.mlfVersioned) != 0,
					nextTab = (flags & (int)EDocMaskLineFlags.mlfNextTab) != 0, onlyBuzzwords = (flags & (int)EDocMaskLineFlags.mlfOnlyKeywords) != 0
				};
				var lines = m.lines.ToList();
				int after = lines.FindIndex(x => x.id.ToString() == Convert.ToString(a[1]));
				if (Convert.ToBoolean(a[2]) || after < 0) lines.Add(line); else lines.Insert(after + 1, line);
				m.lines = lines.ToArray(); m.TStamp = TStampNow();
				foreach (var rec in r.sords.Values.Where(x => x.s.mask == m.id)) r.FillMask(rec.s);
				return AnyToObject.FromObject(new object[] { true, "" });
			}
			catch (IXServerException e) { return AnyToObject.FromObject(new object[] { false, e.Message }); }
		});

		/// <summary>Searches run by a registered function: RF_SWXTools_emptyField(mask name, field key) finds the sords of the mask whose field is empty.</summary>
		IEnumerable<SordRec> RunFindFunction(FindByRegisteredFunction f)
		{
			if (!HelperActive || f.functionName != "RF_SWXTools_emptyField") throw NoFunction(f.functionName);
			var a = AnyToObject.ToObject(f.args) as object[];
			if (a == null || a.Length < 2) throw Invalid("emptyField needs a mask name and a field key");
			var m = r.FindMask(Convert.ToString(a[0]));
			string key = Convert.ToString(a[1]);
			return r.sords.Values.Where(x => x.s.mask == m.id && !x.s.deleted && string.IsNullOrEmpty(KeyValueOf(x.s, key))).ToList();
		}

		// ---- export and import jobs: a zip with export.json and the files ----

		class ExportEntry { public Sord sord; public string parentGuid; public List<DocVersion> versions = new List<DocVersion>(); }

		public string startExportExt(ExportExtOptions o) => Do(me =>
		{
			var ids = new List<int>();
			if (!string.IsNullOrEmpty(o.searchId)) ids.AddRange(Search(o.searchId).Cast<int>());
			foreach (var src in o.srcList ?? new string[0])
			{
				var rec = Readable(src);
				ids.AddRange(o.exportStructure ? Subtree(rec.s.id).Where(x => !r.sords[x].s.deleted) : new List<int> { rec.s.id });
			}
			var masks = (o.masksList ?? new string[0]).Select(x => r.FindMask(x).id).ToList();
			string file = Path.Combine(Path.GetTempPath(), "ixexport-" + Guid.NewGuid().ToString("N") + ".zip");
			var job = new JobState { jobGuid = NewGuid() };
			using (var zip = ZipFile.Open(file, ZipArchiveMode.Create))
			{
				var entries = new List<ExportEntry>();
				foreach (int id in ids.Distinct())
				{
					var rec = r.sords[id];
					if (masks.Count > 0 && !masks.Contains(rec.s.mask)) continue;
					if (!string.IsNullOrEmpty(o.dateStartIso) && string.CompareOrdinal(rec.s.IDateIso, o.dateStartIso) < 0) continue;
					if (!string.IsNullOrEmpty(o.dateEndIso) && string.CompareOrdinal(rec.s.IDateIso, o.dateEndIso) > 0) continue;
					var e = new ExportEntry { sord = r.SordOut(rec, SordC.mbAll), parentGuid = r.sords.ContainsKey(rec.s.parentId) ? r.sords[rec.s.parentId].s.guid : null };
					if (!o.exportKeywords) e.sord.objKeys = new ObjKey[0];
					e.sord.docVersion = null;
					var versions = o.exportDocs ? rec.docs.Where(d => !d.deleted && (o.exportDocsVersions || d.workVersion)).ToList() : new List<DocVersion>();
					if (o.exportAttachments) versions.AddRange(rec.atts.Where(d => !d.deleted));
					foreach (var d in versions)
					{
						zip.CreateEntryFromFile(d.physPath, "files/" + d.guid.Trim('(', ')') + "." + d.ext);
						e.versions.Add(Clone(d));
					}
					entries.Add(e);
					job.countProcessed++;
				}
				using (var w = new StreamWriter(zip.CreateEntry("export.json").Open())) w.Write(JsonConvert.SerializeObject(entries));
			}
			r.jobs[job.jobGuid] = job;
			r.exportFiles[job.jobGuid] = file;
			return job.jobGuid;
		});

		public string getExportZipUrl(string exportId) => Do(me =>
		{
			string file;
			if (exportId == null || !r.exportFiles.TryGetValue(exportId, out file)) throw NotFound("export " + exportId);
			return new Uri(file).AbsoluteUri;
		});

		public void finishExport(string exportId) => Do(me =>
		{
			string file;
			if (exportId == null || !r.exportFiles.TryGetValue(exportId, out file)) throw NotFound("export " + exportId);
			File.Delete(file);
			r.exportFiles.Remove(exportId);
		});

		/// <summary>Imports the export zip most recently uploaded to this server below the target path (bit 1 of flags)
		/// or below the folders the export names; without such an upload the job ends with an error.</summary>
		public string startImport(string targetArcPath, int options, long flags) => Do(me =>
		{
			var job = new JobState { jobGuid = NewGuid() };
			r.jobs[job.jobGuid] = job;
			List<ExportEntry> entries = null;
			ZipArchive zip = null;
			foreach (var up in r.uploads.Reverse())
			{
				try
				{
					zip = new ZipArchive(new MemoryStream(up.Value));
					var e = zip.GetEntry("export.json");
					if (e == null) continue;
					using (var rd = new StreamReader(e.Open())) entries = JsonConvert.DeserializeObject<List<ExportEntry>>(rd.ReadToEnd());
					r.uploads.Remove(up.Key);
					break;
				}
				catch (InvalidDataException) { }
			}
			if (entries == null) { job.countErrors = 1; return job.jobGuid; }
			var target = (flags & 1) != 0 && !string.IsNullOrEmpty(targetArcPath) ? r.FindSord(targetArcPath) : r.sords[1];
			var map = new Dictionary<string, int>();
			foreach (var e in entries)
			{
				try
				{
					var n = Clone(e.sord);
					int parent = e.parentGuid != null && map.ContainsKey(e.parentGuid) ? map[e.parentGuid] : target.s.id;
					var existing = r.sords.Values.FirstOrDefault(x => x.s.guid == n.guid);
					if (existing != null) { map[n.guid] = existing.s.id; job.countProcessed++; continue; }
					n.id = -1; n.parentId = parent;
					int id = StoreSord(n, SordC.mbAll);
					map[n.guid] = id;
					foreach (var v in e.versions)
					{
						var entry = zip.GetEntry("files/" + v.guid.Trim('(', ')') + "." + v.ext);
						var ms = new MemoryStream(); using (var st = entry.Open()) st.CopyTo(ms);
						string key = Guid.NewGuid().ToString("N");
						r.uploads[key] = ms.ToArray();
						StoreVersions(r.sords[id], r.sords[id].docs, new[] { new DocVersion { ext = v.ext, version = v.version, comment = v.comment, createDateIso = v.createDateIso, uploadResult = key } }, true);
					}
					job.countProcessed++;
				}
				catch (Exception) { job.countErrors++; }
			}
			return job.jobGuid;
		});
	}
}
