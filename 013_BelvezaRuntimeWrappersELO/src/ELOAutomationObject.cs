/*
 * Forwards a COM caller's property reads, property writes and method calls to a running document
 * management client through one ComWrapper held in m_elo. Each typed property passes its own name
 * to GetValue or SetValue. Each typed method packs its arguments into an object array in parameter
 * order, passes its own name to InvokeMethod, and casts the returned object to its declared type.
 * Besides the wrapper, the class keeps only a disposed flag and an open/save helper that the
 * string constructor builds. The wrapper must exist before any member runs, so an instance from
 * the parameterless constructor needs Init first, and after Dispose every forwarding member fails.
 */
#define DEBUG

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Belveza.Runtime.COMInterop;

namespace Belveza.Runtime.Wrappers.ELO
{
    /// <summary>
    /// ComVisible lets COM create and call the class. ClassInterfaceType.None stops a class
    /// interface from being generated, so COM callers reach members only through
    /// IELOAutomationObject. A public member added here but not to that interface stays invisible
    /// to them.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("ELOAutomationWrapper.Application")]
    [Guid("d84c0bb0-06e5-40e0-bfa5-6bcb74136151")]
    public class ELOAutomationObject
        :
        IELOAutomationObject
    {
        #region Member Variables
        /// <summary>
        /// This is the only channel to the client, and every forwarding member dereferences it. It
        /// is null from the parameterless constructor until Init, and again after Dispose; any call
        /// in those windows throws NullReferenceException. It is internal rather than private, so
        /// other types in this assembly can reach the same wrapper.
        /// </summary>
        internal ComWrapper m_elo = null;
        /// <summary>
        /// Keeps Dispose from releasing the wrapper twice. Only Dispose sets it and nothing clears
        /// it, so Init does not reset it.
        /// </summary>
        private bool m_disposed = false;
        /// <summary>
        /// Only the string constructor creates this, handing it the owning object. Otherwise it
        /// stays null, so OpenSave returns null for instances created through COM or through the
        /// parameterless constructor.
        /// </summary>
        private ELOOpenSaveWrapper m_openSaveWrapper = null;
        #endregion

        #region Constructors & Destructors
        /// <summary>
        /// COM activation goes through this public parameterless constructor, so a COM-created
        /// object starts with no wrapper. The caller must call Init with the client's ProgID before
        /// any other member, or the first property read throws NullReferenceException.
        /// </summary>
        public ELOAutomationObject()
        {
        }

        /// <summary>
        /// Connects straight away by building a ComWrapper from the given ProgID, then creates the
        /// open/save helper. m_elo is assigned before the helper receives this object, so the owner
        /// it gets already holds a live wrapper. If building the ComWrapper throws, the helper is
        /// never created.
        /// </summary>
        public ELOAutomationObject(string progid)
        {
            m_disposed = false;
            m_elo = new ComWrapper(progid);
            m_openSaveWrapper = new ELOOpenSaveWrapper(this);
        }

        /// <summary>
        /// Runs when the object is collected without an explicit Dispose and releases the
        /// ComWrapper on the finalizer thread. Because Dispose checks m_disposed, an earlier
        /// explicit Dispose turns this into a no-op.
        /// </summary>
        ~ELOAutomationObject()
        {
            Dispose();
        }
        #endregion

        #region IELOAutomationObject Members
        #region Property Methods
        /// <summary>
        /// Reads any client property by name, including ones with no typed wrapper here. It returns
        /// the raw object without a cast, so the caller deals with the actual COM type. A
        /// misspelled name fails only inside the client call.
        /// </summary>
        public object GetProperty(string propertyName)
        {
            return m_elo.GetValue(propertyName);
        }

        /// <summary>
        /// Runs any client method by name with the caller's array as its arguments; the typed
        /// methods below make the same call with an object array. An element's index is its
        /// argument position. Example: InvokeMethod("AddLink", new object[] { 10, 20 }) makes the
        /// same client call as AddLink(10, 20), but returns the result uncast.
        /// </summary>
        public object InvokeMethod(string methodName, System.Array parameters)
        {
            return m_elo.InvokeMethod(methodName, parameters);
        }

        /// <summary>
        /// Writes any client property by name, including those whose typed wrapper has no setter
        /// (ActionKey, ObjGuid, WindowState and others). No type or name check happens before the
        /// value reaches the client.
        /// </summary>
        public void SetProperty(string propertyName, object val)
        {
            m_elo.SetValue(propertyName, val);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Every typed property shares one shape: the getter fetches by the property's own name and
        /// unboxes or casts, and the setter passes the value boxed. Nothing is cached, so each read
        /// is a fresh round trip and two reads can differ if the client changed in between. An int
        /// getter throws InvalidCastException when the client returns another numeric type, such as
        /// a boxed short or double, and NullReferenceException when it returns null.
        /// </summary>
        public int ActionKey
        {
            get { return (int)m_elo.GetValue("ActionKey"); }
        }

        /// <summary>
        /// String getters use a reference cast: a null from the client comes back as null, and any
        /// non-string object throws InvalidCastException. The setter sends the caller's string,
        /// null included, without checking it.
        /// </summary>
        public string ActivePostFile
        {
            get { return (string)m_elo.GetValue("ActivePostFile"); }
            set { m_elo.SetValue("ActivePostFile", value); }
        }

        /// <summary>
        /// Read-only here, like ActionKey above; the only way to write this name through the class
        /// is SetProperty.
        /// </summary>
        public int ActiveUserId
        {
            get { return (int)m_elo.GetValue("ActiveUserId"); }
        }

        public string Activity
        {
            get { return (string)m_elo.GetValue("Activity"); }
            set { m_elo.SetValue("Activity", value); }
        }

        /// <summary>
        /// Read-write int; the setter boxes the value and the client alone decides whether it is
        /// accepted, since SetValue returns nothing to this class.
        /// </summary>
        public int AttId
        {
            get { return (int)m_elo.GetValue("AttId"); }
            set { m_elo.SetValue("AttId", value); }
        }

        /// <summary>
        /// Read-only, fetched by name when read. The class stores nothing between CreateAutoDlg,
        /// AddAutoDlgControl and ShowAutoDlg, so any link between those calls and this value exists
        /// in the client alone.
        /// </summary>
        public string AutoDlgResult
        {
            get { return (string)m_elo.GetValue("AutoDlgResult"); }
        }

        /// <summary>
        /// The file name goes to the client exactly as given; the class does no path handling or
        /// existence check.
        /// </summary>
        public string CheckInOutFileName
        {
            get { return (string)m_elo.GetValue("CheckInOutFileName"); }
            set { m_elo.SetValue("CheckInOutFileName", value); }
        }

        /// <summary>
        /// Unlike CheckInOutFileName above, this has no setter, so callers can read the value but
        /// not write it through a typed member.
        /// </summary>
        public int CheckInOutObjID
        {
            get { return (int)m_elo.GetValue("CheckInOutObjID"); }
        }

        /// <summary>
        /// ColorInfo, ColorName and ColorNo are separate round trips. Setting one does not touch
        /// the others in this class, and any link among them, or with ReadColorInfo and
        /// WriteColorInfo, exists only in the client.
        /// </summary>
        public int ColorInfo
        {
            get { return (int)m_elo.GetValue("ColorInfo"); }
            set { m_elo.SetValue("ColorInfo", value); }
        }

        public string ColorName
        {
            get { return (string)m_elo.GetValue("ColorName"); }
            set { m_elo.SetValue("ColorName", value); }
        }

        public int ColorNo
        {
            get { return (int)m_elo.GetValue("ColorNo"); }
            set { m_elo.SetValue("ColorNo", value); }
        }

        public string DelOutlookName
        {
            get { return (string)m_elo.GetValue("DelOutlookName"); }
        }

        /// <summary>
        /// Read-write int. Inside methods that take a parameter named DocId, such as GetObjFromDoc,
        /// the parameter hides this property.
        /// </summary>
        public int DocId
        {
            get { return (int)m_elo.GetValue("DocId"); }
            set { m_elo.SetValue("DocId", value); }
        }

        public int DocKind
        {
            get { return (int)m_elo.GetValue("DocKind"); }
            set { m_elo.SetValue("DocKind", value); }
        }

        /// <summary>
        /// DocPath and DocTPath below are ints like the other ids, with no range checks. A negative
        /// or zero value goes to the client unchanged.
        /// </summary>
        public int DocPath
        {
            get { return (int)m_elo.GetValue("DocPath"); }
            set { m_elo.SetValue("DocPath", value); }
        }

        public int DocTPath
        {
            get { return (int)m_elo.GetValue("DocTPath"); }
            set { m_elo.SetValue("DocTPath", value); }
        }

        /// <summary>
        /// An int rather than a bool, like IsWFLine, OkEnabled and other switch-like members.
        /// Callers compare against the client's numbers, because no conversion to bool happens
        /// here.
        /// </summary>
        public int EditDlgActive
        {
            get { return (int)m_elo.GetValue("EditDlgActive"); }
            set { m_elo.SetValue("EditDlgActive", value); }
        }

        public string FilterText
        {
            get { return (string)m_elo.GetValue("FilterText"); }
            set { m_elo.SetValue("FilterText", value); }
        }

        public int IsWFLine
        {
            get { return (int)m_elo.GetValue("IsWFLine"); }
            set { m_elo.SetValue("IsWFLine", value); }
        }

        /// <summary>
        /// The delimiter string goes across untouched. An empty or multi-character value is
        /// handled, or refused, by the client.
        /// </summary>
        public string LookupDelimiter
        {
            get { return (string)m_elo.GetValue("LookupDelimiter"); }
            set { m_elo.SetValue("LookupDelimiter", value); }
        }

        /// <summary>
        /// A plain int for the whole mask. The per-field flags from GetObjAttribFlags come back
        /// cast to MaskFieldFlags instead.
        /// </summary>
        public int MaskFlags
        {
            get { return (int)m_elo.GetValue("MaskFlags"); }
            set { m_elo.SetValue("MaskFlags", value); }
        }

        public int MaskKey
        {
            get { return (int)m_elo.GetValue("MaskKey"); }
            set { m_elo.SetValue("MaskKey", value); }
        }

        /// <summary>
        /// Another unchecked int; a zero or negative limit is passed on exactly as given.
        /// </summary>
        public int MaxResultSet
        {
            get { return (int)m_elo.GetValue("MaxResultSet"); }
            set { m_elo.SetValue("MaxResultSet", value); }
        }

        public int MinDocLevel
        {
            get { return (int)m_elo.GetValue("MinDocLevel"); }
            set { m_elo.SetValue("MinDocLevel", value); }
        }

        /// <summary>
        /// Read-only int. Of the Node* group, only this one has no setter.
        /// </summary>
        public int NodeAction
        {
            get { return (int)m_elo.GetValue("NodeAction"); }
        }

        /// <summary>
        /// The Node* properties from here to NodeYesNoCondition each map one to one onto a client
        /// property. Date values travel as strings with no parsing here, so their format is
        /// whatever the client produces or accepts.
        /// </summary>
        public string NodeActivateDate
        {
            get { return (string)m_elo.GetValue("NodeActivateDate"); }
            set { m_elo.SetValue("NodeActivateDate", value); }
        }

        /// <summary>
        /// The script value is a plain string that goes to the client unchanged. The class neither
        /// loads nor runs anything itself.
        /// </summary>
        public string NodeActivateScript
        {
            get { return (string)m_elo.GetValue("NodeActivateScript"); }
            set { m_elo.SetValue("NodeActivateScript", value); }
        }

        public int NodeAlertFromBegin
        {
            get { return (int)m_elo.GetValue("NodeAlertFromBegin"); }
            set { m_elo.SetValue("NodeAlertFromBegin", value); }
        }

        public int NodeAlertUser
        {
            get { return (int)m_elo.GetValue("NodeAlertUser"); }
            set { m_elo.SetValue("NodeAlertUser", value); }
        }

        public int NodeAlertWait
        {
            get { return (int)m_elo.GetValue("NodeAlertWait"); }
            set { m_elo.SetValue("NodeAlertWait", value); }
        }

        public int NodeAllowActivate
        {
            get { return (int)m_elo.GetValue("NodeAllowActivate"); }
            set { m_elo.SetValue("NodeAllowActivate", value); }
        }

        public int NodeAvailable
        {
            get { return (int)m_elo.GetValue("NodeAvailable"); }
            set { m_elo.SetValue("NodeAvailable", value); }
        }

        public string NodeComment
        {
            get { return (string)m_elo.GetValue("NodeComment"); }
            set { m_elo.SetValue("NodeComment", value); }
        }

        public string NodeDelayDate
        {
            get { return (string)m_elo.GetValue("NodeDelayDate"); }
            set { m_elo.SetValue("NodeDelayDate", value); }
        }

        public int NodeDepartment
        {
            get { return (int)m_elo.GetValue("NodeDepartment"); }
            set { m_elo.SetValue("NodeDepartment", value); }
        }

        public int NodeFlowId
        {
            get { return (int)m_elo.GetValue("NodeFlowId"); }
            set { m_elo.SetValue("NodeFlowId", value); }
        }

        public string NodeFlowName
        {
            get { return (string)m_elo.GetValue("NodeFlowName"); }
            set { m_elo.SetValue("NodeFlowName", value); }
        }

        /// <summary>
        /// Read-write id. ReadWFNode and ConfirmWorkflowEx take node ids as arguments and do not
        /// read this property in this class.
        /// </summary>
        public int NodeId
        {
            get { return (int)m_elo.GetValue("NodeId"); }
            set { m_elo.SetValue("NodeId", value); }
        }

        public string NodeName
        {
            get { return (string)m_elo.GetValue("NodeName"); }
            set { m_elo.SetValue("NodeName", value); }
        }

        public int NodeObjectID
        {
            get { return (int)m_elo.GetValue("NodeObjectID"); }
            set { m_elo.SetValue("NodeObjectID", value); }
        }

        public int NodePrio
        {
            get { return (int)m_elo.GetValue("NodePrio"); }
            set { m_elo.SetValue("NodePrio", value); }
        }

        public string NodeTerminateDate
        {
            get { return (string)m_elo.GetValue("NodeTerminateDate"); }
            set { m_elo.SetValue("NodeTerminateDate", value); }
        }

        public string NodeTerminateScript
        {
            get { return (string)m_elo.GetValue("NodeTerminateScript"); }
            set { m_elo.SetValue("NodeTerminateScript", value); }
        }

        public int NodeType
        {
            get { return (int)m_elo.GetValue("NodeType"); }
            set { m_elo.SetValue("NodeType", value); }
        }

        public int NodeUser
        {
            get { return (int)m_elo.GetValue("NodeUser"); }
            set { m_elo.SetValue("NodeUser", value); }
        }

        public string NodeYesNoCondition
        {
            get { return (string)m_elo.GetValue("NodeYesNoCondition"); }
            set { m_elo.SetValue("NodeYesNoCondition", value); }
        }

        /// <summary>
        /// The Note* properties are separate from AddNote and its variants, which receive the note
        /// data as arguments. Setting these does not change what AddNote sends.
        /// </summary>
        public string NoteAcl
        {
            get { return (string)m_elo.GetValue("NoteAcl"); }
            set { m_elo.SetValue("NoteAcl", value); }
        }

        public int NoteOwner
        {
            get { return (int)m_elo.GetValue("NoteOwner"); }
            set { m_elo.SetValue("NoteOwner", value); }
        }

        public string NoteText
        {
            get { return (string)m_elo.GetValue("NoteText"); }
            set { m_elo.SetValue("NoteText", value); }
        }

        public int NoteType
        {
            get { return (int)m_elo.GetValue("NoteType"); }
            set { m_elo.SetValue("NoteType", value); }
        }

        /// <summary>
        /// The access string passes through untouched in both directions; no parsing or validation
        /// happens here.
        /// </summary>
        public string ObjAcl
        {
            get { return (string)m_elo.GetValue("ObjAcl"); }
            set { m_elo.SetValue("ObjAcl", value); }
        }

        public string ObjBarcodeInfo
        {
            get { return (string)m_elo.GetValue("ObjBarcodeInfo"); }
            set { m_elo.SetValue("ObjBarcodeInfo", value); }
        }

        public int ObjFlags
        {
            get { return (int)m_elo.GetValue("ObjFlags"); }
            set { m_elo.SetValue("ObjFlags", value); }
        }

        /// <summary>
        /// Read-only string. GetGuidFromObj and GetObjFromGuid below are separate client calls that
        /// convert between an object id and a GUID string.
        /// </summary>
        public string ObjGuid
        {
            get { return (string)m_elo.GetValue("ObjGuid"); }
        }

        public string ObjIDate
        {
            get { return (string)m_elo.GetValue("ObjIDate"); }
            set { m_elo.SetValue("ObjIDate", value); }
        }

        /// <summary>
        /// The index string is sent as is. LookupIndex and MoveToArchive take an index string as an
        /// argument instead of reading this property.
        /// </summary>
        public string ObjIndex
        {
            get { return (string)m_elo.GetValue("ObjIndex"); }
            set { m_elo.SetValue("ObjIndex", value); }
        }

        public int ObjInfo
        {
            get { return (int)m_elo.GetValue("ObjInfo"); }
            set { m_elo.SetValue("ObjInfo", value); }
        }

        /// <summary>
        /// Read-only. LockObject below is the method-based counterpart and takes an object id and
        /// an action code.
        /// </summary>
        public int ObjLock
        {
            get { return (int)m_elo.GetValue("ObjLock"); }
        }

        public int ObjMainParent
        {
            get { return (int)m_elo.GetValue("ObjMainParent"); }
            set { m_elo.SetValue("ObjMainParent", value); }
        }

        public int ObjMaskNo
        {
            get { return (int)m_elo.GetValue("ObjMaskNo"); }
            set { m_elo.SetValue("ObjMaskNo", value); }
        }

        public string ObjMemo
        {
            get { return (string)m_elo.GetValue("ObjMemo"); }
            set { m_elo.SetValue("ObjMemo", value); }
        }

        public string ObjMemoInfo
        {
            get { return (string)m_elo.GetValue("ObjMemoInfo"); }
            set { m_elo.SetValue("ObjMemoInfo", value); }
        }

        public string ObjMName
        {
            get { return (string)m_elo.GetValue("ObjMName"); }
            set { m_elo.SetValue("ObjMName", value); }
        }

        public int ObjOwner
        {
            get { return (int)m_elo.GetValue("ObjOwner"); }
            set { m_elo.SetValue("ObjOwner", value); }
        }

        public string ObjSDate
        {
            get { return (string)m_elo.GetValue("ObjSDate"); }
            set { m_elo.SetValue("ObjSDate", value); }
        }

        public string ObjShort
        {
            get { return (string)m_elo.GetValue("ObjShort"); }
            set { m_elo.SetValue("ObjShort", value); }
        }

        public string ObjSIDate
        {
            get { return (string)m_elo.GetValue("ObjSIDate"); }
            set { m_elo.SetValue("ObjSIDate", value); }
        }

        public string ObjSReg
        {
            get { return (string)m_elo.GetValue("ObjSReg"); }
            set { m_elo.SetValue("ObjSReg", value); }
        }

        public int ObjStatus
        {
            get { return (int)m_elo.GetValue("ObjStatus"); }
            set { m_elo.SetValue("ObjStatus", value); }
        }

        public string ObjSVDate
        {
            get { return (string)m_elo.GetValue("ObjSVDate"); }
            set { m_elo.SetValue("ObjSVDate", value); }
        }

        public int ObjType
        {
            get { return (int)m_elo.GetValue("ObjType"); }
            set { m_elo.SetValue("ObjType", value); }
        }

        public int ObjTypeEx
        {
            get { return (int)m_elo.GetValue("ObjTypeEx"); }
            set { m_elo.SetValue("ObjTypeEx", value); }
        }

        public string ObjVDate
        {
            get { return (string)m_elo.GetValue("ObjVDate"); }
            set { m_elo.SetValue("ObjVDate", value); }
        }

        public string ObjXDate
        {
            get { return (string)m_elo.GetValue("ObjXDate"); }
            set { m_elo.SetValue("ObjXDate", value); }
        }

        /// <summary>
        /// A string, while ObjMaskNo and GetObjMaskNo use int. A caller comparing the two must
        /// convert, because this class never does.
        /// </summary>
        public string OfficeMaskNo
        {
            get { return (string)m_elo.GetValue("OfficeMaskNo"); }
        }

        public int OkEnabled
        {
            get { return (int)m_elo.GetValue("OkEnabled"); }
        }

        /// <summary>
        /// Returns the stored helper rather than a client property, so reading it costs no client
        /// call. It is the same instance on every read, and null unless the string constructor ran.
        /// </summary>
        public ELOOpenSaveWrapper OpenSave
        {
            get { return m_openSaveWrapper; }
        }

        public string OutlookName
        {
            get { return (string)m_elo.GetValue("OutlookName"); }
        }

        public int PopupObjID
        {
            get { return (int)m_elo.GetValue("PopupObjID"); }
            set { m_elo.SetValue("PopupObjID", value); }
        }

        public int PrintDocListTabs
        {
            get { return (int)m_elo.GetValue("PrintDocListTabs"); }
            set { m_elo.SetValue("PrintDocListTabs", value); }
        }

        public int ScriptActionKey
        {
            get { return (int)m_elo.GetValue("ScriptActionKey"); }
            set { m_elo.SetValue("ScriptActionKey", value); }
        }

        public string SearchListColumns
        {
            get { return (string)m_elo.GetValue("SearchListColumns"); }
            set { m_elo.SetValue("SearchListColumns", value); }
        }

        public int SigId
        {
            get { return (int)m_elo.GetValue("SigId"); }
            set { m_elo.SetValue("SigId", value); }
        }

        public string TextParam
        {
            get { return (string)m_elo.GetValue("TextParam"); }
            set { m_elo.SetValue("TextParam", value); }
        }

        /// <summary>
        /// The getter unboxes to UserRights. That succeeds only when the client returns a boxed
        /// UserRights or its exact underlying integer type. The setter sends the enum boxed as
        /// UserRights rather than as a plain number.
        /// </summary>
        public UserRights UserFlags
        {
            get { return (UserRights)m_elo.GetValue("UserFlags"); }
            set { m_elo.SetValue("UserFlags", value); }
        }

        /// <summary>
        /// UserGroup is a single int, while UserGroups below is a string. They are separate client
        /// properties, and this class derives neither from the other.
        /// </summary>
        public int UserGroup
        {
            get { return (int)m_elo.GetValue("UserGroup"); }
            set { m_elo.SetValue("UserGroup", value); }
        }

        public string UserGroups
        {
            get { return (string)m_elo.GetValue("UserGroups"); }
            set { m_elo.SetValue("UserGroups", value); }
        }

        public int UserId
        {
            get { return (int)m_elo.GetValue("UserId"); }
            set { m_elo.SetValue("UserId", value); }
        }

        public string UserKeys
        {
            get { return (string)m_elo.GetValue("UserKeys"); }
            set { m_elo.SetValue("UserKeys", value); }
        }

        /// <summary>
        /// Read-write name string. LoadUserName and LookupUserName below convert between names and
        /// ids through separate client calls.
        /// </summary>
        public string UserName
        {
            get { return (string)m_elo.GetValue("UserName"); }
            set { m_elo.SetValue("UserName", value); }
        }

        public int UserParent
        {
            get { return (int)m_elo.GetValue("UserParent"); }
            set { m_elo.SetValue("UserParent", value); }
        }

        public string UserTerminate
        {
            get { return (string)m_elo.GetValue("UserTerminate"); }
            set { m_elo.SetValue("UserTerminate", value); }
        }

        /// <summary>
        /// The file name is passed through without any path handling or existence check.
        /// </summary>
        public string ViewFileName
        {
            get { return (string)m_elo.GetValue("ViewFileName"); }
            set { m_elo.SetValue("ViewFileName", value); }
        }

        /// <summary>
        /// The WF* properties are all strings, including WFOwner and WFStatus, so any numeric
        /// meaning must be parsed by the caller.
        /// </summary>
        public string WFComment
        {
            get { return (string)m_elo.GetValue("WFComment"); }
            set { m_elo.SetValue("WFComment", value); }
        }

        public string WFFlowName
        {
            get { return (string)m_elo.GetValue("WFFlowName"); }
            set { m_elo.SetValue("WFFlowName", value); }
        }

        public string WFName
        {
            get { return (string)m_elo.GetValue("WFName"); }
            set { m_elo.SetValue("WFName", value); }
        }

        public string WFOwner
        {
            get { return (string)m_elo.GetValue("WFOwner"); }
            set { m_elo.SetValue("WFOwner", value); }
        }

        public string WFStatus
        {
            get { return (string)m_elo.GetValue("WFStatus"); }
            set { m_elo.SetValue("WFStatus", value); }
        }

        /// <summary>
        /// Read-only. Changing the window goes through EloWindow below, which takes a display-mode
        /// string.
        /// </summary>
        public int WindowState
        {
            get { return (int)m_elo.GetValue("WindowState"); }
        }

        /// <summary>
        /// The Wv* properties and ReadWv, WriteWv, EditWv, FindFirstWv and FindNextWv are linked
        /// only through the client. This class copies nothing between them.
        /// </summary>
        public string WvCreateDate
        {
            get { return (string)m_elo.GetValue("WvCreateDate"); }
            set { m_elo.SetValue("WvCreateDate", value); }
        }

        public string WvDate
        {
            get { return (string)m_elo.GetValue("WvDate"); }
            set { m_elo.SetValue("WvDate", value); }
        }

        public string WvDesc
        {
            get { return (string)m_elo.GetValue("WvDesc"); }
            set { m_elo.SetValue("WvDesc", value); }
        }

        public string WvDueDate
        {
            get { return (string)m_elo.GetValue("WvDueDate"); }
            set { m_elo.SetValue("WvDueDate", value); }
        }

        public int WvIdent
        {
            get { return (int)m_elo.GetValue("WvIdent"); }
            set { m_elo.SetValue("WvIdent", value); }
        }

        /// <summary>
        /// WvNew is a plain int like the other Wv* numbers. Its setter sends the value unchecked.
        /// </summary>
        public int WvNew
        {
            get { return (int)m_elo.GetValue("WvNew"); }
            set { m_elo.SetValue("WvNew", value); }
        }

        public int WvParent
        {
            get { return (int)m_elo.GetValue("WvParent"); }
            set { m_elo.SetValue("WvParent", value); }
        }

        public int WvParentType
        {
            get { return (int)m_elo.GetValue("WvParentType"); }
            set { m_elo.SetValue("WvParentType", value); }
        }

        public int WvParentTypeEx
        {
            get { return (int)m_elo.GetValue("WvParentTypeEx"); }
            set { m_elo.SetValue("WvParentTypeEx", value); }
        }

        public int WvPrio
        {
            get { return (int)m_elo.GetValue("WvPrio"); }
            set { m_elo.SetValue("WvPrio", value); }
        }

        public string WvShort
        {
            get { return (string)m_elo.GetValue("WvShort"); }
            set { m_elo.SetValue("WvShort", value); }
        }

        public int WvUserFrom
        {
            get { return (int)m_elo.GetValue("WvUserFrom"); }
            set { m_elo.SetValue("WvUserFrom", value); }
        }

        public int WvUserOwner
        {
            get { return (int)m_elo.GetValue("WvUserOwner"); }
            set { m_elo.SetValue("WvUserOwner", value); }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Every typed method shares one shape: a new object array holds the arguments in parameter
        /// order, InvokeMethod sends it under the method's own name, and the reply is unboxed or
        /// cast. For example, ActivateFlow(3, 1200, 7, "a") sends { 3, 1200, 7, "a" }. A boxed int
        /// reply is returned, and a null reply throws NullReferenceException at the cast.
        /// </summary>
        public int ActivateFlow(int flowID, int objectID, int flowUser, string flowName)
        {
            return (int)m_elo.InvokeMethod("ActivateFlow", new object[] { flowID, objectID, flowUser, flowName });
        }

        /// <summary>
        /// Methods without parameters send an empty array rather than null, so InvokeMethod always
        /// receives an array.
        /// </summary>
        public int ActivateFlowNode()
        {
            return (int)m_elo.InvokeMethod("ActivateFlowNode", new object[0]);
        }

        /// <summary>
        /// The AutoDlgItemType argument is boxed as the enum and not converted to int here. The
        /// parameter names keep the casing of the client method.
        /// </summary>
        public int AddAutoDlgControl(AutoDlgItemType Type, int RasterInc, string Caption, string Default)
        {
            return (int)m_elo.InvokeMethod("AddAutoDlgControl", new object[] { Type, RasterInc, Caption, Default });
        }

        public int AddLink(int startObjectID, int targetObjectID)
        {
            return (int)m_elo.InvokeMethod("AddLink", new object[] { startObjectID, targetObjectID });
        }

        /// <summary>
        /// AddNote, AddNoteEx, AddNoteEx2 and AddNoteEx3 each call a separately named client
        /// method, and each adds trailing arguments. None of them delegates to another here.
        /// </summary>
        public int AddNote(int objectID, NoteType noteTypeID, string noteText)
        {
            return (int)m_elo.InvokeMethod("AddNote", new object[] { objectID, noteTypeID, noteText });
        }

        public int AddNoteEx(int objectID, NoteType noteTypeID, string noteText, int pageNo, int x, int y)
        {
            return (int)m_elo.InvokeMethod("AddNoteEx", new object[] { objectID, noteTypeID, noteText, pageNo, x, y });
        }

        public int AddNoteEx2(int objectID, NoteType noteTypeID, string noteText, int pageNo, int x, int y, int color)
        {
            return (int)m_elo.InvokeMethod("AddNoteEx2", new object[] { objectID, noteTypeID, noteText, pageNo, x, y, color });
        }

        /// <summary>
        /// This is the widest note call, with eight arguments. Reordering the array entries would
        /// silently send each value to the wrong client parameter, since positions are all the
        /// client sees.
        /// </summary>
        public int AddNoteEx3(int objectID, NoteType noteTypeID, string noteText, int pageNo, int x, int y, int color, string acl)
        {
            return (int)m_elo.InvokeMethod("AddNoteEx3", new object[] { objectID, noteTypeID, noteText, pageNo, x, y, color, acl });
        }

        public int AddPostboxFile(string fileName)
        {
            return (int)m_elo.InvokeMethod("AddPostboxFile", new object[] { fileName });
        }

        /// <summary>
        /// The signature file name is sent as a string, and the class reads no file itself.
        /// </summary>
        public int AddSignature(int objectID, string signatureFile)
        {
            return (int)m_elo.InvokeMethod("AddSignature", new object[] { objectID, signatureFile });
        }

        /// <summary>
        /// Returns a string from the client, while UpdateSw below returns an int. Each follows its
        /// own client method's reply type.
        /// </summary>
        public string AddSw(string group, string parent, string word)
        {
            return (string)m_elo.InvokeMethod("AddSw", new object[] { group, parent, word });
        }

        public int AddThesaurus(int listID, int groupID, int priority, string value)
        {
            return (int)m_elo.InvokeMethod("AddThesaurus", new object[] { listID, groupID, priority, value });
        }

        public int AddVirtualEntry(string shortDescription, string fileInfo, int objectType, int color, int flags)
        {
            return (int)m_elo.InvokeMethod("AddVirtualEntry", new object[] { shortDescription, fileInfo, objectType, color, flags });
        }

        /// <summary>
        /// The line number goes across unchecked. Out-of-range values and the meaning of the
        /// returned id are handled by the client.
        /// </summary>
        public int ArcListLineId(int lineNumber)
        {
            return (int)m_elo.InvokeMethod("ArcListLineId", new object[] { lineNumber });
        }

        public int ArcListLineSelected(int lineNumber)
        {
            return (int)m_elo.InvokeMethod("ArcListLineSelected", new object[] { lineNumber });
        }

        /// <summary>
        /// Three ints in line, user, flags order; no validation happens on this side.
        /// </summary>
        public int AssignWorkflowUser(int lineNumber, int userID, int flags)
        {
            return (int)m_elo.InvokeMethod("AssignWorkflowUser", new object[] { lineNumber, userID, flags });
        }

        /// <summary>
        /// The reply is discarded. Void wrappers still block until the client returns, because
        /// InvokeMethod is called synchronously.
        /// </summary>
        public void BringToFront()
        {
            m_elo.InvokeMethod("BringToFront", new object[0]);
        }

        public int CheckFile(int optionNumber, string fileName)
        {
            return (int)m_elo.InvokeMethod("CheckFile", new object[] { optionNumber, fileName });
        }

        /// <summary>
        /// The mode mask is boxed as CheckFileHashModeMask, so a combined flags value travels as
        /// one enum value.
        /// </summary>
        public int CheckFileHash(string headerMessage, string fileName, CheckFileHashModeMask modeMask)
        {
            return (int)m_elo.InvokeMethod("CheckFileHash", new object[] { headerMessage, fileName, modeMask });
        }

        public int CheckIn(string fileName)
        {
            return (int)m_elo.InvokeMethod("CheckIn", new object[] { fileName });
        }

        public int CheckInEx(string fileName, string comment, string version)
        {
            return (int)m_elo.InvokeMethod("CheckInEx", new object[] { fileName, comment, version });
        }

        public string CheckObjAcl(int objectID)
        {
            return (string)m_elo.InvokeMethod("CheckObjAcl", new object[] { objectID });
        }

        /// <summary>
        /// Returns a string, unlike the int-returning CheckIn and CheckInEx. The CheckOutMode
        /// argument is boxed as the enum.
        /// </summary>
        public string CheckOut(int objectID, CheckOutMode checkoutMode)
        {
            return (string)m_elo.InvokeMethod("CheckOut", new object[] { objectID, checkoutMode });
        }

        public int CheckPage(CheckPageMode mode, int hitLevel)
        {
            return (int)m_elo.InvokeMethod("CheckPage", new object[] { mode, hitLevel });
        }

        public int CheckUpdate(int doCheck)
        {
            return (int)m_elo.InvokeMethod("CheckUpdate", new object[] { doCheck });
        }

        /// <summary>
        /// The component name is sent as a string for the client to resolve. An unknown name fails
        /// or returns in the client, not here.
        /// </summary>
        public int ClickOn(string componentName)
        {
            return (int)m_elo.InvokeMethod("ClickOn", new object[] { componentName });
        }

        public int CloseActivateDocDlg(int mode)
        {
            return (int)m_elo.InvokeMethod("CloseActivateDocDlg", new object[] { mode });
        }

        public string CollectChildList(int objectID)
        {
            return (string)m_elo.InvokeMethod("CollectChildList", new object[] { objectID });
        }

        public string CollectLinks(int objectID, int mode)
        {
            return (string)m_elo.InvokeMethod("CollectLinks", new object[] { objectID, mode });
        }

        /// <summary>
        /// The UserId parameter hides the UserId property inside this method, so the argument is
        /// what gets sent. The dates are strings passed unparsed.
        /// </summary>
        public int CollectWv(int UserId, string StartDate, string EndDate, int Prio)
        {
            return (int)m_elo.InvokeMethod("CollectWv", new object[] { UserId, StartDate, EndDate, Prio });
        }

        public int CollectWvEx(int UserId, string StartDate, string EndDate, int Prio, string Filter)
        {
            return (int)m_elo.InvokeMethod("CollectWvEx", new object[] { UserId, StartDate, EndDate, Prio, Filter });
        }

        public int ConfirmWorkflow(int line, string caption, string comment, int activateAll, int flags)
        {
            return (int)m_elo.InvokeMethod("ConfirmWorkflow", new object[] { line, caption, comment, activateAll, flags });
        }

        /// <summary>
        /// Eight arguments in a fixed order. flowID, nodeID and objectID are sent as given, with no
        /// read of the NodeFlowId or NodeId properties.
        /// </summary>
        public int ConfirmWorkflowEx(int flowID, int nodeID, int objectID, int department, string caption, string comment, int activateAll, int flags)
        {
            return (int)m_elo.InvokeMethod("ConfirmWorkflowEx", new object[] { flowID, nodeID, objectID, department, caption, comment, activateAll, flags });
        }

        /// <summary>
        /// Starts the client's auto-dialog sequence. Controls are added with AddAutoDlgControl, but
        /// this class keeps no record of which dialog is current.
        /// </summary>
        public int CreateAutoDlg(string Caption)
        {
            return (int)m_elo.InvokeMethod("CreateAutoDlg", new object[] { Caption });
        }

        /// <summary>
        /// The initial value is an int. GetCounter below returns the counter as a string from the
        /// client.
        /// </summary>
        public int CreateCounter(string counterName, int initialValue)
        {
            return (int)m_elo.InvokeMethod("CreateCounter", new object[] { counterName, initialValue });
        }

        public int CreatePreSharedKey(string directory, string userName, string password, string computer)
        {
            return (int)m_elo.InvokeMethod("CreatePreSharedKey", new object[] { directory, userName, password, computer });
        }

        public string CreateStructure(string arcPath, int startID)
        {
            return (string)m_elo.InvokeMethod("CreateStructure", new object[] { arcPath, startID });
        }

        public int CreateViewer(string exportPath, string arcName, string destPath)
        {
            return (int)m_elo.InvokeMethod("CreateViewer", new object[] { exportPath, arcName, destPath });
        }

        /// <summary>
        /// The client does the conversion; nothing here parses or formats the date. IntToDate below
        /// is the reverse call.
        /// </summary>
        public int DateToInt(string date)
        {
            return (int)m_elo.InvokeMethod("DateToInt", new object[] { date });
        }

        /// <summary>
        /// Not marked Conditional, so the DEBUG symbol defined at the top has no effect on it:
        /// every call reaches the client in every build.
        /// </summary>
        public void DebugOut(string message)
        {
            m_elo.InvokeMethod("DebugOut", new object[] { message });
        }

        public int DeleteFlow(int flowID, int objectID)
        {
            return (int)m_elo.InvokeMethod("DeleteFlow", new object[] { flowID, objectID });
        }

        public int DeleteMask(int maskNumber)
        {
            return (int)m_elo.InvokeMethod("DeleteMask", new object[] { maskNumber });
        }


        /// <summary>
        /// Takes no arguments, so whichever note it acts on is chosen by client state, for example
        /// after FindFirstNote or FindNextNote. This class holds no note cursor.
        /// </summary>
        public int DeleteNote()
        {
            return (int)m_elo.InvokeMethod("DeleteNote", new object[0]);
        }

        public int DeleteObj(int objectID)
        {
            return (int)m_elo.InvokeMethod("DeleteObj", new object[] { objectID });
        }

        public int DeleteProjectOptions(string projectName)
        {
            return (int)m_elo.InvokeMethod("DeleteProjectOptions", new object[] { projectName });
        }

        public int DeleteSwl(string groupName, string parent)
        {
            return (int)m_elo.InvokeMethod("DeleteSwl", new object[] { groupName, parent });
        }

        public int DeleteWv(int wvID, int userOwner)
        {
            return (int)m_elo.InvokeMethod("DeleteWv", new object[] { wvID, userOwner });
        }

        public int DeleteWvLine(int lineNumber)
        {
            return (int)m_elo.InvokeMethod("DeleteWvLine", new object[] { lineNumber });
        }

        /// <summary>
        /// Releases the ComWrapper once. The flag turns a second call, including the finalizer's,
        /// into a no-op. Nulling m_elo makes later member calls fail at once with
        /// NullReferenceException rather than reach a released wrapper. m_openSaveWrapper is left
        /// as it is.
        /// </summary>
        public void Dispose()
        {
            if (!m_disposed)
            {
                if (m_elo != null)
                    m_elo.Dispose();
                m_elo = null;
                m_disposed = true;
            }
        }

        /// <summary>
        /// The parent window handle travels as a boxed int, exactly as given, along with six other
        /// arguments in fixed order.
        /// </summary>
        public int DoCheckInOut(int hwndParent, string dlgTitle, string shortName, string desc, string xdate, int ctrl, int minimize)
        {
            return (int)m_elo.InvokeMethod("DoCheckInOut", new object[] { hwndParent, dlgTitle, shortName, desc, xdate, ctrl, minimize });
        }

        public int DoCheckInOut2(int hwndParent, string dlgTitle, string shortName, string desc, string xdate, string filterExtension, string fileName, int minimize)
        {
            return (int)m_elo.InvokeMethod("DoCheckInOut2", new object[] { hwndParent, dlgTitle, shortName, desc, xdate, filterExtension, fileName, minimize });
        }

        /// <summary>
        /// The widest check-in/out variant, with ten arguments. The flags and sinfo values go last,
        /// after minimize.
        /// </summary>
        public int DoCheckInOut3(int hwndParent, string dlgTitle, string shortName, string desc, string xdate, string filterExtension, string fileName, int minimize, int flags, string sinfo)
        {
            return (int)m_elo.InvokeMethod("DoCheckInOut3", new object[] { hwndParent, dlgTitle, shortName, desc, xdate, filterExtension, fileName, minimize, flags, sinfo });
        }

        /// <summary>
        /// Acts on the client's current object without arguments. DoEditObjectEx below takes mode,
        /// handle and minimize explicitly.
        /// </summary>
        public int DoEditObject()
        {
            return (int)m_elo.InvokeMethod("DoEditObject", new object[0]);
        }

        public int DoEditObjectEx(int mode, int handle, int minimize)
        {
            return (int)m_elo.InvokeMethod("DoEditObjectEx", new object[] { mode, handle, minimize });
        }

        public int DoExecute(string fileName)
        {
            return (int)m_elo.InvokeMethod("DoExecute", new object[] { fileName });
        }

        /// <summary>
        /// Five arguments in fileName, param, dirName, action, mode order. The class starts no
        /// process itself; all execution is the client's.
        /// </summary>
        public int DoExecuteEx(string fileName, string param, string dirName, string action, int mode)
        {
            return (int)m_elo.InvokeMethod("DoExecuteEx", new object[] { fileName, param, dirName, action, mode });
        }

        /// <summary>
        /// The search string and option are sent unchanged. Result lists are read back line by line
        /// with SearchListLineId and the related calls.
        /// </summary>
        public int DoFullTextSearch(string searchString, int searchOption)
        {
            return (int)m_elo.InvokeMethod("DoFullTextSearch", new object[] { searchString, searchOption });
        }

        public int DoInvisibleSearch()
        {
            return (int)m_elo.InvokeMethod("DoInvisibleSearch", new object[0]);
        }

        public int DoSearch()
        {
            return (int)m_elo.InvokeMethod("DoSearch", new object[0]);
        }

        /// <summary>
        /// selectObject is a string and mode an int. DoSearchSel below sends only the string to a
        /// separately named client method.
        /// </summary>
        public int DoSearchEx(string selectObject, int mode)
        {
            return (int)m_elo.InvokeMethod("DoSearchEx", new object[] { selectObject, mode });
        }

        public int DoSearchSel(string selectObject)
        {
            return (int)m_elo.InvokeMethod("DoSearchSel", new object[] { selectObject });
        }

        public int DoSelArcTree(int hwndParent, string title, int registersOnly, int minimizeELO)
        {
            return (int)m_elo.InvokeMethod("DoSelArcTree", new object[] { hwndParent, title, registersOnly, minimizeELO });
        }

        public string EditActivity(string activityInfo)
        {
            return (string)m_elo.InvokeMethod("EditActivity", new object[] { activityInfo });
        }

        public int EditWv(int wvID, int parentID)
        {
            return (int)m_elo.InvokeMethod("EditWv", new object[] { wvID, parentID });
        }

        public int EloWindow(string displayMode)
        {
            return (int)m_elo.InvokeMethod("EloWindow", new object[] { displayMode });
        }

        /// <summary>
        /// Eight positional arguments, three of them strings for dates and an id list. Nothing is
        /// split or validated here, so malformed lists surface in the client.
        /// </summary>
        public int Export(string dstPath, int exportType, int parentID, int options, string docTypes, string startDate, string endDate, string objectIDList)
        {
            return (int)m_elo.InvokeMethod("Export", new object[] { dstPath, exportType, parentID, options, docTypes, startDate, endDate, objectIDList });
        }

        /// <summary>
        /// FindFirstNote and FindNextNote keep no cursor in this class. The iteration order and end
        /// marker are whatever the client returns as an int.
        /// </summary>
        public int FindFirstNote()
        {
            return (int)m_elo.InvokeMethod("FindFirstNote", new object[0]);
        }

        /// <summary>
        /// Starts a Wv enumeration for an object. FindNextWv continues it using state held by the
        /// client alone.
        /// </summary>
        public int FindFirstWv(int objectID)
        {
            return (int)m_elo.InvokeMethod("FindFirstWv", new object[] { objectID });
        }

        public int FindFlowTemplate(string templateName)
        {
            return (int)m_elo.InvokeMethod("FindFlowTemplate", new object[] { templateName });
        }

        public int FindNextNote()
        {
            return (int)m_elo.InvokeMethod("FindNextNote", new object[0]);
        }

        public int FindNextWv()
        {
            return (int)m_elo.InvokeMethod("FindNextWv", new object[0]);
        }

        public int FindUser(string userName)
        {
            return (int)m_elo.InvokeMethod("FindUser", new object[] { userName });
        }

        public int FindUserEx(string userName, int mode)
        {
            return (int)m_elo.InvokeMethod("FindUserEx", new object[] { userName, mode });
        }

        public int FreezeDoc(int objectID)
        {
            return (int)m_elo.InvokeMethod("FreezeDoc", new object[] { objectID });
        }

        /// <summary>
        /// Reads the clipboard through the client rather than through any .NET clipboard API.
        /// ToClipboard below is the matching write.
        /// </summary>
        public string FromClipboard()
        {
            return (string)m_elo.InvokeMethod("FromClipboard", new object[0]);
        }

        public string GetArchiveName(int archiveID)
        {
            return (string)m_elo.InvokeMethod("GetArchiveName", new object[] { archiveID });
        }

        public int GetArcKey()
        {
            return (int)m_elo.InvokeMethod("GetArcKey", new object[0]);
        }

        public string GetArcName()
        {
            return (string)m_elo.InvokeMethod("GetArcName", new object[0]);
        }

        public string GetAutoDlgValue(int index)
        {
            return (string)m_elo.InvokeMethod("GetAutoDlgValue", new object[] { index });
        }

        public string GetBarcode(int barcodeIndex)
        {
            return (string)m_elo.InvokeMethod("GetBarcode", new object[] { barcodeIndex });
        }

        public int GetChildNode()
        {
            return (int)m_elo.InvokeMethod("GetChildNode", new object[0]);
        }

        public string GetCookie(string cookieName)
        {
            return (string)m_elo.InvokeMethod("GetCookie", new object[] { cookieName });
        }

        /// <summary>
        /// Returns the counter as a string. doIncrement is an int flag sent unchanged, so any
        /// increment happens in the client.
        /// </summary>
        public string GetCounter(string counterName, int doIncrement)
        {
            return (string)m_elo.InvokeMethod("GetCounter", new object[] { counterName, doIncrement });
        }

        public string GetCounterList()
        {
            return (string)m_elo.InvokeMethod("GetCounterList", new object[0]);
        }

        public string GetDocExt(int objectID, int status)
        {
            return (string)m_elo.InvokeMethod("GetDocExt", new object[] { objectID, status });
        }

        public int GetDocFromObj(int objectID, int status)
        {
            return (int)m_elo.InvokeMethod("GetDocFromObj", new object[] { objectID, status });
        }

        /// <summary>
        /// Two ints in, one string out. A null reply comes back as null rather than throwing.
        /// </summary>
        public string GetDocRefComment(int objectID, int documentID)
        {
            return (string)m_elo.InvokeMethod("GetDocRefComment", new object[] { objectID, documentID });
        }

        public string GetDocumentExt(int docID)
        {
            return (string)m_elo.InvokeMethod("GetDocumentExt", new object[] { docID });
        }

        public int GetDocumentOrientation(string fileName, int pageIndex)
        {
            return (int)m_elo.InvokeMethod("GetDocumentOrientation", new object[] { fileName, pageIndex });
        }

        public string GetDocumentPath(int objectID, int status)
        {
            return (string)m_elo.InvokeMethod("GetDocumentPath", new object[] { objectID, status });
        }

        public string GetDocumentPathName(int docId)
        {
            return (string)m_elo.InvokeMethod("GetDocumentPathName", new object[] { docId });
        }

        /// <summary>
        /// Adds a version argument to the GetDocumentPath arguments and calls a different client
        /// method. The two share no code here.
        /// </summary>
        public string GetDocumentPathVersion(int objectID, int status, int version)
        {
            return (string)m_elo.InvokeMethod("GetDocumentPathVersion", new object[] { objectID, status, version });
        }

        public int GetDocumentSize(int docID)
        {
            return (int)m_elo.InvokeMethod("GetDocumentSize", new object[] { docID });
        }

        public int GetEntryId(int lineNumber)
        {
            return (int)m_elo.InvokeMethod("GetEntryId", new object[] { lineNumber });
        }

        public string GetEntryName(int objectID)
        {
            return (string)m_elo.InvokeMethod("GetEntryName", new object[] { objectID });
        }

        public string GetGuidFromObj(int objectID)
        {
            return (string)m_elo.InvokeMethod("GetGuidFromObj", new object[] { objectID });
        }

        /// <summary>
        /// GetHistDoc and GetHistObj take the same hit number but call separate client methods.
        /// Each returns its own int.
        /// </summary>
        public int GetHistDoc(int hitNumber)
        {
            return (int)m_elo.InvokeMethod("GetHistDoc", new object[] { hitNumber });
        }

        public int GetHistObj(int hitNumber)
        {
            return (int)m_elo.InvokeMethod("GetHistObj", new object[] { hitNumber });
        }

        /// <summary>
        /// Three strings forwarded in groupCol, selCol, selVal order; the reply is a string.
        /// </summary>
        public string GetIndexGroups(string groupCol, string selCol, string selVal)
        {
            return (string)m_elo.InvokeMethod("GetIndexGroups", new object[] { groupCol, selCol, selVal });
        }

        public int GetLastDocId()
        {
            return (int)m_elo.InvokeMethod("GetLastDocId", new object[0]);
        }

        public int GetLastVersionTimeStamp(int objectID, int status)
        {
            return (int)m_elo.InvokeMethod("GetLastVersionTimeStamp", new object[] { objectID, status });
        }

        public string GetListEntry(int listIndex)
        {
            return (string)m_elo.InvokeMethod("GetListEntry", new object[] { listIndex });
        }

        public string GetMD5Hash(string fileName)
        {
            return (string)m_elo.InvokeMethod("GetMD5Hash", new object[] { fileName });
        }

        public string GetNodeList(int mode)
        {
            return (string)m_elo.InvokeMethod("GetNodeList", new object[] { mode });
        }

        public string GetObjAttrib(int attributeNumber)
        {
            return (string)m_elo.InvokeMethod("GetObjAttrib", new object[] { attributeNumber });
        }

        /// <summary>
        /// Unboxes the reply to MaskFieldFlags, which succeeds only for that enum or its exact
        /// underlying integer type.
        /// </summary>
        public MaskFieldFlags GetObjAttribFlags(int attributeNumber)
        {
            return (MaskFieldFlags)m_elo.InvokeMethod("GetObjAttribFlags", new object[] { attributeNumber });
        }

        public string GetObjAttribKey(int attributeNumber)
        {
            return (string)m_elo.InvokeMethod("GetObjAttribKey", new object[] { attributeNumber });
        }

        public int GetObjAttribMax(int attributeNumber)
        {
            return (int)m_elo.InvokeMethod("GetObjAttribMax", new object[] { attributeNumber });
        }

        public int GetObjAttribMin(int attributeNumber)
        {
            return (int)m_elo.InvokeMethod("GetObjAttribMin", new object[] { attributeNumber });
        }

        public string GetObjAttribName(int attributeNumber)
        {
            return (string)m_elo.InvokeMethod("GetObjAttribName", new object[] { attributeNumber });
        }

        /// <summary>
        /// Same unboxing rule as GetObjAttribFlags, with MaskFieldType. SetObjAttribType below
        /// sends the enum back boxed.
        /// </summary>
        public MaskFieldType GetObjAttribType(int attributeNumber)
        {
            return (MaskFieldType)m_elo.InvokeMethod("GetObjAttribType", new object[] { attributeNumber });
        }

        /// <summary>
        /// The parameter named DocId hides the DocId property here, so the caller's argument is
        /// sent, not the property's current value.
        /// </summary>
        public int GetObjFromDoc(int DocId)
        {
            return (int)m_elo.InvokeMethod("GetObjFromDoc", new object[] { DocId });
        }

        public int GetObjFromDocEx(int DocId, int Flags)
        {
            return (int)m_elo.InvokeMethod("GetObjFromDocEx", new object[] { DocId, Flags });
        }

        public int GetObjFromGuid(string objectGuid)
        {
            return (int)m_elo.InvokeMethod("GetObjFromGuid", new object[] { objectGuid });
        }

        public int GetObjMaskNo()
        {
            return (int)m_elo.InvokeMethod("GetObjMaskNo", new object[0]);
        }

        /// <summary>
        /// ObjId and RefNo are sent as given. RemoveRef below takes the same kind of pair under
        /// different names.
        /// </summary>
        public string GetObjRef(int ObjId, int RefNo)
        {
            return (string)m_elo.InvokeMethod("GetObjRef", new object[] { ObjId, RefNo });
        }

        /// <summary>
        /// Four arguments with PageNumber as an int and Flags last. The rectangle list comes back
        /// as one string for the caller to parse.
        /// </summary>
        public string GetOcrRectList(string FileName, int PageNumber, string SearchText, int Flags)
        {
            return (string)m_elo.InvokeMethod("GetOcrRectList", new object[] { FileName, PageNumber, SearchText, Flags });
        }

        public int GetPopupObjId()
        {
            return (int)m_elo.InvokeMethod("GetPopupObjId", new object[0]);
        }
        
        public string GetPostDir()
        {
            return (string)m_elo.InvokeMethod("GetPostDir", new object[0]);
        }

        public string GetRegInfo(int regMode)
        {
            return (string)m_elo.InvokeMethod("GetRegInfo", new object[] { regMode });
        }

        public string GetScriptButton(int tabSheet, int buttonIndex)
        {
            return (string)m_elo.InvokeMethod("GetScriptButton", new object[] { tabSheet, buttonIndex });
        }

        public string GetScriptEvent(string eventName, int mode)
        {
            return (string)m_elo.InvokeMethod("GetScriptEvent", new object[] { eventName, mode });
        }

        /// <summary>
        /// Mode, Delimiter and MaxLength go across unchanged, so truncation and delimiter handling
        /// are done by the client.
        /// </summary>
        public string GetTreePath(int Mode, string Delimiter, int MaxLength)
        {
            return (string)m_elo.InvokeMethod("GetTreePath", new object[] { Mode, Delimiter, MaxLength });
        }

        public string GetUILanguage()
        {
            return (string)m_elo.InvokeMethod("GetUILanguage", new object[0]);
        }

        public int GetVTInfo(int objectID, string fileName)
        {
            return (int)m_elo.InvokeMethod("GetVTInfo", new object[] { objectID, fileName });
        }

        public int GotoId(int objectID)
        {
            return (int)m_elo.InvokeMethod("GotoId", new object[] { objectID });
        }

        public int GotoPath(string objectIDList)
        {
            return (int)m_elo.InvokeMethod("GotoPath", new object[] { objectIDList });
        }

        public int Import(string importSourcePath, int parentID, int selID)
        {
            return (int)m_elo.InvokeMethod("Import", new object[] { importSourcePath, parentID, selID });
        }

        /// <summary>
        /// The force flag is an int, not a bool, sent exactly as given.
        /// </summary>
        public int ImportScript(string scriptFileName, int forceOverWrite)
        {

            return (int)m_elo.InvokeMethod("ImportScript", new object[] { scriptFileName, forceOverWrite });
        }

        public int ImportWorkflow(string templateFileName)
        {
            return (int)m_elo.InvokeMethod("ImportWorkflow", new object[] { templateFileName });
        }

        /// <summary>
        /// This is the first call a COM-created instance needs. It only assigns m_elo, so OpenSave
        /// stays null and m_disposed keeps its value.
        /// </summary>
        public void Init(string progid)
        {

            m_elo = new ComWrapper(progid);
        }

        public int InsertDocAttachment(int objectID, string docFileName)
        {
            return (int)m_elo.InvokeMethod("InsertDocAttachment", new object[] { objectID, docFileName });
        }

        public int InsertDocAttachmentEx(int objectID, string docFileName, string comment, string version)
        {
            return (int)m_elo.InvokeMethod("InsertDocAttachmentEx", new object[] { objectID, docFileName, comment, version });
        }

        public int InsertProjectOptions(string projectName, int major, int minor, string value)
        {
            return (int)m_elo.InvokeMethod("InsertProjectOptions", new object[] { projectName, major, minor, value });
        }

        public int InsertRef(int objectID, int oldParent, int newParent, int checkTypes)
        {
            return (int)m_elo.InvokeMethod("InsertRef", new object[] { objectID, oldParent, newParent, checkTypes });
        }

        /// <summary>
        /// The parameter names keep the client's casing; the int flag sits between the id and the
        /// file name.
        /// </summary>
        public int InsertVTRep(int ObjId, int Flag, string FileName)
        {
            return (int)m_elo.InvokeMethod("InsertVTRep", new object[] { ObjId, Flag, FileName });
        }

        public string IntToDate(int intValue)
        {
            return (string)m_elo.InvokeMethod("IntToDate", new object[] { intValue });
        }

        public int LoadPostImg(string fileName, int flags)
        {
            return (int)m_elo.InvokeMethod("LoadPostImg", new object[] { fileName, flags });
        }

        public string LoadUserName(int userID)
        {
            return (string)m_elo.InvokeMethod("LoadUserName", new object[] { userID });
        }

        public int LockObject(int objectID, int actionCode)
        {
            return (int)m_elo.InvokeMethod("LockObject", new object[] { objectID, actionCode });
        }

        /// <summary>
        /// User name, password and archive name go to the client as plain strings in that order.
        /// The int result is the client's reply.
        /// </summary>
        public int Login(string userName, string password, string archiveName)
        {
            return (int)m_elo.InvokeMethod("Login", new object[] { userName, password, archiveName });
        }

        public int LookupDocType(string fileName, int defaultType)
        {
            return (int)m_elo.InvokeMethod("LookupDocType", new object[] { fileName, defaultType });
        }

        /// <summary>
        /// The hash string is sent as given. LookupHistMD5Ext adds a mode and calls a separately
        /// named client method.
        /// </summary>
        public int LookupHistMD5(string md5hash)
        {
            return (int)m_elo.InvokeMethod("LookupHistMD5", new object[] { md5hash });
        }

        public int LookupHistMD5Ext(string md5hash, int mode)
        {
            return (int)m_elo.InvokeMethod("LookupHistMD5Ext", new object[] { md5hash, mode });
        }

        public int LookupIndex(string objectIndex)
        {
            return (int)m_elo.InvokeMethod("LookupIndex", new object[] { objectIndex });
        }

        public int LookupKeyName(string keyName)
        {
            return (int)m_elo.InvokeMethod("LookupKeyName", new object[] { keyName });
        }

        public int LookupMaskName(string maskName)
        {
            return (int)m_elo.InvokeMethod("LookupMaskName", new object[] { maskName });
        }

        public int LookupUserName(string userName)
        {
            return (int)m_elo.InvokeMethod("LookupUserName", new object[] { userName });
        }

        /// <summary>
        /// Seven arguments with source before target and page numbers before the transparency and
        /// offsets. MergeImagesEx adds Flags as an eighth.
        /// </summary>
        public int MergeImages(string sFileSrc, string sFileTgt, int iPageSrc, int iPageTgt, int lTransp, int X, int Y)
        {
            return (int)m_elo.InvokeMethod("MergeImages", new object[] { sFileSrc, sFileTgt, iPageSrc, iPageTgt, lTransp, X, Y });
        }

        public int MergeImagesEx(string sFileSrc, string sFileTgt, int iPageSrc, int iPageTgt, int lTransp, int X, int Y, int Flags)
        {
            return (int)m_elo.InvokeMethod("MergeImagesEx", new object[] { sFileSrc, sFileTgt, iPageSrc, iPageTgt, lTransp, X, Y, Flags });
        }

        public int MergePostPages()
        {
            return (int)m_elo.InvokeMethod("MergePostPages", new object[0]);
        }

        /// <summary>
        /// MovePostboxFile and MovePostboxFile2 call different client methods. The second adds a
        /// report parameter string at the end.
        /// </summary>
        public int MovePostboxFile(string sDataFile, int iUser, int Mode)
        {
            return (int)m_elo.InvokeMethod("MovePostboxFile", new object[] { sDataFile, iUser, Mode });
        }

        public int MovePostboxFile2(string sDataFile, int iUser, int Mode, string sReportParam)
        {
            return (int)m_elo.InvokeMethod("MovePostboxFile2", new object[] { sDataFile, iUser, Mode, sReportParam });
        }

        public int MoveToArchive(string objectIndex)
        {
            return (int)m_elo.InvokeMethod("MoveToArchive", new object[] { objectIndex });
        }

        public int MoveToArchiveEx(string objectIndex, string version, string comment)
        {
            return (int)m_elo.InvokeMethod("MoveToArchiveEx", new object[] { objectIndex, version, comment });
        }

        /// <summary>
        /// Shows the dialog through the client, so the call blocks until the client returns the int
        /// result.
        /// </summary>
        public int MsgBox(string message, string caption, int buttons)
        {
            return (int)m_elo.InvokeMethod("MsgBox", new object[] { message, caption, buttons });
        }

        public string NextActivity(string SQLString)
        {
            return (string)m_elo.InvokeMethod("NextActivity", new object[] { SQLString });
        }

        /// <summary>
        /// The OCR calls (OcrClearRect, OcrAddRect, OcrAnalyze, OcrGetText, OcrGetPattern) share no
        /// state in this class. Any rectangle list or analysis result lives in the client between
        /// them.
        /// </summary>
        public int OcrAddRect(string rectangle)
        {
            return (int)m_elo.InvokeMethod("OcrAddRect", new object[] { rectangle });
        }

        public int OcrAnalyze(string fileName, int pageIndex)
        {
            return (int)m_elo.InvokeMethod("OcrAnalyze", new object[] { fileName, pageIndex });
        }

        public int OcrAnalyzeEx(string fileName, int pageIndex, int mode)
        {
            return (int)m_elo.InvokeMethod("OcrAnalyzeEx", new object[] { fileName, pageIndex, mode });
        }

        public int OcrClearRect()
        {
            return (int)m_elo.InvokeMethod("OcrClearRect", new object[0]);
        }

        public string OcrGetPattern(int patternNumber)
        {
            return (string)m_elo.InvokeMethod("OcrGetPattern", new object[] { patternNumber });
        }

        public string OcrGetText(int textNumber)
        {
            return (string)m_elo.InvokeMethod("OcrGetText", new object[] { textNumber });
        }

        public int OcrPattern(int prepareText, string pattern, string text)
        {
            return (int)m_elo.InvokeMethod("OcrPattern", new object[] { prepareText, pattern, text });
        }

        public int OpenChildNodes()
        {
            return (int)m_elo.InvokeMethod("OpenChildNodes", new object[0]);
        }

        /// <summary>
        /// Opens a client dialog by type number. It is unrelated to the OpenSave property, which
        /// returns a local helper object.
        /// </summary>
        public int OpenSaveDialog(int Typ)
        {
            return (int)m_elo.InvokeMethod("OpenSaveDialog", new object[] { Typ });
        }

        public int OrientFile(string fileName)
        {
            return (int)m_elo.InvokeMethod("OrientFile", new object[] { fileName });
        }

        public int PostBoxLineSelected(int LineNo)
        {
            return (int)m_elo.InvokeMethod("PostBoxLineSelected", new object[] { LineNo });
        }

        /// <summary>
        /// PrepareObject and PrepareObjectEx send the same three ints to different client methods.
        /// Nothing here records which object was prepared.
        /// </summary>
        public int PrepareObject(int objectID, int objectType, int maskNumber)
        {
            return (int)m_elo.InvokeMethod("PrepareObject", new object[] { objectID, objectType, maskNumber });
        }

        public int PrepareObjectEx(int objectID, int objectType, int maskNumber)
        {
            return (int)m_elo.InvokeMethod("PrepareObjectEx", new object[] { objectID, objectType, maskNumber });
        }

        public int PrepareReplSet(int objectID)
        {
            return (int)m_elo.InvokeMethod("PrepareReplSet", new object[] { objectID });
        }

        /// <summary>
        /// Six arguments with MitDialog first. Device and port strings are sent unchanged.
        /// </summary>
        public int PrintDocument(int MitDialog, string DeviceName, string Port, int FromPage, int ToPage, int Copies)
        {
            return (int)m_elo.InvokeMethod("PrintDocument", new object[] { MitDialog, DeviceName, Port, FromPage, ToPage, Copies });
        }

        /// <summary>
        /// Seven arguments, four ints and then three strings. The ACL strings are passed untouched.
        /// </summary>
        public int PromoteAcl(int iObjId, int iShowResult, int iExact, int UpdateVal, string mAcl, string mAdd, string mDel)
        {
            return (int)m_elo.InvokeMethod("PromoteAcl", new object[] { iObjId, iShowResult, iExact, UpdateVal, mAcl, mAdd, mDel });
        }

        /// <summary>
        /// Returns the option as a string. SetOption below writes one and also returns a string.
        /// </summary>
        public string QueryOption(int optionNumber)
        {
            return (string)m_elo.InvokeMethod("QueryOption", new object[] { optionNumber });
        }

        public int QueryReplSet(int replSetNumber)
        {
            return (int)m_elo.InvokeMethod("QueryReplSet", new object[] { replSetNumber });
        }

        public string ReadActivity(string guidActivity)
        {
            return (string)m_elo.InvokeMethod("ReadActivity", new object[] { guidActivity });
        }

        /// <summary>
        /// The barcode descriptor string and mask number go to the client. Read values come back
        /// through GetBarcode by index.
        /// </summary>
        public int ReadBarcodes(string sourceFile, string barcodeDescriptor, int maskNumber, int readMultiple)
        {
            return (int)m_elo.InvokeMethod("ReadBarcodes", new object[] { sourceFile, barcodeDescriptor, maskNumber, readMultiple });
        }

        public int ReadColorInfo(int colorNumber)
        {
            return (int)m_elo.InvokeMethod("ReadColorInfo", new object[] { colorNumber });
        }

        public string ReadKey(int keyNumber)
        {
            return (string)m_elo.InvokeMethod("ReadKey", new object[] { keyNumber });
        }

        public int ReadObjMask(int maskNumber)
        {
            return (int)m_elo.InvokeMethod("ReadObjMask", new object[] { maskNumber });
        }

        public string ReadSwl(string groupName, string parent, string delimiter)
        {
            return (string)m_elo.InvokeMethod("ReadSwl", new object[] { groupName, parent, delimiter });
        }

        public int ReadUser(int userID)
        {
            return (int)m_elo.InvokeMethod("ReadUser", new object[] { userID });
        }

        public string ReadUserProperty(int propertyNumber)
        {
            return (string)m_elo.InvokeMethod("ReadUserProperty", new object[] { propertyNumber });
        }

        /// <summary>
        /// Four ints in FlowID, NodeID, EloObjID, Flags order. The node data is not copied into the
        /// Node* properties by this class.
        /// </summary>
        public int ReadWFNode(int FlowID, int NodeID, int EloObjID, int Flags)
        {
            return (int)m_elo.InvokeMethod("ReadWFNode", new object[] { FlowID, NodeID, EloObjID, Flags });
        }

        public int ReadWv(int wvID)
        {
            return (int)m_elo.InvokeMethod("ReadWv", new object[] { wvID });
        }

        public int ReloadWv()
        {
            return (int)m_elo.InvokeMethod("ReloadWv", new object[0]);
        }

        /// <summary>
        /// The date parameter is a string passed unparsed between the path id and the mode.
        /// </summary>
        public int RemoveDocs(int PathId, string Grenzdatum, int Mode)
        {
            return (int)m_elo.InvokeMethod("RemoveDocs", new object[] { PathId, Grenzdatum, Mode });
        }

        public int RemoveRef(int objectID, int refNumber)
        {
            return (int)m_elo.InvokeMethod("RemoveRef", new object[] { objectID, refNumber });
        }

        public int ResetFlowNode()
        {
            return (int)m_elo.InvokeMethod("ResetFlowNode", new object[0]);
        }

        public int RotateFile(string fileName, int degrees)
        {
            return (int)m_elo.InvokeMethod("RotateFile", new object[] { fileName, degrees });
        }

        public int RunEloScript(string scriptName)
        {
            return (int)m_elo.InvokeMethod("RunEloScript", new object[] { scriptName });
        }

        public int SaveDocumentPage(string fileName, int pageIndex, int quality)
        {
            return (int)m_elo.InvokeMethod("SaveDocumentPage", new object[] { fileName, pageIndex, quality });
        }

        public int SaveDocumentZoomed(string fileName, int zoomFactor, int quality)
        {
            return (int)m_elo.InvokeMethod("SaveDocumentZoomed", new object[] { fileName, zoomFactor, quality });
        }

        /// <summary>
        /// The SaveModeType argument is boxed as the enum rather than sent as a plain int.
        /// </summary>
        public int SaveObject(SaveModeType mode)
        {
            return (int)m_elo.InvokeMethod("SaveObject", new object[] { mode });
        }

        /// <summary>
        /// SearchListLineId and SearchListLineSelected take the same line number but call separate
        /// client methods.
        /// </summary>
        public int SearchListLineId(int lineNumber)
        {
            return (int)m_elo.InvokeMethod("SearchListLineId", new object[] { lineNumber });
        }

        public int SearchListLineSelected(int lineNumber)
        {
            return (int)m_elo.InvokeMethod("SearchListLineSelected", new object[] { lineNumber });
        }

        public int SelectAllPostBoxLines()
        {
            return (int)m_elo.InvokeMethod("SelectAllPostBoxLines", new object[0]);
        }

        public int SelectArcListLine(int lineNumber)
        {
            return (int)m_elo.InvokeMethod("SelectArcListLine", new object[] { lineNumber });
        }

        public int SelectCurrentNode()
        {
            return (int)m_elo.InvokeMethod("SelectCurrentNode", new object[0]);
        }

        public int SelectLine(int lineNumber)
        {
            return (int)m_elo.InvokeMethod("SelectLine", new object[] { lineNumber });
        }

        public int SelectNode(int nodeNumber)
        {
            return (int)m_elo.InvokeMethod("SelectNode", new object[] { nodeNumber });
        }

        public int SelectPostBoxLine(int lineNumber)
        {
            return (int)m_elo.InvokeMethod("SelectPostBoxLine", new object[] { lineNumber });
        }

        /// <summary>
        /// Adds a mode to SelectPostBoxLine's argument list and calls its own client method.
        /// </summary>
        public int SelectPostBoxLineEx(int lineNumber, int mode)
        {
            return (int)m_elo.InvokeMethod("SelectPostBoxLineEx", new object[] { lineNumber, mode });
        }

        public int SelectRootNode()
        {
            return (int)m_elo.InvokeMethod("SelectRootNode", new object[0]);
        }

        public int SelectSearchListLine(int lineNumber)
        {
            return (int)m_elo.InvokeMethod("SelectSearchListLine", new object[] { lineNumber });
        }

        public int SelectTreePath(string treePath)
        {
            return (int)m_elo.InvokeMethod("SelectTreePath", new object[] { treePath });
        }

        /// <summary>
        /// The second string follows the tree path and is passed as given.
        /// </summary>
        public int SelectTreePathEx(string treePath, string defAnsicht)
        {
            return (int)m_elo.InvokeMethod("SelectTreePathEx", new object[] { treePath, defAnsicht });
        }

        public int SelectUser(int suppressOwnName)
        {
            return (int)m_elo.InvokeMethod("SelectUser", new object[] { suppressOwnName });
        }

        public int SelectUserEx(int selectFlags)
        {
            return (int)m_elo.InvokeMethod("SelectUserEx", new object[] { selectFlags });
        }

        /// <summary>
        /// Takes the ViewType enum and sends it boxed, while SelectWorkArea below takes a plain int
        /// with the same parameter name.
        /// </summary>
        public int SelectView(ViewType viewNumber)
        {
            return (int)m_elo.InvokeMethod("SelectView", new object[] { viewNumber });
        }

        public int SelectWorkArea(int viewNumber)
        {
            return (int)m_elo.InvokeMethod("SelectWorkArea", new object[] { viewNumber });
        }

        public string SelList(string listName)
        {
            return (string)m_elo.InvokeMethod("SelList", new object[] { listName });
        }

        public int SeparateTiffFile(string fileName, int scanProfile, int delimiterPage, int emptyPage)
        {
            return (int)m_elo.InvokeMethod("SeparateTiffFile", new object[] { fileName, scanProfile, delimiterPage, emptyPage });
        }

        public int SetCookie(string ident, string value)
        {
            return (int)m_elo.InvokeMethod("SetCookie", new object[] { ident, value });
        }

        /// <summary>
        /// The attribute value is always sent as a string, whatever the attribute's type. Typing is
        /// left to the client.
        /// </summary>
        public int SetObjAttrib(int attributeNumber, string value)
        {
            return (int)m_elo.InvokeMethod("SetObjAttrib", new object[] { attributeNumber, value });
        }

        public int SetObjAttribFlags(int attributeNumber, MaskFieldFlags flags)
        {
            return (int)m_elo.InvokeMethod("SetObjAttribFlags", new object[] { attributeNumber, flags });
        }

        public int SetObjAttribKey(int attributeNumber, string keyValue)
        {
            return (int)m_elo.InvokeMethod("SetObjAttribKey", new object[] { attributeNumber, keyValue });
        }

        public int SetObjAttribMax(int attributeNumber, int max)
        {
            return (int)m_elo.InvokeMethod("SetObjAttribMax", new object[] { attributeNumber, max });
        }

        public int SetObjAttribMin(int attributeNumber, int min)
        {
            return (int)m_elo.InvokeMethod("SetObjAttribMin", new object[] { attributeNumber, min });
        }

        public int SetObjAttribName(int attributeNumber, string name)
        {
            return (int)m_elo.InvokeMethod("SetObjAttribName", new object[] { attributeNumber, name });
        }

        public int SetObjAttribType(int attributeNumber, MaskFieldType type)
        {
            return (int)m_elo.InvokeMethod("SetObjAttribType", new object[] { attributeNumber, type });
        }

        /// <summary>
        /// Returns a string from the client even though it is a setter-style call.
        /// </summary>
        public string SetOption(int optionNumber, string value)
        {
            return (string)m_elo.InvokeMethod("SetOption", new object[] { optionNumber, value });
        }

        public int SetReplSet(int replSetNumber, int status)
        {
            return (int)m_elo.InvokeMethod("SetReplSet", new object[] { replSetNumber, status });
        }

        public int SetScriptButton(int tabSheet, int buttonIndex, string scriptName, int visible)
        {
            return (int)m_elo.InvokeMethod("SetScriptButton", new object[] { tabSheet, buttonIndex, scriptName, visible });
        }

        public int SetScriptEvent(string eventName, string scriptName, int mode)
        {
            return (int)m_elo.InvokeMethod("SetScriptEvent", new object[] { eventName, scriptName, mode });
        }

        /// <summary>
        /// The lock flag is an int sent unchanged; the class tracks no lock state.
        /// </summary>
        public int SetScriptLock(int lockEnabled)
        {
            return (int)m_elo.InvokeMethod("SetScriptLock", new object[] { lockEnabled });
        }

        public int SetScriptMenu(int tabSheet, string scriptName)
        {
            return (int)m_elo.InvokeMethod("SetScriptMenu", new object[] { tabSheet, scriptName });
        }

        public int SetSSOPassword(string domainName)
        {
            return (int)m_elo.InvokeMethod("SetSSOPassword", new object[] { domainName });
        }

        public int ShowActivities(int mode, string sqlString)
        {
            return (int)m_elo.InvokeMethod("ShowActivities", new object[] { mode, sqlString });
        }

        public int ShowAutoDlg()
        {
            return (int)m_elo.InvokeMethod("ShowAutoDlg", new object[0]);
        }

        public int ShowDocInverted()
        {
            return (int)m_elo.InvokeMethod("ShowDocInverted", new object[0]);
        }

        /// <summary>
        /// Calls the client's method of this name, not a .NET thread sleep. The caller is blocked
        /// until the client returns.
        /// </summary>
        public int Sleep(int flags, int delay)
        {
            return (int)m_elo.InvokeMethod("Sleep", new object[] { flags, delay });
        }

        public int SortSearchList(int column, int sortOption)
        {
            return (int)m_elo.InvokeMethod("SortSearchList", new object[] { column, sortOption });
        }

        public string SplitFileName(string filePath, int mode)
        {
            return (string)m_elo.InvokeMethod("SplitFileName", new object[] { filePath, mode });
        }

        public int StartFlow(int mode, int objectID)
        {
            return (int)m_elo.InvokeMethod("StartFlow", new object[] { mode, objectID });
        }

        /// <summary>
        /// Adds an instance name and a template file to StartFlow's arguments and calls a
        /// separately named client method.
        /// </summary>
        public int StartFlowEx(int mode, int objectID, string wfInstanceName, string wfTemplateFile)
        {
            return (int)m_elo.InvokeMethod("StartFlowEx", new object[] { mode, objectID, wfInstanceName, wfTemplateFile });
        }

        public int StartScan(int actionCode, int pageSize)
        {
            return (int)m_elo.InvokeMethod("StartScan", new object[] { actionCode, pageSize });
        }

        /// <summary>
        /// Sends the text to the client and returns its int reply.
        /// </summary>
        public int Status(string text)
        {
            return (int)m_elo.InvokeMethod("Status", new object[] { text });
        }

        public int StoreDirect()
        {
            return (int)m_elo.InvokeMethod("StoreDirect", new object[0]);
        }

        public int StoreKeyword()
        {
            return (int)m_elo.InvokeMethod("StoreKeyword", new object[0]);
        }

        public int StoreMulti()
        {
            return (int)m_elo.InvokeMethod("StoreMulti", new object[0]);
        }

        public int ToClipboard(string text)
        {
            return (int)m_elo.InvokeMethod("ToClipboard", new object[] { text });
        }

        /// <summary>
        /// The script name is sent as a string with the start id and depth. The client walks the
        /// tree, and this class sees only the final int.
        /// </summary>
        public int TreeWalk(int mode, int startObjectID, int maxDepth, string scriptName)
        {
            return (int)m_elo.InvokeMethod("TreeWalk", new object[] { mode, startObjectID, maxDepth, scriptName });
        }

        public int UnselectAllPostBoxLines()
        {
            return (int)m_elo.InvokeMethod("UnselectAllPostBoxLines", new object[0]);
        }

        public int UnselectArcListLine(int lineNumber)
        {
            return (int)m_elo.InvokeMethod("UnselectArcListLine", new object[] { lineNumber });
        }

        public int UnselectLine(int lineNumber)
        {
            return (int)m_elo.InvokeMethod("UnselectLine", new object[] { lineNumber });
        }

        public int UnselectPostBoxLine(int LineNo)
        {
            return (int)m_elo.InvokeMethod("UnselectPostBoxLine", new object[] { LineNo });
        }

        public int UnselectSearchListLine(int lineNumber)
        {
            return (int)m_elo.InvokeMethod("UnselectSearchListLine", new object[] { lineNumber });
        }

        /// <summary>
        /// UpdateDocument and UpdateDocumentEx call different client methods. The Ex form adds
        /// version and comment strings, in that order.
        /// </summary>
        public int UpdateDocument(int objectID, int status, string docFilePath)
        {
            return (int)m_elo.InvokeMethod("UpdateDocument", new object[] { objectID, status, docFilePath });
        }

        public int UpdateDocumentEx(int objectID, int status, string docFilePath, string version, string comment)
        {
            return (int)m_elo.InvokeMethod("UpdateDocumentEx", new object[] { objectID, status, docFilePath, version, comment });
        }

        public int UpdateNote()
        {
            return (int)m_elo.InvokeMethod("UpdateNote", new object[0]);
        }

        /// <summary>
        /// Takes no arguments and acts on whatever object the client currently holds, since this
        /// class passes no id.
        /// </summary>
        public int UpdateObject()
        {
            return (int)m_elo.InvokeMethod("UpdateObject", new object[0]);
        }

        public int UpdatePostbox()
        {
            return (int)m_elo.InvokeMethod("UpdatePostbox", new object[0]);
        }

        public int UpdatePostboxEx(int mode, int line)
        {
            return (int)m_elo.InvokeMethod("UpdatePostboxEx", new object[] { mode, line });
        }

        public int UpdateReplSet(int Flags)
        {
            return (int)m_elo.InvokeMethod("UpdateReplSet", new object[] { Flags });
        }

        /// <summary>
        /// Parameter names are kept as they stand. The three strings go in Gruppe, Parent, Wort
        /// order.
        /// </summary>
        public int UpdateSw(string Gruppe, string Parent, string Wort)
        {
            return (int)m_elo.InvokeMethod("UpdateSw", new object[] { Gruppe, Parent, Wort });
        }

        /// <summary>
        /// Asks the client for its version number; the class reports nothing about itself.
        /// </summary>
        public int Version()
        {
            return (int)m_elo.InvokeMethod("Version", new object[0]);
        }

        public int WriteActivity(string activity)
        {
            return (int)m_elo.InvokeMethod("WriteActivity", new object[] { activity });
        }

        public int WriteColorInfo(int colorNumber)
        {
            return (int)m_elo.InvokeMethod("WriteColorInfo", new object[] { colorNumber });
        }

        public int WriteKey(int keyNumber, string keyName)
        {
            return (int)m_elo.InvokeMethod("WriteKey", new object[] { keyNumber, keyName });
        }

        public int WriteObjMask()
        {
            return (int)m_elo.InvokeMethod("WriteObjMask", new object[0]);
        }

        public int WriteUser()
        {
            return (int)m_elo.InvokeMethod("WriteUser", new object[0]);
        }

        /// <summary>
        /// The property number and value string are sent unchanged. ReadUserProperty above reads
        /// one back by number.
        /// </summary>
        public int WriteUserProperty(int propertyNumber, string value)
        {
            return (int)m_elo.InvokeMethod("WriteUserProperty", new object[] { propertyNumber, value });
        }

        public int WriteWv(int wvID)
        {
            return (int)m_elo.InvokeMethod("WriteWv", new object[] { wvID });
        }

        /// <summary>
        /// The last forwarding method. Like the others, it fails with NullReferenceException if
        /// called before Init or after Dispose.
        /// </summary>
        public int WvListInvalidate()
        {
            return (int)m_elo.InvokeMethod("WvListInvalidate", new object[0]);
        }
        #endregion
        #endregion
    }
}
