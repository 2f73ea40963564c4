using System.IO;
using System.Management.Automation;
using System.Net.Mail;
using System.Reflection;

namespace CalriZa
{
    [Cmdlet(VerbsData.Export, "ELOMailMessage")]
    public class ExportELOMailMessageCmd : Cmdlet
    {
        [Parameter(HelpMessage = "EML file name", Mandatory = true)]
        public string EMLFileName { get; set; }

        [Parameter(HelpMessage = "instance of message", Mandatory = true)]
        public MailMessage Message { get; set; }


        protected override void ProcessRecord()
        {
            base.ProcessRecord();

            var assembly = typeof(SmtpClient).Assembly;
            var mailWriterType = assembly.GetType("System.Net.Mail.MailWriter");
            using (var fileStream = File.Create(EMLFileName))
            {
                // Get reflection info for MailWriter contructor
                var mailWriterContructor =
                    mailWriterType.GetConstructor(
                        BindingFlags.Instance | BindingFlags.NonPublic,
                        null,
                        new[] { typeof(Stream) },
                        null);

                // Construct MailWriter object with our FileStream
                var mailWriter = mailWriterContructor.Invoke(new object[] { fileStream });

                // Get reflection info for Send() method on MailMessage
                var sendMethod =
                    typeof(MailMessage).GetMethod(
                        "Send",
                        BindingFlags.Instance | BindingFlags.NonPublic);

                // Call method passing in MailWriter
                sendMethod.Invoke(
                    Message,
                    BindingFlags.Instance | BindingFlags.NonPublic,
                    null,
                    new[] { mailWriter, true, true },
                    null);

                // Finally get reflection info for Close() method on our MailWriter
                var closeMethod =
                    mailWriter.GetType().GetMethod(
                        "Close",
                        BindingFlags.Instance | BindingFlags.NonPublic);

                // Call close method
                closeMethod.Invoke(
                    mailWriter,
                    BindingFlags.Instance | BindingFlags.NonPublic,
                    null,
                    new object[] { },
                    null);
            }
        }
    }
}
