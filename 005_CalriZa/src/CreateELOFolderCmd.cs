/*
 * Creates one folder under ParentID and writes its guid. With AlwaysNew the server prepares a
 * fresh sord, which is checked in directly. Otherwise a one-element path is checked in under the
 * parent. Mask, ACL string or ACL items are applied before check-in, and each one extends the
 * member mask so the server stores the value.
 */
using System;
using System.Management.Automation;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using JalteTia.IndexServer;
namespace CalriZa
{
	[Cmdlet("Create", "ELOFolder")]
	public class CreateELOFolderCmd:IXCmdlet
	{
		#region Member variables
		private String m_aclString=null;
		private String[] m_aclItems = null;
		private SwitchParameter m_alwaysNew= new SwitchParameter();
		private String m_maskName= null;
		private String m_parentID=null;
		private String m_shortName=null;
		private String m_type=null;
		#endregion

		#region Properties
		[Parameter ()]
		public String ACLString
		{
			get
			{
				return m_aclString;
			}
			set
			{
				
				m_aclString = value;
			}
		}
		[Parameter ()]
		public String[] ACLItems
		{
			get
			{
				return m_aclItems;
			}
			set
			{
				
				m_aclItems = value;
			}
		}
		[Parameter ( HelpMessage="Always generate a new object")]
		public SwitchParameter AlwaysNew
		{
			get
			{
				return m_alwaysNew;
			}
			set
			{
				
				m_alwaysNew = value;
			}
		}
		[Parameter ( HelpMessage="Mask name or id of new object")]
		public String MaskName
		{
			get
			{
				return m_maskName;
			}
			set
			{
				
				m_maskName = value;
			}
		}
		[Parameter( Mandatory = true, 
            HelpMessage = "Parent ID of the new folder" )]
		public String ParentID
		{
			get
			{
				return m_parentID;
			}
			set
			{
				
				m_parentID = value;
			}
		}
		[Parameter( Mandatory = true, 
            HelpMessage = "Short name of the folder" )]
		public String ShortName
		{
			get
			{
				return m_shortName;
			}
			set
			{
				
				m_shortName = value;
			}
		}
		[Parameter ( HelpMessage="Type name, guid or id of the folder")]
		public String Type
		{
			get
			{
				return m_type;
			}
			set
			{
				
				m_type = value;
			}
		}
		#endregion

		#region Overrides
		protected override void ProcessRecord()
		{
			base.ProcessRecord();
			bool alwaysNew = AlwaysNew.ToBool();
			// The server-prepared sord already carries parent and mask. The plain Sord used
			// otherwise holds only the fields set below.
			Sord s = alwaysNew ? 
                Connection.IXConnection.Ix.createSord(ParentID, MaskName, EditInfoC.mbSord).sord : 
                new Sord();
			// Starts from the lean member set. The ACL branches add bits so the chosen ACL field
			// is written.
			SordZ addz = SordC.mbLean;
			s.name = ShortName;
			if (!String.IsNullOrEmpty(MaskName))
			{
                using(PELRIRIOWrapper ew = Connection.CreateIXWrapper())
                {
				    s.maskName = MaskName;
                    // The lookup returns a negative value for an unknown name or id, which aborts
                    // before any check-in.
                    s.mask = ew.LookupMaskName(MaskName);
                    if (s.mask < 0)
                        throw new ArgumentException("Invalid mask " + MaskName);
                }
			}
            // ACLString wins when both are given, and ACLItems are then ignored.
            if (!String.IsNullOrEmpty(ACLString))
            {
                s.acl = ACLString;
                addz.bset |= 134217728L;
            }
            else if (ACLItems != null && ACLItems.Length > 0)
            {
                s.aclItems = Tools.ParseACLItems(Connection.IXConnection, ACLItems, false, null);
                addz.bset |= 1125899906842624L;
            }
			Int32 id;
			if (alwaysNew)
			{
				// checkinSord returns the numeric id. The sord is read back only to get the guid
				// written at the end.
				id = Connection.IXConnection.Ix.checkinSord(s, addz, 
                    LockC.NO);
				s = 
                    Connection.IXConnection.Ix.checkoutSord(id.ToString(), EditInfoC.mbOnlyId, 
                    LockC.NO).sord;
			}
			else
			{
				// The path holds just this folder, so the last id returned belongs to it.
				int[] ids = Connection.IXConnection.Ix.checkinSordPath(ParentID, new Sord[] { s }, 
                    addz);
				s = Connection.IXConnection.Ix.checkoutSord(ids[ids.Length - 1].ToString(), 
                    EditInfoC.mbOnlyId, LockC.NO).sord;
			}
            WriteObject(s.guid);
		}
        #endregion
    }
}
