/*
 * Creates a reminder on one stored object. It loads the object to copy its guid, id and type onto
 * a new reminder, fills in memo, sender and dates from the parameters, then checks the reminder in
 * for the receiver.
 */
using JalteTia.IndexServer;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using System;
using System.Management.Automation;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Add, "ELOReminder")]
    public class AddELOReminderCmd : IXCmdlet
    {
        [Parameter(Mandatory = false, HelpMessage = "Expand destination group")]
        public bool ExpandGroups { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Memo text for the reminder")]
        public string Memo { get; set; }

        [Parameter(Mandatory = true, HelpMessage = "Object id target for the reminder")]
        public string ObjectID { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Sender of the reminder")]
        public string Sender { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Receiver of the reminder")]
        public string Receiver { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Due date of the reminder")]
        public DateTime? DueDate { get; set; }

        [Parameter(Mandatory = false, HelpMessage = "Date of presentation to the user")]
        public DateTime? PromptDate { get; set; }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // Fetched only so that its guid, id and type can be copied onto the reminder.
            Sord s = Connection.IXConnection.Ix.checkoutSord(ObjectID, SordC.mbLean, LockC.NO);

            Reminder remind = ((IXServicePortIFAuth)Connection.IXConnection.Ix).createReminder(ObjectID);
            // Without a non-empty Memo, the description stays as createReminder returned it.
            if (!String.IsNullOrEmpty(Memo)) remind.desc = Memo;
            
            // A numeric Sender such as "12" sets senderId. Any other text, or none, goes to
            // senderName, so an omitted Sender leaves senderName null.
            if (Int32.TryParse(Sender, out int senderId))
            {
                remind.senderId = senderId;
            } else
            {
                remind.senderName = Sender;
            }
            remind.objGuid = s.guid;
            remind.objId = s.id;
            remind.objType = s.type;

            if(PromptDate.HasValue)
            {
                // Only year, month and day are kept, as eight digits, so the time of day in
                // PromptDate is dropped.
                remind.promptDateIso = PromptDate.Value.ToString("yyyyMMdd");
            }

            if (DueDate.HasValue)
            {
                remind.dueDateIso = DueDate.Value.ToString("yyyyMMdd");
            }
            ((IXServicePortIFAuth)Connection.IXConnection.Ix).checkinReminder(remind, new String[] { Receiver }, ExpandGroups, LockC.NO);
        }
    }
}
