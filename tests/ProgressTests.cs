/*
 * Runs whole batches through the progress window and inspects the files written. Pictures rebuilds
 * a per-test folder holding a red JPEG with altered header bytes and an added segment, plus a PNG
 * in a sub folder. Watermark appends the lines that start a batch and answer its prompts, and
 * Magic reads an output's first four bytes to tell its format. Several Watermark scripts are
 * joined into one Host.Run, so each later batch keeps the settings left by the earlier ones.
 */
using System.IO;
using System.Linq;
using System.Text;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Jfif;
using MetadataExtractor.Formats.Png;
using SkiaSharp;
using Xunit;
using Directory = System.IO.Directory;

namespace Watermark.Tests
{
    public class ProgressTests
    {
        // ROOT/src/a.jpg (150 dpi, EXIF Make "TestCam") and ROOT/src/sub/b.png; returns ROOT
        static string Pictures(string Name)
        {
            // The folder is deleted first, so files left by an earlier run cannot satisfy the
            // existence checks.
            string root = Path.Combine(Path.GetTempPath(), "progress-" + Name);
            if (Directory.Exists(root))
                Directory.Delete(root, true);
            Directory.CreateDirectory(root + "/src/sub");
            var bitmap = new SKBitmap(64, 48);
            bitmap.Erase(SKColors.Red);
            byte[] jpeg = bitmap.Encode(SKEncodedImageFormat.Jpeg, 90).ToArray();
            jpeg[13] = 1;
            jpeg[15] = jpeg[17] = 150;
            byte[] exif = Encoding.Latin1.GetBytes("\xFF\xE1\0\x2A" + "Exif\0\0MM\0\x2A\0\0\0\x08\0\x01\x01\x0F\0\x02\0\0\0\x08\0\0\0\x1A\0\0\0\0TestCam\0");
            // The extra segment is spliced in after the first 20 encoded bytes;
            // DpiAndMetadataKeptOrSet reads it back from the kept output.
            File.WriteAllBytes(root + "/src/a.jpg", jpeg.Take(20).Concat(exif).Concat(jpeg.Skip(20)).ToArray());
            File.WriteAllBytes(root + "/src/sub/b.png", bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray());
            return root;
        }

        /// <summary>
        /// Latin-1 maps each byte to one char, so the result can be compared with signature strings
        /// such as the PNG one.
        /// </summary>
        static string Magic(string FileName) => Encoding.Latin1.GetString(File.ReadAllBytes(FileName), 0, 4);

        static string[] Watermark(params string[] Lines) =>
            Lines.Concat(new[] { "click btnWatermarkImages_Preview:", "wait", "1", "No" }).ToArray();

        [Fact]
        public void FolderStructureRenameAndCounters()
        {
            string root = Pictures("paths");
            // Counters start at 5, step 2 and carry on across batches. The first batch writes
            // p_5.jpg and sub/p_7.png, and after the folder structure box is clicked the second
            // writes p_9 and p_11 flat in out. The text counter, set to 1 with its position saved,
            // reads 5 after four pictures.
            string output = Host.Run(Watermark("click btnAddFolder:", root + "/src", "set tbFolder " + root + "/out",
                    "click cbRenameFileEnabled", "set tbFilenamePrefix p_", "set tbCounterStart 5", "set tbCounterIncrement 2",
                    "click cbTextSaveCounterPositin", "set tbTextCounterStart 1")
                .Concat(Watermark("click cbMaintainFolderStructure"))
                .Concat(new[] { "select tbLayers 0", "show tbTextCounterStart" }).ToArray());

            Assert.True(File.Exists(root + "/out/p_5.jpg"), output);
            Assert.True(File.Exists(root + "/out/sub/p_7.png"), output);
            Assert.True(File.Exists(root + "/out/p_9.jpg"), output);
            Assert.True(File.Exists(root + "/out/p_11.png"), output);
            Assert.Equal(4, Directory.GetFiles(root + "/out", "*", SearchOption.AllDirectories).Length);
            Assert.Contains("tbTextCounterStart: 5", output.Split('\n'));
        }

        [Fact]
        public void SkipOrOverwriteExistingFiles()
        {
            string root = Pictures("existing");
            Directory.CreateDirectory(root + "/out");
            File.WriteAllText(root + "/out/a.jpg", "old");
            string[] lines = { "click btnAddImage:", root + "/src/a.jpg", "set tbFolder " + root + "/out" };

            // An existing output is left alone by default, so the placeholder text survives; the
            // second run adds only the overwrite choice and must replace it with a JPEG.
            string output = Host.Run(Watermark(lines));
            Assert.Equal("old", File.ReadAllText(root + "/out/a.jpg"));

            output = Host.Run(Watermark(lines.Append("click rbOverwriteExistingFiles").ToArray()));
            Assert.Equal("\xFF\xD8\xFF\xE0", Magic(root + "/out/a.jpg"));
        }

        [Fact]
        public void OriginalFormatOrJpgOrPng()
        {
            string root = Pictures("formats");
            // The first batch keeps each source format. The second clicks the original-format box
            // and picks PNG, and the third keeps that box state and switches to JPG, so each
            // folder holds one format.
            string output = Host.Run(Watermark("click btnAddImage:", root + "/src/a.jpg;" + root + "/src/sub/b.png", "set tbFolder " + root + "/original")
                .Concat(Watermark("set tbFolder " + root + "/png", "click cbSaveAsOriginalFormat", "set cbOutputFormat PNG"))
                .Concat(Watermark("set tbFolder " + root + "/jpg", "set cbOutputFormat JPG")).ToArray());

            Assert.Equal("\xFF\xD8\xFF\xE0", Magic(root + "/original/a.jpg"));
            Assert.Equal("\x89PNG", Magic(root + "/original/b.png"));
            Assert.Equal("\x89PNG", Magic(root + "/png/a.png"));
            Assert.Equal("\x89PNG", Magic(root + "/png/b.png"));
            Assert.Equal("\xFF\xD8\xFF\xE0", Magic(root + "/jpg/a.jpg"));
            Assert.Equal("\xFF\xD8\xFF\xE0", Magic(root + "/jpg/b.jpg"));
        }

        [Fact]
        public void DpiAndMetadataKeptOrSet()
        {
            string root = Pictures("dpi");
            string output = Host.Run(Watermark("click btnAddImage:", root + "/src/a.jpg", "set tbFolder " + root + "/kept")
                .Concat(Watermark("set tbFolder " + root + "/set", "click rbCustomDPI", "set tbCustomDPI 300",
                    "click cbSaveAsOriginalFormat", "set cbOutputFormat PNG", "click cbSaveImageAsGrayscale")).ToArray());

            var kept = ImageMetadataReader.ReadMetadata(root + "/kept/a.jpg");
            Assert.Equal(150, kept.OfType<JfifDirectory>().Single().GetInt32(JfifDirectory.TagResX));
            Assert.Equal("TestCam", kept.OfType<ExifIfd0Directory>().Single().GetString(ExifDirectoryBase.TagMake));

            var set = ImageMetadataReader.ReadMetadata(root + "/set/a.png");
            // 300 dpi stored as pixels per metre is 300 / 0.0254 ≈ 11811.
            Assert.Equal(11811, set.OfType<PngDirectory>().Single(d => d.ContainsTag(PngDirectory.TagPixelsPerUnitX)).GetInt32(PngDirectory.TagPixelsPerUnitX));
            SKColor pixel = SKBitmap.Decode(root + "/set/a.png").GetPixel(40, 30);
            // The source is pure red, so equal channels at one pixel show the grayscale setting
            // was applied.
            Assert.True(pixel.Red == pixel.Green && pixel.Green == pixel.Blue, output);
        }

        [Fact]
        public void APictureThatFailsIsReportedNotDone()
        {
            string root = Pictures("failed");
            File.WriteAllText(root + "/src/bad.jpg", "not a picture");
            string output = Host.Run(Watermark("click btnAddImage:", root + "/src/a.jpg;" + root + "/src/bad.jpg", "set tbFolder " + root + "/out"));

            Assert.True(File.Exists(root + "/out/a.jpg"), output);
            // The bad file gets its own alert naming its path, the good one is still written, and
            // the done message is withheld.
            Assert.Contains("alert: Not watermarked | " + root + "/src/bad.jpg: ", output);
            Assert.DoesNotContain("Watermarked is done!", output);
        }

        [Fact]
        public void DisabledProfileWritesNothing()
        {
            string root = Pictures("disabled");
            // Only wait and No follow the click here, unlike the three answer lines that Watermark
            // appends.
            string output = Host.Run("click btnAddImage:", root + "/src/a.jpg", "set tbFolder " + root + "/out", "edit tvProfiles 0 0 off",
                "click btnWatermarkImages_Preview:", "wait", "No");

            Assert.False(Directory.Exists(root + "/out"), output);
            Assert.DoesNotContain("Watermarked is done!", output);
        }
    }
}
