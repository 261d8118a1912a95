/*
 * Drives the whole application through Host.Run, which takes a script of lines (show, click, menu,
 * set, edit, select, save, plus bare lines that answer the prompts raised before them) and returns
 * the text the tests assert on. Some tests also reload written projects with Project.Load, or
 * compare saved images byte for byte. Picture makes gradient images in the shared folder held in
 * dir, and WithPicture puts one of them at the head of a script. EachStepChangesPreview saves the
 * preview before and after every step, so each setting must visibly change the rendering.
 */
using System;
using System.IO;
using System.Linq;
using SkiaSharp;
using Xunit;

namespace Watermark.Tests
{
    // One short test a job of shared/jobs.md, through the program's own start and a person's lines.
    public class JobTests
    {
        /// <summary>
        /// Created once and shared by every test in the class; names such as photo.jpg and p0.png
        /// are reused, so each new write replaces the file an earlier test left there.
        /// </summary>
        static readonly string dir = Host.TempDir();

        /// <summary>
        /// Paints a diagonal gradient over the whole bitmap so the picture is not one flat colour,
        /// then encodes it as PNG when the name ends in .png and as JPEG at quality 90 otherwise;
        /// the check is case-sensitive, so a name ending in .PNG gets JPEG bytes. The folder is
        /// created first, so nested paths such as folder/sub work, and the full path is returned
        /// for use as a prompt answer.
        /// </summary>
        public static string Picture(string folder, string name, int width = 600, int height = 400)
        {
            Directory.CreateDirectory(folder);
            using var bitmap = new SKBitmap(width, height);
            using (var canvas = new SKCanvas(bitmap))
            using (var paint = new SKPaint { Shader = SKShader.CreateLinearGradient(new SKPoint(0, 0), new SKPoint(width, height), new[] { SKColors.SteelBlue, SKColors.Khaki }, SKShaderTileMode.Clamp) })
                canvas.DrawRect(0, 0, width, height, paint);
            string path = Path.Combine(folder, name);
            using (var stream = File.Create(path))
                bitmap.Encode(stream, name.EndsWith(".png") ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg, 90);
            return path;
        }

        // Runs the setup, then each step; every step must change the saved preview.
        static void EachStepChangesPreview(string[] setup, params string[] steps)
        {
            // Preview p0 is saved after the setup and step i is followed by saving p(i+1), so
            // three steps save p0 to p3. A step may hold several script lines joined by a real
            // newline, which are split here but still count as one change.
            var lines = setup.Concat(new[] { "save imgPreview " + Path.Combine(dir, "p0.png") }).ToList();
            for (int i = 0; i < steps.Length; i++)
                lines.AddRange(steps[i].Split('\n').Append("save imgPreview " + Path.Combine(dir, "p" + (i + 1) + ".png")));
            string output = Host.Run(lines.ToArray());
            // An error line fails the run before any images are compared, so a rejected command is
            // reported as such rather than as a step with no effect.
            Assert.DoesNotContain("error:", output);
            // Files p(i) and p(i+1) must differ in at least one byte; identical files mean step i
            // left the preview unchanged, and the message names that step.
            for (int i = 0; i < steps.Length; i++)
                Assert.False(File.ReadAllBytes(Path.Combine(dir, "p" + i + ".png")).SequenceEqual(File.ReadAllBytes(Path.Combine(dir, "p" + (i + 1) + ".png"))), "no change after: " + steps[i]);
        }

        /// <summary>
        /// Adds photo.jpg through the add-image prompt, giving the preview a 600x400 picture to
        /// draw on; the file is written again on every call.
        /// </summary>
        static string[] WithPicture(params string[] lines) =>
            new[] { "click btnAddImage:", Picture(dir, "photo.jpg") }.Concat(lines).ToArray();

        [Fact]
        public void StartOpensTheMainWindowInDemoVersion()
        {
            // The first call's result is discarded; only the log read after the run is checked for
            // the open entry.
            Host.LicenceLog();
            string output = Host.Run("show tbLayers", "show tvProfiles");
            // A fresh start has the demo title, one layer and one enabled profile, so no listing
            // may contain a row 1.
            Assert.StartsWith("window: 123Watermark [DEMO VERSION]", output);
            Assert.Contains("tbLayers row 0:  | New Layer\n", output);
            Assert.Contains("tvProfiles row 0: [x] | New Profile\n", output);
            Assert.DoesNotContain("row 1:", output);
            Assert.Contains("licence: open", Host.LicenceLog());
        }

        [Fact]
        public void StartWithoutTheLicenceServerIsTheDemoVersion()
        {
            // The current value is kept and put back in finally, so later tests see the original
            // licence address even when the assertion fails.
            string url = Environment.GetEnvironmentVariable("WATERMARK_LICENSE_URL");
            // Points the licence check at a local port where no server is expected; start-up must
            // then still show the demo title rather than fail.
            Environment.SetEnvironmentVariable("WATERMARK_LICENSE_URL", "http://127.0.0.1:9/license/check123.php");
            try
            {
                Assert.StartsWith("window: 123Watermark [DEMO VERSION]", Host.Run());
            }
            finally
            {
                Environment.SetEnvironmentVariable("WATERMARK_LICENSE_URL", url);
            }
        }

        [Fact]
        public void NewAsksToSaveTheSessionThenEmptiesTheProject()
        {
            string file = Path.Combine(dir, "session");
            // Adding a layer makes two. Answering Yes and then a path saves both before New
            // empties the project, so the file holds 2 layers while the listing afterwards has
            // only row 0. The save prompt appends .123W to the answer.
            string output = Host.Run("click btnAddLayer:", "menu menuButtonFileNew:", "Yes", file, "show tbLayers");
            Assert.Contains("alert: Save session | Do you want to save current session? [Yes|No]", output);
            Assert.Equal(2, Project.Load(file + ".123W").Layers.Count);
            Assert.DoesNotContain("tbLayers row 1", output);
        }

        [Fact]
        public void OpenFillsTheControls()
        {
            var project = new Project();
            project.Images.Add(new ImageInfo { Location = Picture(dir, "open.jpg"), ItemsCount = 1 });
            // moved.jpg is never written. Row 0 shows the existing open.jpg, and selecting row 1,
            // the missing file, must leave lblImagePath empty without an error line.
            project.Images.Add(new ImageInfo { Location = Path.Combine(dir, "moved.jpg"), ItemsCount = 1 });
            project.Layers.Add(new Layer { Name = "Signature", Text = "Me" });
            project.Profiles.Add(new Profile { Name = "Web", Enabled = false });
            project.Save(Path.Combine(dir, "open.123W"));
            string broken = Path.Combine(dir, "broken.123W");
            // A truncated XML file: opening it must raise the Open project alert with the XML
            // parser's message, leave the file as it was, and be dismissed by the Ok line.
            File.WriteAllText(broken, "<Project><Layers>");
            string output = Host.Run("menu menuButtonFileOpen:", Path.Combine(dir, "open.123W"), "show tbImages", "show tbLayers", "show tvProfiles", "show tvText", "show imgPreview", "select tbImages 1", "show lblImagePath",
                "menu menuButtonFileOpen:", broken, "Ok");
            Assert.Contains("alert: Open project | " + broken + ": There is an error in XML document", output);
            Assert.Equal("<Project><Layers>", File.ReadAllText(broken));
            Assert.DoesNotContain("error:", output);
            Assert.Contains("lblImagePath: \n", output);
            Assert.Contains("tbImages row 0: " + Path.Combine(dir, "open.jpg"), output);
            Assert.Contains("tbLayers row 0:  | Signature", output);
            Assert.Contains("tvProfiles row 0: [ ] | Web", output);
            Assert.Contains("tvText: Me", output);
            Assert.Contains("imgPreview: 600x400", output);
        }

        [Fact]
        public void SaveAndSaveAsWriteTheProject()
        {
            string first = Path.Combine(dir, "first.123W"), second = Path.Combine(dir, "second.123W");
            // The first Save asks for a path, and the second Save reuses it without a prompt,
            // which is why first holds the later text Hi. Save As asks every time, and its last
            // answer lies in a folder that does not exist, so the Save project alert appears and
            // Ok dismisses it.
            string output = Host.Run("edit tbLayers 0 1 Logo", "menu menuButtonFileSave:", first, "set tvText Hi", "menu menuButtonFileSave:", "menu menuButtonFileSaveAs:", second,
                "menu menuButtonFileSaveAs:", Path.Combine(dir, "gone", "third"), "Ok");
            Assert.Contains("alert: Save project | " + Path.Combine(dir, "gone", "third.123W") + ": Could not find", output);
            Assert.Equal("Logo", Project.Load(first).Layers[0].Name);
            Assert.Equal("Hi", Project.Load(first).Layers[0].Text);
            Assert.StartsWith("<?xml", File.ReadAllText(second));
            Assert.Equal("Hi", Project.Load(second).Layers[0].Text);
        }

        [Fact]
        public void ImagesAreAddedSelectedAndRemoved()
        {
            string a = Picture(dir, "a.jpg", 300, 200), b = Picture(dir, "b.png", 200, 100);
            string folder = Path.Combine(dir, "folder");
            string single = Path.Combine(dir, "single");
            Picture(Path.Combine(folder, "sub"), "c.jpg");
            Picture(Path.Combine(folder, "sub"), "d.png");
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "not a picture");
            Picture(single, "e.jpg", 100, 50);
            File.WriteAllText(Path.Combine(single, ".DS_Store"), "not a picture");
            // Two files are given in one answer separated by a semicolon. The folder is searched
            // into sub, where c.jpg and d.png are taken and notes.txt is not, shown as a count of
            // 2 on the folder's row 2; the single folder likewise ignores .DS_Store. Rows 3, 2 and
            // 1 are then previewed in that order.
            string output = Host.Run("click btnAddImage:", a + ";" + b, "click btnAddFolder:", folder, "click btnAddFolder:", single, "show tbImages",
                "select tbImages 3", "show imgPreview", "select tbImages 2", "show imgPreview", "select tbImages 1", "show imgPreview",
                "select tbImages 0 2 3", "click btnRemoveSelected:", "Yes", "show tbImages",
                "click btnRemoveAll:", "No", "show tbImages", "click btnRemoveAll:", "Yes", "show tbImages");
            var lines = output.Split('\n');
            Assert.EndsWith("| 2", lines.First(l => l.StartsWith("tbImages row 2: " + folder)));
            // 800x533 keeps the 3:2 shape of the 600x400 folder pictures (400 × 800 / 600 ≈ 533),
            // while e.jpg and b.png appear at their own sizes.
            Assert.Contains("imgPreview: 100x50\nimgPreview: 800x533\nimgPreview: 200x100", output);
            Assert.DoesNotContain("error:", output);
            // Removing rows 0, 2 and 3 leaves only b.png, and the No answer keeps it, so b.png
            // heads two listings; with a.jpg heading the first listing that makes three row 0
            // lines. The last listing, after Yes, has no rows and an empty selection.
            Assert.Equal(2, lines.Count(l => l.StartsWith("tbImages row 0: " + b)));
            Assert.Equal(3, lines.Count(l => l.StartsWith("tbImages row 0: ")));
            Assert.Equal("tbImages selected: ", lines.Last(l => l.StartsWith("tbImages")));
        }

        [Fact]
        public void LayersAreAddedCopiedMovedRenamedAndRemoved()
        {
            // Add gives New Layer and New layer 2; the copy is renamed at row 2 and is at row 1
            // after Move Up, as the first listing shows. Moving row 0 down leaves New Layer at row
            // 1, and removing it leaves Copy and New layer 2 with row 0 selected. Two more
            // removals empty the table, so the final click gets the select-a-layer alert and needs
            // no answer line.
            string output = Host.Run("click btnAddLayer:", "select tbLayers 0", "click btnCopyLayer:", "edit tbLayers 2 1 Copy",
                "click btnMoveLayerUp:", "show tbLayers", "select tbLayers 0", "click btnMoveLayerDown:", "select tbLayers 1", "show lblLayer",
                "click btnRemoveLayer:", "Yes", "show tbLayers", "click btnRemoveLayer:", "Yes", "click btnRemoveLayer:", "Yes", "click btnRemoveLayer:");
            Assert.Contains("tbLayers row 0:  | New Layer\ntbLayers row 1:  | Copy\ntbLayers row 2:  | New layer 2\n", output);
            Assert.Contains("lblLayer: New Layer", output);
            Assert.Contains("tbLayers row 0:  | Copy\ntbLayers row 1:  | New layer 2\ntbLayers selected: 0\n", output);
            Assert.EndsWith("alert: Delete layer | Select layer at first! [Ok]\n", output);
        }

        [Fact]
        public void TextSettingsChangeThePreview()
        {
            // The setup's backslash-n is an escaped pair in a single script line, so Split does
            // not break it into a new line. The last step changes the counter increment, puts
            // (counter) into the text and then changes the start again, so the counter value
            // itself must show in the preview.
            EachStepChangesPreview(WithPicture("set tvText Watermark\\nline two"),
                "set tbFontSize 40\nclick rbTextSizePoints", "click btnTextStyleBold", "click btnTextStyleItalic", "click btnTextStyleUnderline",
                "set wellTextColor 1,0,0,1", "click rbTextEmbossed", "click rbTextTransparentEmbossed", "click rbTextNormal\nset tbTextOutlineSize 3",
                "set wellTextOutlineColor 0,1,0,1", "click cbTextSmooth", "click btnTextAlign_Right", "click rbTextSizeProportional",
                "set tbTextSize 70", "set tbTextAngle 30", "click btnInsertCounter:", "set tbTextCounterStart 5", "set tbTextCounterIncrement 10\nset tvText (counter)\nset tbTextCounterStart 7");
        }

        [Fact]
        public void PositionTransparencyTilingAndPaddingChangeThePreview()
        {
            // Every step is compared with the preview left by the one before it, so vertical
            // tiling must still change a preview that is already tiled horizontally.
            EachStepChangesPreview(WithPicture("set tvText Mark", "set tbTextSize 20"),
                "click btnPositionMiddleCentre_", "click btnPositionRightBottom:", "set sliderTransparency 40", "set tbPositionPaddingHorizontal 30",
                "set tbPositionPaddingVertical 30", "click cbPositionTileHorizontally", "click cbPositionTileVertically");
        }

        [Fact]
        public void ImageSettingsChangeThePreview()
        {
            string logo = Path.Combine(dir, "logo.png");
            // A white 120x80 logo with a navy block in the middle, so the grayscale and emboss
            // steps have colour and edges to act on.
            using (var bitmap = new SKBitmap(120, 80))
            {
                bitmap.Erase(SKColors.White);
                using (var canvas = new SKCanvas(bitmap))
                    canvas.DrawRect(30, 20, 60, 40, new SKPaint { Color = SKColors.Navy });
                File.WriteAllBytes(logo, bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray());
            }
            // The first step answers the image picker inside the same step, and the last one
            // clears the image, which must also change the preview.
            EachStepChangesPreview(WithPicture(), "click btnSelectImage:\n" + logo, "set tbImageSize 40", "click cbImageGrayscale",
                "click cbImageEmboss", "set tbImageEmbossAdj 8", "click rbImageUseImageTransparency", "click btnClearImage:");
        }

        [Fact]
        public void BorderCrossAndQRCodeChangeThePreview()
        {
            // The image is cleared in the setup, so only the border, cross and QR settings that
            // follow can change the preview.
            EachStepChangesPreview(WithPicture("click btnClearImage:"), "set tbBorderWidth 6", "set cwBorder 1,1,0,1", "set tbBorderIndent 20",
                "set tbCrossThinkness 4", "set cwCrossColor 0,1,1,1", "set tbQRData https://www.product.example/", "set tbQRDataSize 50");
        }

        [Fact]
        public void InsertMacroListsTheTagsAndShowsTheValue()
        {
            // m0 is saved before the macro window is used and m1 after, so the final check shows
            // that inserting the tag changes the rendering.
            string output = Host.Run(WithPicture("click btnClearImage:", "save imgPreview " + Path.Combine(dir, "m0.png"), "click btnInsertMacro:", "show tbMacroses",
                "select tbMacroses 0", "click btnInsert", "show tvText", "save imgPreview " + Path.Combine(dir, "m1.png")));
            Assert.Contains("window: Macros", output);
            // Row 40 is the last tag listed and no row 41 may appear; row 0 inserts
            // $(TagFileName).
            Assert.Contains("tbMacroses row 40: Lens Specification", output);
            Assert.DoesNotContain("tbMacroses row 41", output);
            Assert.Contains("tvText: $(TagFileName)", output);
            Assert.False(File.ReadAllBytes(Path.Combine(dir, "m0.png")).SequenceEqual(File.ReadAllBytes(Path.Combine(dir, "m1.png"))));
        }

        [Fact]
        public void InsertSymbolOpensTheSymbolSite()
        {
            // The first call's result is discarded; the next call must return exactly the one
            // address opened by the click.
            Host.Opened();
            Host.Run("click btnInsertSymbol:");
            Assert.Equal("open: https://emojipedia.org/\n", Host.Opened());
        }

        [Fact]
        public void ProfilesAreEditedAndSaved()
        {
            string file = Path.Combine(dir, "profiles.123W");
            // After the reordering the rows are New Profile, Web (switched off) and Copy with row
            // 1 selected. Copy is then removed and Web switched on again, so the later settings
            // apply to Web, saved as Profiles[1].
            string output = Host.Run(WithPicture("click btnProfileAdd:", "edit tvProfiles 1 1 Web", "edit tvProfiles 1 0 off",
                "click btnProfileMoveUp:", "select tvProfiles 1", "click btnProfileCopy:", "edit tvProfiles 2 1 Copy",
                "select tvProfiles 0", "click btnProfileMoveDown:", "show tvProfiles", "select tvProfiles 2", "click btnProfileRemove:", "Yes",
                "select tvProfiles 1", "edit tvProfiles 1 0 on",
                "click cbMaintainFolderStructure", "set tbFolder /tmp/out", "click rbOverwriteExistingFiles", "click cbRenameFileEnabled",
                "set tbFilenamePrefix img_", "set tbCounterStart 10", "set tbCounterIncrement 2", "click cbSaveCounterPosition",
                "click cbSaveAsOriginalFormat", "set cbOutputFormat PNG", "set tbOutputQuality 60", "click rbCustomDPI", "set tbCustomDPI 300",
                "click cbPreserveImageMetadata", "click cbSaveImageAsGrayscale", "show imgPreview", "click cbResizeImagesEnabled",
                "set tbResizeWidth 300", "set tbResizeHeight 300", "show imgPreview", "click cbPreserveAspectRatio", "show imgPreview",
                "click rbResizeAfterWatermark", "click btnClearFolder:", "menu menuButtonFileSaveAs:", file));
            Assert.Contains("tvProfiles row 0: [x] | New Profile\ntvProfiles row 1: [ ] | Web\ntvProfiles row 2: [x] | Copy\ntvProfiles selected: 1\n", output);
            // Fitting 600x400 into 300x300 while keeping its shape gives 300x200 (scale 0.5);
            // after the aspect ratio box is clicked the preview is stretched to 300x300.
            Assert.Contains("imgPreview: 600x400\nimgPreview: 300x200\nimgPreview: 300x300\n", output);
            var p = Project.Load(file).Profiles[1];
            Assert.Equal(("Web", true, 2), (p.Name, p.Enabled, Project.Load(file).Profiles.Count));
            // Folder reads empty because Clear Folder runs after it was set, and the overwrite and
            // resize-after choices appear as SkipExistingFiles and ResizeBeforeWatermark being
            // false.
            Assert.Equal(("", false, false, true, "img_", 10, 2, false), (p.Folder, p.MaintainFolderStructure, p.SkipExistingFiles, p.RenameFileEnabled, p.RenamePrefix, p.CounterStart, p.CounterIncrement, p.SaveCounterPosition));
            Assert.Equal((false, "PNG", 60, true, 300, false, true), (p.SaveAsOriginalFormat, p.OutputFormat, p.OutputQuality, p.CustomDPI, p.DPI, p.PreserveImageMetadata, p.SaveAsGrayscale));
            Assert.Equal((true, 300, 300, false, false), (p.ResizeEnabled, p.Width, p.Height, p.PreserveAspectRatio, p.ResizeBeforeWatermark));
        }

        [Fact]
        public void SettingsSwitchThePreviewQualityAndTheOpening()
        {
            string file = Path.Combine(dir, "settings.123W");
            string output = Host.Run(WithPicture("click btnAddImage:", Picture(dir, "big.jpg", 2000, 1000), "select tbImages 1", "show imgPreview",
                "click cbHightQualityPreview", "show imgPreview", "click cbShowImagesAfterProcessing", "menu menuButtonFileSaveAs:", file));
            // The 2000x1000 picture is previewed at 800x400 (scale 0.4) until the high-quality box
            // is clicked, and then at full size.
            Assert.Contains("imgPreview: 800x400\nimgPreview: 2000x1000", output);
            Assert.False(Project.Load(file).ShowImagesAfterProcessing);
            Assert.True(Project.Load(file).HighQualityPreview);
        }

        [Fact]
        public void WatermarkWritesEveryImageThroughEveryEnabledProfile()
        {
            string folder = Path.Combine(dir, "batch"), first = Path.Combine(dir, "first"), second = Path.Combine(dir, "second"), third = Path.Combine(dir, "third");
            Picture(Path.Combine(folder, "sub"), "inner.png");
            Host.Opened();
            // Profile 0 writes to first, and the two added profiles write to second and third. The
            // third is switched off before the run, so its folder must not exist. The lines after
            // the click answer the prompts it raises, ending by declining the upgrade offer.
            string output = Host.Run(WithPicture("click btnAddFolder:", folder, "set tbFolder " + first, "click btnProfileAdd:", "select tvProfiles 1",
                "set tbFolder " + second, "click btnProfileAdd:", "select tvProfiles 2", "set tbFolder " + third, "select tvProfiles 0", "edit tvProfiles 2 0 off",
                "click btnWatermarkImages_Profiles:", "wait", "1", "No"));
            Assert.False(Directory.Exists(third));
            Assert.Contains("window: Progress\n", output);
            Assert.Contains("alert: 123Watermark | Watermarked is done! []\nalert: Purchase | Do you want to upgrade to the full version? [Yes|No]", output);
            Assert.Equal("open: " + first + "\n", Host.Opened());
            foreach (string written in new[] { first, second })
                Assert.Equal(new[] { "photo.jpg", "sub/inner.png" }, Directory.GetFiles(written, "*", SearchOption.AllDirectories).Select(f => Path.GetRelativePath(written, f)).OrderBy(f => f));
        }

        [Fact]
        public void SavePreviewWritesAJpg()
        {
            string file = Path.Combine(dir, "preview");
            // The answer has no extension; the file is found at file + .jpg, and its width equals
            // Picture's default of 600.
            Host.Run(WithPicture("set tvText Preview", "click btnSavePreview:", file));
            using var saved = SKCodec.Create(file + ".jpg");
            Assert.Equal(SKEncodedImageFormat.Jpeg, saved.EncodedFormat);
            Assert.Equal(600, saved.Info.Width);
        }

        [Fact]
        public void TemplateReplacesTheEarlierTemplate()
        {
            string file = Path.Combine(dir, "template.123W");
            string output = Host.Run("click svTemplates 0", "show tbLayers", "show tvProfiles", "click svTemplates 0", "show tbLayers", "show tvProfiles", "menu menuButtonFileSaveAs:", file);
            var project = Project.Load(file);
            // Clicking the same template twice must replace the first template rather than add to
            // it: one plain and one template layer and profile are saved.
            Assert.Equal((false, true, false, true), (project.Layers[0].Template, project.Layers[1].Template, project.Profiles[0].Template, project.Profiles[1].Template));
            // Splitting on the layer selection line gives parts[0] up to the end of the first
            // layer listing and parts[2] after the second, where the profile listing holds its
            // template row.
            var parts = output.Split("tbLayers selected");
            Assert.Contains("tbLayers row 1:", parts[0]);
            Assert.DoesNotContain("tbLayers row 2:", output);
            Assert.DoesNotContain("tvProfiles row 2:", output);
            Assert.Contains("tvProfiles row 1:", parts[2]);
        }

        [Fact]
        public void RegisterIsRefusedAndItsLinksOpen()
        {
            Host.Opened();
            Host.LicenceLog();
            // The pasted code is refused; Purchase and the website label each open one address, in
            // that order.
            string output = Host.Run("menu menuButtonHelpPROVErsion:", "set tbEmail a@b.example", "clipboard CODE-1234", "click btnPasteClicked:",
                "show tbCode", "click btnRegisterClicked:", "1", "click btnPurchaseClicked:", "click lblWebsiteClicked:");
            Assert.Contains("window: Register\ntbCode: CODE-1234\nalert: Registration | Incorrect registration code! [Ok]", output);
            Assert.Contains("licence: register a@b.example", Host.LicenceLog());
            Assert.Equal("open: https://store.payproglobal.com/checkout?products[1][id]=PRODUCT_ID\nopen: https://www.product.example/\n", Host.Opened());
            // A second button opens the same Register window.
            Assert.Contains("window: Register", Host.Run("click btnPurchavePROVersion:"));
        }

        [Fact]
        public void HelpOpensSupportAndUserGuide()
        {
            Host.Opened();
            Host.Run("menu menuButtonHelpSupport:", "menu menuButtonHelpUserGuide:");
            Assert.Equal("open: https://helpdesk.example/support/tickets/new\nopen: https://helpdesk.example/support/home\n", Host.Opened());
        }

        [Fact]
        public void NextMovesToTheSecondStep()
        {
            // The trailing space stops a larger index such as 10 from matching.
            Assert.Contains("tabViewSteps: 1 ", Host.Run("click btnStep1Next:", "show tabViewSteps"));
        }
    }
}
