/*
 * Moves one object under a new parent through the index server, reading the object's current
 * parent first to decide between copySord and refSord. Failures are reported as non-terminating
 * errors tagged with SourceID, so a pipeline of moves keeps going.
 */
using JalteTia;
using System;
using System.Management.Automation;


namespace CalriZa
{
    [System.Management.Automation.CmdletAttribute(System.Management.Automation.VerbsCommon.Move, "ELOObject")]

    public class MoveELOObjectCmd : IXCmdlet
    {
        #region Parameters

        [System.Management.Automation.ParameterAttribute(Mandatory = true)]
        public string SourceID
        {get
            {
                return m_sourceID;
            }
            set
            {
                m_sourceID = value;
            }
        }

        [System.Management.Automation.ParameterAttribute(Mandatory = true)]
        public string TargetID
        {get
            {
                return m_targetID;
            }
            set
            {
                m_targetID = value;
            }
        }

        public string TargetPath
        {
            get
            {
                return m_targetPath;
            }
            set
            {
                m_targetPath = value;
            }
        }
                #endregion

        /// <summary>
        /// A manSortIndex of -1 means a plain move with no CopyInfo; any other value asks for a
        /// reference at that manual sort position instead.
        /// </summary>
        protected void MoveObject(string guidObject, string guidParent, int manSortIndex)
        {
            try
            {
                // The object is read without a lock, only to learn its parent id.
                IndexServer.EditInfo edt = Connection.IXConnection.Ix.checkoutSord(guidObject, IndexServer.EditInfoC.mbSordLean, IndexServer.LockC.NO);
                IndexServer.CopySordZ copyTypeFlag = IndexServer.CopySordC.MOVE;

                // A parent id of 0 leads to refSord with "0" as the old parent, which links the
                // object under guidParent; all other objects go through copySord.
                if (edt.sord.parentId != 0)
                {

                    IndexServer.CopyInfo cpyInfo = null;
                    if (manSortIndex != -1)
                    {
                        cpyInfo = new IndexServer.CopyInfo();
                        cpyInfo.manSortIdx = manSortIndex;
                        copyTypeFlag = IndexServer.CopySordC.REFERENCE;
                    }
                    Connection.IXConnection.Ix.copySord(guidParent, guidObject, cpyInfo, copyTypeFlag);
                }
                else
                      Connection.IXConnection.Ix.refSord("0", guidParent, guidObject, -1);
                base.WriteVerbose("MoveObject on ObjectGUID:=" + guidObject + ", ParentGUID:=" + guidParent + " commited successfully");
            }
            catch (Exception ex)
            {
                base.WriteError(new ErrorRecord(ex, "ERRMOVE", ErrorCategory.InvalidOperation, SourceID));
            }
        }

        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            // The index is always -1 here, so this cmdlet never takes the REFERENCE branch of
            // MoveObject.
            int manSortIndex = -1;

            MoveObject(SourceID, TargetID, manSortIndex);
        }
        private string m_sourceID = null;
        private string m_targetID = null;
        private string m_targetPath = null;
    }
}
