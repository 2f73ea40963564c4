/*
 * Creates a WebClient, sets credentials and query string values from the parameters, and writes
 * the client for the caller to use. Credentials are set only for a non-empty UserName.
 */
using System;
using System.Management.Automation;
using System.Collections;
using Belveza.Management.Wmi;
using Belveza.Management.Windows.SystemNativeWrappers.IO;
using Belveza.Security;
using Belveza.Utils;
using Belveza.Management.Services;
using Newtonsoft.Json;
using System.Net;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.New, "ELOWebClient")]
    [OutputType(typeof(WebClient))]
    public class NewELOWebClientCmd: PSCmdlet
    {
        [Parameter(Mandatory=false)]
        public Hashtable Values
        {get;set;}

        [Parameter(Mandatory=false)]
        public Hashtable QueryString
        {get;set;}

        [Parameter(Mandatory=false)]
        public string Password
        {get;set;}

        [Parameter(Mandatory=false)]
        public string UserName
        {get;set;}
        

        [Parameter(Mandatory=false)]
        public SwitchParameter PreAuthenticate
        {get;set;}

        // Methods
        protected override void ProcessRecord()
        {
            base.ProcessRecord();
            var wc = new WebClient();
            if (!string.IsNullOrEmpty(this.UserName))
            {
                string pass = this.Password;
                // A password that Utils.IsEncrypted reports as encrypted is decrypted before it
                // goes into the NetworkCredential, and any other password is used as given.
                if (Utils.IsEncrypted(pass))
                    pass=Utils.DecryptPassword(pass);
                var crd=new NetworkCredential(this.UserName, pass);

                wc.Credentials=crd;
            }

            if (this.QueryString!=null)
            {
                foreach (DictionaryEntry de in this.QueryString)
                {
                    // Each query entry is stored as text through Convert.ToString, so a numeric
                    // value 5 becomes "5".
                    wc.QueryString[Convert.ToString(de.Key)]=Convert.ToString(de.Value);
                }
            }

            this.WriteObject(wc);


        }
    }
}
