using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Belveza.Forms;
using Belveza.Imaging;
using Belveza.Imaging.Barcode;
using Belveza.Imaging.Controls;
using Belveza.Imaging.OCR;
using Belveza.Imaging.OCR.ELO;
using Belveza.Imaging.TWAIN;
using Xunit;
using BarcodeReader = Belveza.Imaging.Barcode.BarcodeReader;

namespace Toolbox4ELO.Tests
{
    /// <summary>
    /// 007: barcodes (engine stand-in on ZXing.Net), format detection, TIFF files, OCR, scanner profiles,
    /// scanning through the TWAIN stand-in and the image control; pages are drawn by the tests.
    /// </summary>
    public class ImagingTests : IDisposable
    {
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "imaging-" + Guid.NewGuid().ToString("N"));

        public ImagingTests()
        {
            Directory.CreateDirectory(m_dir);
        }

        public void Dispose()
        {
            Directory.Delete(m_dir, true);
        }

        private string PathOf(string name)
        {
            return Path.Combine(m_dir, name);
        }

        /// <summary>a white page with a black square of the given size at (10, 10), saved as single-page TIFF</summary>
        private string Page(string name, int width, int height, int square)
        {
            using (Bitmap bmp = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    g.FillRectangle(Brushes.Black, 10, 10, square, square);
                }
                bmp.Save(PathOf(name), ImageFormat.Tiff);
            }
            return PathOf(name);
        }

        private static TIFFImage LoadTiff(string file)
        {
            TIFFImage tiff = new TIFFImage();
            tiff.Load(new MemoryStream(File.ReadAllBytes(file)));
            return tiff;
        }

        /// <summary>joins the pages of single-page TIFFs into one file</summary>
        private string Merge(string name, params string[] pages)
        {
            TIFFImage merged = new TIFFImage();
            foreach (string page in pages)
                merged.Directories.Add(LoadTiff(page).Directories[0]);
            merged.Save(PathOf(name));
            return PathOf(name);
        }

        private static BarcodePage LabelPage(BarcodeTypes type, int rows, int cols)
        {
            return new BarcodePage { Width = 800, Height = 1100, Resolution = 100, Type = type, Rows = rows, Cols = cols };
        }

        private string SaveBitmap(Bitmap bmp, string name)
        {
            bmp.Save(PathOf(name), ImageFormat.Tiff);
            bmp.Dispose();
            return PathOf(name);
        }

        private static BarcodeResult[] Read(BarcodeReaderOptions options, Bitmap bmp)
        {
            BarcodeReader reader = BarcodeReader.GetInstance(BarcodeReaderEngines.Softek);
            reader.Options = options;
            return reader.ReadBarcodes(bmp);
        }

        [Fact]
        public void ReadsTheBarcodesOfEveryPageWithARecognitionProfileAndOfARectangle()
        {
            BarcodeFactory factory = new BarcodeFactory();
            Bitmap labels = factory.GetPageImage(LabelPage(BarcodeTypes.BarTypeCode128, 2, 2), "4711000");
            string file = Merge("labels.tif",
                SaveBitmap(factory.GetPageImage(LabelPage(BarcodeTypes.BarTypeCode128, 2, 2), "4711000"), "code128.tif"),
                SaveBitmap(factory.GetPageImage(LabelPage(BarcodeTypes.BarTypeQRCode, 1, 1), "4711999", true), "qr.tif"),
                Page("empty.tif", 800, 1100, 0));
            BarcodeRecognitionProfile profile = new BarcodeRecognitionProfile { Name = "Labels" };
            profile.Options.BarcodeType = BarcodeTypes.BarTypeCode128 | BarcodeTypes.BarTypeQRCode;
            profile.Options.ReadMultiple = true;

            BarcodeReader reader = BarcodeReader.GetInstance(BarcodeReaderEngines.Softek);
            reader.Options = profile.Options;
            BarcodeResult[] results = reader.ReadBarcodes(file);

            Assert.Equal(new[] { "4711000", "4711001", "4711002", "4711003" }, results.Where(r => r.Page == 1).Select(r => r.Text).OrderBy(t => t));
            Assert.All(results.Where(r => r.Page == 1), r => Assert.Equal(BarcodeTypes.BarTypeCode128, r.BarcodeType));
            BarcodeResult first = results.Single(r => r.Text == "4711000");    // top left label of the grid
            Assert.True(first.BarcodeRect.Left >= 39 && first.BarcodeRect.Right <= 400 && first.BarcodeRect.Bottom <= 550, first.BarcodeRect.ToString());
            Assert.Equal("4711999", results.Single(r => r.Page == 2).Text);
            Assert.DoesNotContain(results, r => r.Page == 3);

            BarcodeRecognitionRectangle rectangle = new BarcodeRecognitionRectangle { Options = new BarcodeReaderOptions { BarcodeType = BarcodeTypes.BarTypeCode128 } };
            using (Bitmap lowerRight = labels.Clone(new Rectangle(400, 550, 400, 550), labels.PixelFormat))
                Assert.Equal(new[] { "4711003" }, Read(rectangle.Options, lowerRight).Select(r => r.Text));
            labels.Dispose();
        }

        [Fact]
        public void ProfilesReadOnlyTheirBarcodeTypes()
        {
            BarcodeReaderOptions options = new BarcodeReaderOptions { BarcodeType = BarcodeTypes.BarTypeCode39 | BarcodeTypes.BarTypeEan13, ReadDirection = BarcodeReadDirection.LeftToRight | BarcodeReadDirection.TopToBottom };
            Assert.True(options.HasBarcodeType(BarcodeTypes.BarTypeEan13));
            Assert.True(options.HasBarcodeType(BarcodeTypes.BarTypeCode39 | BarcodeTypes.BarTypeEan13));
            Assert.False(options.HasBarcodeType(BarcodeTypes.BarTypeCode39 | BarcodeTypes.BarTypeCode128));
            Assert.Equal(0, options.HasBarcodeTypeI(BarcodeTypes.BarTypeQRCode));
            Assert.True(options.HasReadDirection(BarcodeReadDirection.TopToBottom));
            Assert.False(options.HasReadDirection(BarcodeReadDirection.All));
            Assert.True(new BarcodeReaderOptions().HasBarcodeType(BarcodeTypes.BarTypeDataMatrix));   // default: all types

            using (Bitmap labels = new BarcodeFactory().GetPageImage(LabelPage(BarcodeTypes.BarTypeCode39, 1, 2), "1200"))
            {
                BarcodeResult[] all = Read(new BarcodeReaderOptions { ReadMultiple = true }, labels);
                Assert.Equal(new[] { "1200", "1201" }, all.Select(r => r.Text).OrderBy(t => t));
                Assert.All(all, r => Assert.Equal(BarcodeTypes.BarTypeCode39, r.BarcodeType));
                Assert.Single(Read(new BarcodeReaderOptions { BarcodeType = BarcodeTypes.BarTypeCode39 }, labels));   // one without ReadMultiple
                Assert.Empty(Read(new BarcodeReaderOptions { BarcodeType = BarcodeTypes.BarTypeCode128 | BarcodeTypes.BarTypeQRCode, ReadMultiple = true }, labels));
            }
        }

        [Theory]
        [InlineData("%PDF-1.7\n%âãÏÓ\n", true)]
        [InlineData("%pdf-1.4", true)]
        [InlineData("II*\0\b\0\0\0", false)]
        [InlineData("<?xml version=\"1.0\"?>", false)]
        [InlineData("%PD", false)]
        public void DetectsPdfFilesByTheirFirstBytes(string content, bool isPdf)
        {
            string file = PathOf("file.bin");
            File.WriteAllBytes(file, Encoding.GetEncoding("ISO-8859-1").GetBytes(content));
            Assert.Equal(isPdf, FormatDetector.IsPDF(file));
        }

        [Fact]
        public void MergesSinglePageTiffsIntoOneFileAndSplitsItIntoPagesAgain()
        {
            string merged = Merge("merged.tif", Page("a.tif", 300, 200, 40), Page("b.tif", 310, 210, 0), Page("c.tif", 320, 220, 60));

            using (Image img = Image.FromFile(merged))
            {
                Assert.Equal(3, img.GetFrameCount(FrameDimension.Page));
                img.SelectActiveFrame(FrameDimension.Page, 2);
                Assert.Equal(new Size(320, 220), img.Size);
                Assert.Equal(Color.Black.ToArgb(), ((Bitmap)img).GetPixel(65, 65).ToArgb());
            }

            TIFFImage tiff = LoadTiff(merged);
            Assert.Equal(3, tiff.Directories.Count);
            for (int i = 0; i < tiff.Directories.Count; i++)
            {
                TIFFImage page = new TIFFImage();
                page.Directories.Add(tiff.Directories[i]);
                page.Save(PathOf("page" + i + ".tif"));
            }
            using (Bitmap second = new Bitmap(PathOf("page1.tif")))
            {
                Assert.Equal(new Size(310, 210), second.Size);
                Assert.Equal(Color.White.ToArgb(), second.GetPixel(15, 15).ToArgb());
                Assert.Equal(1, second.GetFrameCount(FrameDimension.Page));
            }
            using (Bitmap third = new Bitmap(PathOf("page2.tif")))
                Assert.Equal(Color.Black.ToArgb(), third.GetPixel(65, 65).ToArgb());
        }

        /// <summary>a directory of a hand-made TIFF: (tag, type, count, value bytes) and its one strip</summary>
        private sealed class Ifd
        {
            public readonly List<Tuple<ushort, ushort, int, byte[]>> Entries = new List<Tuple<ushort, ushort, int, byte[]>>();
            public byte[] Strip;
            public int StripOffsetShift;

            public Ifd Add(ushort tag, ushort type, int count, byte[] value)
            {
                Entries.Add(Tuple.Create(tag, type, count, value));
                return this;
            }
        }

        private static byte[] Shorts(params short[] v) { return v.SelectMany(BitConverter.GetBytes).ToArray(); }
        private static byte[] Longs(params int[] v) { return v.SelectMany(BitConverter.GetBytes).ToArray(); }
        private static byte[] Ascii(string s) { return Encoding.ASCII.GetBytes(s + "\0"); }

        /// <summary>little-endian TIFF: the directories from offset 8 on, chained, then values and strips</summary>
        private static byte[] BuildTiff(params Ifd[] dirs)
        {
            int pos = 8;
            int[] ifdPos = new int[dirs.Length];
            for (int i = 0; i < dirs.Length; i++)
            {
                ifdPos[i] = pos;
                pos += 2 + 12 * (dirs[i].Entries.Count + 2) + 4;
            }
            MemoryStream ext = new MemoryStream();
            MemoryStream file = new MemoryStream();
            BinaryWriter w = new BinaryWriter(file);
            w.Write(Encoding.ASCII.GetBytes("II"));
            w.Write((short)42);
            w.Write(8);
            for (int i = 0; i < dirs.Length; i++)
            {
                int stripOffset = pos + (int)ext.Length + dirs[i].StripOffsetShift;
                ext.Write(dirs[i].Strip, 0, dirs[i].Strip.Length);
                var entries = dirs[i].Entries.Concat(new[] {
                    Tuple.Create((ushort)273, (ushort)4, 1, Longs(stripOffset)),
                    Tuple.Create((ushort)279, (ushort)4, 1, Longs(dirs[i].Strip.Length)) }).OrderBy(e => e.Item1).ToList();
                w.Write((short)entries.Count);
                foreach (var e in entries)
                {
                    w.Write(e.Item1);
                    w.Write(e.Item2);
                    w.Write(e.Item3);
                    if (e.Item4.Length <= 4)
                        w.Write(e.Item4.Concat(new byte[4 - e.Item4.Length]).ToArray());
                    else
                    {
                        w.Write(pos + (int)ext.Length);
                        ext.Write(e.Item4, 0, e.Item4.Length);
                    }
                }
                w.Write(i + 1 < dirs.Length ? ifdPos[i + 1] : 0);
            }
            w.Write(ext.ToArray());
            return file.ToArray();
        }

        private static Ifd ScannerPage(int width, string description, byte fill)
        {
            return new Ifd { Strip = Enumerable.Repeat(fill, width * 2).ToArray() }
                .Add(256, 3, 1, Shorts((short)width))                    // ImageWidth, SHORT inline
                .Add(257, 4, 1, Longs(2))                                // ImageLength, LONG
                .Add(258, 3, 3, Shorts(8, 8, 8))                         // BitsPerSample, 3 SHORTs outside
                .Add(270, 2, description.Length + 1, Ascii(description)) // ImageDescription
                .Add(282, 5, 1, Longs(145, 2))                           // XResolution 72.5
                .Add(305, 2, 3, Ascii("ab"));                            // Software, ASCII inline
        }

        [Fact]
        public void ReadsTheEntriesAndImageDataOfChainedTiffDirectories()
        {
            TIFFImage tiff = new TIFFImage();
            tiff.Load(new MemoryStream(BuildTiff(ScannerPage(4, "Seite eins", 0x11), ScannerPage(6, "Seite zwei", 0x22))));

            Assert.Equal(2, tiff.Directories.Count);
            TIFFDirectory second = tiff.Directories[1];
            Assert.Equal(8, second.DesiredEntryCount);
            Assert.Equal(8, second.Count);
            Assert.Equal(6, second[TIFFTag.ImageWidth].Value);
            Assert.Equal(TIFFType.Short, second[TIFFTag.ImageWidth].Type);
            Assert.Equal(new short[] { 8, 8, 8 }, second[TIFFTag.BitsPerSample].Value);
            Assert.Equal("Seite zwei", second[TIFFTag.ImageDescription].Value);
            Assert.Equal(72.5, second[TIFFTag.XResolution].Value);
            Assert.Equal("ab", second.Single(e => (int)e.Tag == 305).Value);
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7 }, second.Select(e => e.Index));
            Assert.Null(second[TIFFTag.RowsPerStrip]);

            tiff.SetFrameIndex(1);
            Assert.Equal(Enumerable.Repeat((byte)0x22, 12), tiff.GetImageData().ToArray());
            Assert.Equal(Enumerable.Repeat((byte)0x11, 8), tiff.Directories[0].ImageData);
        }

        [Fact]
        public void SavedTiffDirectoriesKeepTheirValuesAndStripsAndAreSortedByTag()
        {
            TIFFImage tiff = new TIFFImage();
            tiff.Load(new MemoryStream(BuildTiff(ScannerPage(4, "Seite eins", 0x11), ScannerPage(6, "Seite zwei", 0x22))));
            tiff.Directories[0].Add(new TIFFDirectoryEntry(TIFFTag.ImageLength, 2));      // replaces the entry of the tag
            tiff.Directories[0].Add(new TIFFDirectoryEntry((TIFFTag)259, 1));             // Compression goes between 258 and 270
            MemoryStream saved = new MemoryStream();
            tiff.Save(saved);

            TIFFImage back = new TIFFImage();
            back.Load(new MemoryStream(saved.ToArray()));
            Assert.Equal(2, back.Directories.Count);
            TIFFDirectory first = back.Directories[0];
            Assert.Equal(new[] { 256, 257, 258, 259, 270, 273, 278, 279, 282, 305 }, first.Select(e => (int)e.Tag));
            Assert.Equal(2, first[TIFFTag.RowsPerStrip].Value);                          // the strips are joined into one
            Assert.Equal(new short[] { 8, 8, 8 }, first[TIFFTag.BitsPerSample].Value);
            Assert.Equal("Seite eins", first[TIFFTag.ImageDescription].Value);
            Assert.Equal(72.5, first[TIFFTag.XResolution].Value);
            Assert.Equal("ab", first.Single(e => (int)e.Tag == 305).Value);
            Assert.Equal(Enumerable.Repeat((byte)0x22, 12), back.Directories[1].ImageData);
            Assert.Equal("Seite zwei", back.Directories[1][TIFFTag.ImageDescription].Value);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RejectsTiffEntriesThatPointOutsideTheFile(bool badStrip)
        {
            Ifd page = ScannerPage(4, "Seite", 0x11);
            if (badStrip)
                page.StripOffsetShift = 100000;
            else
                page.Add(306, 2, 5000, Ascii("2024"));    // DateTime claims 5000 characters
            TIFFImage tiff = new TIFFImage();
            Assert.Throws<InvalidDataException>(() => tiff.Load(new MemoryStream(BuildTiff(page))));
        }

        private const string OcrText = "Rechnung 4711 vom 12.03.2024\r\nSumme 1.234,56 EUR";

        [Fact]
        public void OcrTaskFillsTheMissingPageTextsThroughTheEloClientAndToolsSplitThemIntoFragments()
        {
            string scan = Merge("scan.tif", Page("p1.tif", 200, 100, 20), Page("p2.tif", 240, 120, 20));
            using (ImageDocument doc = new ImageDocument(scan))
            {
                doc.Load();
                doc.SetFullTextInfo("Lieferschein 12");
                doc.Save();
            }
            string[] postbox = { scan, PathOf("note.pdf") };
            string selected = null;
            ManagedDispatch client = new ManagedDispatch()
                .On("ActiveUserId", a => 5)
                .On("PrepareObjectEx", a => { int line = (int)a[1]; if (line >= postbox.Length) return -6; selected = postbox[line]; return -5; })
                .On("ActivePostFile", a => selected)
                .On("OrientFile", a => 1)
                .On("OcrClearRect", a => 0)
                .On("OcrAddRect", a => 1)
                .On("OcrAnalyze", a => 1)
                .On("OcrGetText", a => OcrText);
            ELOClientOCRRecognitionTask task = new ELOClientOCRRecognitionTask();
            typeof(ELOClientOCRRecognitionTask).GetField("m_elo", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(task, client.AsEloClient());

            ITaskObject job = task;
            job.CollectItems();
            Assert.Equal(1, job.TotalCount);
            Assert.Equal("scan.tif", job.ItemCaption);
            Assert.True(job.ProcessNextItem());
            Assert.False(job.ProcessNextItem());

            OCRResultEntry result = task.Results.Single();
            Assert.Equal(0, result.FileID);
            Assert.Equal(new[] { "Lieferschein 12", OcrText }, result.Pages.Select(p => p.Text));
            Assert.Equal(new[] { 200, 240 }, result.Pages.Select(p => p.Width));
            Assert.Contains("OcrAnalyze(" + scan + ",1)", client.Calls);
            Assert.DoesNotContain("OcrAnalyze(" + scan + ",0)", client.Calls);
            using (ImageDocument doc = new ImageDocument(scan))
            {
                doc.Load();
                doc.FrameIndex = 1;
                Assert.Equal(OcrText, doc.GetFullTextInfo());       // written into the TIFF
            }

            OCRTools tools = new OCRTools { Options = OCRTextParameterOptions.GetInstance("de-DE") };
            OCRTextFragmentCollection fragments = tools.RecognizeFragments(result.Pages[1].Text, -1, -1);
            Assert.Equal(new object[] { 4711L, new DateTime(2024, 3, 12), 1234.56m }, fragments.Select(f => f.Value));
            OCRPageItem page = new OCRPageItem();
            foreach (OCRTextFragment fragment in fragments)
                page.Blocks.Add(new OCRBlock { Value = fragment.Value, Fragments = { fragment } });
            Assert.Equal(string.Join(Environment.NewLine, "4711", new DateTime(2024, 3, 12).ToShortDateString(), 1234.56m.ToString(CultureInfo.CurrentUICulture), ""), page.Text);
        }

        [Theory]
        [InlineData("de-DE", "Summe 1.234,56 EUR am 01.02.2024, Menge 12", "Decimal:1.234,56|DateTime:01.02.2024|Int64:12")]
        [InlineData("en-US", "Total 1,234.56 USD on 02/01/2024, count 12", "Decimal:1,234.56|DateTime:02/01/2024|Int64:12")]
        [InlineData("de-DE", "Kapitel 3.1 und 5", "String:3.1|Int64:5")]
        [InlineData("de-DE", "Preis 12,50 EUR", "Decimal:12,50")]
        [InlineData("de-DE", "Zeile eins 7\r\nZeile zwei 8\r\nZeile drei 9", "Int64:8")]
        public void RecognizesFragmentsWithTheParameterOptionsOfTheLocale(string locale, string text, string expected)
        {
            OCRTools tools = new OCRTools { Options = OCRTextParameterOptions.GetInstance(locale) };
            int line = text.Contains("\r\n") ? 1 : -1;
            OCRTextFragmentCollection fragments = tools.RecognizeFragments(text, line, line);
            Assert.Equal(expected, string.Join("|", fragments.Select(f => f.ClassName + ":" + f.Text)));
        }

        [Fact]
        public void ScannerProfilesAreSavedAndLoadedAgain()
        {
            string file = PathOf("profiles.xml");
            ScannerProfileManager manager = new ScannerProfileManager(file);
            foreach (string name in new[] { "Duplex 300", "Farbe A4" })
            {
                ScannerProfile profile = manager.NewProfile(typeof(TWAINProfile));
                ((XmlElement)profile.XmlNode).SetAttribute("name", name);
                manager.AddProfile(profile);
            }
            Assert.True(manager.SaveProfiles());

            ScannerProfileManager loaded = new ScannerProfileManager(file);
            Assert.Equal(2, loaded["Farbe A4"].ID);
            Assert.Equal("Duplex 300", loaded[1].Name);
            Assert.IsType<TWAINProfile>(loaded[1]);
            Assert.Null(loaded["Schwarzweiß"]);
            Assert.Equal(new[] { "1:Duplex 300", "2:Farbe A4" }, loaded.GetProfileList().Rows.Cast<DataRow>().Select(r => r["id"] + ":" + r["name"]));

            loaded.DefaultProfile = loaded["Farbe A4"];
            try
            {
                Assert.Equal(2, loaded.DefaultProfile.ID);
            }
            finally
            {
                loaded.DefaultProfile = null;
            }
            Assert.Null(loaded.DefaultProfile);
        }

        [Fact]
        public void ScansThePagesOfTheTwainSourceIntoOneTiff()
        {
            // xunit loads a shadow copy of the libraries: the scanner stand-in's native library goes beside it, as beside the program
            string beside = Path.Combine(Path.GetDirectoryName(typeof(TwainDLL).Assembly.Location), "libImageTools.so");
            if (!File.Exists(beside))
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "libImageTools.so"), beside);
            Environment.SetEnvironmentVariable("TWAIN_STANDIN_PAGES", Page("sheet1.tif", 300, 200, 30) + Path.PathSeparator + Page("sheet2.tif", 300, 200, 80));
            string target = Directory.CreateDirectory(PathOf("scans")).FullName;

            TWAINSource source = TWAINClass.GetSources().Single();
            Assert.Equal("Image File Scanner", source.ProductName);
            using (Form owner = new Form())
            {
                IAcquisitionSource device = source;
                Assert.True(device.Start(owner.Handle));
                source.PixelType = TwainDLL.SCANNER_PIXELTYPES.TWPT_GRAY;
                Assert.Equal(TwainDLL.SCANNER_PIXELTYPES.TWPT_GRAY, source.PixelType);
                Assert.Equal(new[] { "TWPT_BW", "TWPT_GRAY", "TWPT_RGB" }, source.GetValueList("ICAP_PIXELTYPE").Rows.Cast<DataRow>().Select(r => (string)r["name"]));
                Assert.Equal(new[] { 50, 75, 100, 200, 300, 400, 500, 600 }, source.GetResolutionList().Rows.Cast<DataRow>().Select(r => (int)r["id"]));
                Assert.Equal(200f, source.Resolution);
                device.TargetDir = target;
                Assert.True(device.Scan());
                Assert.True(device.Stop());
            }

            string[] scanned = Directory.GetFiles(target).OrderBy(f => f).ToArray();
            Assert.Equal(new[] { "test0001.tif", "test0002.tif" }, scanned.Select(Path.GetFileName));
            using (ImageDocument doc = new ImageDocument(Merge("scan.tif", scanned)))
            {
                Assert.True(doc.Load());
                Assert.Equal(2, doc.FrameCount);
                doc.FrameIndex = 1;
                Assert.Equal(Color.Black.ToArgb(), doc.BitmapManager.FrameBitmap.GetPixel(85, 85).ToArgb());
            }
        }

        private static int s_progressCalls;

        internal static void ProgressStep(FormProgress form, string item)
        {
            s_progressCalls++;
            form.Text = item;
            form.DialogResult = DialogResult.OK;
        }

        [Fact]
        public void ImageControlShowsThePagesOfATiffAndFormProgressRunsItsTriggerMethod()
        {
            string file = Merge("view.tif", Page("v1.tif", 300, 200, 40), Page("v2.tif", 300, 200, 0));
            using (Form form = new Form { ClientSize = new Size(400, 300) })
            {
                ImageControl control = new ImageControl { Dock = DockStyle.Fill };
                form.Controls.Add(control);
                form.Show();
                int changes = 0;
                control.FrameIndexChanged += (s, e) => changes++;
                control.FileName = file;
                Assert.Equal(2, control.FrameCount);

                using (Bitmap shot = new Bitmap(control.Width, control.Height))
                {
                    control.DrawToBitmap(shot, new Rectangle(Point.Empty, shot.Size));
                    Point topLeft = new Point((control.ClientSize.Width - 150) / 2, (control.ClientSize.Height - 100) / 2);
                    Assert.Equal(Color.Black.ToArgb(), shot.GetPixel(topLeft.X + 10, topLeft.Y + 10).ToArgb());   // page 1 at half size
                    Assert.Equal(SystemColors.AppWorkspace.ToArgb(), shot.GetPixel(2, 2).ToArgb());
                }
                control.FrameIndex = 1;
                control.ZoomMode = (int)ImagingZoomMode.ImgZoomFitWidth;
                Assert.Equal(1, changes);
                Assert.Equal((float)control.ClientSize.Width / 300, control.Factor, 3);
                control.RotateRight();
                Assert.Equal(270, control.Rotation);
                control.Unload();
                Assert.Equal(0, control.FrameCount);
            }

            s_progressCalls = 0;
            using (FormProgress progress = new FormProgress())
            {
                progress.TriggerMethod = typeof(ImagingTests).GetMethod("ProgressStep", BindingFlags.NonPublic | BindingFlags.Static);
                progress.Parameters = new object[] { progress, "scan.tif" };
                Assert.Equal(DialogResult.OK, progress.ShowDialog());
                Assert.Equal(1, s_progressCalls);
                Assert.Equal("scan.tif", progress.Text);
            }
        }
    }
}
