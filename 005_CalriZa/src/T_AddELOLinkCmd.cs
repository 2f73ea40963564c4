/*
 * Defines two cmdlets. One links two objects through a wrapper over the IX connection; the other
 * creates a note on an object and checks it in. The note type is given as text and resolved by
 * reflection to a public static field of NoteC. An optional user id is resolved to the owner's id
 * and name before check-in.
 */
using JalteTia.IndexServer;
using System;
using System.Management.Automation;

namespace CalriZa
{
    /// <summary>
    /// Adds an ELO link
    /// </summary>
    [Cmdlet(VerbsCommon.Add, "ELOLink")]
    public class AddELOLinkCmd : IXCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage = "Source object id")]
        public string SourceObjectId { get; set; }
        [Parameter(Mandatory = true, HelpMessage = "Target object id")]
        public string TargetObjectId { get; set; }
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // The wrapper is disposed right after the single AddLink call.
            using (var wrapper = new Belveza.Runtime.Wrappers.ELOIndexServerBS.PELRIRIOWrapper(Connection.IXConnection.Ix))
            {
                wrapper.AddLink(SourceObjectId, TargetObjectId);
            }
        }
    }

    [Cmdlet(VerbsCommon.Add, "ELONote")]
    public class AddELONoteCmd : IXCmdlet
    {
        [Parameter(Mandatory = true, HelpMessage = "Target object id")]
        public string ObjectID { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Color of the note")]
        public int? Color { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Page number (only for annotations)")]
        public int? PageNumber { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Owner/creator of the note")]
        public string UserID { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "X-Position (only for annotations)")]
        public int XPos { get; set; }
        [Parameter(Mandatory = false, HelpMessage = "Y-Position (only for annotations)")]
        public int YPos { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Type of the note (Personal,Stamp,Normal)")]
        public string Type { get; set; }
        [Parameter(Mandatory = true, HelpMessage = "Content of the note")]
        public string Text { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // The note is only prepared here; nothing is stored until checkinNotes at the end.
            var newNote = Connection.IXConnection.Ix.createNote(ObjectID);
            if (Color != null) newNote.color = Color.Value;
            // The field name is TYPE_ plus the upper-cased Type, so normal gives TYPE_NORMAL. An
            // empty Type gives TYPE_STAMP.
            string typeRef = "TYPE_";
            if (!string.IsNullOrEmpty(Type))
                typeRef += Type.ToUpper();
            else
                typeRef += "STAMP";
            var postitTypes = typeof(NoteC).GetMember(typeRef, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetField);
            // An unknown name writes a non-terminating error and returns before check-in, so no
            // note is created.
            if ((postitTypes == null) || (postitTypes.Length == 0))
            {
                WriteError(new System.Management.Automation.ErrorRecord(new Exception("Invalid type " + Type), "1000", System.Management.Automation.ErrorCategory.ObjectNotFound, null));
                return;
            }
            int postitType = (int)((System.Reflection.FieldInfo)postitTypes[0]).GetValue(null);

            // Positions are always set, to 0 when not passed. Color and page number keep the
            // created note's values unless they are given.
            newNote.XPos = XPos;
            newNote.YPos = YPos;
            newNote.desc = Text;
            newNote.type = postitType;
            if (PageNumber != null) newNote.pageNo = PageNumber.Value;
            if (!string.IsNullOrEmpty(UserID))
            {
                // Only the first returned user supplies the owner id and name.
                var users = Connection.IXConnection.Ix.checkoutUsers(new string[] { UserID }, CheckoutUsersC.BY_IDS_RAW, LockC.NO);
                newNote.ownerId = users[0].id;
                newNote.ownerName = users[0].name;
            }
            Connection.IXConnection.Ix.checkinNotes(ObjectID, new JalteTia.IndexServer.Note[] { newNote }, NoteC.mbAll, LockC.NO);
        }
    }
}
