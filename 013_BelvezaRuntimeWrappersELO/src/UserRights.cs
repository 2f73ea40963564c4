/*
 * Permission bits carried by the UserFlags property. Each member is a separate power of two from
 * 0x1 to 0x10000000, so a user's rights are combined with OR and tested with AND.
 */
using System.Runtime.InteropServices;

namespace Belveza.Runtime.Wrappers.ELO
{
	//
	// https://www.elo-integration-doku.de/integration/webhilfe_de/img_gswhilfe/ui_gswhilfe/_hilfeintro.htm
	//
	[ComVisible(true)]
	public enum UserRights
	{
		/// <summary>
		/// Example: Administrator | EditDocs is 0x09, and (flags &amp; EditDocs) != 0 then tests
		/// that single right.
		/// </summary>
		Administrator = 0x00000001,
		EditSystem = 0x00000002,
		EditArc = 0x00000004,
		EditDocs = 0x00000008,
		ChangePwd = 0x00000010,
		ChangeRevision = 0x00000020,
		EditAnwender = 0x00000040,
		WFAdministrate = 0x00000080,
		WFStart = 0x00000100,
		DelDocs = 0x00000200,
		DelSord = 0x00000400,
		Archivar = 0x00000800,
		SAPAdmin = 0x00001000,
		Import = 0x00002000,
		Export = 0x00004000,
		EditMask = 0x00008000,
		EditScript = 0x00010000,
		EditDelDate = 0x00020000,
		EditSWL = 0x00040000,
		DeleteReadonly = 0x00080000,
		EditRepl = 0x00100000,
		ChangeAcl = 0x00200000,
		IgnoreAcl = 0x00400000,
		EditScan = 0x00800000,
		ChangeMask = 0x01000000,
		ActProj = 0x02000000,
		ChangePath = 0x04000000,
		NoLogin = 0x08000000,
		/// <summary>
		/// DelVersion uses bit 28, so every member fits the default int underlying type without
		/// reaching the sign bit.
		/// </summary>
		DelVersion = 0x10000000
	}
}
