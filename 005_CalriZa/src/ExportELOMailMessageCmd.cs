/*
 * Provides the Export-ELOMailMessage cmdlet, which writes a MailMessage to an .eml file by driving
 * the non-public mail-writing code of System.Net.Mail through reflection. It builds a MailWriter
 * over a new file stream, has the message serialize itself into that writer, then closes the
 * writer. At the constructor and send steps it tries one member shape and falls back to the other
 * when the first is absent.
 */
using System.IO;
using System.Management.Automation;
using System.Net.Mail;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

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

            // MailWriter is internal, so it is looked up by name in the assembly that holds
            // SmtpClient.
            var assembly = typeof(SmtpClient).Assembly;
            // Every member used below is non-public, so each lookup passes BindingFlags.NonPublic
            // and each call goes through Invoke.
            var mailWriterType = assembly.GetType("System.Net.Mail.MailWriter");
            // File.Create creates the file or truncates an existing one. The stream is disposed
            // only after the writer's Close has run inside this block; the fallback constructor
            // receives true as its second argument.
            using (var fileStream = File.Create(EMLFileName))
            {
                // Get reflection info for MailWriter contructor
                var mailWriterContructor =
                    mailWriterType.GetConstructor(
                        BindingFlags.Instance | BindingFlags.NonPublic,
                        null,
                        new[] { typeof(Stream) },
                        null);

                // Construct MailWriter object with our FileStream (.NET: MailWriter(Stream, bool encodeDefault))
                var mailWriter = mailWriterContructor != null ? mailWriterContructor.Invoke(new object[] { fileStream })
                    : mailWriterType.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(Stream), typeof(bool) }, null).Invoke(new object[] { fileStream, true });

                // Get reflection info for Send() method on MailMessage
                var sendMethod =
                    typeof(MailMessage).GetMethod(
                        "Send",
                        BindingFlags.Instance | BindingFlags.NonPublic);

                // Call method passing in MailWriter (.NET has SendAsync<TIOAdapter>(writer, sendEnvelope, allowUnicode, token) instead, synchronous with its SyncReadWriteAdapter)
                if (sendMethod == null)
                    ((Task)typeof(MailMessage).GetMethod("SendAsync", BindingFlags.Instance | BindingFlags.NonPublic).MakeGenericMethod(assembly.GetType("System.Net.SyncReadWriteAdapter"))
                        .Invoke(Message, new[] { mailWriter, true, true, CancellationToken.None })).GetAwaiter().GetResult();
                else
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
