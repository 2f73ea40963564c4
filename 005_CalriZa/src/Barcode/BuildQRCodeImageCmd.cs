/*
 * Cmdlet that turns either plain text or a ready-made QRCoder payload into a QR code bitmap, once
 * per pipeline input. When Payload is set it takes precedence; otherwise BarcodeText is encoded at
 * error-correction level Q. The bitmap is then either saved as PNG to FileName and disposed, or
 * written to the pipeline, where the caller becomes responsible for disposing it.
 */
using QRCoder;
using System.Drawing;
using System.Management.Automation;


namespace CalriZa.Barcode
{
   [Cmdlet(VerbsLifecycle.Build, "QRCodeImage")]
   [OutputType(typeof(Image))]
   public class BuildQRCodeImageCmd : Cmdlet
   {

      [Parameter(Mandatory = true, ValueFromPipeline = true, HelpMessage = "Barcode text to encode", ParameterSetName = "ThroughPlainText")]
      public string BarcodeText { get; set; }
      [Parameter(Mandatory = false, HelpMessage = "Output file name")]
      public string FileName { get; set; }
      [Parameter(Mandatory = false, HelpMessage = "Pixels per module")]
      public int PixelsPerModule { get; set; } = 20;
      [Parameter(Mandatory = false, HelpMessage = "Dark color")]
      public System.Drawing.Color? DarkColor { get; set; }
      [Parameter(Mandatory = false, HelpMessage = "Light color")]
      public System.Drawing.Color? LightColor { get; set; }

      [Parameter(Mandatory = true, HelpMessage = "Payload", ParameterSetName = "ThroughPayload")]
      public QRCoder.PayloadGenerator.Payload Payload { get; set; }
      protected override void ProcessRecord()
      {
         base.ProcessRecord();

         var qrGenerator = new QRCoder.QRCodeGenerator();
         QRCoder.QRCodeData qrCodeData = null;
         if (Payload!=null)
            qrCodeData =  qrGenerator.CreateQrCode(Payload);  
         else
            qrCodeData =  qrGenerator.CreateQrCode(BarcodeText, QRCodeGenerator.ECCLevel.Q);
         var qrCode = new QRCode(qrCodeData);
         Bitmap img = null;
         // Custom colours apply only when both are given. With only one set, the library's default
         // colours are used.
         if(DarkColor.HasValue && LightColor.HasValue)
            img = qrCode.GetGraphic(PixelsPerModule, DarkColor.Value, LightColor.Value, true);
         else
            img = qrCode.GetGraphic(PixelsPerModule);
   
         if(!string.IsNullOrEmpty(FileName))
         {
            img.Save(FileName, System.Drawing.Imaging.ImageFormat.Png);
            img.Dispose();
         }
         else
         {
            WriteObject(img);
         }
      }
   }
}
