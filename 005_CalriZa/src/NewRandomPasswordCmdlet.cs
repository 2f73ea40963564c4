/*
 * Generates a random password with PasswordGenerator and either writes it to the pipeline or
 * copies it to the clipboard. The generator is configured in a fixed order: character classes,
 * then minimum and maximum length, then the mask. specDone records whether anything other than the
 * mask was set, so that a mask combined with other options raises a warning. The password can
 * optionally go through Utils.EncryptPassword before it leaves the cmdlet.
 */
using System;
using System.Management.Automation;
using Belveza.PowerShell;
using Belveza.PowerShell.PELRIRIOWrapper;
using Belveza.Security;
using JalteTia.IndexServer;

namespace CalriZa
{
    [Cmdlet(VerbsCommon.New, "RandomPassword")]
    public class NewRandomPasswordCmdlet : Cmdlet
    {
        #region Cmdlet parameters
        [Parameter(
            Mandatory = false,
            HelpMessage = "Minimum length of password")]
        [Alias("Min")]
        public Int32 MinLength { get; set; }

        [Parameter(
            Mandatory = false,
            HelpMessage = "Maximum length of password")]
        [Alias("Max")]
        public Int32 MaxLength { get; set; }

        [Parameter(
            Mandatory = false,
            HelpMessage = "Use complex characters")]
        public SwitchParameter Complex { get; set; }

        [Parameter(
            Mandatory = false,
            HelpMessage = "Use lower case letters")]
        public SwitchParameter Lower { get; set; }

        [Parameter(
            Mandatory = false,
            HelpMessage = "Use upper case letters")]
        public SwitchParameter Upper { get; set; }

        [Parameter(
            Mandatory = false,
            HelpMessage = "Use numbers")]
        public SwitchParameter Numbers { get; set; }

        [Parameter(
            Mandatory = false,
            HelpMessage = "Deterministic password mask (n=number,A=upper case letter,a=lower case letter,c=complex char)"
            )]
        public String Mask { get; set; }

        [Parameter(
            Mandatory = false,
            HelpMessage = "Copy password to clipboard")]
        public SwitchParameter Clipboard { get; set; }

        [Parameter(
            Mandatory = false,
            HelpMessage = "Encrypt password")]
        public SwitchParameter Encrypt { get; set; }


        #endregion

        override protected void ProcessRecord()
        {
            base.ProcessRecord();

            PasswordGenerator pwGenerator = new PasswordGenerator();
            // Set to true once any class switch or length is applied. It is read only to decide
            // whether the mask warning is shown.
            Boolean specDone = false;
            
            // The generator's own class defaults are replaced only when at least one class switch
            // is present, and then each class follows its switch exactly. Example: -Upper -Numbers
            // gives UseComplex false, UseLowerLetters false, UseUpperCaseLetters true and
            // UseNumbers true.
            if (Complex.ToBool() || Lower.ToBool() || Upper.ToBool() || Numbers.ToBool())
            {
                pwGenerator.UseComplex = false;
                pwGenerator.UseLowerLetters = false;
                pwGenerator.UseUpperCaseLetters = false;

                pwGenerator.UseComplex = Complex.ToBool();
                pwGenerator.UseUpperCaseLetters = Upper.ToBool();
                pwGenerator.UseLowerLetters = Lower.ToBool();
                pwGenerator.UseNumbers = Numbers.ToBool();
                specDone = true;
            }

            // Unbound Int32 parameters stay 0, so a zero or negative value leaves the generator's
            // own length limit in place.
            if (MinLength > 0)
            {
                pwGenerator.Minimum = MinLength;
                specDone = true;
            }

            if (MaxLength > 0)
            {
                pwGenerator.Maximum = MaxLength;
                specDone = true;
            }

            if (!String.IsNullOrEmpty(Mask))
            {
                pwGenerator.Mask = Mask;
                // The class and length settings were still assigned above; this step only writes a
                // warning.
                if (specDone)
                    WriteWarning("Mask has been specified. Ignoring other parameters");
            }

            String password = pwGenerator.Generate();

            // Encryption runs before the output choice, so with -Clipboard the encrypted text is
            // what gets copied.
            if (Encrypt.ToBool())
            {
                password = Utils.EncryptPassword(password);
            }

            // With -Clipboard set, nothing is written to the pipeline.
            if (!Clipboard.ToBool())
                WriteObject(password);
            else
                TextCopy.ClipboardService.SetText(password);

        }


    }
}
