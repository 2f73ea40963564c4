/*
 * Cmdlet that builds one QRCoder payload from whichever parameters are filled in and writes it to
 * the pipeline, either as the payload object or, with AsString, as its rendered string.
 * ProcessRecord tests the inputs in a fixed order: Wi-Fi, URL, phone-based messages, standalone
 * WhatsApp, then Girocode. The first match wins, so parameters meant for later kinds are ignored.
 * If nothing matches, nothing is written. SSID and Password belong to the AsString parameter set.
 */
using static QRCoder.PayloadGenerator;
using System.Management.Automation;
using System.Text.RegularExpressions;

namespace CalriZa.Barcode
{
   [Cmdlet(VerbsLifecycle.Build, "QRCodePayload")]
   [OutputType(typeof(Payload))]
   [OutputType(typeof(string), ParameterSetName = new string[] {"AsString"})]
   public class BuildQRCodePayload : PSCmdlet
   {

      [Parameter(Mandatory = false, HelpMessage = "Phone number for SMS/MMS/whatsapp")]
      public string PhoneNumber
      {
         get; set;
      }
      [Parameter(Mandatory = false, HelpMessage = "SMS message")]
      public string SMSMessage
      {
         get; set;
      }
      [Parameter(Mandatory = false, HelpMessage = "MMS message")]
      public string MMSMessage
      {
         get; set;
      }
      [Parameter(Mandatory = false, HelpMessage = "WhatsApp Message")]
      public string WhatsAppMessage
      {
         get; set;
      }
      [Parameter(Mandatory = false, HelpMessage = "URL to open")]
      public string Url
      {
         get; set;
      }
      [Parameter(Mandatory = false, HelpMessage = "IBAN of the Girocode")]
      public string IBAN
      {
         get; set;
      }

      [Parameter(Mandatory = false, HelpMessage = "BIC of the Girocode")]
      public string BIC
      {
         get; set;
      }
      [Parameter(Mandatory = false, HelpMessage = "Payment reference")]
      public string PaymentReference
      {
         get; set;
      }
      // Nullable so the Girocode branch can tell an omitted amount from zero. An explicit zero
      // still passes the HasValue check.
      [Parameter(Mandatory = false, HelpMessage = "Amount")]
      public decimal? Amount
      {
         get; set;
      }
      [Parameter(Mandatory = false, HelpMessage = "Receiver name for the SEPA payment")]
      public string ReceiverName
      {
         get; set;
      }

      [Parameter(Mandatory = false, HelpMessage = "return the payload as string", ParameterSetName = "AsString")]
      public SwitchParameter AsString
      {
         get; set;
      }

      // Setting SSID selects the Wi-Fi payload ahead of every other kind. The password is passed
      // as given and authentication is fixed to WPA.
      [Parameter(Mandatory = false, HelpMessage = "SSID of the wireless lan", ParameterSetName = "AsString")]
      public string SSID
      {
         get; set;
      }
      [Parameter(Mandatory = false, HelpMessage = "Password of the wireless lan", ParameterSetName = "AsString")]
      public string Password
      {
         get; set;
      }

      protected override void ProcessRecord()
      {
         base.ProcessRecord();

         Payload payload = null;
         if (!string.IsNullOrEmpty(SSID))
            payload = new WiFi(SSID, Password, WiFi.Authentication.WPA);
         else if (!string.IsNullOrEmpty(this.Url))
            payload = new QRCoder.PayloadGenerator.Url(this.Url);
         else if (!string.IsNullOrEmpty(PhoneNumber))
         {
            // With a phone number, the message fields are checked in the order SMS, MMS, WhatsApp.
            // When none is set, the payload encodes only the number itself.
            if (!string.IsNullOrEmpty(SMSMessage))
               payload = new SMS(this.PhoneNumber, SMSMessage);
            else if (!string.IsNullOrEmpty(MMSMessage))
               payload = new MMS(PhoneNumber, MMSMessage);
            else if (!string.IsNullOrEmpty(WhatsAppMessage))
               payload = new QRCoder.PayloadGenerator.WhatsAppMessage(PhoneNumber, WhatsAppMessage);
            else
               payload = new QRCoder.PayloadGenerator.PhoneNumber(PhoneNumber);
         }
         else if (!string.IsNullOrEmpty(WhatsAppMessage))
         {
            // Reached only without a phone number, so this WhatsApp payload carries the message
            // alone.
            WriteVerbose("Generating payload for WhatsApp ...");
            payload = new QRCoder.PayloadGenerator.WhatsAppMessage(WhatsAppMessage);
         }
         else if (!string.IsNullOrEmpty(IBAN) && Amount.HasValue && !string.IsNullOrEmpty(BIC)
            && !string.IsNullOrEmpty(ReceiverName))
         {
            // A Girocode needs all four of IBAN, amount, BIC and receiver name. If any one is
            // missing, control falls through with no payload and no message.
            WriteVerbose("Generating payload for GiroCode ...");
            var refType = Girocode.TypeOfRemittance.Unstructured;
            Regex isRef = new Regex("");
            if (!string.IsNullOrEmpty(PaymentReference))
            {
               if (isRef.IsMatch(PaymentReference))
               {
                  refType = Girocode.TypeOfRemittance.Structured;
               }
            }
            // Girocode receives an empty string instead of null when no reference was given. This
            // assignment writes back to the bound parameter property.
            if (string.IsNullOrEmpty(PaymentReference))
               PaymentReference = string.Empty;
            payload = new Girocode(IBAN, BIC, ReceiverName, Amount.Value, PaymentReference, refType);
         }


         
         // When no branch matched, payload stays null and the cmdlet writes nothing, without
         // raising an error.
         if (payload != null)
         {

            // The string form can be fed to Build-QRCodeImage as BarcodeText, while the object
            // form suits its Payload parameter.
            if (AsString.ToBool())
               WriteObject(payload.ToString());
            else
               WriteObject(payload);
         }

      }
   }
}
