/*
 * Drives the main window of a watermarking app. It loads the settings file and registration state,
 * builds one project holding images, layers and profiles, and binds every editor control to that
 * project. Almost every control handler writes its value into TheProject.Layers[currentLayerIndex]
 * or TheProject.Profiles[currentProfileIndex] and copies it into the paired text field or stepper;
 * layer handlers and the resize handlers then re-render the preview through ApplyLayersToPreview.
 * The two index fields are the shared state, and they must point at existing rows before any
 * handler runs; ViewWillAppear and InitControls arrange this by selecting row 0. InitControls
 * re-syncs all tables and editors whenever New, Open or a template click replaces or rebuilds the
 * project, while batch output is handed to a separate progress dialog.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace Watermark
{
    public partial class ViewController : NSViewController
    {

        /// <summary>
        /// Does no setup of its own. The runtime calls it with the native handle when the
        /// storyboard creates the controller, and all wiring waits for ViewDidLoad, once the view
        /// and its outlets are loaded.
        /// </summary>
        public ViewController(IntPtr handle) : base(handle)
        {
        }

        /// <summary>
        /// Casts the shared application's delegate to AppDelegate on every access. ViewWillAppear
        /// sets its RootView to this controller and ViewWillDisappear clears it.
        /// </summary>
        public static AppDelegate App { get { return (AppDelegate)NSApplication.SharedApplication.Delegate; } }

        private string AppName;
        /// <summary>
        /// Base directory of the running app, set in ViewDidLoad. The templates folder and the
        /// first candidate paths for the default preview image are built from it.
        /// </summary>
        private string AppPath;
        /// <summary>
        /// Loaded from AppSettingsFile in ViewDidLoad. Only its registration email and code are
        /// read in this class, to decide demo mode.
        /// </summary>
        private Settings AppSettings;
        /// <summary>
        /// Static so that the static ShowRegisterDialog can give the registration dialog the same
        /// settings path. It is set once in ViewDidLoad.
        /// </summary>
        private static string AppSettingsFile;
        /// <summary>
        /// The project being edited. Handlers index its Layers and Profiles lists with
        /// currentLayerIndex and currentProfileIndex, so after it is replaced, InitControls must
        /// run to refresh the tables and reset those indices.
        /// </summary>
        public Project TheProject;

        /// <summary>
        /// Each data source receives the current project list through its constructor or Update.
        /// Every ReloadData in this class is preceded by an Update with the current list, so the
        /// table shows the list now held by TheProject.
        /// </summary>
        private ImagesDataSource imagesDataSource;
        private ImagesTableDelegate imagesTableDelegate;
        private LayersDataSource layersDataSource;
        private LayersTableDelegate layersTableDelegate;
        private ProfilesDataSource profilesDataSource;
        private ProfilesTableDelegate profilesTableDelegate;

        /// <summary>
        /// Recomputed from the stored registration data in ViewDidLoad. It decides the window
        /// titles and whether the purchase button opens the registration dialog or shows an
        /// already-activated message.
        /// </summary>
        private bool IsDemoVersion = true;
        /// <summary>
        /// Row of the layer being edited. Every layer control handler writes into TheProject.Layers
        /// at this index, so it has to stay within the list's bounds. It is set from the layers
        /// table selection.
        /// </summary>
        public int currentLayerIndex = 0;
        /// <summary>
        /// Row of the profile being edited. All profile handlers write into TheProject.Profiles at
        /// this index. It is set from the profiles table selection by TvProfiles_Activated,
        /// InitControls, ViewWillAppear and the profile buttons.
        /// </summary>
        public int currentProfileIndex = 0;

        /// <summary>
        /// Filled in ViewDidLoad from the template files found on disk. The Tag of each template
        /// button is an index into this list, so its order must not change after the buttons are
        /// built.
        /// </summary>
        private List<Template> Templates = new List<Template>();

        // Helper method to get the default image path
        private string GetDefaultImagePath()
        {
            // Candidates are tried in order. The first three are relative to AppPath, covering a
            // loose build folder and the Resources folder beside the executable inside a bundle,
            // and the last two ask the main bundle. PathForResource returns null when the resource
            // is absent, and the loop skips null entries.
            string[] possiblePaths = {
        AppPath + "/imgs/default.jpg",
        AppPath + "/default.jpg",
        AppPath + "/../Resources/default.jpg",  // For .app bundle
        NSBundle.MainBundle.PathForResource("default", "jpg"),
        NSBundle.MainBundle.ResourcePath + "/default.jpg"  // Bundle resource path
    };

            // Example: if only the bundle copy exists, the three AppPath checks fail,
            // PathForResource finds it and that path is returned.
            foreach (string path in possiblePaths)
            {
                // The empty check comes first so File.Exists is never asked about a null
                // candidate.
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    return path;
                }
            }

            // If no file found, return the first path and let the error be handled gracefully
            return possiblePaths[0];
        }



        #region Standard NSViewController methods

        /// <summary>
        /// Runs once after the view loads, and the order of its steps matters. Settings and demo
        /// state come first, then a fresh project with one layer and one profile, then the data
        /// sources and event wiring, then InitControls, which needs the data sources, and finally
        /// the template strip.
        /// </summary>
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            AppName = Process.GetCurrentProcess().ProcessName ?? "";




            // The personal special folder is per user, so each account keeps its own settings and
            // registration data.
            string AppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);


            // Directory holding the app's assemblies. The templates folder and the default image
            // paths are formed by appending to it.
            AppPath = AppContext.BaseDirectory;

            // Published as AppDomain data so other classes can read it with GetData("AppPath")
            // without holding a reference to this controller.
            AppDomain.CurrentDomain.SetData("AppPath", AppPath);


            // The settings file sits in the user's personal folder rather than beside the app, so
            // it persists independently of where the app is installed.
            AppSettingsFile = AppDataPath + "/settings-123.cfg";

            AppSettings = Settings.Load(AppSettingsFile);
            if (AppSettings == null)
                AppSettings = Settings.Load(AppSettingsFile);

            // Only a result of exactly 1 from IsValidRegData counts as registered. Any other
            // value, including a missing email or code, leaves the app in demo mode.
            IsDemoVersion = RegisterViewController.IsValidRegData(AppSettings.RegEmail, AppSettings.RegCode) != 1;

            // This sets the controller title; ViewWillAppear later sets the window title
            // separately with its own wording.
            Title = IsDemoVersion ? "123 WATERMARK [UNREGISTERED]" : "123 WATERMARK [REGISTERED]";

            // Shared through AppDomain data, like AppPath, so classes without a reference to this
            // controller can check demo mode.
            AppDomain.CurrentDomain.SetData("IsDemoVersion", IsDemoVersion);

            #region project


            // A new project starts with one blank layer and one blank profile, so row 0 exists
            // when ViewWillAppear and InitControls select it.
            TheProject = new Project();
            TheProject.Layers.Add(new Layer());
            TheProject.Profiles.Add(new Profile());

            #endregion

            #region Images
            // Created empty; InitControls fills it with TheProject.Images.
            imagesDataSource = new ImagesDataSource();

            // Fires when a row is clicked. The handler loads that image, or the first image in
            // that folder, into the preview.
            tbImages.Activated += TbImages_Activated;
            tbImages.DataSource = imagesDataSource;
            // The delegate is built around the same data source the table uses.
            tbImages.Delegate = new ImagesTableDelegate(imagesDataSource);

            #endregion
            #region Layers
            // Receives the current layer list and this controller. InitControls later calls Update
            // on it so it follows project replacements.
            layersDataSource = new LayersDataSource(TheProject.Layers, this);

            // Clicking a row makes it the current layer and fills the layer editors.
            tbLayers.Activated += TbLayers_Activated;
            tbLayers.DataSource = layersDataSource;
            tbLayers.Delegate = new LayersTableDelegate(layersDataSource);

            // Double-clicking starts in-place editing of column 1 of the selected row.
            tbLayers.DoubleClick += TbLayers_DoubleClick;


            #endregion
            #region Profiles

            // Built like the layers source, with the profile list and this controller.
            profilesDataSource = new ProfilesDataSource(TheProject.Profiles, this);

            // Clicking a row makes it the current profile and fills the output editors.
            tvProfiles.Activated += TvProfiles_Activated;
            tvProfiles.DataSource = profilesDataSource;
            tvProfiles.Delegate = new ProfilesTableDelegate(profilesDataSource);
            tvProfiles.DoubleClick += TvProfiles_DoubleClick;

            #endregion

            #region Text
            // Fills the font combo box from MacSystemFonts.Fonts and preselects Arial.
            // DisplayLayer later replaces that selection when a layer has a FontName.
            foreach (string fn in MacSystemFonts.Fonts)
                cbFontNames.Add(new NSString(fn));
            cbFontNames.Select(new NSString("Arial"));

            cbFontNames.Activated += CbFontNames_Activated;

            // Each numeric setting has a text field and a stepper. Each of the pair's handlers
            // copies its value to the other control and then stores it in the layer.
            tbFontSize.Activated += TbFontSize_Activated;
            stepperFontSize.Activated += StepperFontSize_Activated;

            wellTextColor.Activated += WellTextColor_Activated;

            rbTextNormal.Activated += RbTextNormal_Activated;
            rbTextEmbossed.Activated += RbTextEmbossed_Activated;
            rbTextTransparentEmbossed.Activated += RbTextTransparentEmbossed_Activated;

            wellTextOutlineColor.Activated += WellTextOutlineColor_Activated;
            tbTextOutlineSize.Activated += TbTextOutlineSize_Activated;
            stepperTextOutlineSize.Activated += StepperTextOutlineSize_Activated;
            cbTextSmooth.Activated += CbTextSmooth_Activated;

            // Fires on every edit, so the layer text is stored and the preview re-rendered on each
            // keystroke.
            tvText.TextDidChange += TvText_TextDidChange;


            // The proportional and points radio buttons share one rule, described at their
            // handlers.
            rbTextSizeProportional.Activated += RbTextSizeProportional_Activated;
            rbTextSizePoints.Activated += RbTextSizePoints_Activated;
            tbTextSize.Activated += TbTextSize_Activated;
            stepperTextSize.Activated += StepperTextSize_Activated;
            tbTextAngle.Activated += TbTextAngle_Activated;
            stepperTextAngle.Activated += StepperTextAngle_Activated;
            // The counter start and increment pairs follow the same field and stepper pattern as
            // the other numbers.
            tbTextCounterStart.Activated += TbTextCounterStart_Activated;
            stepperTextCounter.Activated += StepperTextCounter_Activated;
            tbTextCounterIncrement.Activated += TbTextCounterIncrement_Activated;
            stepperTextCounterIncrement.Activated += StepperTextCounterIncrement_Activated;
            cbTextSaveCounterPositin.Activated += CbTextSaveCounterPositin_Activated;
            #endregion

            #region position and alignment

            // Tiling flags and paddings are stored on the current layer and shown in the preview
            // at once.
            cbPositionTileHorizontally.Activated += CbPositionTileHorizontally_Activated;
            cbPositionTileVertically.Activated += CbPositionTileVertically_Activated;
            stepperPaddingVertical.Activated += StepperPaddingVertical_Activated;
            tbPositionPaddingVertical.Activated += TbPositionPaddingVertical_Activated;
            stepperPaddingHorizontal.Activated += StepperPaddingHorizontal_Activated;
            tbPositionPaddingHorizontal.Activated += TbPositionPaddingHorizontal_Activated;


            #endregion



            #region Image

            // Image size, embossing and transparency controls act on the current layer's overlay
            // image.
            tbImageSize.Activated += TbImageSize_Activated;
            tbImageSizeStepper.Activated += TbImageSizeStepper_Activated;


            // Cleared until an image row is activated and sets it to the previewed file path.
            lblImagePath.StringValue = "";

            cbImageGrayscale.Activated += CbImageGrayscale_Activated;
            cbImageEmboss.Activated += CbImageEmboss_Activated;

            tbImageEmbossAdj.Activated += TbImageEmbossAdj_Activated;
            tbImageEmboseAdjStepper.Activated += TbImageEmboseAdjStepper_Activated;

            rbImageUseImageTransparency.Activated += RbImageUseImageTransparency_Activated;
            rbImageCustomTransparency.Activated += RbImageCustomTransparency_Activated;
            wellImageCustomTransparencyColor.Activated += WellImageCustomTransparencyColor_Activated;

            #endregion

            #region Image borders

            // Border color, width and indent controls for the current layer.
            cwBorder.Activated += CwBorder_Activated;
            tbBorderWidth.Activated += TbBorderWidth_Activated;
            stepperBorderWidth.Activated += StepperBorderWidth_Activated;
            tbBorderIndent.Activated += TbBorderIndent_Activated;
            stepperBorderIndent.Activated += StepperBorderIndent_Activated;
            #endregion


            #region Cross


            // Cross color and thickness controls for the current layer.
            cwCrossColor.Activated += CwCrossColor_Activated;
            tbCrossThinkness.Activated += TbCrossThinkness_Activated;
            stepperCrossThinkness.Activated += StepperCrossThinkness_Activated;
            #endregion


            #region QR Code
            // QR data is stored both when Enter is pressed and on every text change.
            tbQRData.Activated += TbQRData_Activated;
            tbQRData.Changed += TbQRData_Changed;
            tbQRDataSize.Activated += TbQRDataSize_Activated;
            stepperQRDataSize.Activated += StepperQRDataSize_Activated;
            #endregion

            #region Profiles


            // Output settings of the current profile. Most of these handlers only update the
            // profile; just the resize group also refreshes the preview.
            cbSaveToFilesEnabled.Activated += CbSaveToFilesEnabled_Activated;
            cbMaintainFolderStructure.Activated += CbMaintainFolderStructure_Activated;
            tbFolder.Activated += TbFolder_Activated;
            rbSkipExistingFiles.Activated += RbSkipExistingFiles_Activated;
            rbOverwriteExistingFiles.Activated += RbOverwriteExistingFiles_Activated;
            cbRenameFileEnabled.Activated += CbRenameFileEnabled_Activated;
            tbFilenamePrefix.Activated += TbFilenamePrefix_Activated;
            tbCounterStart.Activated += TbCounterStart_Activated;
            stepperCounterStart.Activated += StepperCounterStart_Activated;
            tbCounterIncrement.Activated += TbCounterIncrement_Activated;
            stepperCounterIncrement.Activated += StepperCounterIncrement_Activated;
            cbSaveCounterPosition.Activated += CbSaveCounterPosition_Activated;
            cbSaveAsOriginalFormat.Activated += CbSaveAsOriginalFormat_Activated;
            cbOutputFormat.Activated += CbOutputFormat_Activated;
            tbOutputQuality.Activated += TbOutputQuality_Activated;
            stepperOutputQuality.Activated += StepperOutputQuality_Activated;
            rbPreserveImageDPI.Activated += RbPreserveImageDPI_Activated;
            rbCustomDPI.Activated += RbCustomDPI_Activated;
            tbCustomDPI.Activated += TbCustomDPI_Activated;
            stepperCustomDPI.Activated += StepperCustomDPI_Activated;
            cbPreserveImageMetadata.Activated += CbPreserveImageMetadata_Activated;
            cbSaveImageAsGrayscale.Activated += CbSaveImageAsGrayscale_Activated;
            cbResizeImagesEnabled.Activated += CbResizeImagesEnabled_Activated;
            tbResizeWidth.Activated += TbResizeWidth_Activated;
            stepperResizeWidth.Activated += StepperResizeWidth_Activated;
            tbResizeHeight.Activated += TbResizeHeight_Activated;
            stepperResizeHeight.Activated += StepperResizeHeight_Activated;
            cbPreserveAspectRatio.Activated += CbPreserveAspectRatio_Activated;
            rbResizeBeforeWatermark.Activated += RbResizeBeforeWatermark_Activated;
            rbResizeAfterWatermark.Activated += RbResizeAfterWatermark_Activated;

            #endregion

            #region settings

            // These two checkboxes edit project-wide flags rather than the current layer or
            // profile.
            cbHightQualityPreview.Activated += CbHightQualityPreview_Activated;
            cbShowImagesAfterProcessing.Activated += CbShowImagesAfterProcessing_Activated;

            #endregion

            // Has to come after the wiring above: it selects rows and calls TbImages_Activated and
            // DisplayLayer, which need the data sources and controls to be set.
            InitControls();

            #region templates

            // Any exception while reading the templates folder, such as the folder not existing,
            // is swallowed. Templates then stays empty, or partly filled if a later file failed,
            // and the strip below is skipped when it is empty.
            try
            {
                Templates = new List<Template>();

                // Only files with the .123W extension directly in the templates folder are picked
                // up, not those in subfolders.
                var TemplateFiles = System.IO.Directory.GetFiles(AppPath + "/templates", "*.123W");
                foreach (string filename in TemplateFiles)
                {
                    // The cover image is expected beside each template with the same base name and
                    // a .jpg extension. For example, templates/red.123W yields templates/red.jpg
                    // as the cover image.
                    Templates.Add(new Template(filename.Replace(".123W", ".jpg"), filename));
                }

            }
            catch
            {

            }


            // The horizontal strip is built only when templates exist; otherwise the scroll view
            // keeps its storyboard content.
            if (Templates.Count > 0)
            {
                int height = 110;
                int element_width = 165;
                int padding = 10;
                // The document view is count × (165 + 2 × 10) points wide and 110 high. For
                // example, 3 templates give a 555-point wide strip that scrolls horizontally.
                NSView clipView = new NSView(new CoreGraphics.CGRect(0, 0, Templates.Count * (element_width + 2 * padding), height));
                for (int i = 0; i < Templates.Count; i++)
                {
                    // Button i starts at x = i × 185 and is 165 wide, leaving a 20-point gap
                    // between neighbours. For example, button 2 spans x from 370 to 535.
                    NSButton newButton = new NSButton(new CoreGraphics.CGRect(i * (element_width + 2 * padding), 0, element_width, height));
                    // The cover image is loaded from the .jpg path derived above and scaled
                    // proportionally to fit the button.
                    newButton.Image = new NSImage(Templates[i].CoverImage);
                    newButton.ImageScaling = NSImageScale.ProportionallyUpOrDown;
                    newButton.ImagePosition = NSCellImagePosition.ImageOnly;
                    newButton.Bordered = false;
                    newButton.Title = "";
                    // The tag carries the template's index in Templates, which Item_Activated
                    // reads back.
                    newButton.Tag = i;
                    newButton.Activated += Item_Activated;
                    clipView.AddSubview(newButton);
                }

                // Setting the document view makes the whole strip scrollable inside svTemplates.
                svTemplates.DocumentView = clipView;
            }

            #endregion
        }


        /// <summary>
        /// Downloads the URL synchronously with WebClient and writes the bytes to filePath. Any
        /// failure is only written to the console, and the method returns normally, so callers get
        /// no result either way.
        /// </summary>
        public static void DownloadImage(string url, string filePath)
        {
            using (var webClient = new System.Net.WebClient())
            {
                try
                {
                    byte[] imageBytes = webClient.DownloadData(url);
                    System.IO.File.WriteAllBytes(filePath, imageBytes);
                    Console.WriteLine("Image successfully downloaded to " + filePath);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error downloading image: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Applies a clicked template. Layers and profiles added by an earlier template are
        /// removed, the template's ones are appended and flagged, every control is refreshed, and
        /// the image selection is restored. Any exception, such as a template file that fails to
        /// load, is logged and stops the rest of the steps.
        /// </summary>
        private void Item_Activated(object sender, EventArgs e)
        {
            try
            {
                // The sender is always one of the buttons built in ViewDidLoad, so its tag indexes
                // Templates.
                NSButton TheButton = (NSButton)sender;
                int SelectedTemplateIndex = (int)TheButton.Tag;
                string ProjectFile = Templates[SelectedTemplateIndex].ProjectFile;
                // The template is a whole project file, but only its layers and profiles are used
                // here.
                Project TheTemplate = Project.Load(ProjectFile);

                // The selected image row is remembered, or 0 if none is selected, because
                // InitControls resets the images table to row 0.
                int currentImageIndex = (tbImages.SelectedRowCount > 0) ? (int)tbImages.SelectedRow : 0;


                // Removes one template layer per pass and restarts the scan, because RemoveAt
                // shifts later indices. The loop ends after a pass that finds none. For example,
                // [A, T1, B, T2] loses T1 in the first pass, T2 in the second, and the third pass
                // finds nothing.
                bool removeTemplateLayer;
                do
                {
                    removeTemplateLayer = true;
                    for (int i = 0; i < TheProject.Layers.Count; i++)
                        if (TheProject.Layers[i].Template)
                        {
                            TheProject.Layers.RemoveAt(i);
                            removeTemplateLayer = false;
                            break;

                        }
                } while (!removeTemplateLayer);


                // The same repeated scan as for layers, applied to profiles marked as coming from
                // a template.
                bool removeTemplateProfiles;
                do
                {
                    removeTemplateProfiles = true;
                    for (int i = 0; i < TheProject.Profiles.Count; i++)
                        if (TheProject.Profiles[i].Template)
                        {
                            TheProject.Profiles.RemoveAt(i);
                            removeTemplateProfiles = false;
                            break;

                        }
                } while (!removeTemplateProfiles);

                // Layers are flagged before being added, so the next template click can tell them
                // apart from the user's own layers.
                foreach (Layer layer in TheTemplate.Layers)
                {
                    layer.Template = true;
                    TheProject.Layers.Add(layer);
                }

                // Profiles are flagged the same way, so they are also replaced on the next
                // template click.
                foreach (Profile profile in TheTemplate.Profiles)
                {
                    profile.Template = true;
                    TheProject.Profiles.Add(profile);
                }

                // Refreshes every table and editor. This also selects row 0 in each table, and the
                // image row is restored below.
                InitControls();

                if (TheProject.Images.Count > 0)
                {
                    // Clamps the remembered row to the last index. For example, a remembered row 5
                    // with 3 images selects row 2.
                    int newImageSelectedIndex = Math.Min(currentImageIndex, TheProject.Images.Count - 1);

                    tbImages.SelectRow(newImageSelectedIndex, true);
                    // The handler is called directly so the preview is rebuilt for the restored
                    // row with the new layers.
                    TbImages_Activated(null, null);
                }


            }
            catch (Exception ex)
            {
                // Template errors are only logged, and the project keeps whatever changes were
                // made before the exception.
                Console.WriteLine(ex.Message);
            }
        }

        private void CbShowImagesAfterProcessing_Activated(object sender, EventArgs e)
        {
            // Read by WatermarkImages after a batch, to decide whether the output folder is
            // opened.
            TheProject.ShowImagesAfterProcessing = cbShowImagesAfterProcessing.State == NSCellStateValue.On;
            ApplyLayersToPreview();
        }

        private void CbHightQualityPreview_Activated(object sender, EventArgs e)
        {
            // Passed to ImageProcessor.Process for each preview render.
            TheProject.HighQualityPreview = cbHightQualityPreview.State == NSCellStateValue.On;
            ApplyLayersToPreview();
        }

        public override void ViewWillAppear()
        {
            // Colours the view's backing layer dark grey, RGB 44, 44, 44.
            View.Layer.BackgroundColor = NSColor.FromRgb(44, 44, 44).CGColor;
            base.ViewWillAppear();



            // Overrides the window title with the demo or pro wording; the controller title set in
            // ViewDidLoad uses different text.
            View.Window.Title = IsDemoVersion ? "123Watermark [DEMO VERSION]" : "123Watermark [PRO VERSION]";
            // Publishes this controller on the app delegate while it is on screen;
            // ViewWillDisappear clears it.
            App.RootView = this;

            // Selects and shows the first layer. ViewDidLoad adds one layer and one profile, so
            // row 0 exists on the first appearance.
            tbLayers.SelectRow(0, true);
            currentLayerIndex = (int)tbLayers.SelectedRow;
            DisplayLayer(TheProject.Layers[currentLayerIndex]);

            // Same for profiles, so both index fields are valid before the user touches a control.
            tvProfiles.SelectRow(0, true);
            currentProfileIndex = (int)tvProfiles.SelectedRow;
            DisplayProfile(TheProject.Profiles[currentProfileIndex]);

            // Starts on the first step tab.
            tabViewSteps.SelectAt(0);
        }

        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();
            // Clears the delegate's reference so it does not point to a hidden controller.
            App.RootView = null;
        }

        public override NSObject RepresentedObject
        {
            get
            {
                return base.RepresentedObject;
            }
            set
            {
                base.RepresentedObject = value;
            }
        }

        #endregion

        #region menu
        /// <summary>
        /// Offers to save, then replaces the project with a fresh one holding one layer and one
        /// profile, and re-syncs all controls. Answering No discards unsaved changes.
        /// </summary>
        public void New()
        {
            // Dialog returns true only for the first button, here Yes.
            if (Dialog("Do you want to save current session?", "Save session", "Yes", "No"))
                Save();


            TheProject = new Project();
            TheProject.Layers.Add(new Layer());
            TheProject.Profiles.Add(new Profile());

            InitControls();

        }
        /// <summary>
        /// Opens a single .123W project file. On OK the loaded project replaces TheProject entirely
        /// and InitControls refreshes every table and editor; on Cancel nothing changes.
        /// </summary>
        public void Open()
        {
            var openDialog = NSOpenPanel.OpenPanel;
            openDialog.CanChooseFiles = true;
            openDialog.CanChooseDirectories = false;
            openDialog.AllowsMultipleSelection = false;
            openDialog.AllowedFileTypes = new string[] { "123W" };

            if (openDialog.RunModal() == (int)NSPanelButtonType.Ok)
            {
                TheProject = Project.Load(openDialog.Filename);
                InitControls();
            }
        }
        /// <summary>
        /// Asks for a path only when the project has no file name yet. Once FileName is set, later
        /// saves write to it without asking, and cancelling the panel saves nothing and leaves
        /// FileName empty.
        /// </summary>
        public void Save()
        {
            if (string.IsNullOrEmpty(TheProject.FileName))
            { // Save As
                var saveDialog = NSSavePanel.SavePanel;

                saveDialog.AllowedFileTypes = new string[] { "123W" };
                if (saveDialog.RunModal() == (int)NSPanelButtonType.Ok)
                {
                    TheProject.FileName = saveDialog.Filename;
                    TheProject.Save(TheProject.FileName);
                }
            }
            else
                TheProject.Save(TheProject.FileName);
        }
        /// <summary>
        /// Always asks for a path. On OK the new path becomes the project's FileName, so later
        /// plain saves go there.
        /// </summary>
        public void SaveAs()
        {
            var saveDialog = NSSavePanel.SavePanel;

            saveDialog.AllowedFileTypes = new string[] { "123W" };
            if (saveDialog.RunModal() == (int)NSPanelButtonType.Ok)
            {
                TheProject.FileName = saveDialog.Filename;
                TheProject.Save(TheProject.FileName);
            }

        }
        /// <summary>
        /// Menu entry for registration; it uses the same dialog as the purchase button.
        /// </summary>
        public void RegisterPROVersion()
        {
            ShowRegisterDialog(this);
        }

        /// <summary>
        /// Static so any controller can show the registration dialog. It creates the storyboard
        /// scene with the identifier RegisterViewId and presents it modally as a separate window
        /// over the given controller.
        /// </summary>
        public static void ShowRegisterDialog(NSViewController view)
        {
            var register_dialog = view.Storyboard.InstantiateControllerWithIdentifier("RegisterViewId") as RegisterViewController;

            // The presenting controller and the shared settings path are handed to the dialog
            // before it is shown.
            register_dialog.Presentor = view;
            register_dialog.SettingsFileName = AppSettingsFile;

            // When the dialog reports a valid registration, only the window title changes, asking
            // for a restart. IsDemoVersion in this controller stays as computed in ViewDidLoad.
            register_dialog.DialogAccepted += (s, e) =>
            {
                Console.WriteLine("Dialog accepted");

                if (!register_dialog.IsDemoVersion)
                {
                    // The title change is posted to the main thread, because AppKit views are
                    // updated there.
                    view.InvokeOnMainThread(() =>
                    {
                        view.View.Window.Title = "...Restart the app to activate...";
                    });
                }
            };

            // Presentation errors are logged, and the app carries on in its current mode.
            try
            {
                view.PresentViewControllerAsModalWindow(register_dialog);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }


        #endregion

        #region init controls
        /// <summary>
        /// Re-syncs every table and editor with TheProject. Each list is pushed into its data
        /// source, reloaded and row 0 selected; the first image is then previewed, the first layer
        /// and profile shown, and each tab view reset to its first page.
        /// </summary>
        private void InitControls()
        {
            #region images
            // Update must come before ReloadData, so the table reads the current project's list.
            imagesDataSource.Update(TheProject.Images);
            tbImages.ReloadData();
            tbImages.SelectRow(0, true);
            // Called directly so the preview and path label follow the newly selected first image.
            TbImages_Activated(null, null);
            #endregion

            #region layers
            layersDataSource.Update(TheProject.Layers);
            tbLayers.ReloadData();
            tbLayers.SelectRow(0, true);
            // With no layers, SelectedRow is -1, currentLayerIndex becomes -1 and the list indexer
            // throws. The empty catch then skips DisplayLayer and the tab reset.
            try
            {
                currentLayerIndex = (int)tbLayers.SelectedRow;
                DisplayLayer(TheProject.Layers[currentLayerIndex]);
                tabViewLayer.SelectAt(0);
            }
            catch
            {

            }
            #endregion

            #region profiles
            profilesDataSource.Update(TheProject.Profiles);
            tvProfiles.ReloadData();
            tvProfiles.SelectRow(0, true);
            // Same guard for profiles: an empty profile list leaves currentProfileIndex at -1 and
            // the profile editors untouched.
            try
            {
                currentProfileIndex = (int)tvProfiles.SelectedRow;
                DisplayProfile(TheProject.Profiles[currentProfileIndex]);
                tabViewProfile.SelectAt(0);
            }
            catch
            {

            }
            #endregion

            tabViewSteps.SelectAt(0);

            // The two project-wide checkboxes are set last, from the loaded project's flags.
            cbHightQualityPreview.State = TheProject.HighQualityPreview ? NSCellStateValue.On : NSCellStateValue.Off;
            cbShowImagesAfterProcessing.State = TheProject.ShowImagesAfterProcessing ? NSCellStateValue.On : NSCellStateValue.Off;
        }
        #endregion

        /// <summary>
        /// Hands the whole project to the progress dialog, which runs the batch. On acceptance a
        /// completion alert is shown, and, if ShowImagesAfterProcessing is set, the dialog's
        /// TargetPath is opened with the system's default handler.
        /// </summary>
        private void WatermarkImages()
        {
            var progress_dialog = Storyboard.InstantiateControllerWithIdentifier("ProgressViewControllerId") as ProgressViewController;

            progress_dialog.Presentor = this;
            progress_dialog.TheProject = TheProject;

            progress_dialog.DialogAccepted += (s, e) =>
            {
                Console.WriteLine("Dialog accepted");
                // Empty button titles are passed; Dialog still adds the empty first button and
                // skips the empty second one.
                Dialog("Watermarked is done!", "123Watermark", "", "");
                // try open target folder
                if (TheProject.ShowImagesAfterProcessing)
                {
                    // UseShellExecute makes the OS open the path as it would from the desktop,
                    // instead of trying to run it as a program.
                    Process.Start(new ProcessStartInfo(progress_dialog.TargetPath) { UseShellExecute = true });
                }

            };

            try
            {
                // Presentation errors are only logged, and no batch runs.
                PresentViewControllerAsModalWindow(progress_dialog);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

        }

        // ImagesTextEvents

        private void TbImages_Activated(object sender, EventArgs e)
        {
            // A row's Location may be a file or a folder. A file is previewed directly; for a
            // folder, the first entry that ProgressViewController.IsImage accepts is used.
            if (tbImages.SelectedRowCount > 0)
            {
                int selectedRow = (int)tbImages.SelectedRow;
                string FilePath = "";
                // The file check comes first, so a path that exists as a file is never treated as
                // a folder.
                if (File.Exists(TheProject.Images[selectedRow].Location))
                {
                    FilePath = TheProject.Images[selectedRow].Location;
                }
                else if (Directory.Exists(TheProject.Images[selectedRow].Location))
                {
                    // Only the folder's top level is searched, and "first" means first in the
                    // order GetFiles returns.
                    string[] files = Directory.GetFiles(TheProject.Images[selectedRow].Location);
                    // Array.Find returns null when no file matches, which is turned into an empty
                    // string.
                    FilePath = Array.Find(files, ProgressViewController.IsImage) ?? "";
                }

                // With no usable file, the preview view keeps its old image here, but the empty
                // previewImageFileName makes ApplyLayersToPreview render the default image.
                if (FilePath != "") imgPreview.Image = new NSImage(FilePath);
                lblImagePath.StringValue = FilePath;
                // Remembered so that every later setting change can re-render from this source
                // file.
                previewImageFileName = FilePath;

                // Draws the project's layers onto the newly chosen image.
                ApplyLayersToPreview();
            }
        }

        // LayersTextEvents
        private void TbLayers_DoubleClick(object sender, EventArgs e)
        {
            // Starts in-place editing of column 1 of the selected layer row.
            tbLayers.EditColumn(1, tbLayers.SelectedRow, null, true);
        }
        private void TbLayers_Activated(object sender, EventArgs e)
        {
            // Ignores activations that leave no row selected, so currentLayerIndex keeps its last
            // valid value.
            if (tbLayers.SelectedRowCount > 0)
            {
                currentLayerIndex = (int)tbLayers.SelectedRow;
                DisplayLayer(TheProject.Layers[currentLayerIndex]);
            }
        }

        /// <summary>
        /// Copies every property of the layer into its controls. The one exception is the position
        /// switch, which calls the position action methods; those also store Position back into the
        /// current layer and re-render the preview.
        /// </summary>
        private void DisplayLayer(Layer TheLayer)
        {
            lblLayer.StringValue = TheLayer.Name;

            // text 
            if (!string.IsNullOrEmpty(TheLayer.FontName))
                cbFontNames.Select(new NSString(TheLayer.FontName));
            // Field and stepper get the same value, so either can be edited next.
            tbFontSize.IntValue = TheLayer.FontSize;
            stepperFontSize.IntValue = TheLayer.FontSize;
            // TextStyle is one string of words joined together, so a substring search sets each
            // toggle. For example, "bolditalic" turns bold and italic on and underline off.
            btnTextStyleBold.State = (TheLayer.TextStyle.IndexOf("bold") > -1) ? NSCellStateValue.On : NSCellStateValue.Off;
            btnTextStyleItalic.State = (TheLayer.TextStyle.IndexOf("italic") > -1) ? NSCellStateValue.On : NSCellStateValue.Off;
            btnTextStyleUnderline.State = (TheLayer.TextStyle.IndexOf("underline") > -1) ? NSCellStateValue.On : NSCellStateValue.Off;


            // Colors are stored in the layer in their own type and converted with Layer's helpers
            // in both directions.
            wellTextColor.Color = Layer.ColorToNSColor(TheLayer.TextColor);
            // An empty or null TextEffects means normal. All three radio states are set
            // explicitly, matching the strings the effect handlers store.
            rbTextNormal.State = (string.IsNullOrEmpty(TheLayer.TextEffects)) ? NSCellStateValue.On : NSCellStateValue.Off;
            rbTextEmbossed.State = (TheLayer.TextEffects == "embossed") ? NSCellStateValue.On : NSCellStateValue.Off;
            rbTextTransparentEmbossed.State = (TheLayer.TextEffects == "transparent-embossed") ? NSCellStateValue.On : NSCellStateValue.Off;

            wellTextOutlineColor.Color = Layer.ColorToNSColor(TheLayer.TextOutlineColor);
            tbTextOutlineSize.IntValue = TheLayer.TextOutlineSize;
            stepperTextOutlineSize.IntValue = TheLayer.TextOutlineSize;
            cbTextSmooth.State = (TheLayer.TextSmooth) ? NSCellStateValue.On : NSCellStateValue.Off;


            // Replaces the text view contents with the layer text as plain attributed text,
            // dropping any earlier formatting.
            tvText.TextStorage.SetString(new NSAttributedString(TheLayer.Text));

            // Exactly the toggle whose string matches TextAlign is on; an unknown value turns all
            // three off.
            btnTextAlign_Left.State = TheLayer.TextAlign == "left" ? NSCellStateValue.On : NSCellStateValue.Off;
            btnTextAlign_Center.State = TheLayer.TextAlign == "center" ? NSCellStateValue.On : NSCellStateValue.Off;
            btnTextAlign_Right.State = TheLayer.TextAlign == "right" ? NSCellStateValue.On : NSCellStateValue.Off;

            // The two size radios are always set as opposites, following TextSizeProportional.
            rbTextSizeProportional.State = TheLayer.TextSizeProportional ? NSCellStateValue.On : NSCellStateValue.Off;
            rbTextSizePoints.State = TheLayer.TextSizeProportional ? NSCellStateValue.Off : NSCellStateValue.On;
            tbTextSize.IntValue = TheLayer.TextSize;
            stepperTextSize.IntValue = TheLayer.TextSize;
            tbTextAngle.IntValue = TheLayer.TextAngle;
            stepperTextAngle.IntValue = TheLayer.TextAngle;
            tbTextCounterStart.IntValue = TheLayer.TextCounterStart;
            stepperTextCounter.IntValue = TheLayer.TextCounterStart;
            tbTextCounterIncrement.IntValue = TheLayer.TextCounterIncrement;
            stepperTextCounterIncrement.IntValue = TheLayer.TextCounterIncrement;

            cbTextSaveCounterPositin.State = (TheLayer.SaveCounterPosition) ? NSCellStateValue.On : NSCellStateValue.Off;


            // transparency
            sliderTransparency.IntValue = TheLayer.Transparency;
            // The label shows the stored value as a percentage, for example 40 as "40%".
            lblTransparency.StringValue = string.Format("{0}%", TheLayer.Transparency);


            // position and alignment
            switch (TheLayer.Position)
            {
                // Position codes 0 to 8 map to the nine anchor buttons. A code outside that range
                // leaves the position buttons and label as they were.
                case 0: btnPositionMiddleCentre(null); break;
                case 1: btnPositionLeftTop(null); break;
                case 2: btnPositionTop(null); break;
                case 3: btnPositionRightTop(null); break;
                case 4: btnPositionLeft(null); break;
                case 5: btnPositionRight(null); break;
                case 6: btnPositionLeftBottom(null); break;
                case 7: btnPositionBottom(null); break;
                case 8: btnPositionRightBottom(null); break;
            }

            // Tiling checkboxes are independent, so both can be on at once.
            cbPositionTileVertically.State = (TheLayer.TileVertically) ? NSCellStateValue.On : NSCellStateValue.Off;
            cbPositionTileHorizontally.State = (TheLayer.TileHorizontally) ? NSCellStateValue.On : NSCellStateValue.Off;
            tbPositionPaddingVertical.IntValue = TheLayer.PaddingVertically;
            stepperPaddingVertical.IntValue = TheLayer.PaddingVertically;
            tbPositionPaddingHorizontal.IntValue = TheLayer.PaddingHorizontally;
            stepperPaddingHorizontal.IntValue = TheLayer.PaddingHorizontally;

            // image

            tbImageFileName.StringValue = TheLayer.ImageFileName;
            // Loads the layer's image file into the small image view; an empty name clears it.
            if (!string.IsNullOrEmpty(TheLayer.ImageFileName))
                imgImage.Image = new NSImage(TheLayer.ImageFileName);
            else
                imgImage.Image = null;

            cbImageGrayscale.State = (TheLayer.ImageGrayscale) ? NSCellStateValue.On : NSCellStateValue.Off;
            cbImageEmboss.State = (TheLayer.ImageEmboss) ? NSCellStateValue.On : NSCellStateValue.Off;
            tbImageEmbossAdj.IntValue = TheLayer.ImageEmbossAdj;
            tbImageEmboseAdjStepper.IntValue = TheLayer.ImageEmbossAdj;

            // The two image transparency radios are set as opposites from UseImageTransparency.
            rbImageUseImageTransparency.State = (TheLayer.UseImageTransparency) ? NSCellStateValue.On : NSCellStateValue.Off;
            rbImageCustomTransparency.State = (TheLayer.UseImageTransparency) ? NSCellStateValue.Off : NSCellStateValue.On;
            wellImageCustomTransparencyColor.Color = Layer.ColorToNSColor(TheLayer.ImageTransparancyColor);

            // Image size uses the same field and stepper pairing as the text sizes.
            tbImageSize.IntValue = TheLayer.ImageSize;
            tbImageSizeStepper.IntValue = TheLayer.ImageSize;

            // border
            cwBorder.Color = Layer.ColorToNSColor(TheLayer.BorderColor);
            tbBorderWidth.IntValue = TheLayer.BorderWidth;
            stepperBorderWidth.IntValue = TheLayer.BorderWidth;
            tbBorderIndent.IntValue = TheLayer.BorderIndent;
            stepperBorderIndent.IntValue = TheLayer.BorderIndent;

            // cross
            cwCrossColor.Color = Layer.ColorToNSColor(TheLayer.CrossColor);
            tbCrossThinkness.IntValue = TheLayer.CrossThinkness;
            stepperCrossThinkness.IntValue = TheLayer.CrossThinkness;

            // QR-CODE
            if (!string.IsNullOrEmpty(TheLayer.QRCodeData))
                tbQRData.StringValue = TheLayer.QRCodeData;
            else
                tbQRData.StringValue = "";

            // Field and stepper share the layer's QRCodeZise value.
            tbQRDataSize.IntValue = TheLayer.QRCodeZise;
            stepperQRDataSize.IntValue = TheLayer.QRCodeZise;

        }

        /// <summary>
        /// Path of the image shown in the preview, set by TbImages_Activated. When it is empty or
        /// null, previews use the default image.
        /// </summary>
        private string previewImageFileName;
        /// <summary>
        /// Rebuilds the preview from scratch on each call. A new ImageProcessor is created for the
        /// source file, and Process renders all layers with the profiles, the fixed string "1" and
        /// the project's quality flag. This runs on the UI thread for every control change.
        /// </summary>
        private void ApplyLayersToPreview()
        {
            // A previously selected image takes priority over the default image.
            if (!string.IsNullOrEmpty(previewImageFileName))
            {
                ImageProcessor ip = new ImageProcessor(previewImageFileName);
                imgPreview.Image = ip.Process(TheProject.Layers, TheProject.Profiles, "1", TheProject.HighQualityPreview);
            }
            else
            {
                // For .app bundle, try to find the preview image in Resources
                string defaultPreviewImage = GetDefaultImagePath();

                // The default path may point to a missing file when no candidate existed; the
                // processor receives it as is.
                ImageProcessor ip = new ImageProcessor(defaultPreviewImage);
                imgPreview.Image = ip.Process(TheProject.Layers, TheProject.Profiles, "1", TheProject.HighQualityPreview);
            }
        }


        // Text Events

        private void RbTextTransparentEmbossed_Activated(object sender, EventArgs e)
        {
            // The radio group is kept by hand: the chosen effect string is stored and the other
            // two buttons are turned off. The string must match what DisplayLayer compares
            // against.
            TheProject.Layers[currentLayerIndex].TextEffects = "transparent-embossed";
            rbTextNormal.State = NSCellStateValue.Off;
            rbTextEmbossed.State = NSCellStateValue.Off;
            rbTextTransparentEmbossed.State = NSCellStateValue.On;
            ApplyLayersToPreview();
        }

        private void RbTextEmbossed_Activated(object sender, EventArgs e)
        {
            // Stores "embossed", the value DisplayLayer maps back to this button.
            TheProject.Layers[currentLayerIndex].TextEffects = "embossed";
            rbTextNormal.State = NSCellStateValue.Off;
            rbTextEmbossed.State = NSCellStateValue.On;
            rbTextTransparentEmbossed.State = NSCellStateValue.Off;
            ApplyLayersToPreview();
        }

        private void RbTextNormal_Activated(object sender, EventArgs e)
        {
            // An empty string is what DisplayLayer reads as normal text.
            TheProject.Layers[currentLayerIndex].TextEffects = "";
            rbTextNormal.State = NSCellStateValue.On;
            rbTextEmbossed.State = NSCellStateValue.Off;
            rbTextTransparentEmbossed.State = NSCellStateValue.Off;
            ApplyLayersToPreview();
        }

        private void WellTextColor_Activated(object sender, EventArgs e)
        {
            // Converts the well's color into the layer's color type before storing it.
            TheProject.Layers[currentLayerIndex].TextColor = Layer.NSColorToColor(wellTextColor.Color);
            ApplyLayersToPreview();
        }

        private void StepperFontSize_Activated(object sender, EventArgs e)
        {
            // The stepper value is copied into the text field, and the field's value is what gets
            // stored.
            tbFontSize.IntValue = stepperFontSize.IntValue;
            TheProject.Layers[currentLayerIndex].FontSize = tbFontSize.IntValue;
            ApplyLayersToPreview();
        }

        private void TbFontSize_Activated(object sender, EventArgs e)
        {
            // The reverse direction: a typed value moves the stepper and is stored.
            stepperFontSize.IntValue = tbFontSize.IntValue;
            TheProject.Layers[currentLayerIndex].FontSize = tbFontSize.IntValue;
            ApplyLayersToPreview();
        }

        /// <summary>
        /// Turning bold on appends "bold" to TextStyle, and turning it off removes every
        /// occurrence. For example, "italic" becomes "italicbold" and then "italic" again.
        /// </summary>
        partial void btnTextBold(NSObject sender)
        {
            if (btnTextStyleBold.State == NSCellStateValue.On)
                TheProject.Layers[currentLayerIndex].TextStyle += "bold";
            else TheProject.Layers[currentLayerIndex].TextStyle = TheProject.Layers[currentLayerIndex].TextStyle.Replace("bold", "");

            ApplyLayersToPreview();
        }

        /// <summary>
        /// Same append and remove scheme for "italic".
        /// </summary>
        partial void btnTextItalic(NSObject sender)
        {
            if (btnTextStyleItalic.State == NSCellStateValue.On)
                TheProject.Layers[currentLayerIndex].TextStyle += "italic";
            else TheProject.Layers[currentLayerIndex].TextStyle = TheProject.Layers[currentLayerIndex].TextStyle.Replace("italic", "");

            ApplyLayersToPreview();
        }

        /// <summary>
        /// Same append and remove scheme for "underline".
        /// </summary>
        partial void btnTextUnderline(NSObject sender)
        {
            if (btnTextStyleUnderline.State == NSCellStateValue.On)
                TheProject.Layers[currentLayerIndex].TextStyle += "underline";
            else TheProject.Layers[currentLayerIndex].TextStyle = TheProject.Layers[currentLayerIndex].TextStyle.Replace("underline", "");

            ApplyLayersToPreview();
        }

        private void CbFontNames_Activated(object sender, EventArgs e)
        {
            // The combo box's selected value is stored as the font name, which DisplayLayer later
            // selects again.
            TheProject.Layers[currentLayerIndex].FontName = cbFontNames.SelectedValue.ToString();
            ApplyLayersToPreview();
        }

        private void TvText_TextDidChange(object sender, EventArgs e)
        {
            // The text storage value is stored as a plain string, so any formatting in the text
            // view is not kept.
            TheProject.Layers[currentLayerIndex].Text = tvText.TextStorage.Value.ToString();
            ApplyLayersToPreview();
        }

        private void CbTextSmooth_Activated(object sender, EventArgs e)
        {
            // Smoothing is a plain on/off flag for the layer's text.
            TheProject.Layers[currentLayerIndex].TextSmooth = cbTextSmooth.State == NSCellStateValue.On;
            ApplyLayersToPreview();
        }

        private void StepperTextOutlineSize_Activated(object sender, EventArgs e)
        {
            // Outline size uses the same pairing as the other numbers.
            tbTextOutlineSize.IntValue = stepperTextOutlineSize.IntValue;
            TheProject.Layers[currentLayerIndex].TextOutlineSize = tbTextOutlineSize.IntValue;
            ApplyLayersToPreview();
        }

        private void TbTextOutlineSize_Activated(object sender, EventArgs e)
        {
            stepperTextOutlineSize.IntValue = tbTextOutlineSize.IntValue;
            TheProject.Layers[currentLayerIndex].TextOutlineSize = tbTextOutlineSize.IntValue;
            ApplyLayersToPreview();
        }

        private void WellTextOutlineColor_Activated(object sender, EventArgs e)
        {
            // The outline color is converted like the text color.
            TheProject.Layers[currentLayerIndex].TextOutlineColor = Layer.NSColorToColor(wellTextOutlineColor.Color);
            ApplyLayersToPreview();
        }

        /// <summary>
        /// Clears the other two alignment toggles and stores "left", one of the three strings
        /// DisplayLayer compares.
        /// </summary>
        partial void btnTextAlignLeft(NSObject sender)
        {
            btnTextAlign_Center.State = NSCellStateValue.Off;
            btnTextAlign_Right.State = NSCellStateValue.Off;
            TheProject.Layers[currentLayerIndex].TextAlign = "left";
            ApplyLayersToPreview();
        }

        /// <summary>
        /// Same scheme, storing "center".
        /// </summary>
        partial void btnTextAlignCenter(NSObject sender)
        {
            btnTextAlign_Left.State = NSCellStateValue.Off;
            btnTextAlign_Right.State = NSCellStateValue.Off;
            TheProject.Layers[currentLayerIndex].TextAlign = "center";
            ApplyLayersToPreview();
        }

        /// <summary>
        /// Same scheme, storing "right".
        /// </summary>
        partial void btnTextAlignRight(NSObject sender)
        {
            btnTextAlign_Left.State = NSCellStateValue.Off;
            btnTextAlign_Center.State = NSCellStateValue.Off;
            TheProject.Layers[currentLayerIndex].TextAlign = "right";
            ApplyLayersToPreview();
        }

        private void RbTextSizeProportional_Activated(object sender, EventArgs e)
        {
            // Both size handlers derive everything from the Proportional button: Points is set to
            // its opposite and TextSizeProportional to its state.
            rbTextSizePoints.State = rbTextSizeProportional.State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
            TheProject.Layers[currentLayerIndex].TextSizeProportional = rbTextSizeProportional.State == NSCellStateValue.On;
            ApplyLayersToPreview();
        }

        private void RbTextSizePoints_Activated(object sender, EventArgs e)
        {
            // The same code as the proportional handler, so both paths end with the pair
            // consistent with the Proportional button.
            rbTextSizePoints.State = rbTextSizeProportional.State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
            TheProject.Layers[currentLayerIndex].TextSizeProportional = rbTextSizeProportional.State == NSCellStateValue.On;
            ApplyLayersToPreview();
        }

        private void TbTextSize_Activated(object sender, EventArgs e)
        {
            // The text size is stored whichever size mode is active.
            stepperTextSize.IntValue = tbTextSize.IntValue;
            TheProject.Layers[currentLayerIndex].TextSize = tbTextSize.IntValue;
            ApplyLayersToPreview();
        }

        private void StepperTextSize_Activated(object sender, EventArgs e)
        {
            tbTextSize.IntValue = stepperTextSize.IntValue;
            TheProject.Layers[currentLayerIndex].TextSize = tbTextSize.IntValue;
            ApplyLayersToPreview();
        }

        private void TbTextAngle_Activated(object sender, EventArgs e)
        {
            // The angle is stored as the whole number typed or stepped.
            stepperTextAngle.IntValue = tbTextAngle.IntValue;
            TheProject.Layers[currentLayerIndex].TextAngle = tbTextAngle.IntValue;
            ApplyLayersToPreview();
        }

        private void StepperTextAngle_Activated(object sender, EventArgs e)
        {
            tbTextAngle.IntValue = stepperTextAngle.IntValue;
            TheProject.Layers[currentLayerIndex].TextAngle = tbTextAngle.IntValue;
            ApplyLayersToPreview();
        }

        private void TbTextCounterStart_Activated(object sender, EventArgs e)
        {
            // Counter start uses stepperTextCounter as its paired stepper.
            stepperTextCounter.IntValue = tbTextCounterStart.IntValue;
            TheProject.Layers[currentLayerIndex].TextCounterStart = tbTextCounterStart.IntValue;
            ApplyLayersToPreview();
        }

        private void StepperTextCounter_Activated(object sender, EventArgs e)
        {
            tbTextCounterStart.IntValue = stepperTextCounter.IntValue;
            TheProject.Layers[currentLayerIndex].TextCounterStart = tbTextCounterStart.IntValue;
            ApplyLayersToPreview();
        }

        private void TbTextCounterIncrement_Activated(object sender, EventArgs e)
        {
            // Counter increment, paired with stepperTextCounterIncrement.
            stepperTextCounterIncrement.IntValue = tbTextCounterIncrement.IntValue;
            TheProject.Layers[currentLayerIndex].TextCounterIncrement = tbTextCounterIncrement.IntValue;
            ApplyLayersToPreview();
        }

        private void StepperTextCounterIncrement_Activated(object sender, EventArgs e)
        {
            tbTextCounterIncrement.IntValue = stepperTextCounterIncrement.IntValue;
            TheProject.Layers[currentLayerIndex].TextCounterIncrement = tbTextCounterIncrement.IntValue;
            ApplyLayersToPreview();
        }

        private void CbTextSaveCounterPositin_Activated(object sender, EventArgs e)
        {
            // Stored on the layer only; the value is not interpreted here.
            TheProject.Layers[currentLayerIndex].SaveCounterPosition = cbTextSaveCounterPositin.State == NSCellStateValue.On;
            ApplyLayersToPreview();
        }

        // Text position 
        private void offAllPositionButtons()
        {
            // Clears all nine anchor toggles so each position action can turn exactly one on.
            btnPositionMiddleCentre_.State = NSCellStateValue.Off;
            btnPositionLeftTop_.State = NSCellStateValue.Off;
            btnPositionTop_.State = NSCellStateValue.Off;
            btnPositionRightTop_.State = NSCellStateValue.Off;
            btnPositionLeft_.State = NSCellStateValue.Off;
            btnPositionRight_.State = NSCellStateValue.Off;
            btnPositionLeftBottom_.State = NSCellStateValue.Off;
            btnPositionBottom_.State = NSCellStateValue.Off;
            btnPositionRightBottom_.State = NSCellStateValue.Off;
        }

        private void CbPositionTileVertically_Activated(object sender, EventArgs e)
        {
            // Vertical tiling flag for the current layer.
            TheProject.Layers[currentLayerIndex].TileVertically = cbPositionTileVertically.State == NSCellStateValue.On;
            ApplyLayersToPreview();
        }

        private void CbPositionTileHorizontally_Activated(object sender, EventArgs e)
        {
            // Horizontal tiling flag for the current layer.
            TheProject.Layers[currentLayerIndex].TileHorizontally = cbPositionTileHorizontally.State == NSCellStateValue.On;
            ApplyLayersToPreview();
        }

        private void TbPositionPaddingHorizontal_Activated(object sender, EventArgs e)
        {
            // Horizontal padding, with the usual field and stepper sync.
            stepperPaddingHorizontal.IntValue = tbPositionPaddingHorizontal.IntValue;
            TheProject.Layers[currentLayerIndex].PaddingHorizontally = tbPositionPaddingHorizontal.IntValue;
            ApplyLayersToPreview();
        }

        private void StepperPaddingHorizontal_Activated(object sender, EventArgs e)
        {
            tbPositionPaddingHorizontal.IntValue = stepperPaddingHorizontal.IntValue;
            TheProject.Layers[currentLayerIndex].PaddingHorizontally = tbPositionPaddingHorizontal.IntValue;
            ApplyLayersToPreview();
        }

        private void TbPositionPaddingVertical_Activated(object sender, EventArgs e)
        {
            // Vertical padding, with the usual field and stepper sync.
            stepperPaddingVertical.IntValue = tbPositionPaddingVertical.IntValue;
            TheProject.Layers[currentLayerIndex].PaddingVertically = tbPositionPaddingVertical.IntValue;
            ApplyLayersToPreview();
        }

        private void StepperPaddingVertical_Activated(object sender, EventArgs e)
        {
            tbPositionPaddingVertical.IntValue = stepperPaddingVertical.IntValue;
            TheProject.Layers[currentLayerIndex].PaddingVertically = tbPositionPaddingVertical.IntValue;
            ApplyLayersToPreview();
        }

        partial void btnPositionRightBottom(NSObject sender)
        {
            // Code 8 matches case 8 in DisplayLayer's switch; each position action sets a fixed
            // label text.
            offAllPositionButtons();
            btnPositionRightBottom_.State = NSCellStateValue.On;
            lblPosition.StringValue = "Right Bottom";
            TheProject.Layers[currentLayerIndex].Position = 8;
            ApplyLayersToPreview();
        }

        partial void btnPositionBottom(NSObject sender)
        {
            // Code 7, the bottom-edge anchor.
            offAllPositionButtons();
            btnPositionBottom_.State = NSCellStateValue.On;
            lblPosition.StringValue = "Bottom";
            TheProject.Layers[currentLayerIndex].Position = 7;
            ApplyLayersToPreview();
        }

        partial void btnPositionRight(NSObject sender)
        {
            // Code 5, the right-edge anchor.
            offAllPositionButtons();
            btnPositionRight_.State = NSCellStateValue.On;
            lblPosition.StringValue = "Right";
            TheProject.Layers[currentLayerIndex].Position = 5;
            ApplyLayersToPreview();
        }

        partial void btnPositionLeftBottom(NSObject sender)
        {
            // Code 6, the bottom-left corner.
            offAllPositionButtons();
            btnPositionLeftBottom_.State = NSCellStateValue.On;
            lblPosition.StringValue = "Left Bottom";
            TheProject.Layers[currentLayerIndex].Position = 6;
            ApplyLayersToPreview();
        }

        partial void btnPositionRightTop(NSObject sender)
        {
            // Code 3, the top-right corner.
            offAllPositionButtons();
            btnPositionRightTop_.State = NSCellStateValue.On;
            lblPosition.StringValue = "Right Top";
            TheProject.Layers[currentLayerIndex].Position = 3;
            ApplyLayersToPreview();
        }

        partial void btnPositionLeft(NSObject sender)
        {
            // Code 4, the left-edge anchor.
            offAllPositionButtons();
            btnPositionLeft_.State = NSCellStateValue.On;
            lblPosition.StringValue = "Left";
            TheProject.Layers[currentLayerIndex].Position = 4;
            ApplyLayersToPreview();
        }

        partial void btnPositionTop(NSObject sender)
        {
            // Code 2, the top-edge anchor.
            offAllPositionButtons();
            btnPositionTop_.State = NSCellStateValue.On;
            lblPosition.StringValue = "Top";
            TheProject.Layers[currentLayerIndex].Position = 2;
            ApplyLayersToPreview();
        }

        partial void btnPositionLeftTop(NSObject sender)
        {
            // Code 1, the top-left corner.
            offAllPositionButtons();
            btnPositionLeftTop_.State = NSCellStateValue.On;
            lblPosition.StringValue = "Left Top";
            TheProject.Layers[currentLayerIndex].Position = 1;
            ApplyLayersToPreview();
        }

        partial void btnPositionMiddleCentre(NSObject sender)
        {
            // Code 0, the centre, which is also what DisplayLayer shows for a layer whose Position
            // is 0.
            offAllPositionButtons();
            btnPositionMiddleCentre_.State = NSCellStateValue.On;
            lblPosition.StringValue = "Middle Center";
            TheProject.Layers[currentLayerIndex].Position = 0;
            ApplyLayersToPreview();
        }

        // Transparency

        partial void sliderTransparencyAction(NSObject sender)
        {
            // The slider value is used directly as a percentage; for example, 35 shows "35%" and
            // stores 35 as Transparency.
            lblTransparency.StringValue = string.Format("{0}%", sliderTransparency.IntValue);
            TheProject.Layers[currentLayerIndex].Transparency = sliderTransparency.IntValue;
            ApplyLayersToPreview();
        }

        // Image events

        private void TbImageEmboseAdjStepper_Activated(object sender, EventArgs e)
        {
            // The emboss adjustment stepper is named tbImageEmboseAdjStepper; it pairs with
            // tbImageEmbossAdj.
            tbImageEmbossAdj.IntValue = tbImageEmboseAdjStepper.IntValue;
            TheProject.Layers[currentLayerIndex].ImageEmbossAdj = tbImageEmbossAdj.IntValue;
            ApplyLayersToPreview();
        }

        private void TbImageEmbossAdj_Activated(object sender, EventArgs e)
        {
            tbImageEmboseAdjStepper.IntValue = tbImageEmbossAdj.IntValue;
            TheProject.Layers[currentLayerIndex].ImageEmbossAdj = tbImageEmbossAdj.IntValue;
            ApplyLayersToPreview();
        }

        private void CbImageEmboss_Activated(object sender, EventArgs e)
        {
            // The emboss flag and its adjustment value are stored separately.
            TheProject.Layers[currentLayerIndex].ImageEmboss = cbImageEmboss.State == NSCellStateValue.On;
            ApplyLayersToPreview();
        }

        private void CbImageGrayscale_Activated(object sender, EventArgs e)
        {
            TheProject.Layers[currentLayerIndex].ImageGrayscale = cbImageGrayscale.State == NSCellStateValue.On;
            ApplyLayersToPreview();
        }

        private void WellImageCustomTransparencyColor_Activated(object sender, EventArgs e)
        {
            // The custom transparency color is stored even while the image's own transparency is
            // selected.
            TheProject.Layers[currentLayerIndex].ImageTransparancyColor = Layer.NSColorToColor(wellImageCustomTransparencyColor.Color);
            ApplyLayersToPreview();
        }

        private void RbImageCustomTransparency_Activated(object sender, EventArgs e)
        {
            // Sets the radio pair by hand, then derives UseImageTransparency from the other
            // button, so false is stored.
            rbImageCustomTransparency.State = NSCellStateValue.On;
            rbImageUseImageTransparency.State = NSCellStateValue.Off;

            TheProject.Layers[currentLayerIndex].UseImageTransparency = rbImageUseImageTransparency.State == NSCellStateValue.On;
            ApplyLayersToPreview();
        }

        private void RbImageUseImageTransparency_Activated(object sender, EventArgs e)
        {
            // The mirror case, which stores true.
            rbImageCustomTransparency.State = NSCellStateValue.Off;
            rbImageUseImageTransparency.State = NSCellStateValue.On;

            TheProject.Layers[currentLayerIndex].UseImageTransparency = rbImageUseImageTransparency.State == NSCellStateValue.On;
            ApplyLayersToPreview();
        }

        private void TbImageSizeStepper_Activated(object sender, EventArgs e)
        {
            // Image size, paired with tbImageSizeStepper.
            tbImageSize.IntValue = tbImageSizeStepper.IntValue;
            TheProject.Layers[currentLayerIndex].ImageSize = tbImageSize.IntValue;
            ApplyLayersToPreview();
        }

        private void TbImageSize_Activated(object sender, EventArgs e)
        {
            tbImageSizeStepper.IntValue = tbImageSize.IntValue;
            TheProject.Layers[currentLayerIndex].ImageSize = tbImageSize.IntValue;
            ApplyLayersToPreview();
        }

        // Border events

        private void StepperBorderIndent_Activated(object sender, EventArgs e)
        {
            // Border indent with the usual sync.
            tbBorderIndent.IntValue = stepperBorderIndent.IntValue;
            TheProject.Layers[currentLayerIndex].BorderIndent = tbBorderIndent.IntValue;
            ApplyLayersToPreview();
        }

        private void TbBorderIndent_Activated(object sender, EventArgs e)
        {
            stepperBorderIndent.IntValue = tbBorderIndent.IntValue;
            TheProject.Layers[currentLayerIndex].BorderIndent = tbBorderIndent.IntValue;
            ApplyLayersToPreview();
        }

        private void StepperBorderWidth_Activated(object sender, EventArgs e)
        {
            // Border width with the usual sync.
            tbBorderWidth.IntValue = stepperBorderWidth.IntValue;
            TheProject.Layers[currentLayerIndex].BorderWidth = tbBorderWidth.IntValue;
            ApplyLayersToPreview();
        }

        private void TbBorderWidth_Activated(object sender, EventArgs e)
        {
            stepperBorderWidth.IntValue = tbBorderWidth.IntValue;
            TheProject.Layers[currentLayerIndex].BorderWidth = tbBorderWidth.IntValue;
            ApplyLayersToPreview();
        }

        private void CwBorder_Activated(object sender, EventArgs e)
        {
            // The border well is also opened programmatically by btnBorderColor.
            TheProject.Layers[currentLayerIndex].BorderColor = Layer.NSColorToColor(cwBorder.Color);
            ApplyLayersToPreview();
        }

        // Cross events

        private void StepperCrossThinkness_Activated(object sender, EventArgs e)
        {
            // Cross thickness with the usual sync.
            tbCrossThinkness.IntValue = stepperCrossThinkness.IntValue;
            TheProject.Layers[currentLayerIndex].CrossThinkness = tbCrossThinkness.IntValue;
            ApplyLayersToPreview();
        }

        private void TbCrossThinkness_Activated(object sender, EventArgs e)
        {
            stepperCrossThinkness.IntValue = tbCrossThinkness.IntValue;
            TheProject.Layers[currentLayerIndex].CrossThinkness = tbCrossThinkness.IntValue;
            ApplyLayersToPreview();
        }

        private void CwCrossColor_Activated(object sender, EventArgs e)
        {
            // The cross well is also opened by btnCrossColor.
            TheProject.Layers[currentLayerIndex].CrossColor = Layer.NSColorToColor(cwCrossColor.Color);
            ApplyLayersToPreview();
        }

        // QR Code Events

        private void TbQRData_Activated(object sender, EventArgs e)
        {
            // Enter stores the same text that the change handler below already stores.
            TheProject.Layers[currentLayerIndex].QRCodeData = tbQRData.StringValue;
            ApplyLayersToPreview();
        }
        private void TbQRData_Changed(object sender, EventArgs e)
        {
            // Stores the payload on every keystroke, so the QR code in the preview follows the
            // typing.
            TheProject.Layers[currentLayerIndex].QRCodeData = tbQRData.StringValue;
            ApplyLayersToPreview();
        }
        private void StepperQRDataSize_Activated(object sender, EventArgs e)
        {
            tbQRDataSize.IntValue = stepperQRDataSize.IntValue;
            // Stores the stepper value directly; the field has just been given the same value.
            TheProject.Layers[currentLayerIndex].QRCodeZise = stepperQRDataSize.IntValue;
            ApplyLayersToPreview();
        }

        private void TbQRDataSize_Activated(object sender, EventArgs e)
        {
            // The typed size moves the stepper and is stored.
            stepperQRDataSize.IntValue = tbQRDataSize.IntValue;
            TheProject.Layers[currentLayerIndex].QRCodeZise = tbQRDataSize.IntValue;
            ApplyLayersToPreview();
        }
        // Profile events 

        private void TvProfiles_DoubleClick(object sender, EventArgs e)
        {
            // Starts in-place editing of column 1 of the selected profile row.
            tvProfiles.EditColumn(1, tvProfiles.SelectedRow, null, true);
        }

        private void TvProfiles_Activated(object sender, EventArgs e)
        {
            // Ignores activations that leave no row selected.
            if (tvProfiles.SelectedRowCount > 0)
            {
                currentProfileIndex = (int)tvProfiles.SelectedRow;
                DisplayProfile(TheProject.Profiles[currentProfileIndex]);
            }
        }

        /// <summary>
        /// Copies a profile into the output controls and decides which are enabled. Saving to files
        /// gates the whole file group, and within it renaming gates the prefix and counters.
        /// Original format gates format and quality, custom DPI gates the DPI inputs, and resizing
        /// gates the size controls.
        /// </summary>
        private void DisplayProfile(Profile TheProfile)
        {
            lblProfile.StringValue = TheProfile.Name;



            bool saveToFileEnabled = TheProfile.SaveToFileTabEnabled;

            cbSaveToFilesEnabled.State = (TheProfile.SaveToFileTabEnabled) ? NSCellStateValue.On : NSCellStateValue.Off;
            cbMaintainFolderStructure.State = (TheProfile.MaintainFolderStructure) ? NSCellStateValue.On : NSCellStateValue.Off;
            tbFolder.StringValue = TheProfile.Folder;
            // Skip and overwrite are set as opposites from one flag.
            rbSkipExistingFiles.State = TheProfile.SkipExistingFiles ? NSCellStateValue.On : NSCellStateValue.Off;
            rbOverwriteExistingFiles.State = !TheProfile.SkipExistingFiles ? NSCellStateValue.On : NSCellStateValue.Off;

            bool renameFileEnabled = TheProfile.RenameFileEnabled;

            cbRenameFileEnabled.State = TheProfile.RenameFileEnabled ? NSCellStateValue.On : NSCellStateValue.Off;
            tbFilenamePrefix.StringValue = TheProfile.RenamePrefix;
            tbCounterStart.IntValue = TheProfile.CounterStart;
            stepperCounterStart.IntValue = TheProfile.CounterStart;
            tbCounterIncrement.IntValue = TheProfile.CounterIncrement;
            stepperCounterIncrement.IntValue = TheProfile.CounterIncrement;
            cbSaveCounterPosition.State = TheProfile.SaveCounterPosition ? NSCellStateValue.On : NSCellStateValue.Off;

            // First every file-group control follows saveToFileEnabled; then, only if saving is
            // on, the rename-dependent ones are narrowed to renameFileEnabled. For example, saving
            // on with renaming off enables folder and overwrite options but disables prefix and
            // counters.
            cbMaintainFolderStructure.Enabled = saveToFileEnabled;
            tbFolder.Enabled = saveToFileEnabled;
            rbSkipExistingFiles.Enabled = saveToFileEnabled;
            rbOverwriteExistingFiles.Enabled = saveToFileEnabled;
            cbRenameFileEnabled.Enabled = saveToFileEnabled;
            tbFilenamePrefix.Enabled = saveToFileEnabled;
            tbCounterStart.Enabled = saveToFileEnabled;
            stepperCounterStart.Enabled = saveToFileEnabled;
            tbCounterIncrement.Enabled = saveToFileEnabled;
            stepperCounterIncrement.Enabled = saveToFileEnabled;
            cbSaveCounterPosition.Enabled = saveToFileEnabled;
            cbRenameFileEnabled.Enabled = saveToFileEnabled;
            if (saveToFileEnabled)
            {
                tbFilenamePrefix.Enabled = renameFileEnabled;
                tbCounterStart.Enabled = renameFileEnabled;
                stepperCounterStart.Enabled = renameFileEnabled;
                tbCounterIncrement.Enabled = renameFileEnabled;
                stepperCounterIncrement.Enabled = renameFileEnabled;
                cbSaveCounterPosition.Enabled = renameFileEnabled;
            }


            cbSaveAsOriginalFormat.State = TheProfile.SaveAsOriginalFormat ? NSCellStateValue.On : NSCellStateValue.Off;
            // Format and quality are editable only when the original format is not kept.
            cbOutputFormat.Enabled = !TheProfile.SaveAsOriginalFormat;
            tbOutputQuality.Enabled = !TheProfile.SaveAsOriginalFormat;
            stepperOutputQuality.Enabled = !TheProfile.SaveAsOriginalFormat;
            // Without a stored format, the combo box keeps whatever it showed for the previous
            // profile.
            if (!string.IsNullOrEmpty(TheProfile.OutputFormat))
                cbOutputFormat.Select(new NSString(TheProfile.OutputFormat));
            tbOutputQuality.IntValue = TheProfile.OutputQuality;
            stepperOutputQuality.IntValue = TheProfile.OutputQuality;

            // The DPI radios are opposites, and the DPI inputs are enabled only for custom DPI.
            rbPreserveImageDPI.State = (TheProfile.CustomDPI) ? NSCellStateValue.Off : NSCellStateValue.On;
            rbCustomDPI.State = (TheProfile.CustomDPI) ? NSCellStateValue.On : NSCellStateValue.Off;
            tbCustomDPI.Enabled = TheProfile.CustomDPI;
            stepperCustomDPI.Enabled = TheProfile.CustomDPI;
            tbCustomDPI.IntValue = TheProfile.DPI;
            stepperCustomDPI.IntValue = TheProfile.DPI;
            cbPreserveImageMetadata.State = (TheProfile.PreserveImageMetadata) ? NSCellStateValue.On : NSCellStateValue.Off;
            cbSaveImageAsGrayscale.State = (TheProfile.SaveAsGrayscale) ? NSCellStateValue.On : NSCellStateValue.Off;

            // All resize controls follow ResizeEnabled, while their values are filled in
            // regardless.
            cbResizeImagesEnabled.State = (TheProfile.ResizeEnabled) ? NSCellStateValue.On : NSCellStateValue.Off;
            tbResizeWidth.IntValue = TheProfile.Width;
            stepperResizeWidth.IntValue = TheProfile.Width;
            tbResizeHeight.IntValue = TheProfile.Height;
            stepperResizeHeight.IntValue = TheProfile.Height;
            cbPreserveAspectRatio.State = (TheProfile.PreserveAspectRatio) ? NSCellStateValue.On : NSCellStateValue.Off;
            rbResizeBeforeWatermark.State = (TheProfile.ResizeBeforeWatermark) ? NSCellStateValue.On : NSCellStateValue.Off;
            rbResizeAfterWatermark.State = (!TheProfile.ResizeBeforeWatermark) ? NSCellStateValue.On : NSCellStateValue.Off;
            tbResizeWidth.Enabled = TheProfile.ResizeEnabled;
            stepperResizeWidth.Enabled = TheProfile.ResizeEnabled;
            tbResizeHeight.Enabled = TheProfile.ResizeEnabled;
            stepperResizeHeight.Enabled = TheProfile.ResizeEnabled;
            cbPreserveAspectRatio.Enabled = TheProfile.ResizeEnabled;
            rbResizeBeforeWatermark.Enabled = TheProfile.ResizeEnabled;
            rbResizeAfterWatermark.Enabled = TheProfile.ResizeEnabled;
        }

        private void CbSaveCounterPosition_Activated(object sender, EventArgs e)
        {
            // Profile handlers store the value without re-rendering the preview, except the resize
            // group.
            TheProject.Profiles[currentProfileIndex].SaveCounterPosition = cbSaveCounterPosition.State == NSCellStateValue.On;
        }

        private void StepperCounterIncrement_Activated(object sender, EventArgs e)
        {
            // Counter increment for file renaming, kept in sync with its field.
            tbCounterIncrement.IntValue = stepperCounterIncrement.IntValue;
            TheProject.Profiles[currentProfileIndex].CounterIncrement = tbCounterIncrement.IntValue;
        }

        private void TbCounterIncrement_Activated(object sender, EventArgs e)
        {
            stepperCounterIncrement.IntValue = tbCounterIncrement.IntValue;
            // Typed increment, copied to the stepper and stored.
            TheProject.Profiles[currentProfileIndex].CounterIncrement = tbCounterIncrement.IntValue;
        }

        private void StepperCounterStart_Activated(object sender, EventArgs e)
        {
            tbCounterStart.IntValue = stepperCounterStart.IntValue;
            // Counter start for renaming.
            TheProject.Profiles[currentProfileIndex].CounterStart = tbCounterStart.IntValue;
        }

        private void TbCounterStart_Activated(object sender, EventArgs e)
        {
            stepperCounterStart.IntValue = tbCounterStart.IntValue;
            // Typed counter start, copied to the stepper and stored.
            TheProject.Profiles[currentProfileIndex].CounterStart = tbCounterStart.IntValue;
        }

        private void TbFilenamePrefix_Activated(object sender, EventArgs e)
        {
            // Prefix text is stored when Enter is pressed in the field.
            TheProject.Profiles[currentProfileIndex].RenamePrefix = tbFilenamePrefix.StringValue;
        }

        private void CbRenameFileEnabled_Activated(object sender, EventArgs e)
        {
            // Stores the flag and enables the prefix and counter controls to match. This checkbox
            // is itself disabled while saving to files is off.
            TheProject.Profiles[currentProfileIndex].RenameFileEnabled = cbRenameFileEnabled.State == NSCellStateValue.On;
            bool  renameFileEnabled = cbRenameFileEnabled.State == NSCellStateValue.On;

            tbFilenamePrefix.Enabled = renameFileEnabled;
            tbCounterStart.Enabled = renameFileEnabled;
            stepperCounterStart.Enabled = renameFileEnabled;
            tbCounterIncrement.Enabled = renameFileEnabled;
            stepperCounterIncrement.Enabled = renameFileEnabled;
            cbSaveCounterPosition.Enabled = renameFileEnabled;

        }

        private void RbOverwriteExistingFiles_Activated(object sender, EventArgs e)
        {
            // Radio pair kept by hand; SkipExistingFiles is derived from the skip button, so false
            // is stored.
            rbSkipExistingFiles.State = NSCellStateValue.Off;
            rbOverwriteExistingFiles.State = NSCellStateValue.On;
            TheProject.Profiles[currentProfileIndex].SkipExistingFiles = rbSkipExistingFiles.State == NSCellStateValue.On;
        }

        private void RbSkipExistingFiles_Activated(object sender, EventArgs e)
        {
            // The mirror case, which stores true.
            rbSkipExistingFiles.State = NSCellStateValue.On;
            rbOverwriteExistingFiles.State = NSCellStateValue.Off;
            TheProject.Profiles[currentProfileIndex].SkipExistingFiles = rbSkipExistingFiles.State == NSCellStateValue.On;
        }

        private void TbFolder_Activated(object sender, EventArgs e)
        {
            // A typed folder is stored on Enter; btnSelectFolder and btnClearFolder also set it.
            TheProject.Profiles[currentProfileIndex].Folder = tbFolder.StringValue;
        }

        private void CbMaintainFolderStructure_Activated(object sender, EventArgs e)
        {
            // Folder structure flag for the profile's output.
            TheProject.Profiles[currentProfileIndex].MaintainFolderStructure = cbMaintainFolderStructure.State == NSCellStateValue.On;
        }

        private void CbSaveToFilesEnabled_Activated(object sender, EventArgs e)
        {
            // Uses the same enabling rule as DisplayProfile, driven by this checkbox's new state
            // and the rename checkbox's current state.
            bool saveToFileEnabled = cbSaveToFilesEnabled.State == NSCellStateValue.On;

            TheProject.Profiles[currentProfileIndex].SaveToFileTabEnabled = cbSaveToFilesEnabled.State == NSCellStateValue.On;

            cbMaintainFolderStructure.Enabled = saveToFileEnabled;
            tbFolder.Enabled = saveToFileEnabled;
            rbSkipExistingFiles.Enabled = saveToFileEnabled;
            rbOverwriteExistingFiles.Enabled = saveToFileEnabled;
            cbRenameFileEnabled.Enabled = saveToFileEnabled;
            tbFilenamePrefix.Enabled = saveToFileEnabled;
            tbCounterStart.Enabled = saveToFileEnabled;
            stepperCounterStart.Enabled = saveToFileEnabled;
            tbCounterIncrement.Enabled = saveToFileEnabled;
            stepperCounterIncrement.Enabled = saveToFileEnabled;
            cbSaveCounterPosition.Enabled = saveToFileEnabled;
            cbRenameFileEnabled.Enabled = saveToFileEnabled;

            // Read from the checkbox, which at this point still shows the current profile's value.
            bool renameFileEnabled = cbRenameFileEnabled.State == NSCellStateValue.On;

            // change enable for 'rename'
            if (saveToFileEnabled)
            {
                tbFilenamePrefix.Enabled = renameFileEnabled;
                tbCounterStart.Enabled = renameFileEnabled;
                stepperCounterStart.Enabled = renameFileEnabled;
                tbCounterIncrement.Enabled = renameFileEnabled;
                stepperCounterIncrement.Enabled = renameFileEnabled;
                cbSaveCounterPosition.Enabled = renameFileEnabled;
            }

        }

        private void CbSaveImageAsGrayscale_Activated(object sender, EventArgs e)
        {
            // Output grayscale flag, separate from the layer's image grayscale.
            TheProject.Profiles[currentProfileIndex].SaveAsGrayscale = cbSaveImageAsGrayscale.State == NSCellStateValue.On;
        }

        private void CbPreserveImageMetadata_Activated(object sender, EventArgs e)
        {
            // Metadata flag for written files.
            TheProject.Profiles[currentProfileIndex].PreserveImageMetadata = cbPreserveImageMetadata.State == NSCellStateValue.On;
        }

        private void StepperCustomDPI_Activated(object sender, EventArgs e)
        {
            tbCustomDPI.IntValue = stepperCustomDPI.IntValue;
            // DPI with the usual sync.
            TheProject.Profiles[currentProfileIndex].DPI = tbCustomDPI.IntValue;
        }

        private void TbCustomDPI_Activated(object sender, EventArgs e)
        {
            stepperCustomDPI.IntValue = tbCustomDPI.IntValue;
            // Typed DPI, copied to the stepper and stored.
            TheProject.Profiles[currentProfileIndex].DPI = tbCustomDPI.IntValue;
        }

        private void RbCustomDPI_Activated(object sender, EventArgs e)
        {
            // Switching to custom DPI also stores the current field value, so the profile gets a
            // DPI even if the field was never edited.
            rbPreserveImageDPI.State = NSCellStateValue.Off;
            rbCustomDPI.State = NSCellStateValue.On;
            tbCustomDPI.Enabled = true;
            stepperCustomDPI.Enabled = true;
            TheProject.Profiles[currentProfileIndex].CustomDPI = true;
            TheProject.Profiles[currentProfileIndex].DPI = tbCustomDPI.IntValue;
        }

        private void RbPreserveImageDPI_Activated(object sender, EventArgs e)
        {
            // Only the CustomDPI flag is cleared; the DPI value stays in the profile for when
            // custom DPI is chosen again.
            rbPreserveImageDPI.State = NSCellStateValue.On;
            rbCustomDPI.State = NSCellStateValue.Off;
            tbCustomDPI.Enabled = false;
            stepperCustomDPI.Enabled = false;
            TheProject.Profiles[currentProfileIndex].CustomDPI = false;
        }

        private void StepperOutputQuality_Activated(object sender, EventArgs e)
        {
            // Output quality with the usual sync.
            tbOutputQuality.IntValue = stepperOutputQuality.IntValue;
            TheProject.Profiles[currentProfileIndex].OutputQuality = tbOutputQuality.IntValue;
        }

        private void TbOutputQuality_Activated(object sender, EventArgs e)
        {
            stepperOutputQuality.IntValue = tbOutputQuality.IntValue;
            TheProject.Profiles[currentProfileIndex].OutputQuality = tbOutputQuality.IntValue;
        }

        private void CbOutputFormat_Activated(object sender, EventArgs e)
        {
            // The combo box text is stored as the output format name, which DisplayProfile selects
            // again later.
            TheProject.Profiles[currentProfileIndex].OutputFormat = cbOutputFormat.StringValue;
        }

        private void CbSaveAsOriginalFormat_Activated(object sender, EventArgs e)
        {
            // Format and quality controls become usable only when the original-format box is off.
            cbOutputFormat.Enabled = cbSaveAsOriginalFormat.State == NSCellStateValue.Off;
            tbOutputQuality.Enabled = cbSaveAsOriginalFormat.State == NSCellStateValue.Off;
            stepperOutputQuality.Enabled = cbSaveAsOriginalFormat.State == NSCellStateValue.Off;
            TheProject.Profiles[currentProfileIndex].SaveAsOriginalFormat = cbSaveAsOriginalFormat.State == NSCellStateValue.On;
        }

        private void RbResizeAfterWatermark_Activated(object sender, EventArgs e)
        {
            // Radio pair set by hand, and the order change is shown in the preview at once.
            rbResizeBeforeWatermark.State = NSCellStateValue.Off;
            rbResizeAfterWatermark.State = NSCellStateValue.On;
            TheProject.Profiles[currentProfileIndex].ResizeBeforeWatermark = false;
            ApplyLayersToPreview();
        }

        private void RbResizeBeforeWatermark_Activated(object sender, EventArgs e)
        {
            // Stores true for resizing before the watermark and refreshes the preview.
            rbResizeBeforeWatermark.State = NSCellStateValue.On;
            rbResizeAfterWatermark.State = NSCellStateValue.Off; ;
            TheProject.Profiles[currentProfileIndex].ResizeBeforeWatermark = true;
            ApplyLayersToPreview();
        }

        private void CbPreserveAspectRatio_Activated(object sender, EventArgs e)
        {
            // Aspect ratio flag, refreshed in the preview at once.
            TheProject.Profiles[currentProfileIndex].PreserveAspectRatio = cbPreserveAspectRatio.State == NSCellStateValue.On;
            ApplyLayersToPreview();
        }

        private void StepperResizeHeight_Activated(object sender, EventArgs e)
        {
            // Resize height with the usual sync and a preview refresh.
            tbResizeHeight.IntValue = stepperResizeHeight.IntValue;
            TheProject.Profiles[currentProfileIndex].Height = tbResizeHeight.IntValue;
            ApplyLayersToPreview();
        }

        private void TbResizeHeight_Activated(object sender, EventArgs e)
        {
            stepperResizeHeight.IntValue = tbResizeHeight.IntValue;
            TheProject.Profiles[currentProfileIndex].Height = tbResizeHeight.IntValue;
            ApplyLayersToPreview();
        }

        private void StepperResizeWidth_Activated(object sender, EventArgs e)
        {
            // Resize width with the usual sync and a preview refresh.
            tbResizeWidth.IntValue = stepperResizeWidth.IntValue;
            TheProject.Profiles[currentProfileIndex].Width = tbResizeWidth.IntValue;
            ApplyLayersToPreview();
        }

        private void TbResizeWidth_Activated(object sender, EventArgs e)
        {
            stepperResizeWidth.IntValue = tbResizeWidth.IntValue;
            TheProject.Profiles[currentProfileIndex].Width = tbResizeWidth.IntValue;
            ApplyLayersToPreview();
        }

        private void CbResizeImagesEnabled_Activated(object sender, EventArgs e)
        {
            // Enables every resize control to match the checkbox, then stores the flag and
            // re-renders.
            bool resizeEnabled = cbResizeImagesEnabled.State == NSCellStateValue.On;
            tbResizeWidth.Enabled = resizeEnabled;
            stepperResizeWidth.Enabled = resizeEnabled;
            tbResizeHeight.Enabled = resizeEnabled;
            stepperResizeHeight.Enabled = resizeEnabled;
            cbPreserveAspectRatio.Enabled = resizeEnabled;
            rbResizeBeforeWatermark.Enabled = resizeEnabled;
            rbResizeAfterWatermark.Enabled = resizeEnabled;
            TheProject.Profiles[currentProfileIndex].ResizeEnabled = cbResizeImagesEnabled.State == NSCellStateValue.On;
            ApplyLayersToPreview();
        }


        // General

        public static bool Dialog(string Message, string Title, string Button1 = "", string Button2 = "")
        {
            // Shows a blocking warning alert. Title goes to the bold message text and Message to
            // the smaller informative text.
            NSAlert alert = new NSAlert()
            {
                AlertStyle = NSAlertStyle.Warning,
                InformativeText = Message,
                MessageText = Title
            };

            // Button1 is always added, even when its title is empty; Button2 is added only when
            // non-empty.
            alert.AddButton(Button1);
            if (Button2 != "")
                alert.AddButton(Button2);

            alert.Layout();
            // RunModal blocks until a button is pressed and returns that button's code.
            nint Result = alert.RunModal();
            // AppKit numbers alert buttons from 1000 in the order they were added, so 1000 is
            // Button1 and 1001 is Button2. Only 1000 or 1 returns true; every other result returns
            // false.
            if (Result == 1000 || Result == 1) // Button1
            {
                return true;
            }
            else if (Result == 1001) // Button2
            {
                return false;
            }
            else
            {
                return false;
            }
        }


        // Image selection
        partial void btnClearFolder(NSObject sender)
        {
            // Clears both the field and the profile's Folder.
            tbFolder.StringValue = "";
            TheProject.Profiles[currentProfileIndex].Folder = tbFolder.StringValue;
        }

        partial void btnClearImage(NSObject sender)
        {
            // Clears the layer's image, then redraws its editors; DisplayLayer with an empty
            // ImageFileName also clears the image view.
            TheProject.Layers[currentLayerIndex].ImageFileName = "";
            imgImage.Image = null;
            DisplayLayer(TheProject.Layers[currentLayerIndex]);
            ApplyLayersToPreview();
        }

        partial void btnSelectFolder(NSObject sender)
        {
            // Directories only, so the chosen folder's path is stored in both the field and the
            // profile.
            var openDialog = NSOpenPanel.OpenPanel;
            openDialog.CanChooseFiles = false;
            openDialog.CanChooseDirectories = true;
            if (openDialog.RunModal() == (int)NSPanelButtonType.Ok)
            {
                tbFolder.StringValue = openDialog.Directory;
                TheProject.Profiles[currentProfileIndex].Folder = tbFolder.StringValue;
            }
        }

        partial void btnSelectImage(NSObject sender)
        {
            // No file type filter is set, so any single file can be chosen as the layer image.
            var openDialog = NSOpenPanel.OpenPanel;
            openDialog.CanChooseFiles = true;
            openDialog.CanChooseDirectories = false;
            openDialog.AllowsMultipleSelection = false;

            if (openDialog.RunModal() == (int)NSPanelButtonType.Ok)
            {
                TheProject.Layers[currentLayerIndex].ImageFileName = openDialog.Filename;

                // Redisplaying the layer reloads the same image and refreshes the name field.
                imgImage.Image = new NSImage(openDialog.Filename);
                DisplayLayer(TheProject.Layers[currentLayerIndex]);
                ApplyLayersToPreview();
            }
        }

        partial void btnSavePreview(NSObject sender)
        {
            // Renders a fresh preview and writes it as JPG. The last Process argument is true
            // here, whatever the project's preview quality setting.
            var saveDialog = NSSavePanel.SavePanel;
            saveDialog.AllowedFileTypes = new string[] { "jpg" };

            if (saveDialog.RunModal() == (int)NSPanelButtonType.Ok)
            {
                if (saveDialog.Filename != null)
                {
                    ImageProcessor ip = null;
                    // Falls back to the default image when no image row has been previewed.
                    if (string.IsNullOrEmpty(previewImageFileName))
                        ip = new ImageProcessor(GetDefaultImagePath());
                    else
                        ip = new ImageProcessor(previewImageFileName);

                    NSImage previewImage = ip.Process(TheProject.Layers, TheProject.Profiles, "1", true);
                    // Saving is delegated to ProgressViewController.Save with format "JPG" and the
                    // value -1.
                    ProgressViewController.Save(saveDialog.Filename, previewImage, "JPG", -1);
                }
            }
        }

        partial void btnPurchavePROVersion(NSObject sender)
        {
            // Registered users get an informational alert instead of the registration dialog.
            if (IsDemoVersion)
            {
                ShowRegisterDialog(this);
            }
            else
            {
                Dialog("No need to register again", "Already Activated!", "OK", "Cancel");
            }
        }

        partial void btnRemoveAll(NSObject sender)
        {
            // Clears the image list after confirmation and refreshes the table; the preview is not
            // changed.
            if (Dialog("Do you really want to remove all images?", "Remove images", "Yes", "No"))
            {
                TheProject.Images.Clear();
                imagesDataSource.Update(TheProject.Images);
                tbImages.ReloadData();
            }
        }

        partial void btnRemoveSelected(NSObject sender)
        {
            if (Dialog("Do you really want to remove selected images?", "Remove images", "Yes", "No"))
            {
                // Rows are turned into locations first, because removing by index would shift the
                // rows still to be removed. Each location is then found and removed in turn. For
                // example, rows 1 and 3 of [a, b, c, d] give locations b and d, leaving [a, c].
                var selectedLocation = new List<string>();
                var selectedRows = tbImages.SelectedRows;
                foreach (var idx in selectedRows)
                {
                    var location = TheProject.Images[(int)idx].Location;
                    selectedLocation.Add(location);
                }

                while (selectedLocation.Count > 0)
                {
                    var index = TheProject.Images.FindIndex(x => x.Location == selectedLocation[0]);
                    if (index > -1)
                    {
                        TheProject.Images.RemoveAt(index);
                        selectedLocation.RemoveAt(0);
                    }
                }

                imagesDataSource.Update(TheProject.Images);
                tbImages.ReloadData();
            }
        }

        /// <summary>
        /// Each chosen file becomes one ImageInfo with its last write time and an item count of 1.
        /// The first row is then selected and previewed.
        /// </summary>
        partial void btnAddImage(NSObject sender)
        {
            var openDialog = NSOpenPanel.OpenPanel;
            openDialog.CanChooseFiles = true;
            openDialog.CanChooseDirectories = false;
            openDialog.AllowsMultipleSelection = true;

            if (openDialog.RunModal() == (int)NSPanelButtonType.Ok)
            {
                foreach (var file_name in openDialog.Filenames)
                {
                    TheProject.Images.Add(new ImageInfo
                    {
                        Location = file_name,
                        Modified = new FileInfo(file_name).LastWriteTime,
                        ItemsCount = 1
                    });
                }

                imagesDataSource.Update(TheProject.Images);
                tbImages.ReloadData();
                tbImages.SelectRow(0, true);
                TbImages_Activated(null, null);
            }
        }

        partial void btnAddLayer(NSObject sender)
        {
            // Named by the new count; for example, with 2 layers the new one is "New layer 3". The
            // new last row is then selected.
            TheProject.Layers.Add(new Layer { Name = string.Format ("New layer {0}", TheProject.Layers.Count + 1) });
            layersDataSource.Update(TheProject.Layers);
            tbLayers.ReloadData();
            tbLayers.SelectRow(TheProject.Layers.Count - 1, true);
        }

        partial void btnRemoveLayer(NSObject sender)
        {
            // Requires a selected row; after removal row 0 is selected.
            if (tbLayers.SelectedRowCount > 0)
            {
                currentLayerIndex = (int)tbLayers.SelectedRow;
                if (Dialog("Do you really want to delete layer?", "Delete layer", "Yes", "No"))
                {
                    TheProject.Layers.RemoveAt(currentLayerIndex);
                    layersDataSource.Update(TheProject.Layers);
                    tbLayers.ReloadData();
                    tbLayers.SelectRow(0, true);
                }
            }
            else
                Dialog("Select layer at first!", "Delete layer", "Ok", "");
        }

        partial void btnCopyLayer(NSObject sender)
        {
            if (tbLayers.SelectedRowCount > 0)
            {
                currentLayerIndex = (int)tbLayers.SelectedRow;
                // The copy is appended at the end of the list and its row selected.
                TheProject.Layers.Add(TheProject.Layers[currentLayerIndex].Copy());
                layersDataSource.Update(TheProject.Layers);
                tbLayers.ReloadData();
                tbLayers.SelectRow(TheProject.Layers.Count - 1, true);
            }
            else
                Dialog("Select layer at first!", "Copy layer", "Ok", "");
        }

        partial void btnWatermarkImages_Profiles(NSObject sender)
        {
            // Both watermark buttons start the same batch run.
            WatermarkImages();
        }

        partial void btnWatermarkImages_Preview(NSObject sender)
        {
            WatermarkImages();
        }

        partial void btnMoveLayerUp(NSObject sender)
        {
            if (tbLayers.SelectedRowCount > 0)
            {
                // Swaps the selected layer with the one above and moves the selection with it; the
                // first row stays put. For example, selecting row 2 swaps layers 1 and 2 and
                // selects row 1.
                currentLayerIndex = (int)tbLayers.SelectedRow;

                if (currentLayerIndex > 0)
                {
                    var TempLayer = TheProject.Layers[currentLayerIndex - 1];
                    TheProject.Layers[currentLayerIndex - 1] = TheProject.Layers[currentLayerIndex];
                    TheProject.Layers[currentLayerIndex] = TempLayer;
                    layersDataSource.Update(TheProject.Layers);
                    tbLayers.ReloadData();
                    tbLayers.SelectRow(currentLayerIndex - 1, true);
                }
            }
            else
                Dialog("Select layer at first!", "Move layer up", "Ok", "");
        }

        partial void btnMoveLayerDown(NSObject sender)
        {
            if (tbLayers.SelectedRowCount > 0)
            {
                // The mirror of move-up; the last row stays put.
                currentLayerIndex = (int)tbLayers.SelectedRow;

                if (currentLayerIndex < TheProject.Layers.Count - 1)
                {
                    var TempLayer = TheProject.Layers[currentLayerIndex + 1];
                    TheProject.Layers[currentLayerIndex + 1] = TheProject.Layers[currentLayerIndex];
                    TheProject.Layers[currentLayerIndex] = TempLayer;
                    layersDataSource.Update(TheProject.Layers);
                    tbLayers.ReloadData();
                    tbLayers.SelectRow(currentLayerIndex + 1, true);
                }
            }
            else
                Dialog("Select layer at first!", "Move layer up", "Ok", "");
        }

        partial void btnProfileAdd(NSObject sender)
        {
            // Named by the new count, as for layers; the new last row is selected.
            TheProject.Profiles.Add(new Profile { Name = string.Format("New profile {0}", TheProject.Profiles.Count + 1) });
            profilesDataSource.Update(TheProject.Profiles);
            tvProfiles.ReloadData();
            tvProfiles.SelectRow(TheProject.Profiles.Count - 1, true);
        }

        partial void btnProfileRemove(NSObject sender)
        {
            // Requires a selected row; after removal row 0 is selected.
            if (tvProfiles.SelectedRowCount > 0)
            {
                currentProfileIndex = (int)tvProfiles.SelectedRow;
                if (Dialog("Do you really want to delete profile?", "Delete profile", "Yes", "No"))
                {
                    TheProject.Profiles.RemoveAt(currentProfileIndex);
                    profilesDataSource.Update(TheProject.Profiles);
                    tvProfiles.ReloadData();
                    tvProfiles.SelectRow(0, true);
                }
            }
            else
                Dialog("Select profile at first!", "Delete profile", "Ok", "");
        }

        partial void btnProfileCopy(NSObject sender)
        {
            if (tvProfiles.SelectedRowCount > 0)
            {
                currentProfileIndex = (int)tvProfiles.SelectedRow;
                // The copy is appended at the end and its row selected.
                TheProject.Profiles.Add(TheProject.Profiles[currentProfileIndex].Copy());
                profilesDataSource.Update(TheProject.Profiles);
                tvProfiles.ReloadData();
                tvProfiles.SelectRow(TheProject.Profiles.Count - 1, true);
            }
            else
                Dialog("Select profile at first!", "Copy profile", "Ok", "");
        }

        partial void btnProfileMoveUp(NSObject sender)
        {
            if (tvProfiles.SelectedRowCount > 0)
            {
                // Swaps the selected profile with the one above; the first row stays put.
                currentProfileIndex = (int)tvProfiles.SelectedRow;

                if (currentProfileIndex > 0)
                {
                    var TempProf = TheProject.Profiles[currentProfileIndex - 1];
                    TheProject.Profiles[currentProfileIndex - 1] = TheProject.Profiles[currentProfileIndex];
                    TheProject.Profiles[currentProfileIndex] = TempProf;
                    profilesDataSource.Update(TheProject.Profiles);
                    tvProfiles.ReloadData();
                    tvProfiles.SelectRow(currentProfileIndex - 1, true);
                }
            }
            else
                Dialog("Select profile at first!", "Move profile up", "Ok", "");
        }

        partial void btnProfileMoveDown(NSObject sender)
        {
            if (tvProfiles.SelectedRowCount > 0)
            {
                // Swaps the selected profile with the one below; the last row stays put.
                currentProfileIndex = (int)tvProfiles.SelectedRow;

                if (currentProfileIndex < TheProject.Profiles.Count - 1)
                {
                    var TempProf = TheProject.Profiles[currentProfileIndex + 1];
                    TheProject.Profiles[currentProfileIndex + 1] = TheProject.Profiles[currentProfileIndex];
                    TheProject.Profiles[currentProfileIndex] = TempProf;
                    profilesDataSource.Update(TheProject.Profiles);
                    tvProfiles.ReloadData();
                    tvProfiles.SelectRow(currentProfileIndex + 1, true);
                }
            }
            else
                Dialog("Select profile at first!", "Move profile up", "Ok", "");
        }



        partial void btnStep1Next(NSObject sender)
        {
            // Moves the steps tab view from the first page to the second.
            tabViewSteps.SelectAt(1);
        }

        partial void btnAddFolder(NSObject sender)
        {
            // Adds the chosen folder as one entry rather than adding its files.
            var openDialog = NSOpenPanel.OpenPanel;
            openDialog.AllowedFileTypes = new string[] { ".jpg", ".jpeg", ".png", ".tiff" };
            openDialog.CanChooseFiles = false;
            openDialog.CanChooseDirectories = true;

            if (openDialog.RunModal() == (int)NSPanelButtonType.Ok)
            {
                int nfiles = 0;
                var info = new DirectoryInfo(openDialog.Directory);
                // AllDirectories makes the count recursive, so images in subfolders are counted
                // too.
                var fileInfo = info.GetFiles("*.*", SearchOption.AllDirectories);
                foreach (var fi in fileInfo)
                    if (ProgressViewController.IsImage(fi.Name))
                        nfiles++;

                // ItemsCount holds the recursive image count, while the preview uses only the
                // first image at the folder's top level.
                TheProject.Images.Add(new ImageInfo
                {
                    Location = openDialog.Directory,
                    Modified = new DirectoryInfo(openDialog.Directory).LastWriteTime,
                    ItemsCount = nfiles
                });

                imagesDataSource.Update(TheProject.Images);
                tbImages.ReloadData();
            }
        }

        partial void btnBorderColor(NSObject sender)
        {
            // Activating the well exclusively brings up the color panel for it; choosing a color
            // then fires CwBorder_Activated.
            cwBorder.Activate(true);
        }

        partial void btnCrossColor(NSObject sender)
        {
            // Same for the cross color well.
            cwCrossColor.Activate(true);
        }

        partial void btnInsertSymbol(NSObject sender)
        {
            // Opens an external symbol reference page in the default browser; nothing is inserted
            // into the text here.
            Process.Start(new ProcessStartInfo("https://emojipedia.org/") { UseShellExecute = true });
        }

        partial void btnInsertCounter(NSObject sender)
        {
            // Appends the literal token (counter) to the end of the text, not at the cursor, and
            // stores the result in the current layer.
            string text = tvText.TextStorage.Value.ToString();
            text += "(counter)";
            tvText.TextStorage.SetString(new NSAttributedString(text));

            TheProject.Layers[currentLayerIndex].Text = tvText.TextStorage.Value.ToString();
            ApplyLayersToPreview();
        }

        partial void btnInsertMacro(NSObject sender)
        {
            // Shows the macros dialog; on acceptance its Macros string is appended to the end of
            // the text, stored in the current layer and previewed.
            var macros_dialog = Storyboard.InstantiateControllerWithIdentifier("MacrosViewId") as MacrosViewController;

            macros_dialog.Presentor = this;

            macros_dialog.DialogAccepted += (s, e) =>
            {
                string text = tvText.TextStorage.Value.ToString();
                text += macros_dialog.Macros;
                tvText.TextStorage.SetString(new NSAttributedString(text));

                TheProject.Layers[currentLayerIndex].Text = tvText.TextStorage.Value.ToString();
                ApplyLayersToPreview();
            };

            try
            {
                PresentViewControllerAsModalWindow(macros_dialog);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

    }
}
