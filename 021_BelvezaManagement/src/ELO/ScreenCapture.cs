using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace Belveza.Management.ELO
{
    /// <summary>
    /// Screen capture for support cases: with the hotkey (Ctrl+Shift+S) pressed in a registered window, the screen
    /// the window is on is saved as a PNG file into a directory.
    /// </summary>
    public static class ScreenCapture
    {
        private const Keys HotKey = Keys.Control | Keys.Shift | Keys.S;

        /// <summary>Registers the hotkey for the form; captures go to directory (created when needed).</summary>
        public static void RegisterHotKey(Form form, string directory)
        {
            if (form == null)
                throw new ArgumentNullException(nameof(form));

            form.KeyPreview = true;
            form.KeyDown += (sender, e) =>
            {
                if (e.KeyData != HotKey)
                    return;
                e.Handled = true;
                Capture(form, directory);
            };
        }

        /// <summary>Saves the screen the form is on; returns the file.</summary>
        private static string Capture(Form form, string directory)
        {
            Rectangle bounds = Screen.FromControl(form).Bounds;
            Directory.CreateDirectory(directory);
            string file = Path.Combine(directory, "Screenshot_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff") + ".png");
            using (Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                    graphics.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
                bitmap.Save(file, ImageFormat.Png);
            }
            return file;
        }
    }
}
