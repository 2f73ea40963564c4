/*
 * Asks the index server on the current connection to reload, either fully or only its scripts when
 * ScriptsOnly is set. It prints a confirmation through the host UI rather than the pipeline.
 */
namespace CalriZa
{
    [System.Management.Automation.Cmdlet("Invoke", "PELRIRIOReload")]
    public class InvokePELRIRIOReloadCmd : IXCmdlet
    {
        #region Parameters

        [System.Management.Automation.Parameter(Mandatory = false,
                                                HelpMessage = "Invoke scripts reload only")]
        public System.Management.Automation.SwitchParameter ScriptsOnly
        {
            get; set;
        } = new System.Management.Automation.SwitchParameter(false);

        #endregion

        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            // -ScriptsOnly:$false is present but false, so it takes the full reload branch.
            if (ScriptsOnly.IsPresent && ScriptsOnly.ToBool())
            {
                this.Connection.IXConnection.Ix.reloadScripts();
                this.Host.UI.WriteLine("IndexServer scripts have been reloaded");

                return;
            }
            else
            {
                this.Connection.IXConnection.Ix.reload();
                this.Host.UI.WriteLine("IndexServer has been reloaded");
            }
        }
    }
}
