/*
 * Checks out packages from the package service and writes each one as an ELOPackage. With an Id,
 * the checkout info lists that single name or GUID; without one, nameOrGuids is left unset. The
 * checkout uses LockC.NO, so no lock is requested. Nothing is written when the result has no
 * package data.
 */
using System.Collections.Generic;
using System.Management.Automation;
using Belveza.Runtime.Wrappers.ELOIndexServerBS;
using Belveza.Runtime.Wrappers.ELOIndexServerBS.Objects;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.Get, "ELOPackage")]
    [OutputType(typeof(ELOPackage))]
    public class GetELOPackageCmd: IXCmdlet
    {
        [Parameter (Mandatory=false)]
        public string Id
        {get;set;}

        // Methods
        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            JalteTia.IndexServer.PackageCheckoutInfo info = new JalteTia.IndexServer.PackageCheckoutInfo();
            if (!string.IsNullOrEmpty(this.Id))
            {
                info.nameOrGuids=new List<string>();
                info.nameOrGuids.Add(this.Id);
            }

            JalteTia.IndexServer.PackageDataZ data = new JalteTia.IndexServer.PackageDataZ(1049599L);
            JalteTia.IndexServer.PackageResult result = this.Connection.IXConnection.bclient.PackageService.checkoutPackages(info, data, JalteTia.IndexServer.LockC.NO);
            if (result.packageDataList != null && result.packageDataList.Count>0)
            {
                foreach (JalteTia.IndexServer.PackageData pack in result.packageDataList)
                {
                    this.WriteObject(new ELOPackage(pack, null));
                }
            }
        }
    }
}
