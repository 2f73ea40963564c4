// Stand-in for the IndexServer client library: member-selector (…Z) types and the constant
// classes (…C). Each constant is a static property that hands out a fresh object, because the
// callers change the bit sets of what they get.
namespace JalteTia.IndexServer
{
	public class LockZ { public long bset; public LockZ() { } public LockZ(long b) { bset = b; } }
	public class SordZ
	{
		public long bset; public SordZ() { } public SordZ(long b) { bset = b; }
		public const long ARCHIVE = 1L << 60;
	}
	public class EditInfoZ
	{
		public long bset; public SordZ sordZ = new SordZ();
		public EditInfoZ() { } public EditInfoZ(long b, SordZ s) { bset = b; sordZ = s ?? new SordZ(); }
	}
	public class CheckoutUsersZ { public long bset; public CheckoutUsersZ() { } public CheckoutUsersZ(long b) { bset = b; } }
	public class CheckinUsersZ { public long bset; public CheckinUsersZ() { } public CheckinUsersZ(long b) { bset = b; } }
	public class WFDiagramZ { public long bset; public WFDiagramZ() { } public WFDiagramZ(long b) { bset = b; } }
	public class WFTypeZ { public long bset; public WFTypeZ() { } public WFTypeZ(long b) { bset = b; } }
	public class CopySordZ { public long bset; public CopySordZ() { } public CopySordZ(long b) { bset = b; } }
	public class DocMaskZ { public long bset; public DocMaskZ() { } public DocMaskZ(long b) { bset = b; } }
	public class PackageDataZ { public long bset; public PackageDataZ() { } public PackageDataZ(long b) { bset = b; } }
	public class KeywordZ { public long bset; public KeywordZ() { } public KeywordZ(long b) { bset = b; } }
	public class NoteZ { public long bset; public NoteZ() { } public NoteZ(long b) { bset = b; } }
	public class DocMaskLineTemplateZ { public long bset; public DocMaskLineTemplateZ() { } public DocMaskLineTemplateZ(long b) { bset = b; } }
	public class SubstitutionZ { public long bset; public SubstitutionZ() { } public SubstitutionZ(long b) { bset = b; } }

	public class LockC
	{
		public const long bNO = 0, bYES = 1, bFORCE = 2, bIF_FREE = 4;
		public static LockZ NO => new LockZ(bNO);
		public static LockZ YES => new LockZ(bYES);
		public static LockZ FORCE => new LockZ(bFORCE);
		public static LockZ IF_FREE => new LockZ(bIF_FREE);
	}
	public class SordC
	{
		// Member bits as the callers use them: 1 id, 2 guid, 4 parentId, 8 owner, 16 details, 32 name, 64 desc, 128 mask,
		// 256 objKeys, 512 type, 1024 kind, 2048 dates, 1<<22 childCount, 1<<27 acl, 1<<50 aclItems, 1<<55 docVersion,
		// 1<<56 physical path of the document version, 1<<59 reference paths (LSSO_ARCPATH), SordZ.ARCHIVE archiving mode.
		public const long mbId = 1, mbGuid = 2, mbParentId = 4, mbOwner = 8, mbDetails = 16, mbName = 32, mbDesc = 64, mbMask = 128, mbObjKeys = 256,
			mbDocVersion = 1L << 55, mbPhysPath = 1L << 56, mbRefPaths = 1L << 59, mbAcl = 1L << 27, mbAclItems = 1L << 50;
		public const long mbDocVersionBit = 1L << 55, mbPhysPathBit = 1L << 56, mbAclItemsBit = 1L << 50, mbAclBit = 1L << 27, mbRefPathsBit = 1L << 59;
		public const long LSSO_ARCPATH = 1L << 59, LSS_REFPATHCHANGE = 1L << 58;
		public static SordZ mbAll => new SordZ(((1L << 50) - 1) | mbDocVersionBit | mbRefPathsBit | SordZ.ARCHIVE);
		public static SordZ mbLean => new SordZ((1L << 28) - 1);
		public static SordZ mbMinDocVersion => new SordZ(((1L << 28) - 1) | mbDocVersionBit);
		public static SordZ mbOnlyGuid => new SordZ(2);
		public static SordZ mbOnlyId => new SordZ(1);
		public static SordZ mbOnlyUnlock => new SordZ(0);
	}
	public class EditInfoC
	{
		// bits: 1 sord, 2 document versions, 4 mask names, 8 the sord's mask, 128 attachments, 512 replication names, 2048 notes
		public const long mbSordBit = 1, mbDocumentBit = 2, mbMaskNamesBit = 4, mbMaskBit = 8, mbAttachmentBit = 128, mbNotesBit = 2048;
		public static EditInfoZ mbAll => new EditInfoZ(-1L, SordC.mbAll);
		public static EditInfoZ mbDocument => new EditInfoZ(mbDocumentBit, new SordZ(0));
		public static EditInfoZ mbOnlyId => new EditInfoZ(mbSordBit, SordC.mbOnlyId);
		public static EditInfoZ mbSord => new EditInfoZ(mbSordBit | mbMaskNamesBit, SordC.mbAll);
		public static EditInfoZ mbSordDoc => new EditInfoZ(mbSordBit | mbDocumentBit, SordC.mbAll);
		public static EditInfoZ mbSordDocAtt => new EditInfoZ(mbSordBit | mbDocumentBit | mbAttachmentBit, SordC.mbAll);
		public static EditInfoZ mbSordLean => new EditInfoZ(mbSordBit, SordC.mbLean);
	}
	public class CheckoutUsersC
	{
		// bit 1: by ids, 2: all users, 4: all groups, 8: members of group, 16: groups of member, 32: recursive, 64: raw
		public static CheckoutUsersZ BY_IDS => new CheckoutUsersZ(1);
		public static CheckoutUsersZ BY_IDS_RAW => new CheckoutUsersZ(1 | 64);
		public static CheckoutUsersZ ALL_USERS => new CheckoutUsersZ(2);
		public static CheckoutUsersZ ALL_USERS_RAW => new CheckoutUsersZ(2 | 64);
		public static CheckoutUsersZ ALL_GROUPS => new CheckoutUsersZ(4);
		public static CheckoutUsersZ ALL_GROUPS_RAW => new CheckoutUsersZ(4 | 64);
		public static CheckoutUsersZ ALL_USERS_AND_GROUPS => new CheckoutUsersZ(2 | 4);
		public static CheckoutUsersZ ALL_USERS_AND_GROUPS_RAW => new CheckoutUsersZ(2 | 4 | 64);
		public static CheckoutUsersZ MEMBERS_OF_GROUP => new CheckoutUsersZ(8);
		public static CheckoutUsersZ MEMBERS_OF_GROUP_RAW => new CheckoutUsersZ(8 | 64);
		public static CheckoutUsersZ MEMBERS_OF_GROUP_RECURSIVE => new CheckoutUsersZ(8 | 32);
		public static CheckoutUsersZ MEMBERS_OF_GROUP_RECURSIVE_RAW => new CheckoutUsersZ(8 | 32 | 64);
		public static CheckoutUsersZ GROUPS_OF_MEMBER => new CheckoutUsersZ(16);
		public static CheckoutUsersZ GROUPS_OF_MEMBER_RECURSIVE => new CheckoutUsersZ(16 | 32);
	}
	public class CheckinUsersC
	{
		// bit 1: write, 2: password, 4: new user
		public static CheckinUsersZ NOTHING => new CheckinUsersZ(0);
		public static CheckinUsersZ WRITE => new CheckinUsersZ(1);
		public static CheckinUsersZ NEW_USER => new CheckinUsersZ(1 | 2 | 4);
	}
	public class WFDiagramC
	{
		public static WFDiagramZ mbAll => new WFDiagramZ(-1L);
		public static WFDiagramZ mbLean => new WFDiagramZ(1);
		public static WFDiagramZ mbOnlyLock => new WFDiagramZ(0);
	}
	public class WFTypeC
	{
		public static readonly WFTypeZ ACTIVE = new WFTypeZ(1);
		public static readonly WFTypeZ FINISHED = new WFTypeZ(2);
		public static readonly WFTypeZ TEMPLATE = new WFTypeZ(4);
	}
	public class KeywordC
	{
		public static KeywordZ mbEdit => new KeywordZ(1);
		public static KeywordZ mbView => new KeywordZ(2);
	}
	public class NoteC
	{
		public const int TYPE_NORMAL = 1, TYPE_PERSONAL = 2, TYPE_STAMP = 3;
		public static NoteZ mbAll => new NoteZ(-1L);
	}
	public class CopySordC
	{
		public static CopySordZ MOVE => new CopySordZ(1);
		public static CopySordZ REFERENCE => new CopySordZ(2);
	}
	public class DocMaskC
	{
		public static DocMaskZ mbAll => new DocMaskZ(1);
		public static DocMaskZ mbOnlyLock => new DocMaskZ(0);
	}
	public class DocMaskLineTemplateC { public static DocMaskLineTemplateZ mbAll => new DocMaskLineTemplateZ(-1L); }
	public class SubstitutionC { public static SubstitutionZ mbAll => new SubstitutionZ(-1L); }
}
