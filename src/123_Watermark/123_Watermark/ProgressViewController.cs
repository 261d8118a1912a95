/*
 * Watermarks every picture of the project through each enabled save-to-file profile on a
 * background task, while this dialog shows the current file and a progress bar. ViewDidAppear
 * starts WatermarkImages with Task.Run, and every change to the UI goes back through
 * InvokeOnMainThread. Cancel only sets a volatile flag, which the loop checks between files. For
 * each file and profile, SaveImage builds the target path, draws the layers and hands the result
 * to Save. Save encodes the picture with SkiaSharp, and PatchJpeg, SetExifDpi or InsertPngDpi then
 * write the resolution and the source's APP1 metadata into the encoded bytes.
 */
using AppKit;
using Foundation;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Jfif;
using MetadataExtractor.Formats.Jpeg;
using MetadataExtractor.Formats.Png;
using SkiaSharp;
using SkiaSharp.Views.Mac;
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Directory = System.IO.Directory;

namespace Watermark
{
    public partial class ProgressViewController : NSViewController
    {
        private NSViewController _presentor;
        public Project TheProject;
        public string TargetPath;
        /// <summary>
        /// Raised only when the run was not canceled, at least one profile gave a folder, and no
        /// file failed.
        /// </summary>
        public EventHandler DialogAccepted;
        /// <summary>
        /// Written by the Cancel button on the main thread and read by the background loop, so it
        /// is volatile.
        /// </summary>
        private volatile bool canceled;

        public ProgressViewController(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Must be set before the run ends, because CloseDialog dismisses this dialog through it.
        /// </summary>
        public NSViewController Presentor
        {
            get => _presentor;
            set => _presentor = value;
        }

        #region Standard NSViewController methods

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            btnCancel.Activated += BtnCancel_Activated;
        }

        public override void ViewDidAppear()
        {
            base.ViewDidAppear();

            // Runs off the main thread so the dialog stays responsive; WatermarkImages sends each
            // UI update back to the main thread.
            Task.Run(WatermarkImages);
        }

        #endregion

        #region UI actions

        private void BtnCancel_Activated(object sender, EventArgs e)
        {
            // The file being processed still goes through all its profiles; the loop stops before
            // the next file.
            canceled = true;
        }

        #endregion

        #region Custom Actions

        void CloseDialog()
        {
            Presentor.DismissViewController(this);
        }

        // Every picture (a folder stands for the pictures below it) through every profile that saves to files
        private void WatermarkImages()
        {
            // Each file is paired with its base folder: the listed folder for files found inside
            // one, or the file's own directory for a single file. SaveImage needs that base for
            // MaintainFolderStructure.
            var files = new List<(string FileName, string FolderName)>();
            foreach (ImageInfo info in TheProject.Images)
            {
                // Folders are searched recursively and filtered by IsImage. The ordinal sort keeps
                // the order, and so the counter numbers, the same on every run. A file listed
                // directly is added without the IsImage filter.
                if (Directory.Exists(info.Location))
                    files.AddRange(Directory.GetFiles(info.Location, "*", SearchOption.AllDirectories).Where(IsImage)
                        .OrderBy(f => f, StringComparer.Ordinal).Select(f => (f, info.Location)));
                else
                    files.Add((info.Location, Path.GetDirectoryName(info.Location)));
            }
            var profiles = TheProject.Profiles.Where(p => p.Enabled && p.SaveToFileTabEnabled).ToList();
            var failures = new List<string>();

            InvokeOnMainThread(() => indicatorProgress.MaxValue = files.Count);
            int n = 0;
            // n is declared outside the loop so that afterwards it counts the files fully
            // processed. If Cancel is pressed during file 3 (n = 2), that file finishes, n becomes
            // 3, and the loop exits.
            for (; n < files.Count && !canceled; n++)
            {
                var (fileName, folderName) = files[n];
                InvokeOnMainThread(() => lblStatus.StringValue = fileName);
                foreach (Profile profile in profiles)
                {
                    try
                    {
                        // Each file and profile pair is caught on its own, so one bad file only
                        // adds a line to failures and the rest still run.
                        SaveImage(fileName, folderName, profile, n);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);
                        failures.Add(fileName + ": " + ex.Message);
                    }
                }
                // A fresh copy, so the lambda reports this file's count rather than whatever n
                // later becomes.
                int done = n + 1;
                InvokeOnMainThread(() => indicatorProgress.DoubleValue = done);
            }

            InvokeOnMainThread(() =>
            {
                // Moves the counters on by the files that were done, so the next run continues the
                // numbering. With start 1 and increment 2, five files were named 1, 3, 5, 7 and 9,
                // and the next run starts at 11.
                foreach (Profile profile in profiles.Where(p => p.RenameFileEnabled && p.SaveCounterPosition))
                    profile.CounterStart += n * profile.CounterIncrement;
                foreach (Layer layer in TheProject.Layers.Where(l => l.SaveCounterPosition))
                    layer.TextCounterStart += n * layer.TextCounterIncrement;

                // Null when no profile saves to files, which also stops DialogAccepted.
                TargetPath = profiles.FirstOrDefault()?.Folder;
                if (!canceled && TargetPath != null && failures.Count == 0)
                    DialogAccepted?.Invoke(this, EventArgs.Empty);
                // The progress dialog is closed before the list of failures is shown.
                CloseDialog();
                if (failures.Count > 0)
                    ViewController.Dialog(string.Join("\n", failures), "Not watermarked", "Ok", "");
                // False both when the setting is missing and when it holds anything other than the
                // boolean true.
                if (AppDomain.CurrentDomain.GetData("IsDemoVersion") is true)
                    RegisterViewController.OfferFullVersion();
            });
        }

        // The Index-th picture of the run, watermarked and written where and how the profile says
        private void SaveImage(string FileName, string FolderName, Profile TheProfile, int Index)
        {
            string ext = Path.GetExtension(FileName);
            bool jpeg = ext.ToLowerInvariant() is ".jpg" or ".jpeg";
            // Keeping the original format turns every picture that is not a JPEG (PNG, BMP, GIF)
            // into PNG. Otherwise an OutputFormat of exactly "PNG" gives PNG, and any other value
            // gives JPEG.
            bool png = TheProfile.SaveAsOriginalFormat ? !jpeg : TheProfile.OutputFormat == "PNG";
            // The extension is kept only when the original format is kept and the source is .jpg,
            // .jpeg or .png. So a.GIF becomes a.png, and a .png written with OutputFormat "JPG"
            // becomes .jpg.
            if (!TheProfile.SaveAsOriginalFormat || !jpeg && ext.ToLowerInvariant() != ".png")
                ext = png ? ".png" : ".jpg"; // SkiaSharp writes JPG and PNG only

            string folder = TheProfile.Folder;
            // The source's subfolder below its base folder is repeated under the profile folder:
            // base /pics and file /pics/trip/a.jpg give Folder/trip. A single file gives ".",
            // which is the profile folder itself.
            if (TheProfile.MaintainFolderStructure)
                folder = Path.Combine(folder, Path.GetRelativePath(FolderName, Path.GetDirectoryName(FileName)));
            // The number matches the counter advanced by WatermarkImages: prefix "img", start 10,
            // increment 5 and Index 2 give "img20".
            string name = TheProfile.RenameFileEnabled
                ? TheProfile.RenamePrefix + (TheProfile.CounterStart + Index * TheProfile.CounterIncrement)
                : Path.GetFileNameWithoutExtension(FileName);
            string target = Path.GetFullPath(Path.Combine(folder, name + ext));
            // Checked before any drawing, so a skipped file costs no processing.
            if (TheProfile.SkipExistingFiles && File.Exists(target))
                return;

            using NSImage image = new ImageProcessor(FileName).Process(TheProject.Layers, new List<Profile> { TheProfile }, (Index + 1).ToString(), true);
            // The source's APP1 segments (such as EXIF) are carried over only when metadata is
            // kept and the file goes from JPEG to JPEG. Their Bytes are payloads without marker or
            // length, which PatchJpeg adds back.
            List<byte[]> app1 = TheProfile.PreserveImageMetadata && jpeg && !png
                ? JpegSegmentReader.ReadSegments(FileName, new[] { JpegSegmentType.App1 }).Select(s => s.Bytes).ToList()
                : null;
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            // A quality of −1 selects the encoder's default. A DPI of 0, from a source with no
            // resolution, leaves the density as the encoder wrote it.
            Save(target, image, png ? "PNG" : "JPG", TheProfile.SaveAsOriginalFormat ? -1 : TheProfile.OutputQuality,
                TheProfile.CustomDPI ? TheProfile.DPI : ReadDpi(FileName), TheProfile.SaveAsGrayscale, app1);
        }

        // The picture's own resolution in dots per inch (JFIF, EXIF or PNG pHYs), 0 when it has none
        private static int ReadDpi(string FileName)
        {
            // The first directory that has a usable resolution wins. Only the horizontal value is
            // read.
            foreach (var directory in ImageMetadataReader.ReadMetadata(FileName))
            {
                // JFIF units: 0 means an aspect ratio only (skipped), 1 means dots per inch and 2
                // means dots per cm. For example, 118 per cm × 2.54 = 299.7, which rounds to 300.
                if (directory is JfifDirectory jfif && jfif.TryGetInt32(JfifDirectory.TagUnits, out int units) && units > 0
                    && jfif.TryGetInt32(JfifDirectory.TagResX, out int x))
                    return units == 2 ? (int)Math.Round(x * 2.54) : x;
                // EXIF ResolutionUnit 3 means centimetres. Any other value, or a missing unit, is
                // taken as inches.
                if (directory is ExifIfd0Directory exif && exif.TryGetDouble(ExifDirectoryBase.TagXResolution, out double r))
                    return (int)Math.Round(exif.TryGetInt32(ExifDirectoryBase.TagResolutionUnit, out int u) && u == 3 ? r * 2.54 : r);
                // pHYs unit 1 means pixels per metre; 0 (unknown) is skipped. For example, 2835 ×
                // 0.0254 = 72.009, which rounds to 72.
                if (directory is PngDirectory phys && phys.TryGetInt32(PngDirectory.TagUnitSpecifier, out int unit) && unit == 1
                    && phys.TryGetInt32(PngDirectory.TagPixelsPerUnitX, out int ppm))
                    return (int)Math.Round(ppm * 0.0254);
            }
            return 0;
        }

        private static void Save(string FileName, NSImage Image, string Format, int Quality, int Dpi, bool Grayscale, List<byte[]> App1)
        {
            SKBitmap bitmap = Image.ToSKBitmap();
            if (Grayscale)
            {
                // Draws through the ImageProcessor.Grayscale colour matrix into a new bitmap with
                // the same info. bitmap is reassigned before the using below, so the final bitmap
                // is the one disposed.
                var gray = new SKBitmap(bitmap.Info);
                using (var canvas = new SKCanvas(gray))
                using (var paint = new SKPaint { ColorFilter = SKColorFilter.CreateColorMatrix(ImageProcessor.Grayscale) })
                    canvas.DrawBitmap(bitmap, 0, 0, paint);
                bitmap.Dispose();
                bitmap = gray;
            }

            // Compared without regard to case; any format other than PNG is encoded as JPEG.
            bool png = Format.Equals("PNG", StringComparison.OrdinalIgnoreCase);
            byte[] data;
            using (bitmap)
            using (SKPixmap pixmap = bitmap.PeekPixels())
            using (SKData encoded = png ? pixmap.Encode(SKPngEncoderOptions.Default)
                : pixmap.Encode(Quality < 0 ? SKJpegEncoderOptions.Default : new SKJpegEncoderOptions(Quality)))
                data = encoded.ToArray();

            // A JPEG always passes through PatchJpeg. With no DPI and no APP1 segments, this just
            // copies it. A PNG is changed only when there is a DPI.
            if (!png)
                data = PatchJpeg(data, Dpi, App1);
            else if (Dpi > 0)
                data = InsertPngDpi(data, Dpi);
            File.WriteAllBytes(FileName, data);
        }

        // The encoder's JFIF APP0 gets the density in dots per inch; the source's APP1 segments follow it
        private static byte[] PatchJpeg(byte[] Data, int Dpi, List<byte[]> App1)
        {
            // SOI takes bytes 0–1. If the next marker is APP0, head covers it too: 4 bytes of
            // marker, plus the length field, which counts itself. A standard JFIF length of 16
            // gives 20; with no APP0, head is 2.
            int head = Data[3] == 0xE0 ? 4 + (Data[4] << 8 | Data[5]) : 2;
            // JFIF APP0 layout: "JFIF\0" at 6–10, version at 11–12, units at 13 (1 means per
            // inch), then X and Y density as big-endian 16-bit values. For example, 300 is written
            // as 01 2C in both.
            if (Dpi > 0 && head > 2)
            {
                Data[13] = 1;
                Data[14] = Data[16] = (byte)(Dpi >> 8);
                Data[15] = Data[17] = (byte)Dpi;
            }
            var output = new MemoryStream();
            // APP0 stays directly after SOI, and the copied APP1 segments go behind it.
            output.Write(Data, 0, head);
            foreach (byte[] segment in App1 ?? new List<byte[]>())
            {
                // Only EXIF segments get the new resolution; other APP1 payloads are copied
                // unchanged.
                if (Dpi > 0 && Encoding.ASCII.GetString(segment, 0, 4) == "Exif")
                    SetExifDpi(segment, Dpi);
                // The big-endian segment length counts its own two bytes: a 34-byte payload gives
                // 00 24.
                output.Write(new byte[] { 0xFF, 0xE1, (byte)((segment.Length + 2) >> 8), (byte)(segment.Length + 2) });
                output.Write(segment);
            }
            // The encoder's remaining segments (tables, frame, scan) follow unchanged.
            output.Write(Data, head, Data.Length - head);
            return output.ToArray();
        }

        // X and Y resolution of the EXIF's first IFD (after "Exif\0\0" and the TIFF header) set to Dpi per inch
        private static void SetExifDpi(byte[] Exif, int Dpi)
        {
            // "Exif\0\0" takes 6 bytes. Every TIFF offset below counts from the start of the TIFF
            // header.
            const int tiff = 6;
            bool le = Exif[tiff] == 'I';
            // Reads Size bytes in the header's byte order: "II" means little-endian, so 08 00 00
            // 00 reads as 8.
            int Get(int At, int Size) => Enumerable.Range(0, Size).Sum(i => Exif[At + i] << 8 * (le ? i : Size - 1 - i));
            void Put(int At, int Size, int Value)
            {
                for (int i = 0; i < Size; i++)
                    Exif[At + i] = (byte)(Value >> 8 * (le ? i : Size - 1 - i));
            }

            // The IFD0 offset sits at TIFF+4; the usual 8 puts the IFD at byte 14.
            int ifd = tiff + Get(tiff + 4, 4);
            // A 2-byte entry count comes first. Each entry then takes 12 bytes: tag, type, count,
            // and a value or offset at +8.
            for (int entry = ifd + 2; entry < ifd + 2 + 12 * Get(ifd, 2); entry += 12)
            {
                int tag = Get(entry, 2);
                if (tag == 0x11A || tag == 0x11B)
                {
                    // XResolution and YResolution are RATIONALs stored at an offset: numerator
                    // Dpi, denominator 1. The segment is changed in place, and tags that are
                    // absent are not added.
                    Put(tiff + Get(entry + 8, 4), 4, Dpi);
                    Put(tiff + Get(entry + 8, 4) + 4, 4, 1);
                }
                else if (tag == 0x128)
                    Put(entry + 8, 2, 2);
            }
        }

        // A pHYs chunk (pixels per metre) after the IHDR chunk, its CRC-32 computed here
        private static byte[] InsertPngDpi(byte[] Data, int Dpi)
        {
            // 4 bytes of length, 4 of type, 9 of data (X, Y, unit) and 4 of CRC.
            var chunk = new byte[21];
            // 300 dpi gives 300 / 0.0254 = 11811.02, which rounds to 11811 pixels per metre.
            int ppm = (int)Math.Round(Dpi / 0.0254);
            BinaryPrimitives.WriteInt32BigEndian(chunk, 9);
            Encoding.ASCII.GetBytes("pHYs").CopyTo(chunk, 4);
            BinaryPrimitives.WriteInt32BigEndian(chunk.AsSpan(8), ppm);
            BinaryPrimitives.WriteInt32BigEndian(chunk.AsSpan(12), ppm);
            chunk[16] = 1;
            uint crc = 0xFFFFFFFF;
            // A bitwise, reflected CRC-32 (PNG's polynomial) over the type and data bytes 4–16,
            // starting from all ones and inverted at the end.
            for (int i = 4; i < 17; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++)
                    crc = (crc >> 1) ^ (crc & 1) * 0xEDB88320;
            }
            BinaryPrimitives.WriteUInt32BigEndian(chunk.AsSpan(17), ~crc);
            // 33 bytes are the 8-byte PNG signature plus the 25-byte IHDR chunk. The new pHYs
            // chunk goes right after IHDR, ahead of the image data.
            return Data.Take(33).Concat(chunk).Concat(Data.Skip(33)).ToArray();
        }

        #endregion

        #region Public method

        /// <summary>
        /// Encodes as given, with no density, grayscale or copied metadata.
        /// </summary>
        public static void Save(string FileName, NSImage Image, string Format, int Quality)
        {
            Save(FileName, Image, Format, Quality, 0, false, null);
        }

        public static bool IsImage(string FileName)
        {
            // The extension is compared without regard to case. Only these five types are picked
            // up from folders.
            return new[] { ".jpg", ".jpeg", ".png", ".bmp", ".gif" }.Contains(Path.GetExtension(FileName).ToLowerInvariant());
        }

        #endregion
    }
}
