/*
 * Declares the COM-visible contract of an automation object. Three name-based members give
 * late-bound property and method access through strings and object values. Alongside them sit a
 * large set of typed properties and typed methods, whose arguments use the enums declared beside
 * this interface. The fixed Guid gives the interface a stable identity for COM clients, so its
 * member list and order are part of that identity.
 */
using System;
using System.Runtime.InteropServices;


namespace Belveza.Runtime.Wrappers.ELO
{
    /// <summary>
    /// With ComVisible and no ComInterfaceType attribute, interop exposes this as a dual interface
    /// whose vtable slots follow declaration order. Inserting, removing or reordering members
    /// shifts the slots that early-bound clients compiled against this Guid depend on.
    /// </summary>
    [ComVisible(true)]
    [Guid("15de9c0d-afdb-4949-b6a3-e257d71b49cd")]
    public interface IELOAutomationObject
    {
        /// <summary>
        /// Late-bound read: the property is picked by its name string at run time, so the compiler
        /// cannot check the name, and the result comes back as object and must be cast by the
        /// caller.
        /// </summary>
        object GetProperty(string propertyName);
        /// <summary>
        /// Late-bound call: arguments travel in a System.Array, which may hold any element type, so
        /// argument count and types are matched against the target only at run time, never by the
        /// compiler.
        /// </summary>
        object InvokeMethod(string methodName, Array parameters);
        /// <summary>
        /// Late-bound write, the counterpart of GetProperty; val is object, so an int or enum
        /// argument is boxed at the call.
        /// </summary>
        void SetProperty(string propertyName, object val);

        /// <summary>
        /// Get-only members such as this one, ObjGuid, ObjLock and WindowState declare no setter,
        /// so code typed against this interface can read but never assign them.
        /// </summary>
        int ActionKey { get; }
        string ActivePostFile { get; set; }
        int ActiveUserId { get; }
        string Activity { get; set; }
        int AttId { get; set; }
        string AutoDlgResult { get; }
        string CheckInOutFileName { get; set; }
        int CheckInOutObjID { get; }
        int ColorInfo { get; set; }
        string ColorName { get; set; }
        int ColorNo { get; set; }
        string DelOutlookName { get; }
        /// <summary>
        /// Identifier properties like DocId, NodeId and UserId are plain int with no enum or
        /// wrapper type, so nothing in the signature stops an object ID from being passed where a
        /// document ID is expected.
        /// </summary>
        int DocId { get; set; }
        int DocKind { get; set; }
        int DocPath { get; set; }
        int DocTPath { get; set; }
        int EditDlgActive { get; set; }
        string FilterText { get; set; }
        int IsWFLine { get; set; }
        string LookupDelimiter { get; set; }
        int MaskFlags { get; set; }
        int MaskKey { get; set; }
        int MaxResultSet { get; set; }
        int MinDocLevel { get; set; }
        int NodeAction { get; }
        /// <summary>
        /// Date-named properties such as this one are typed string, so their values cross the
        /// interface as text rather than as DateTime.
        /// </summary>
        string NodeActivateDate { get; set; }
        string NodeActivateScript { get; set; }
        int NodeAlertFromBegin { get; set; }
        int NodeAlertUser { get; set; }
        int NodeAlertWait { get; set; }
        int NodeAllowActivate { get; set; }
        int NodeAvailable { get; set; }
        string NodeComment { get; set; }
        string NodeDelayDate { get; set; }
        int NodeDepartment { get; set; }
        int NodeFlowId { get; set; }
        string NodeFlowName { get; set; }
        int NodeId { get; set; }
        string NodeName { get; set; }
        int NodeObjectID { get; set; }
        int NodePrio { get; set; }
        string NodeTerminateDate { get; set; }
        string NodeTerminateScript { get; set; }
        int NodeType { get; set; }
        int NodeUser { get; set; }
        string NodeYesNoCondition { get; set; }
        string NoteAcl { get; set; }
        int NoteOwner { get; set; }
        string NoteText { get; set; }
        int NoteType { get; set; }
        string ObjAcl { get; set; }
        string ObjBarcodeInfo { get; set; }
        int ObjFlags { get; set; }
        string ObjGuid { get; }
        string ObjIDate { get; set; }
        string ObjIndex { get; set; }
        int ObjInfo { get; set; }
        int ObjLock { get; }
        int ObjMainParent { get; set; }
        int ObjMaskNo { get; set; }
        string ObjMemo { get; set; }
        string ObjMemoInfo { get; set; }
        string ObjMName { get; set; }
        int ObjOwner { get; set; }
        string ObjSDate { get; set; }
        string ObjShort { get; set; }
        string ObjSIDate { get; set; }
        string ObjSReg { get; set; }
        int ObjStatus { get; set; }
        string ObjSVDate { get; set; }
        int ObjType { get; set; }
        int ObjTypeEx { get; set; }
        string ObjVDate { get; set; }
        string ObjXDate { get; set; }
        string OfficeMaskNo { get; }
        int OkEnabled { get; }
        /// <summary>
        /// The only property whose type is neither int, string nor an enum; it is get-only, so
        /// callers receive that object but cannot replace it through this interface.
        /// </summary>
        ELOOpenSaveWrapper OpenSave { get; }
        string OutlookName { get; }
        int PopupObjID { get; set; }
        int PrintDocListTabs { get; set; }
        int ScriptActionKey { get; set; }
        string SearchListColumns { get; set; }
        int SigId { get; set; }
        string TextParam { get; set; }
        /// <summary>
        /// Typed as UserRights, so callers combine and test permission bits with | and &amp;
        /// instead of a raw int; casting an int here keeps every bit, even ones UserRights does not
        /// name.
        /// </summary>
        UserRights UserFlags { get; set; }
        int UserGroup { get; set; }
        string UserGroups { get; set; }
        int UserId { get; set; }
        string UserKeys { get; set; }
        string UserName { get; set; }
        int UserParent { get; set; }
        string UserTerminate { get; set; }
        string ViewFileName { get; set; }
        string WFComment { get; set; }
        string WFFlowName { get; set; }
        string WFName { get; set; }
        string WFOwner { get; set; }
        string WFStatus { get; set; }
        int WindowState { get; }
        string WvCreateDate { get; set; }
        string WvDate { get; set; }
        string WvDesc { get; set; }
        string WvDueDate { get; set; }
        int WvIdent { get; set; }
        int WvNew { get; set; }
        int WvParent { get; set; }
        int WvParentType { get; set; }
        int WvParentTypeEx { get; set; }
        int WvPrio { get; set; }
        string WvShort { get; set; }
        int WvUserFrom { get; set; }
        int WvUserOwner { get; set; }

        /// <summary>
        /// Methods begin here. Most return int and take plain int codes; only some parameters are
        /// narrowed to enums such as AutoDlgItemType, NoteType, CheckOutMode, CheckPageMode,
        /// SaveModeType and ViewType.
        /// </summary>
        int ActivateFlow(int flowID, int objectID, int flowUser, string flowName);
        int ActivateFlowNode();
        /// <summary>
        /// Type takes AutoDlgItemType values 1 to 4, but a cast 0 or 5 still compiles, because enum
        /// parameters are not range-checked.
        /// </summary>
        int AddAutoDlgControl(AutoDlgItemType Type, int RasterInc, string Caption, string Default);
        int AddLink(int startObjectID, int targetObjectID);
        /// <summary>
        /// AddNote, AddNoteEx, AddNoteEx2 and AddNoteEx3 each repeat the previous parameter list
        /// and append more: first pageNo, x and y, then color, then acl.
        /// </summary>
        int AddNote(int objectID, NoteType noteTypeID, string noteText);
        int AddNoteEx(int objectID, NoteType noteTypeID, string noteText, int pageNo, int x, int y);
        int AddNoteEx2(int objectID, NoteType noteTypeID, string noteText, int pageNo, int x, int y, int color);
        int AddNoteEx3(int objectID, NoteType noteTypeID, string noteText, int pageNo, int x, int y, int color, string acl);
        int AddPostboxFile(string fileName);
        int AddSignature(int objectID, string signatureFile);
        string AddSw(string group, string parent, string word);
        int AddThesaurus(int listID, int groupID, int priority, string value);
        int AddVirtualEntry(string shortDescription, string fileInfo, int objectType, int color, int flags);
        int ArcListLineId(int lineNumber);
        int ArcListLineSelected(int lineNumber);
        int AssignWorkflowUser(int lineNumber, int userID, int flags);
        void BringToFront();
        int CheckFile(int optionNumber, string fileName);
        /// <summary>
        /// modeMask is typed CheckFileHashModeMask, whose only named bit is 0x80; other bits can
        /// still be passed by casting.
        /// </summary>
        int CheckFileHash(string headerMessage, string fileName, CheckFileHashModeMask modeMask);
        int CheckIn(string fileName);
        int CheckInEx(string fileName, string comment, string version);
        string CheckObjAcl(int objectID);
        /// <summary>
        /// Returns string rather than the int that CheckIn returns; checkoutMode takes CheckOutMode
        /// values 0 to 2.
        /// </summary>
        string CheckOut(int objectID, CheckOutMode checkoutMode);
        /// <summary>
        /// mode is a CheckPageMode bit set, so CheckForEmptyPages | CheckForDelimiterPages passes
        /// 0x03.
        /// </summary>
        int CheckPage(CheckPageMode mode, int hitLevel);
        int CheckUpdate(int doCheck);
        int ClickOn(string componentName);
        int CloseActivateDocDlg(int mode);
        string CollectChildList(int objectID);
        string CollectLinks(int objectID, int mode);
        /// <summary>
        /// CollectWvEx repeats CollectWv's four parameters and adds Filter as a fifth.
        /// </summary>
        int CollectWv(int UserId, string StartDate, string EndDate, int Prio);
        int CollectWvEx(int UserId, string StartDate, string EndDate, int Prio, string Filter);
        int ConfirmWorkflow(int line, string caption, string comment, int activateAll, int flags);
        int ConfirmWorkflowEx(int flowID, int nodeID, int objectID, int department, string caption, string comment, int activateAll, int flags);
        int CreateAutoDlg(string Caption);
        int CreateCounter(string counterName, int initialValue);
        int CreatePreSharedKey(string directory, string userName, string password, string computer);
        string CreateStructure(string arcPath, int startID);
        int CreateViewer(string exportPath, string arcName, string destPath);
        /// <summary>
        /// DateToInt and IntToDate have mirrored signatures, string to int and int to string.
        /// </summary>
        int DateToInt(string date);
        void DebugOut(string message);
        int DeleteFlow(int flowID, int objectID);
        int DeleteMask(int maskNumber);
        int DeleteNote();
        int DeleteObj(int objectID);
        int DeleteProjectOptions(string projectName);
        int DeleteSwl(string groupName, string parent);
        int DeleteWv(int wvID, int userOwner);
        int DeleteWvLine(int lineNumber);
        /// <summary>
        /// Dispose is an ordinary member here. The interface does not extend IDisposable, so a
        /// using statement on a variable of this interface type does not compile, and Dispose must
        /// be called explicitly.
        /// </summary>
        void Dispose();
        /// <summary>
        /// DoCheckInOut2 replaces ctrl with filterExtension and fileName. DoCheckInOut3 keeps that
        /// list and appends flags and sinfo after minimize.
        /// </summary>
        int DoCheckInOut(int hwndParent, string dlgTitle, string shortName, string desc, string xdate, int ctrl, int minimize);
        int DoCheckInOut2(int hwndParent, string dlgTitle, string shortName, string desc, string xdate, string filterExtension, string fileName, int minimize);
        int DoCheckInOut3(int hwndParent, string dlgTitle, string shortName, string desc, string xdate, string filterExtension, string fileName, int minimize, int flags, string sinfo);
        int DoEditObject();
        int DoEditObjectEx(int mode, int handle, int minimize);
        int DoExecute(string fileName);
        int DoExecuteEx(string fileName, string param, string dirName, string action, int mode);
        int DoFullTextSearch(string searchString, int searchOption);
        int DoInvisibleSearch();
        int DoSearch();
        int DoSearchEx(string selectObject, int mode);
        int DoSearchSel(string selectObject);
        int DoSelArcTree(int hwndParent, string title, int registersOnly, int minimizeELO);
        string EditActivity(string activityInfo);
        int EditWv(int wvID, int parentID);
        int EloWindow(string displayMode);
        int Export(string dstPath, int exportType, int parentID, int options, string docTypes, string startDate, string endDate, string objectIDList);
        int FindFirstNote();
        int FindFirstWv(int objectID);
        int FindFlowTemplate(string templateName);
        int FindNextNote();
        int FindNextWv();
        int FindUser(string userName);
        int FindUserEx(string userName, int mode);
        int FreezeDoc(int objectID);
        string FromClipboard();
        string GetArchiveName(int archiveID);
        int GetArcKey();
        string GetArcName();
        string GetAutoDlgValue(int index);
        string GetBarcode(int barcodeIndex);
        int GetChildNode();
        string GetCookie(string cookieName);
        string GetCounter(string counterName, int doIncrement);
        string GetCounterList();
        string GetDocExt(int objectID, int status);
        int GetDocFromObj(int objectID, int status);
        string GetDocRefComment(int objectID, int documentID);
        string GetDocumentExt(int docID);
        int GetDocumentOrientation(string fileName, int pageIndex);
        string GetDocumentPath(int objectID, int status);
        string GetDocumentPathName(int docId);
        string GetDocumentPathVersion(int objectID, int status, int version);
        int GetDocumentSize(int docID);
        int GetEntryId(int lineNumber);
        string GetEntryName(int objectID);
        string GetGuidFromObj(int objectID);
        int GetHistDoc(int hitNumber);
        int GetHistObj(int hitNumber);
        string GetIndexGroups(string groupCol, string selCol, string selVal);
        int GetLastDocId();
        int GetLastVersionTimeStamp(int objectID, int status);
        string GetListEntry(int listIndex);
        string GetMD5Hash(string fileName);
        string GetNodeList(int mode);
        /// <summary>
        /// The attribute accessors pair with the SetObjAttrib members below, each keyed by the same
        /// int attributeNumber. Their types match: string for value, key and name; int for min and
        /// max; MaskFieldFlags for flags and MaskFieldType for type.
        /// </summary>
        string GetObjAttrib(int attributeNumber);
        /// <summary>
        /// Returns MaskFieldFlags, so several bits may be set at once; test one with (flags &amp;
        /// MaskFieldFlags.ReadOnly) != 0 rather than with equality.
        /// </summary>
        MaskFieldFlags GetObjAttribFlags(int attributeNumber);
        string GetObjAttribKey(int attributeNumber);
        int GetObjAttribMax(int attributeNumber);
        int GetObjAttribMin(int attributeNumber);
        string GetObjAttribName(int attributeNumber);
        /// <summary>
        /// Returns MaskFieldType, a single choice whose named values run from 0 to 12, so it is
        /// compared with == rather than by bit tests.
        /// </summary>
        MaskFieldType GetObjAttribType(int attributeNumber);
        int GetObjFromDoc(int DocId);
        int GetObjFromDocEx(int DocId, int Flags);
        int GetObjFromGuid(string objectGuid);
        int GetObjMaskNo();
        string GetObjRef(int ObjId, int RefNo);
        string GetOcrRectList(string FileName, int PageNumber, string SearchText, int Flags);
        int GetPopupObjId();
        string GetPostDir();
        string GetRegInfo(int regMode);
        string GetScriptButton(int tabSheet, int buttonIndex);
        string GetScriptEvent(string eventName, int mode);
        string GetTreePath(int Mode, string Delimiter, int MaxLength);
        string GetUILanguage();
        int GetVTInfo(int objectID, string fileName);
        int GotoId(int objectID);
        int GotoPath(string objectIDList);
        int Import(string importSourcePath, int parentID, int selID);
        int ImportScript(string scriptFileName, int forceOverWrite);
        int ImportWorkflow(string templateFileName);
        void Init(string progid);
        int InsertDocAttachment(int objectID, string docFileName);
        int InsertDocAttachmentEx(int objectID, string docFileName, string comment, string version);
        int InsertProjectOptions(string projectName, int major, int minor, string value);
        int InsertRef(int objectID, int oldParent, int newParent, int checkTypes);
        int InsertVTRep(int ObjId, int Flag, string FileName);
        string IntToDate(int intValue);
        int LoadPostImg(string fileName, int flags);
        string LoadUserName(int userID);
        int LockObject(int objectID, int actionCode);
        int Login(string userName, string password, string archiveName);
        int LookupDocType(string fileName, int defaultType);
        int LookupHistMD5(string md5hash);
        int LookupHistMD5Ext(string md5hash, int mode);
        int LookupIndex(string objectIndex);
        int LookupKeyName(string keyName);
        int LookupMaskName(string maskName);
        int LookupUserName(string userName);
        /// <summary>
        /// MergeImagesEx repeats MergeImages' seven parameters and appends Flags.
        /// </summary>
        int MergeImages(string sFileSrc, string sFileTgt, int iPageSrc, int iPageTgt, int lTransp, int X, int Y);
        int MergeImagesEx(string sFileSrc, string sFileTgt, int iPageSrc, int iPageTgt, int lTransp, int X, int Y, int Flags);
        int MergePostPages();
        int MovePostboxFile(string sDataFile, int iUser, int Mode);
        int MovePostboxFile2(string sDataFile, int iUser, int Mode, string sReportParam);
        int MoveToArchive(string objectIndex);
        int MoveToArchiveEx(string objectIndex, string version, string comment);
        int MsgBox(string message, string caption, int buttons);
        string NextActivity(string SQLString);
        int OcrAddRect(string rectangle);
        int OcrAnalyze(string fileName, int pageIndex);
        int OcrAnalyzeEx(string fileName, int pageIndex, int mode);
        int OcrClearRect();
        string OcrGetPattern(int patternNumber);
        string OcrGetText(int textNumber);
        int OcrPattern(int prepareText, string pattern, string text);
        int OpenChildNodes();
        int OpenSaveDialog(int Typ);
        int OrientFile(string fileName);
        int PostBoxLineSelected(int LineNo);
        int PrepareObject(int objectID, int objectType, int maskNumber);
        int PrepareObjectEx(int objectID, int objectType, int maskNumber);
        int PrepareReplSet(int objectID);
        int PrintDocument(int MitDialog, string DeviceName, string Port, int FromPage, int ToPage, int Copies);
        int PromoteAcl(int iObjId, int iShowResult, int iExact, int UpdateVal, string mAcl, string mAdd, string mDel);
        string QueryOption(int optionNumber);
        int QueryReplSet(int replSetNumber);
        string ReadActivity(string guidActivity);
        int ReadBarcodes(string sourceFile, string barcodeDescriptor, int maskNumber, int readMultiple);
        int ReadColorInfo(int colorNumber);
        string ReadKey(int keyNumber);
        int ReadObjMask(int maskNumber);
        string ReadSwl(string groupName, string parent, string delimiter);
        int ReadUser(int userID);
        string ReadUserProperty(int propertyNumber);
        int ReadWFNode(int FlowID, int NodeID, int EloObjID, int Flags);
        int ReadWv(int wvID);
        int ReloadWv();
        int RemoveDocs(int PathId, string Grenzdatum, int Mode);
        int RemoveRef(int objectID, int refNumber);
        int ResetFlowNode();
        int RotateFile(string fileName, int degrees);
        int RunEloScript(string scriptName);
        int SaveDocumentPage(string fileName, int pageIndex, int quality);
        int SaveDocumentZoomed(string fileName, int zoomFactor, int quality);
        /// <summary>
        /// mode is SaveModeType, 1 or 2; default(SaveModeType) is 0 and names neither.
        /// </summary>
        int SaveObject(SaveModeType mode);
        int SearchListLineId(int lineNumber);
        int SearchListLineSelected(int lineNumber);
        int SelectAllPostBoxLines();
        int SelectArcListLine(int lineNumber);
        int SelectCurrentNode();
        int SelectLine(int lineNumber);
        int SelectNode(int nodeNumber);
        int SelectPostBoxLine(int lineNumber);
        int SelectPostBoxLineEx(int lineNumber, int mode);
        int SelectRootNode();
        int SelectSearchListLine(int lineNumber);
        int SelectTreePath(string treePath);
        int SelectTreePathEx(string treePath, string defAnsicht);
        int SelectUser(int suppressOwnName);
        int SelectUserEx(int selectFlags);
        /// <summary>
        /// viewNumber is typed ViewType here, while SelectWorkArea's viewNumber is a plain int, so
        /// ViewType values reach SelectWorkArea only by cast.
        /// </summary>
        int SelectView(ViewType viewNumber);
        int SelectWorkArea(int viewNumber);
        string SelList(string listName);
        int SeparateTiffFile(string fileName, int scanProfile, int delimiterPage, int emptyPage);
        int SetCookie(string ident, string value);
        int SetObjAttrib(int attributeNumber, string value);
        int SetObjAttribFlags(int attributeNumber, MaskFieldFlags flags);
        int SetObjAttribKey(int attributeNumber, string keyValue);
        int SetObjAttribMax(int attributeNumber, int max);
        int SetObjAttribMin(int attributeNumber, int min);
        int SetObjAttribName(int attributeNumber, string name);
        int SetObjAttribType(int attributeNumber, MaskFieldType type);
        string SetOption(int optionNumber, string value);
        int SetReplSet(int replSetNumber, int status);
        int SetScriptButton(int tabSheet, int buttonIndex, string scriptName, int visible);
        int SetScriptEvent(string eventName, string scriptName, int mode);
        int SetScriptLock(int lockEnabled);
        int SetScriptMenu(int tabSheet, string scriptName);
        int SetSSOPassword(string domainName);
        int ShowActivities(int mode, string sqlString);
        int ShowAutoDlg();
        int ShowDocInverted();
        int Sleep(int flags, int delay);
        int SortSearchList(int column, int sortOption);
        string SplitFileName(string filePath, int mode);
        int StartFlow(int mode, int objectID);
        /// <summary>
        /// StartFlowEx keeps StartFlow's mode and objectID and appends wfInstanceName and
        /// wfTemplateFile.
        /// </summary>
        int StartFlowEx(int mode, int objectID, string wfInstanceName, string wfTemplateFile);
        int StartScan(int actionCode, int pageSize);
        int Status(string text);
        int StoreDirect();
        int StoreKeyword();
        int StoreMulti();
        int ToClipboard(string text);
        int TreeWalk(int mode, int startObjectID, int maxDepth, string scriptName);
        int UnselectAllPostBoxLines();
        int UnselectArcListLine(int lineNumber);
        int UnselectLine(int lineNumber);
        int UnselectPostBoxLine(int LineNo);
        int UnselectSearchListLine(int lineNumber);
        /// <summary>
        /// The trailing strings differ in order across the Ex variants. CheckInEx and
        /// InsertDocAttachmentEx take comment then version, while MoveToArchiveEx and
        /// UpdateDocumentEx take version then comment. Both are strings, so swapping them compiles
        /// silently.
        /// </summary>
        int UpdateDocument(int objectID, int status, string docFilePath);
        int UpdateDocumentEx(int objectID, int status, string docFilePath, string version, string comment);
        int UpdateNote();
        int UpdateObject();
        int UpdatePostbox();
        int UpdatePostboxEx(int mode, int line);
        int UpdateReplSet(int Flags);
        int UpdateSw(string Gruppe, string Parent, string Wort);
        int Version();
        int WriteActivity(string activity);
        int WriteColorInfo(int colorNumber);
        int WriteKey(int keyNumber, string keyName);
        int WriteObjMask();
        int WriteUser();
        int WriteUserProperty(int propertyNumber, string value);
        int WriteWv(int wvID);
        /// <summary>
        /// As the last member, this is the point where new members can be appended without shifting
        /// the existing vtable slots.
        /// </summary>
        int WvListInvalidate();
    }
}
