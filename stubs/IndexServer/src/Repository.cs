// Stand-in for the IndexServer server: the in-memory repository of one URL. A static registry
// keyed by the URL gives every connection to the same URL the same repository. A new repository
// is seeded from IndexServer.seed.json beside this assembly (users, groups, folders, masks,
// keyword lists, colours, storage paths, counters, workflow templates, plugins ...). Document files
// are kept in the repository's storage paths, directories under the temporary folder, and their
// URLs are file URLs, so that any client (also a plain web client) can read them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using JalteTia.IndexServer.plugin;
using Newtonsoft.Json;

namespace JalteTia.IndexServer
{
	public class AnyToObject
	{
		// Any types: 8 string, 1 boolean, 3 int, 4 long, 6 double, 1002 array of Any
		internal const int TString = 8, TBool = 1, TInt = 3, TLong = 4, TDouble = 6, TArray = 1002;

		/// <summary>Converts an Any to a .NET value (arrays to object[]).</summary>
		public static object ToObject(Any a)
		{
			if (a == null) return null;
			switch (a.type)
			{
				case TBool: return a.booleanValue;
				case TInt: return a.intValue;
				case TLong: return a.longValue;
				case TDouble: return a.doubleValue;
				case TArray: return a.anyArray?.Select(ToObject).ToArray();
				default: return a.stringValue;
			}
		}

		internal static Any FromObject(object o)
		{
			if (o == null) return null;
			if (o is Any) return (Any)o;
			if (o is string) return new Any { type = TString, stringValue = (string)o };
			if (o is bool) return new Any { type = TBool, booleanValue = (bool)o };
			if (o is int || o is short || o is byte) return new Any { type = TInt, intValue = Convert.ToInt32(o) };
			if (o is long) return new Any { type = TLong, longValue = (long)o };
			if (o is double || o is float || o is decimal) return new Any { type = TDouble, doubleValue = Convert.ToDouble(o) };
			if (o is System.Collections.IEnumerable)
				return new Any { type = TArray, anyArray = ((System.Collections.IEnumerable)o).Cast<object>().Select(FromObject).ToArray() };
			return new Any { type = TString, stringValue = o.ToString() };
		}
	}

	internal partial class Repository
	{
		internal const string HelperPlugin = "eu.belveza.elo.ix.helperplugins";
		internal const int FlagMainAdmin = 1, FlagIgnoreAcl = 4194304, FlagLocked = 0x08000000;
		internal const int AccessRead = 1, AccessWrite = 2, AccessDelete = 4;

		static readonly Dictionary<string, Repository> registry = new Dictionary<string, Repository>(StringComparer.OrdinalIgnoreCase);

		internal class Session
		{
			public string ticket; public int userId; public string computer; public string app; public string startIso; public ClientInfo ci;
			public int adminMode; public bool open = true;
		}

		internal class SordRec
		{
			public Sord s; public List<int> refs = new List<int>(); public List<DocVersion> docs = new List<DocVersion>();
			public List<DocVersion> atts = new List<DocVersion>(); public List<DocVersion> previews = new List<DocVersion>();
			public List<DocVersion> sigs = new List<DocVersion>(); public List<Note> notes = new List<Note>();
			public List<int> links = new List<int>(); public List<SordHist> hist = new List<SordHist>();
		}

		internal class PluginRec { public PluginInfo info; public byte[] jar; }

		/// <summary>The seed file's shape.</summary>
		internal class Seed
		{
			public string repositoryName, version, serialNumber, stage, pluginBuildVersion;
			public int serverLicenses;
			public List<UserInfo> users;
			public List<Sord> sords;
			public List<DocMask> masks;
			public List<DocMaskLineTemplate> lineTemplates;
			public List<KeywordList> keywordLists;
			public List<ColorData> colors;
			public List<StoreInfo> storages;
			public List<KeyInfo> keys;
			public Dictionary<string, int> counters;
			public List<WFDiagram> workflowTemplates;
			public Dictionary<string, Dictionary<string, string>> profileOptions;
			public List<SubsInfo> substitutions;
			public List<PackageData> packages;
			public List<PluginInfo> plugins;
			public List<string> mapDomains;
			public UpdaterConfig fulltext;
		}

		internal readonly object Sync = new object();
		internal readonly string Url;
		internal string Version, Name, Serial, Stage, PluginVersion;
		internal int Licenses;
		internal readonly Dictionary<int, UserInfo> users = new Dictionary<int, UserInfo>();
		internal readonly Dictionary<int, SordRec> sords = new Dictionary<int, SordRec>();
		internal readonly Dictionary<int, DocMask> masks = new Dictionary<int, DocMask>();
		internal readonly List<DocMaskLineTemplate> lineTemplates = new List<DocMaskLineTemplate>();
		internal readonly Dictionary<string, KeywordList> keywordLists = new Dictionary<string, KeywordList>(StringComparer.OrdinalIgnoreCase);
		internal readonly List<ColorData> colors = new List<ColorData>();
		internal readonly List<StoreInfo> storages = new List<StoreInfo>();
		internal readonly List<KeyInfo> keys = new List<KeyInfo>();
		internal readonly Dictionary<string, int> counters = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
		internal readonly Dictionary<int, WFDiagram> templates = new Dictionary<int, WFDiagram>();
		internal readonly Dictionary<int, WFDiagram> flows = new Dictionary<int, WFDiagram>();
		internal readonly Dictionary<string, Dictionary<string, string>> profiles = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
		internal readonly List<SubsInfo> subs = new List<SubsInfo>();
		internal readonly List<PackageData> packages = new List<PackageData>();
		internal readonly List<PluginRec> plugins = new List<PluginRec>();
		internal readonly Dictionary<string, Dictionary<string, Dictionary<string, MapValue>>> maps = new Dictionary<string, Dictionary<string, Dictionary<string, MapValue>>>(StringComparer.OrdinalIgnoreCase);
		internal readonly List<Reminder> reminders = new List<Reminder>();
		internal readonly List<FeedAction> feed = new List<FeedAction>();
		internal readonly List<ReportInfo> report = new List<ReportInfo>();
		internal readonly Dictionary<string, byte[]> uploads = new Dictionary<string, byte[]>();
		internal readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
		internal readonly Dictionary<string, List<object>> searches = new Dictionary<string, List<object>>();
		internal readonly Dictionary<string, JobState> jobs = new Dictionary<string, JobState>();
		internal readonly Dictionary<string, string> exportFiles = new Dictionary<string, string>();
		internal readonly Dictionary<string, int> locks = new Dictionary<string, int>();
		internal UpdaterConfig fulltext;
		internal bool AdminMode;
		int nextId = 1000;

		internal int NewId() => ++nextId;
		internal static string NewGuid() => "(" + Guid.NewGuid().ToString().ToUpperInvariant() + ")";
		internal static string Now() => DateTime.Now.ToString("yyyyMMddHHmmss");
		/// <summary>A time stamp (tStamp) as the server writes it: UTC, "yyyy.MM.dd.HH.mm.ss".</summary>
		internal static string TStampNow() => DateTime.UtcNow.ToString("yyyy.MM.dd.HH.mm.ss", System.Globalization.CultureInfo.InvariantCulture);
		internal static T Clone<T>(T o) => o == null ? default(T) : JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(o));
		internal static IXServerException NotFound(string what) => new IXServerException("[ELOIX:5023]", "Entry not found: " + what);
		internal static IXServerException Denied(string what) => new IXServerException("[ELOIX:5021]", "Access denied: " + what);
		internal static IXServerException Invalid(string what) => new IXServerException("[ELOIX:5024]", "Invalid argument: " + what);

		Repository(string url) { Url = url; }

		/// <summary>The repository of a URL, made from the seed file the first time.</summary>
		internal static Repository Open(string url)
		{
			if (string.IsNullOrEmpty(url) || !(url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)))
				throw new IXServerException("[ELOIX:1000]", "Invalid Index Server URL: " + url);
			int hash = url.IndexOf('#');
			if (hash >= 0) url = url.Substring(0, hash);
			url = url.TrimEnd('/');
			lock (registry)
			{
				Repository r;
				if (!registry.TryGetValue(url, out r))
				{
					r = new Repository(url);
					r.Load();
					registry[url] = r;
				}
				return r;
			}
		}

		/// <summary>The repository whose URL (without "/ix") an HTTP address of this process starts with.</summary>
		static Repository Route(string url)
		{
			lock (registry)
			{
				var r = registry.Values.Where(x => url.StartsWith(x.BaseUrl + "/", StringComparison.OrdinalIgnoreCase)).OrderByDescending(x => x.BaseUrl.Length).FirstOrDefault();
				if (r != null) return r;
			}
			throw new IXServerException("[HTTP 404]", "Not found: " + url);
		}

		internal string BaseUrl => Url.EndsWith("/ix", StringComparison.OrdinalIgnoreCase) ? Url.Substring(0, Url.Length - 3) : Url;

		void Load()
		{
			string file = Path.Combine(Path.GetDirectoryName(typeof(Repository).Assembly.Location), "IndexServer.seed.json");
			Seed seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(file));
			Name = seed.repositoryName; Version = seed.version; Serial = seed.serialNumber; Licenses = seed.serverLicenses; Stage = seed.stage;
			PluginVersion = seed.pluginBuildVersion; fulltext = seed.fulltext ?? new UpdaterConfig();
			foreach (var u in seed.users ?? new List<UserInfo>())
			{
				u.guid = u.guid ?? NewGuid(); u.tStamp = TStampNow(); u.groupList = u.groupList ?? new int[0];
				u.userProps = PadProps(u.userProps);
				users[u.id] = u;
			}
			foreach (var s in seed.sords ?? new List<Sord>())
			{
				s.guid = s.guid ?? NewGuid(); s.IDateIso = s.IDateIso ?? Now(); s.TStamp = TStampNow(); s.objKeys = s.objKeys ?? new ObjKey[0];
				s.details = s.details ?? new SordDetails();
				s.aclItems = s.aclItems ?? new AclItem[0];
				sords[s.id] = new SordRec { s = s };
				nextId = Math.Max(nextId, s.id);
			}
			sords[1].s.name = Name;
			foreach (var m in seed.masks ?? new List<DocMask>()) { m.guid = m.guid ?? NewGuid(); m.TStamp = TStampNow(); m.lines = m.lines ?? new DocMaskLine[0]; masks[m.id] = m; }
			foreach (var rec in sords.Values)
			{
				FillMask(rec.s);
				foreach (var a in rec.s.aclItems) if (a.type != 10 && users.ContainsKey(a.id)) a.name = users[a.id].name;
				rec.s.acl = AclToString(rec.s.aclItems);
			}
			lineTemplates.AddRange(seed.lineTemplates ?? new List<DocMaskLineTemplate>());
			foreach (var kl in seed.keywordLists ?? new List<KeywordList>()) { kl.guid = kl.guid ?? NewGuid(); kl.tStamp = TStampNow(); keywordLists[kl.id] = kl; }
			colors.AddRange(seed.colors ?? new List<ColorData>());
			string root = Path.Combine(Path.GetTempPath(), "ixstandin", System.Diagnostics.Process.GetCurrentProcess().Id + "-" + System.Text.RegularExpressions.Regex.Replace(Url, "[^A-Za-z0-9]+", "_"));
			foreach (var st in seed.storages ?? new List<StoreInfo>())
			{
				st.dir = Path.Combine(root, st.dir); st.fulltextDir = Path.Combine(root, st.fulltextDir); st.previewDir = Path.Combine(root, st.previewDir);
				storages.Add(st);
			}
			keys.AddRange(seed.keys ?? new List<KeyInfo>());
			foreach (var c in seed.counters ?? new Dictionary<string, int>()) counters[c.Key] = c.Value;
			foreach (var t in seed.workflowTemplates ?? new List<WFDiagram>())
			{
				t.guid = t.guid ?? NewGuid(); t.type = WFTypeC.TEMPLATE; t.tStamp = TStampNow(); t.templateId = t.id; t.templateName = t.name;
				templates[t.id] = t;
			}
			foreach (var p in seed.profileOptions ?? new Dictionary<string, Dictionary<string, string>>()) profiles[p.Key] = p.Value;
			subs.AddRange(seed.substitutions ?? new List<SubsInfo>());
			foreach (var p in seed.packages ?? new List<PackageData>()) { p.guid = p.guid ?? NewGuid(); p.tStamp = TStampNow(); packages.Add(p); }
			foreach (var p in seed.plugins ?? new List<PluginInfo>()) plugins.Add(new PluginRec { info = p });
			foreach (var d in seed.mapDomains ?? new List<string>()) maps[d] = new Dictionary<string, Dictionary<string, MapValue>>();
		}

		/// <summary>User properties as the server keeps them: at least 10, an unset one is "".</summary>
		internal static string[] PadProps(string[] p)
		{
			var r = new string[Math.Max(10, p?.Length ?? 0)];
			if (p != null) Array.Copy(p, r, p.Length);
			for (int i = 0; i < r.Length; i++) r[i] = r[i] ?? "";
			return r;
		}

		// ---- sessions and login ----

		internal LoginResult Login(ClientInfo ci, string user, string pwd, string computer, string runAs, string app)
		{
			lock (Sync)
			{
				UserInfo u = users.Values.FirstOrDefault(x => x.type == 1 && string.Equals(x.name, user, StringComparison.OrdinalIgnoreCase));
				if (u == null || (u.pwd ?? "") != (pwd ?? ""))
					throw new IXServerException("[ELOIX:2000]", "Login failed: wrong user name or password, user=" + user);
				CheckNotLocked(u);
				if (!string.IsNullOrEmpty(runAs))
				{
					if ((u.flags & FlagMainAdmin) == 0)
						throw new IXServerException("[ELOIX:2000]", "Login failed: user " + u.name + " may not log in as another user");
					u = FindUser(runAs);
				}
				return NewSession(u, ci, computer, app);
			}
		}

		internal LoginResult LoginSso(ClientInfo ci, string account, string computer, string app)
		{
			lock (Sync)
			{
				UserInfo u = users.Values.FirstOrDefault(x => x.type == 1 && (string.Equals(x.name, account, StringComparison.OrdinalIgnoreCase)
					|| string.Equals(x.userProps?[0], account, StringComparison.OrdinalIgnoreCase)));
				if (u == null)
					throw new IXServerException("[ELOIX:2000]", "Login failed: single sign-on found no user for the account " + account);
				CheckNotLocked(u);
				return NewSession(u, ci, computer, app);
			}
		}

		internal LoginResult LoginByTicket(ClientInfo ci, string computer, string app)
		{
			lock (Sync)
			{
				Session s = GetSession(ci?.ticket);
				var ci2 = Clone(ci); ci2.ticket = s.ticket;
				return new LoginResult { clientInfo = ci2, user = UserOut(users[s.userId]) };
			}
		}

		void CheckNotLocked(UserInfo u)
		{
			if ((u.flags & FlagLocked) != 0)
				throw new IXServerException("[ELOIX:2000]", "Login failed: the account of user " + u.name + " is locked");
		}

		LoginResult NewSession(UserInfo u, ClientInfo ci, string computer, string app)
		{
			if (AdminMode && (u.flags & FlagMainAdmin) == 0)
				throw new IXServerException("[ELOIX:2000]", "Login failed: the server is in administration mode, user " + u.name);
			var s = new Session { ticket = Guid.NewGuid().ToString("N").ToUpperInvariant(), userId = u.id, computer = computer, app = app, startIso = Now(), ci = Clone(ci) ?? new ClientInfo() };
			s.ci.ticket = s.ticket;
			sessions[s.ticket] = s;
			u.lastLoginIso = Now();
			Report(s, 1, "Login", 0, computer);
			return new LoginResult { clientInfo = Clone(s.ci), user = UserOut(u) };
		}

		internal Session GetSession(string ticket)
		{
			lock (Sync)
			{
				Session s;
				if (string.IsNullOrEmpty(ticket) || !sessions.TryGetValue(ticket, out s))
					throw new IXServerException("[ELOIX:2004]", "Ticket invalid or session expired");
				return s;
			}
		}

		internal void Logout(Session s)
		{
			lock (Sync)
			{
				if (!s.open) return;
				s.open = false;
				sessions.Remove(s.ticket);
				foreach (var k in locks.Where(x => x.Value == s.userId && !sessions.Values.Any(o => o.userId == s.userId)).Select(x => x.Key).ToList()) locks.Remove(k);
				Report(s, 2, "Logout", 0, null);
			}
		}

		/// <summary>Checks that the session is still open; every call starts here.</summary>
		internal UserInfo Check(Session s)
		{
			if (!s.open || !sessions.ContainsKey(s.ticket))
				throw new IXServerException("[ELOIX:2004]", "Ticket invalid or session expired");
			return users[s.userId];
		}

		internal bool IsAdmin(Session s) => (users[s.userId].flags & FlagMainAdmin) != 0;

		internal void RequireAdmin(Session s)
		{
			if (!IsAdmin(s)) throw Denied("administrator rights are required, user " + users[s.userId].name);
		}

		internal void Report(Session s, int actionNo, string action, int objId, string text)
		{
			report.Add(new ReportInfo { id = (report.Count + 1).ToString(), actTimeISO = Now(), action = action, actionNo = actionNo, objId = objId,
				userName = s != null && users.ContainsKey(s.userId) ? users[s.userId].name : "", comment = "", text = text ?? "" });
		}

		// ---- HTTP in process: the helper plugin's token path, document content, uploads ----

		internal byte[] HttpGet(string url)
		{
			var r = Route(url);
			lock (r.Sync) return r.Get(url);
		}

		byte[] Get(string url)
		{
			string rest = url.Substring(BaseUrl.Length);
			if (rest.StartsWith("/plugin/" + HelperPlugin + "/", StringComparison.OrdinalIgnoreCase))
			{
				var p = plugins.FirstOrDefault(x => x.info.name == HelperPlugin);
				if (p == null || p.info.state != "ACTIVE") throw new IXServerException("[HTTP 404]", "Plugin not active: " + HelperPlugin);
				string path = rest.Substring(("/plugin/" + HelperPlugin + "/").Length);
				int q = path.IndexOf('?');
				string query = q >= 0 ? path.Substring(q + 1) : "";
				if (q >= 0) path = path.Substring(0, q);
				if (path != "tokenauth") throw new IXServerException("[HTTP 404]", "Not found: " + url);
				string token = query.Split('&').Where(x => x.StartsWith("token=")).Select(x => Uri.UnescapeDataString(x.Substring(6))).FirstOrDefault();
				Session s;
				if (string.IsNullOrEmpty(token) || !sessions.TryGetValue(token, out s))
					throw new IXServerException("[HTTP 401]", "Token authentication refused: unknown or expired token");
				LoginResult lr = NewSession(users[s.userId], s.ci, s.computer, "tokenauth");
				return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(lr));
			}
			throw new IXServerException("[HTTP 404]", "Not found: " + url);
		}

		internal string UploadUrl(string key) => BaseUrl + "/ix/upload/" + key;

		internal string Upload(Session s, string url, byte[] data)
		{
			var r = Route(url);
			lock (r.Sync)
			{
				string rest = url.Substring(r.BaseUrl.Length);
				if (!rest.StartsWith("/ix/upload/", StringComparison.OrdinalIgnoreCase)) throw new IXServerException("[HTTP 404]", "Not an upload address: " + url);
				string key = rest.Substring("/ix/upload/".Length);
				r.uploads[key] = data;
				return key;
			}
		}

		// ---- users ----

		/// <summary>A user or group by id, name or guid.</summary>
		internal UserInfo FindUser(string idOrName)
		{
			int id;
			UserInfo u = null;
			if (int.TryParse(idOrName, out id)) users.TryGetValue(id, out u);
			if (u == null) u = users.Values.FirstOrDefault(x => string.Equals(x.name, idOrName, StringComparison.OrdinalIgnoreCase) || string.Equals(x.guid, idOrName, StringComparison.OrdinalIgnoreCase));
			if (u == null) throw NotFound("user " + idOrName);
			return u;
		}

		internal static UserInfo UserOut(UserInfo u) { var c = Clone(u); c.pwd = null; return c; }

		/// <summary>The ids of the groups a user belongs to, directly or through other groups.</summary>
		internal HashSet<int> GroupsOf(int userId, bool recursive)
		{
			var res = new HashSet<int>();
			var todo = new Queue<int>(users[userId].groupList ?? new int[0]);
			while (todo.Count > 0)
			{
				int g = todo.Dequeue();
				if (!users.ContainsKey(g) || !res.Add(g)) continue;
				if (recursive) foreach (int gg in users[g].groupList ?? new int[0]) todo.Enqueue(gg);
			}
			return res;
		}

		// ---- access ----

		/// <summary>Whether the session's user has the access bits on the sord (administrators and users who ignore ACLs always do).</summary>
		internal bool HasAccess(Session s, Sord sord, int access)
		{
			UserInfo u = users[s.userId];
			if ((u.flags & (FlagMainAdmin | FlagIgnoreAcl)) != 0 || sord.aclItems == null || sord.aclItems.Length == 0) return true;
			var ids = GroupsOf(u.id, true); ids.Add(u.id);
			int granted = 0;
			foreach (var a in sord.aclItems) if (a.type != 10 && ids.Contains(a.id)) granted |= a.access;
			return (granted & access) == access;
		}

		// ACL strings: items "U<id>:<rights>" (type 1, user), "G<id>:<rights>" (type 0, group) or "K<id>:<rights>" (type 10, key)
		// joined by ","; rights letters R W D E L P.
		const string RightLetters = "RWDELP";

		internal string AclToString(AclItem[] items)
		{
			if (items == null) return "";
			return string.Join(",", items.Select(a => (a.type == 10 ? "K" : a.type == 0 ? "G" : "U") + a.id + ":" +
				new string(RightLetters.Where((c, i) => (a.access & (1 << i)) != 0).ToArray())));
		}

		internal AclItem[] AclFromString(string acl)
		{
			var res = new List<AclItem>();
			foreach (string part in (acl ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] p = part.Trim().Split(':');
				int id;
				if (p.Length != 2 || p[0].Length < 2 || !int.TryParse(p[0].Substring(1), out id)) throw Invalid("ACL " + acl);
				char kind = char.ToUpperInvariant(p[0][0]);
				if (kind != 'U' && kind != 'G' && kind != 'K') throw Invalid("ACL " + acl);
				var item = new AclItem { id = id, type = kind == 'K' ? 10 : kind == 'G' ? 0 : 1 };
				foreach (char c in p[1].ToUpperInvariant()) { int i = RightLetters.IndexOf(c); if (i >= 0) item.access |= 1 << i; }
				UserInfo u; KeyInfo k;
				if (kind != 'K' && users.TryGetValue(id, out u)) item.name = u.name;
				else if (kind == 'K' && (k = keys.FirstOrDefault(x => x.id == id)) != null) item.name = k.name;
				res.Add(item);
			}
			return res.ToArray();
		}

		// ---- sords ----

		/// <summary>A sord by id, guid, "ARCPATH:" path (the first character after the colon separates the names),
		/// "ARCPATH[parent]:" or "FSPATH[parent]:" path (names or ELO_FNAME values).</summary>
		internal SordRec FindSord(string objId)
		{
			if (string.IsNullOrEmpty(objId)) throw Invalid("object id is empty");
			SordRec rec = null;
			int id;
			if (int.TryParse(objId, out id)) sords.TryGetValue(id, out rec);
			else if (objId.StartsWith("ARCPATH", StringComparison.OrdinalIgnoreCase) || objId.StartsWith("FSPATH", StringComparison.OrdinalIgnoreCase))
			{
				int colon = objId.IndexOf(':');
				if (colon < 0) throw Invalid("path " + objId);
				string head = objId.Substring(0, colon);
				int start = 1;
				int lb = head.IndexOf('[');
				if (lb >= 0) start = FindSord(head.Substring(lb + 1, head.Length - lb - 2)).s.id;
				bool fs = head.StartsWith("FSPATH", StringComparison.OrdinalIgnoreCase);
				string path = objId.Substring(colon + 1);
				rec = sords[start];
				if (path.Length > 0)
				{
					char sep = path[0];
					foreach (string name in path.Substring(1).Split(sep))
					{
						if (name.Length == 0) continue;
						rec = Children(rec.s.id, true, false).FirstOrDefault(c => string.Equals(c.s.name, name, StringComparison.OrdinalIgnoreCase)
							|| (fs && string.Equals(KeyValueOf(c.s, "ELO_FNAME"), name, StringComparison.OrdinalIgnoreCase)));
						if (rec == null) break;
					}
				}
			}
			else
			{
				string g = objId.StartsWith("(") ? objId : "(" + objId + ")";
				rec = sords.Values.FirstOrDefault(x => string.Equals(x.s.guid, g, StringComparison.OrdinalIgnoreCase));
			}
			if (rec == null) throw NotFound("objId=" + objId);
			return rec;
		}

		internal static string KeyValueOf(Sord s, string key)
		{
			var k = s.objKeys?.FirstOrDefault(x => string.Equals(x.name, key, StringComparison.OrdinalIgnoreCase));
			return k?.data != null && k.data.Length > 0 ? k.data[0] : null;
		}

		/// <summary>The sords below a folder: main children and, unless mainOnly, referenced ones.</summary>
		internal IEnumerable<SordRec> Children(int parentId, bool withRefs, bool inclDeleted)
		{
			return sords.Values.Where(x => (x.s.parentId == parentId && x.s.id != parentId || withRefs && x.refs.Contains(parentId)) && (inclDeleted || !x.s.deleted))
				.OrderBy(x => x.s.name, StringComparer.OrdinalIgnoreCase);
		}

		/// <summary>Sets mask name and the object keys the mask's lines give (values kept by key).</summary>
		internal void FillMask(Sord s)
		{
			DocMask m;
			if (!masks.TryGetValue(s.mask, out m)) return;
			s.maskName = m.name;
			var keys = new List<ObjKey>();
			foreach (var line in m.lines)
			{
				var old = s.objKeys?.FirstOrDefault(k => string.Equals(k.name, line.key, StringComparison.OrdinalIgnoreCase));
				keys.Add(new ObjKey { id = line.id, name = line.key, data = old?.data ?? (string.IsNullOrEmpty(line.defaultValue) ? new string[0] : new[] { line.defaultValue }) });
			}
			foreach (var k in s.objKeys ?? new ObjKey[0])
				if (!keys.Any(x => string.Equals(x.name, k.name, StringComparison.OrdinalIgnoreCase))) keys.Add(k);
			s.objKeys = keys.ToArray();
		}

		internal ArcPath PathTo(int folderId)
		{
			var names = new List<IdName>();
			int id = folderId;
			var seen = new HashSet<int>();
			while (sords.ContainsKey(id) && seen.Add(id))
			{
				var s = sords[id].s;
				names.Insert(0, new IdName { id = s.id, guid = s.guid, name = s.name });
				if (s.id == 1) break;
				id = s.parentId;
			}
			return new ArcPath { path = names.ToArray(), pathAsString = "¶" + string.Join("¶", names.Skip(1).Select(n => n.name)) };
		}

		/// <summary>A copy of the sord with the members the selector asks for.</summary>
		internal Sord SordOut(SordRec rec, SordZ z)
		{
			long b = z?.bset ?? SordC.mbAll.bset;
			Sord s = Clone(rec.s);
			s.childCount = Children(s.id, true, false).Count();
			s.lockId = locks.ContainsKey("S" + s.id) ? locks["S" + s.id] : -1;
			s.lockName = s.lockId >= 0 && users.ContainsKey(s.lockId) ? users[s.lockId].name : null;
			s.ownerName = users.ContainsKey(s.ownerId) ? users[s.ownerId].name : null;
			if ((b & SordC.mbRefPathsBit) != 0)
				s.refPaths = new[] { s.parentId }.Concat(rec.refs).Where(p => sords.ContainsKey(p) && s.id != 1).Select(PathTo).ToArray();
			if ((b & SordC.mbDocVersionBit) != 0)
				s.docVersion = VersionOut(rec, rec.docs.FirstOrDefault(d => d.workVersion && !d.deleted), (b & SordC.mbPhysPathBit) != 0);
			if ((b & SordC.mbAclItemsBit) == 0 && (b & SordC.mbAclBit) == 0) s.aclItems = null;
			return s;
		}

		internal DocVersion VersionOut(SordRec rec, DocVersion d, bool physPath)
		{
			if (d == null) return null;
			var v = Clone(d);
			v.url = new Uri(d.physPath).AbsoluteUri;
			v.ownerName = users.ContainsKey(d.ownerId) ? users[d.ownerId].name : null;
			if (!physPath) v.physPath = null;
			return v;
		}

		/// <summary>Writes a version's file into its storage path and notes the path in the version.</summary>
		internal void StoreFile(SordRec rec, DocVersion d, byte[] data)
		{
			var st = storages.FirstOrDefault(x => x.id == d.pathId) ?? storages.First();
			d.pathId = st.id;
			string dir = Path.Combine(st.dir, (rec.s.id / 256).ToString("X4"));
			Directory.CreateDirectory(dir);
			d.physPath = Path.Combine(dir, d.id.ToString("X8") + (string.IsNullOrEmpty(d.ext) ? "" : "." + d.ext));
			File.WriteAllBytes(d.physPath, data);
		}

		internal void Lock(string key, Session s, LockZ l)
		{
			int owner;
			bool held = locks.TryGetValue(key, out owner);
			long b = l?.bset ?? 0;
			if ((b & (LockC.bYES | LockC.bIF_FREE)) != 0)
			{
				if (held && owner != s.userId) throw new IXServerException("[ELOIX:5022]", "Locked by user " + (users.ContainsKey(owner) ? users[owner].name : owner.ToString()));
				locks[key] = s.userId;
			}
			else if ((b & LockC.bFORCE) != 0) locks[key] = s.userId;
		}

		/// <summary>Before a write: refuses a lock held by another user unless forced; the write then releases the lock.</summary>
		internal void Unlock(string key, Session s, LockZ l)
		{
			int owner;
			if (locks.TryGetValue(key, out owner) && owner != s.userId && ((l?.bset ?? 0) & LockC.bFORCE) == 0)
				throw new IXServerException("[ELOIX:5022]", "Locked by user " + (users.ContainsKey(owner) ? users[owner].name : owner.ToString()));
			locks.Remove(key);
		}

		internal DocMask FindMask(string idOrName)
		{
			int id;
			DocMask m = null;
			if (int.TryParse(idOrName, out id)) masks.TryGetValue(id, out m);
			if (m == null) m = masks.Values.FirstOrDefault(x => string.Equals(x.name, idOrName, StringComparison.OrdinalIgnoreCase) || string.Equals(x.guid, idOrName, StringComparison.OrdinalIgnoreCase));
			if (m == null) throw NotFound("mask " + idOrName);
			return m;
		}

		internal static string Md5(byte[] data)
		{
			using (var md5 = MD5.Create()) return BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "");
		}

		// ---- plugins, packages, feed (bclient services) ----

		internal PluginInfo GetPlugin(Session s, string name)
		{
			lock (Sync)
			{
				Check(s);
				var p = plugins.FirstOrDefault(x => string.Equals(x.info.name, name, StringComparison.OrdinalIgnoreCase));
				if (p == null) throw NotFound("plugin " + name);
				return Clone(p.info);
			}
		}

		internal List<PluginInfo> GetPlugins(Session s)
		{
			lock (Sync) { Check(s); return plugins.Select(p => Clone(p.info)).ToList(); }
		}

		internal void SetPluginState(Session s, long id, string state)
		{
			lock (Sync)
			{
				Check(s); RequireAdmin(s);
				var p = plugins.FirstOrDefault(x => x.info.id == id);
				if (p == null) throw NotFound("plugin id " + id);
				p.info.state = state;
			}
		}

		internal void UninstallPlugin(Session s, long id)
		{
			lock (Sync)
			{
				Check(s); RequireAdmin(s);
				if (plugins.RemoveAll(x => x.info.id == id) == 0) throw NotFound("plugin id " + id);
			}
		}

		/// <summary>Installs a plugin bundle (a jar whose manifest names it); a bundle of the same name is replaced.</summary>
		internal long UploadPlugin(Session s, Stream st)
		{
			var ms = new MemoryStream();
			st.CopyTo(ms);
			var mf = new Dictionary<string, string>();
			try
			{
				using (var zip = new ZipArchive(new MemoryStream(ms.ToArray()), ZipArchiveMode.Read))
				{
					var e = zip.GetEntry("META-INF/MANIFEST.MF");
					if (e == null) throw Invalid("plugin bundle without META-INF/MANIFEST.MF");
					using (var rd = new StreamReader(e.Open()))
					{
						string line;
						while ((line = rd.ReadLine()) != null)
						{
							int c = line.IndexOf(':');
							if (c > 0) mf[line.Substring(0, c).Trim()] = line.Substring(c + 1).Trim();
						}
					}
				}
			}
			catch (InvalidDataException e) { throw Invalid("plugin bundle is not a jar file: " + e.Message); }
			string name;
			if (!mf.TryGetValue("Bundle-SymbolicName", out name)) throw Invalid("plugin manifest without Bundle-SymbolicName");
			name = name.Split(';')[0];
			lock (Sync)
			{
				Check(s); RequireAdmin(s);
				var p = plugins.FirstOrDefault(x => x.info.name == name);
				if (p == null)
				{
					p = new PluginInfo { id = plugins.Count == 0 ? 100 : plugins.Max(x => x.info.id) + 1, name = name }.Let(i => new PluginRec { info = i });
					plugins.Add(p);
				}
				string v; mf.TryGetValue("Bundle-Version", out v);
				p.info.version = v; p.info.state = "INSTALLED"; p.info.fileName = name + ".jar"; p.jar = ms.ToArray();
				return p.info.id;
			}
		}

		internal PackageResult CheckoutPackages(Session s, PackageCheckoutInfo info)
		{
			lock (Sync)
			{
				Check(s);
				var names = info?.nameOrGuids;
				var list = packages.Where(p => names == null || names.Count == 0 || names.Any(n => string.Equals(n, p.name, StringComparison.OrdinalIgnoreCase) || string.Equals(n, p.guid, StringComparison.OrdinalIgnoreCase)));
				return new PackageResult { packageDataList = list.Select(Clone).ToList() };
			}
		}

		internal string CheckinPackage(Session s, PackageData p)
		{
			lock (Sync)
			{
				Check(s); RequireAdmin(s);
				if (string.IsNullOrEmpty(p?.name)) throw Invalid("package name is empty");
				var old = packages.FirstOrDefault(x => string.Equals(x.name, p.name, StringComparison.OrdinalIgnoreCase) || p.guid != null && x.guid == p.guid);
				var n = Clone(p);
				n.guid = old?.guid ?? p.guid ?? NewGuid();
				n.tStamp = TStampNow();
				if (old != null) packages.Remove(old);
				packages.Add(n);
				return n.guid;
			}
		}

		internal string CheckinFeedAction(Session s, FeedAction a)
		{
			lock (Sync)
			{
				Check(s);
				var rec = FindSord(a.objId);
				var n = Clone(a);
				n.guid = NewGuid(); n.objId = rec.s.guid; n.userName = users[s.userId].name; n.createDateIso = Now();
				feed.Add(n);
				Report(s, 30, "Feed comment", rec.s.id, a.text);
				return n.guid;
			}
		}
	}

	internal static class RepositoryExt
	{
		internal static R Let<T, R>(this T o, Func<T, R> f) => f(o);
	}
}
