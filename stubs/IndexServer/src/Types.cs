// Stand-in for the IndexServer client library: the data classes exchanged with the server (public
// lower-case fields as the callers use them). Written from the callers in this tree. Dictionary
// members are left out of XML serialization, which the callers use to export repository items.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace JalteTia.IndexServer
{
	public class ClientInfo { public string ticket; public string language; public string country; public string timeZone; public string callId; }
	public class LoginResult { public ClientInfo clientInfo; public UserInfo user; }
	public class LicenseInfo
	{
		public int nbOfServerLicenses { get; set; }
		public string serno { get; set; }
		public string productName { get; set; }
	}
	public class ServerInfo { public LicenseInfo license; public string version; public string instanceName; }
	public class SessionInfo { public string ticket; public int userId; public string userName; public string clientComputer; public string appName; public string startDateIso; }
	public class KeyValue { public string key; public string value; public KeyValue() { } public KeyValue(string k, string v) { key = k; value = v; } }

	public class AclItem { public int access; public int id; public string name; public int type; }
	public class AclItemC { public const int TYPE_GROUP = 0, TYPE_USER = 1, TYPE_KEY = 10; } // as UserInfo.type, the way the module reads it
	public class Any { public int type; public string stringValue; public Any[] anyArray; public bool booleanValue; public int intValue; public long longValue; public double doubleValue; }
	public class IdName { public int id; public string guid; public string name; }
	public class ArcPath { public IdName[] path; public string pathAsString; }
	public class CheckInDocMaskLineTemplateOptions { public DocMaskLineTemplateZ dmltZ; }
	public class CheckoutSubstitutionsInfo { public List<int> userIds { get; set; } public List<int> substituteIds { get; set; } }
	public class CheckoutSubstitutionsResult { public List<de.elo.ix.client.subs.Substitution> substitutions; }
	public class CombineAclResult { public AclItem[] sum; }
	public class CombineAclOptions { }
	public class CopyInfo { public int manSortIdx; }
	public class DeleteOptions { public bool deleteDocumentVersionsOnly; public bool deleteExpiredOnly; public bool deleteFinally; public bool folderMustBeEmpty; }
	public class AspectAssoc { public string name; public int aspectId; }
	public class DocMask
	{
		// id, guid and name are properties: exports name their files after a property the user picks (default id)
		public int id { get; set; } public string guid { get; set; } public string name { get; set; } public string text; public string TStamp;
		public int dataOrganisation; public DocMaskLine[] lines; [XmlIgnore] public IDictionary<string, AspectAssoc> aspectAssocs;
		public string acl; public AclItem[] aclItems;
	}
	public class DocMaskLine
	{
		public int id; public string key; public string name; public string nameTranslationKey; public int type; public int min; public int max;
		public int editRow; public int labelRow; public int tabIndex; public bool hidden; public bool important; public bool inherit; public bool inheritFromParent;
		public bool nextTab; public bool onlyBuzzwords; public bool postfixAsterix; public bool prefixAsterix; public bool readOnly; public bool required;
		public bool translate; public bool version; public string defaultValue; public string serverScriptName; public string validateExpression;
		public AclItem[] aclItems; public int[] allowedMaskIdsForKeywordingRelation;
	}
	public class DocMaskLineTemplate
	{
		public int id; public string key; public string name; public string nameTranslationKey; public string comment; public int type; public int min; public int max;
		public bool hidden; public bool important; public bool onlyBuzzwords; public bool postfixAsterix; public bool prefixAsterix; public bool required;
		public bool translate; public bool version; public string defaultValue; public string serverScriptName; public string validateExpression;
		public AclItem[] aclItems; public int[] allowedMaskIdsForKeywordingRelation;
	}
	public class DocVersion
	{
		public int id; public string guid; public string md5; public int ownerId; public string ownerName; public int pathId; public string physPath; public long size;
		public string uploadResult; public string url; public string comment; public string createDateIso; public string updateDateIso;
		public bool deleted; public string ext; public string version; public bool workVersion; public string contentType;
	}
	public class Document { public string objId; public DocVersion[] docs; public DocVersion[] atts; public DocVersion[] previews; public DocVersion[] sigs; }
	public class MaskName { public int id; public string name; public string guid; public bool folderMask; public bool documentMask; }
	public class EditInfo { public Sord sord; public Document document; public MaskName[] maskNames; public Note[] notes; public DocMask mask; }
	public class ExportExtOptions
	{
		public string dateEndIso; public string dateStartIso; public bool exportAttachments; public bool exportDocs; public bool exportDocsVersions;
		public bool exportKeywords; public bool exportReminders; public bool exportStructure; public string[] masksList; public string searchId; public string[] srcList;
	}
	public class FileData
	{
		public byte[] data; public string contentType;
		[JsonIgnore] public Stream stream;
	}
	public class FindByType { public bool typeDocuments; public bool typeStructures; }
	public class FindChildren { public int endLevel; public bool mainParent; public string parentId; }
	public class FindByRegisteredFunction { public Any args; public string functionName; }
	public class FindOptions { public bool inclDeleted; public string[] objIds; public int totalCount; }
	public class FindInfo { public FindByRegisteredFunction findByRegisteredFunction; public FindByType findByType; public FindChildren findChildren; public FindOptions findOptions; public FindByIndex findByIndex; }
	public class FindByIndex { public string name; public string maskId; public ObjKey[] objKeys; }
	public class FindReportInfo { public string endDateIso; public string objId; public string orderBy; public string startDateIso; public int totalCount; public string userId; }
	public class ReportInfo
	{
		public string actTimeISO; public string action; public int actionNo; public string comment; public int extra1; public int extra2;
		public string id; public int objId; public string text; public string userName;
	}
	public class FindResult
	{
		public string[] ids; public bool moreResults; public ReportInfo[] reportInfos; public string searchId; public Sord[] sords;
		public IDictionary<int, UserInfo> userInfos; public WFDiagram[] workflows;
	}
	public class FindUserInfo { public string desc; public string name; public bool onlyGroups; public bool onlyUsers; public bool returnUserInfoMap; }
	public class FindWorkflowInfo { public string objId; public string templateId; public WFTypeZ type; public string[] userIds; public string name; }
	public class UpdaterConfig { public int intervalMinutes; public string updateNewerThan; public string nextRunAt; public de.elo.ix.client.search.SearchIndexerStatus status; }
	public class IndexerConfig { public UpdaterConfig updaterConfig; }
	public class FulltextConfig { public IndexerConfig indexerConfig; }
	public class IndexValue { public int type; public int intValue; public double doubleValue; public string stringValue; }
	public class ProcessCountElements { public long countResult; }
	public class ProcessMoveDocumentsToStoragePath { public string pathId; }
	public class ProcessInfo { public bool inclReferences; public ProcessCountElements procCountElem; public ProcessMoveDocumentsToStoragePath procMoveDocumentsToStoragePath; }
	public class JobState { public int countErrors; public int countProcessed; public string jobGuid; public bool jobRunning; public ProcessInfo procInfo; }
	public class Keyword { public string id; public string text; public bool enabled = true; public bool raw; public Keyword[] children; }
	public class KeywordList { public string id; public string guid; public string tStamp; public Keyword[] children; }
	public class KeywordsDynamicInfo
	{
		public Sord sord; public DocMaskLine maskLineFocus; public AspectAssoc aspectAssocFocus; public string mapLineFocus; public string mapScriptName;
		public IDictionary<string, string> mapData = new Dictionary<string, string>();
	}
	public class KeywordsDynamicResult { public string title; public IList<string> header; public IList<string> keyNames; public IList<IList<string>> table; }
	public class MapValue { public string key; public string value; public FileData blobValue; }
	public class MapDomain { public string name; public string guid; }
	public class MapData { public string id; public int objId; public string domainName; public IDictionary<string, MapValue> mapItems; }
	public class NavigationInfo { public bool ignoreDocuments; public string[] startIDs; }
	public class Note
	{
		public int id; public string guid; public int objId; public string desc; public int color; public int ownerId; public string ownerName;
		public int pageNo; public int type; public int XPos; public int YPos; public int width; public int height; public string createDateIso;
	}
	public class ObjKey { public int id; public string name; public string[] data; }
	public class PackageCheckoutInfo { public List<string> nameOrGuids { get; set; } }
	public class PackageData { public string guid; public string name; public string desc; public string version; public string tStamp; public string nameSpace; public string maintainer; }
	public class PackageResult { public List<PackageData> packageDataList { get; set; } }
	public class Reminder
	{
		public int id; public string guid; public string name; public string desc; public string dueDateIso; public string promptDateIso; public string objGuid;
		public int objId; public int objType; public int senderId; public string senderName; public int receiverId; public string receiverName; public string createDateIso;
	}
	public class SordDetails { public int sortOrder; public int archivingMode; public bool fulltext; }
	public class Sord
	{
		public int id; public string guid; public int parentId; public string name; public string desc; public int mask; public string maskName;
		public int type; public int kind; public string acl; public AclItem[] aclItems; public ObjKey[] objKeys; public ArcPath[] refPaths;
		public SordDetails details; public DocVersion docVersion; public int ownerId; public string ownerName; public string IDateIso; public string XDateIso;
		public string TStamp; public string deleteDateIso; public bool deleted; public int childCount; public int lockId; public string lockName;
	}
	public class HistKey { public string keyName; public string keyData; }
	public class SordHist { public HistKey[] histKeys; public string timeStampLocal; public string userName; public int userNo; }
	public class StoreInfo { public int id; public string name; public string dir; public string fulltextDir; public string previewDir; public int scatter; public bool stdPath; }
	public class SubsInfo { public int userId; public string userName; public int subsId; public string subsName; public bool active; public bool inheritRights; }
	public class UserInfo
	{
		public int id; public string guid; public string name; public string desc; public int type; public int flags; public int flags2; public int[] groupList;
		public string lastLoginIso; [XmlIgnore] public IDictionary<string, string> ldapProperties; public string packageName; public int parent; public string pwd;
		public int superiorId; public string tStamp; public string[] userProps;
	}
	public class UserProfile
	{
		public string userId; public int groupId; public bool excludeDefaultValues; public bool excludeGroupValues;
		public KeyValue[] defaultOptions; public KeyValue[] groupOptions; public KeyValue[] userOptions;
	}
	public class WFNodeMatrix { public WFNodeAssoc[] assocs; }
	public class WFNodeAssoc { public int nodeFrom; public int nodeTo; public bool done; }
	public class WFTimeLimit { public int userId; public string userName; public int timeLimit; }
	// Properties (not fields): the export names its files after one of them, looked up by name.
	public class WFDiagram
	{
		public int id { get; set; } public string guid { get; set; } public string name { get; set; } public string nameTranslationKey { get; set; } public int ownerId { get; set; } public string ownerName { get; set; } public string objId { get; set; }
		public string startDateIso { get; set; } public string tStamp { get; set; } public int templateId { get; set; } public string templateName { get; set; } public WFTypeZ type { get; set; }
		public string acl { get; set; } public AclItem[] aclItems { get; set; } public string activeAcl { get; set; } public AclItem[] activeAclItems { get; set; }
		public int timeLimit { get; set; } public string timeLimitIso { get; set; } public WFTimeLimit[] timeLimitEscalations { get; set; }
		public WFNode[] nodes { get; set; } public WFNodeMatrix matrix { get; set; } [XmlIgnore] public IDictionary<int, WFDiagram> subWorkflows { get; set; } public string completionDateIso { get; set; }
	}
	public class WFNode
	{
		public int id; public string name; public string nameTranslationKey; public string label; public string labelTranslationKey; public int type;
		public int userId; public string userName; public int department2; public int designDepartment; public string comment; public string iconId;
		public string enterDateIso; public string exitDateIso; public int isNext; public string onEnter; public string onExit; public int posX; public int posY;
		public string properties; public string returnValue; public string yesNoCondition; public WFTimeLimit[] timeLimitEscalations;
	}
	// Node types: a person node waits for its user; cycle, decision and split nodes pass on by themselves.
	public class WFNodeC { public const int TYPE_BEGIN = 0, TYPE_PERSONNODE = 1, TYPE_END = 2, TYPE_CYCLE = 3, TYPE_DECISION = 4, TYPE_SPLITNODE = 5; }
	public class WFEditNode { public WFNode node; public WFNode[] succNodes; public int flowId; }
	public class ColorData { public int id; public string name; public int RGB; }
	public class KeyInfo { public int id; public string name; }
	public class OcrInfo { public FileData imageData; public string[] languages; public OcrRect[] rects; public int timeoutSeconds; }
	public class OcrRect { public int left, top, right, bottom; }
	public class OcrResult { public string text; }
	public class RestoreOptions { }
	public class FeedAction { public string guid; public string objId; public string text; public string userName; public string createDateIso; }
	public class CounterInfo { public string name; public int value; }
	public class IndexValueTypeC { public const int STRING = 0, INT = 1, DOUBLE = 2, DATE = 3; }

	public enum EDocMaskLineType
	{
		mltSimple = 0, mltCharacter = 0, mltDate = 1, mltInteger = 2, mltDecimal = 3, mltThesaurus = 4, mltList = 5, mltUser = 6, mltISODate = 7,
		mltDecimal1 = 8, mltDecimal2 = 9, mltDecimal4 = 10, mltDecimal6 = 11, mltRelation = 12
	}
	[Flags]
	public enum EDocMaskLineFlags
	{
		mlfReadonly = 1, mlfNoEdit = 2, mlfPrefixAsterisk = 4, mlfPostfixAsterisk = 8, mlfImportant = 16, mlfVersioned = 32, mlfNextTab = 64, mlfOnlyKeywords = 128
	}
	public enum EIXCacheObject { ixcDocMask, ixcUser, ixcKeywords, ixcAll }
	public enum EAuthenticationType { NAME_PASSWORD, SSO, TICKET }
}

namespace JalteTia.IndexServer.plugin
{
	public class PluginInfo { public long id; public string name; public string version; public string state; public string fileName; }
}

namespace JalteTia.ec
{
	// The callers import this namespace without using a type of it; a namespace only exists in an assembly through a type.
	internal static class NamespaceAnchor { }
}

namespace de.elo.ix.client.subs
{
	public enum SubstitutionStatus { INACTIVE, ACTIVE, PLANNED } // the default (first) is "not active", as the module reads it
	public class SubstitutionSettings { public bool canAccessPersonalTasks; public bool canAccessPostbox; }
	public class Substitution
	{
		public string guid; public int userId; public string userName; public int substituteId; public string substituteName;
		public SubstitutionSettings settings; public SubstitutionStatus status; public List<int> groupsToInheritRights { get; set; }
	}
}

namespace de.elo.ix.client.search { public enum SearchIndexerStatus { STOPPED, STARTED, PAUSED } }

namespace de.elo.ix.client.metastore { public enum ELOMDTYPE { STRING, INT, DOUBLE, DATE, BLOB } }
