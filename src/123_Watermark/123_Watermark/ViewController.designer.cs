using Foundation;

namespace Watermark
{
    [Register ("ViewController")]
    partial class ViewController
    {
        [Outlet]
        AppKit.NSButton btnPositionBottom_ { get; set; }

        [Outlet]
        AppKit.NSButton btnPositionLeft_ { get; set; }

        [Outlet]
        AppKit.NSButton btnPositionLeftBottom_ { get; set; }

        [Outlet]
        AppKit.NSButton btnPositionLeftTop_ { get; set; }

        [Outlet]
        AppKit.NSButton btnPositionMiddleCentre_ { get; set; }

        [Outlet]
        AppKit.NSButton btnPositionRight_ { get; set; }

        [Outlet]
        AppKit.NSButton btnPositionRightBottom_ { get; set; }

        [Outlet]
        AppKit.NSButton btnPositionRightTop_ { get; set; }

        [Outlet]
        AppKit.NSButton btnPositionTop_ { get; set; }

        [Outlet]
        AppKit.NSButton btnTextAlign_Center { get; set; }

        [Outlet]
        AppKit.NSButton btnTextAlign_Left { get; set; }

        [Outlet]
        AppKit.NSButton btnTextAlign_Right { get; set; }

        [Outlet]
        AppKit.NSButton btnTextStyleBold { get; set; }

        [Outlet]
        AppKit.NSButton btnTextStyleItalic { get; set; }

        [Outlet]
        AppKit.NSButton btnTextStyleUnderline { get; set; }

        [Outlet]
        AppKit.NSComboBox cbFontNames { get; set; }

        [Outlet]
        AppKit.NSButton cbHightQualityPreview { get; set; }

        [Outlet]
        AppKit.NSButton cbImageEmboss { get; set; }

        [Outlet]
        AppKit.NSButton cbImageGrayscale { get; set; }

        [Outlet]
        AppKit.NSButton cbMaintainFolderStructure { get; set; }

        [Outlet]
        AppKit.NSComboBox cbOutputFormat { get; set; }

        [Outlet]
        AppKit.NSButton cbPositionTileHorizontally { get; set; }

        [Outlet]
        AppKit.NSButton cbPositionTileVertically { get; set; }

        [Outlet]
        AppKit.NSButton cbPreserveAspectRatio { get; set; }

        [Outlet]
        AppKit.NSButton cbPreserveImageMetadata { get; set; }

        [Outlet]
        AppKit.NSButton cbRenameFileEnabled { get; set; }

        [Outlet]
        AppKit.NSButton cbResizeImagesEnabled { get; set; }

        [Outlet]
        AppKit.NSButton cbSaveAsOriginalFormat { get; set; }

        [Outlet]
        AppKit.NSButton cbSaveCounterPosition { get; set; }

        [Outlet]
        AppKit.NSButton cbSaveImageAsGrayscale { get; set; }

        [Outlet]
        AppKit.NSButton cbSaveToFilesEnabled { get; set; }

        [Outlet]
        AppKit.NSButton cbShowImagesAfterProcessing { get; set; }

        [Outlet]
        AppKit.NSButton cbTextSaveCounterPositin { get; set; }

        [Outlet]
        AppKit.NSButton cbTextSmooth { get; set; }

        [Outlet]
        AppKit.NSColorWell cwBorder { get; set; }

        [Outlet]
        AppKit.NSColorWell cwCrossColor { get; set; }

        [Outlet]
        AppKit.NSImageView imgImage { get; set; }

        [Outlet]
        AppKit.NSImageView imgPreview { get; set; }

        [Outlet]
        AppKit.NSTextField lblImagePath { get; set; }

        [Outlet]
        AppKit.NSTextField lblLayer { get; set; }

        [Outlet]
        AppKit.NSTextField lblPosition { get; set; }

        [Outlet]
        AppKit.NSTextField lblProfile { get; set; }

        [Outlet]
        AppKit.NSTextField lblTransparency { get; set; }

        [Outlet]
        AppKit.NSButton rbCustomDPI { get; set; }

        [Outlet]
        AppKit.NSButton rbImageCustomTransparency { get; set; }

        [Outlet]
        AppKit.NSButton rbImageUseImageTransparency { get; set; }

        [Outlet]
        AppKit.NSButton rbOverwriteExistingFiles { get; set; }

        [Outlet]
        AppKit.NSButton rbPreserveImageDPI { get; set; }

        [Outlet]
        AppKit.NSButton rbResizeAfterWatermark { get; set; }

        [Outlet]
        AppKit.NSButton rbResizeBeforeWatermark { get; set; }

        [Outlet]
        AppKit.NSButton rbSkipExistingFiles { get; set; }

        [Outlet]
        AppKit.NSButton rbTextEmbossed { get; set; }

        [Outlet]
        AppKit.NSButton rbTextNormal { get; set; }

        [Outlet]
        AppKit.NSButton rbTextSizePoints { get; set; }

        [Outlet]
        AppKit.NSButton rbTextSizeProportional { get; set; }

        [Outlet]
        AppKit.NSButton rbTextTransparentEmbossed { get; set; }

        [Outlet]
        AppKit.NSSlider sliderTransparency { get; set; }

        [Outlet]
        AppKit.NSStepper stepperBorderIndent { get; set; }

        [Outlet]
        AppKit.NSStepper stepperBorderWidth { get; set; }

        [Outlet]
        AppKit.NSStepper stepperCounterIncrement { get; set; }

        [Outlet]
        AppKit.NSStepper stepperCounterStart { get; set; }

        [Outlet]
        AppKit.NSStepper stepperCrossThinkness { get; set; }

        [Outlet]
        AppKit.NSStepper stepperCustomDPI { get; set; }

        [Outlet]
        AppKit.NSStepper stepperFontSize { get; set; }

        [Outlet]
        AppKit.NSStepper stepperOutputQuality { get; set; }

        [Outlet]
        AppKit.NSStepper stepperPaddingHorizontal { get; set; }

        [Outlet]
        AppKit.NSStepper stepperPaddingVertical { get; set; }

        [Outlet]
        AppKit.NSStepper stepperQRDataSize { get; set; }

        [Outlet]
        AppKit.NSStepper stepperResizeHeight { get; set; }

        [Outlet]
        AppKit.NSStepper stepperResizeWidth { get; set; }

        [Outlet]
        AppKit.NSStepper stepperTextAngle { get; set; }

        [Outlet]
        AppKit.NSStepper stepperTextCounter { get; set; }

        [Outlet]
        AppKit.NSStepper stepperTextCounterIncrement { get; set; }

        [Outlet]
        AppKit.NSStepper stepperTextOutlineSize { get; set; }

        [Outlet]
        AppKit.NSStepper stepperTextSize { get; set; }

        [Outlet]
        AppKit.NSScrollView svTemplates { get; set; }

        [Outlet]
        AppKit.NSTabView tabViewLayer { get; set; }

        [Outlet]
        AppKit.NSTabView tabViewProfile { get; set; }

        [Outlet]
        AppKit.NSTabView tabViewSteps { get; set; }

        [Outlet]
        AppKit.NSTextField tbBorderIndent { get; set; }

        [Outlet]
        AppKit.NSTextField tbBorderWidth { get; set; }

        [Outlet]
        AppKit.NSTextField tbCounterIncrement { get; set; }

        [Outlet]
        AppKit.NSTextField tbCounterStart { get; set; }

        [Outlet]
        AppKit.NSTextField tbCrossThinkness { get; set; }

        [Outlet]
        AppKit.NSTextField tbCustomDPI { get; set; }

        [Outlet]
        AppKit.NSTextField tbFilenamePrefix { get; set; }

        [Outlet]
        AppKit.NSTextField tbFolder { get; set; }

        [Outlet]
        AppKit.NSTextField tbFontSize { get; set; }

        [Outlet]
        AppKit.NSStepper tbImageEmboseAdjStepper { get; set; }

        [Outlet]
        AppKit.NSTextField tbImageEmbossAdj { get; set; }

        [Outlet]
        AppKit.NSTextField tbImageFileName { get; set; }

        [Outlet]
        AppKit.NSTableView tbImages { get; set; }

        [Outlet]
        AppKit.NSTextField tbImageSize { get; set; }

        [Outlet]
        AppKit.NSStepper tbImageSizeStepper { get; set; }

        [Outlet]
        AppKit.NSTableView tbLayers { get; set; }

        [Outlet]
        AppKit.NSTextField tbOutputQuality { get; set; }

        [Outlet]
        AppKit.NSTextField tbPositionPaddingHorizontal { get; set; }

        [Outlet]
        AppKit.NSTextField tbPositionPaddingVertical { get; set; }

        [Outlet]
        AppKit.NSTextField tbQRData { get; set; }

        [Outlet]
        AppKit.NSTextField tbQRDataSize { get; set; }

        [Outlet]
        AppKit.NSTextField tbResizeHeight { get; set; }

        [Outlet]
        AppKit.NSTextField tbResizeWidth { get; set; }

        [Outlet]
        AppKit.NSTextField tbTextAngle { get; set; }

        [Outlet]
        AppKit.NSTextField tbTextCounterIncrement { get; set; }

        [Outlet]
        AppKit.NSTextField tbTextCounterStart { get; set; }

        [Outlet]
        AppKit.NSTextField tbTextOutlineSize { get; set; }

        [Outlet]
        AppKit.NSTextField tbTextSize { get; set; }

        [Outlet]
        AppKit.NSTableView tvProfiles { get; set; }

        [Outlet]
        AppKit.NSTextView tvText { get; set; }

        [Outlet]
        AppKit.NSColorWell wellImageCustomTransparencyColor { get; set; }

        [Outlet]
        AppKit.NSColorWell wellTextColor { get; set; }

        [Outlet]
        AppKit.NSColorWell wellTextOutlineColor { get; set; }

        [Action ("btnAddFolder:")]
        partial void btnAddFolder (Foundation.NSObject sender);

        [Action ("btnAddImage:")]
        partial void btnAddImage (Foundation.NSObject sender);

        [Action ("btnAddLayer:")]
        partial void btnAddLayer (Foundation.NSObject sender);

        [Action ("btnBorderColor:")]
        partial void btnBorderColor (Foundation.NSObject sender);

        [Action ("btnClearFolder:")]
        partial void btnClearFolder (Foundation.NSObject sender);

        [Action ("btnClearImage:")]
        partial void btnClearImage (Foundation.NSObject sender);

        [Action ("btnCopyLayer:")]
        partial void btnCopyLayer (Foundation.NSObject sender);

        [Action ("btnCrossColor:")]
        partial void btnCrossColor (Foundation.NSObject sender);

        [Action ("btnInsertCounter:")]
        partial void btnInsertCounter (Foundation.NSObject sender);

        [Action ("btnInsertMacro:")]
        partial void btnInsertMacro (Foundation.NSObject sender);

        [Action ("btnInsertSymbol:")]
        partial void btnInsertSymbol (Foundation.NSObject sender);

        [Action ("btnMoveLayerDown:")]
        partial void btnMoveLayerDown (Foundation.NSObject sender);

        [Action ("btnMoveLayerUp:")]
        partial void btnMoveLayerUp (Foundation.NSObject sender);

        [Action ("btnPositionBottom:")]
        partial void btnPositionBottom (Foundation.NSObject sender);

        [Action ("btnPositionLeft:")]
        partial void btnPositionLeft (Foundation.NSObject sender);

        [Action ("btnPositionLeftBottom:")]
        partial void btnPositionLeftBottom (Foundation.NSObject sender);

        [Action ("btnPositionLeftTop:")]
        partial void btnPositionLeftTop (Foundation.NSObject sender);

        [Action ("btnPositionMiddleCentre:")]
        partial void btnPositionMiddleCentre (Foundation.NSObject sender);

        [Action ("btnPositionRight:")]
        partial void btnPositionRight (Foundation.NSObject sender);

        [Action ("btnPositionRightBottom:")]
        partial void btnPositionRightBottom (Foundation.NSObject sender);

        [Action ("btnPositionRightTop:")]
        partial void btnPositionRightTop (Foundation.NSObject sender);

        [Action ("btnPositionTop:")]
        partial void btnPositionTop (Foundation.NSObject sender);

        [Action ("btnProfileAdd:")]
        partial void btnProfileAdd (Foundation.NSObject sender);

        [Action ("btnProfileCopy:")]
        partial void btnProfileCopy (Foundation.NSObject sender);

        [Action ("btnProfileMoveDown:")]
        partial void btnProfileMoveDown (Foundation.NSObject sender);

        [Action ("btnProfileMoveUp:")]
        partial void btnProfileMoveUp (Foundation.NSObject sender);

        [Action ("btnProfileRemove:")]
        partial void btnProfileRemove (Foundation.NSObject sender);

        [Action ("btnPurchavePROVersion:")]
        partial void btnPurchavePROVersion (Foundation.NSObject sender);

        [Action ("btnRemoveAll:")]
        partial void btnRemoveAll (Foundation.NSObject sender);

        [Action ("btnRemoveLayer:")]
        partial void btnRemoveLayer (Foundation.NSObject sender);

        [Action ("btnRemoveSelected:")]
        partial void btnRemoveSelected (Foundation.NSObject sender);

        [Action ("btnSavePreview:")]
        partial void btnSavePreview (Foundation.NSObject sender);

        [Action ("btnSelectFolder:")]
        partial void btnSelectFolder (Foundation.NSObject sender);

        [Action ("btnSelectImage:")]
        partial void btnSelectImage (Foundation.NSObject sender);

        [Action ("btnStep1Next:")]
        partial void btnStep1Next (Foundation.NSObject sender);

        [Action ("btnTextAlignCenter:")]
        partial void btnTextAlignCenter (Foundation.NSObject sender);

        [Action ("btnTextAlignLeft:")]
        partial void btnTextAlignLeft (Foundation.NSObject sender);

        [Action ("btnTextAlignRight:")]
        partial void btnTextAlignRight (Foundation.NSObject sender);

        [Action ("btnTextBold:")]
        partial void btnTextBold (Foundation.NSObject sender);

        [Action ("btnTextItalic:")]
        partial void btnTextItalic (Foundation.NSObject sender);

        [Action ("btnTextUnderline:")]
        partial void btnTextUnderline (Foundation.NSObject sender);

        [Action ("btnWatermarkImages_Preview:")]
        partial void btnWatermarkImages_Preview (Foundation.NSObject sender);

        [Action ("btnWatermarkImages_Profiles:")]
        partial void btnWatermarkImages_Profiles (Foundation.NSObject sender);

        [Action ("sliderTransparencyAction:")]
        partial void sliderTransparencyAction (Foundation.NSObject sender);

        void ReleaseDesignerOutlets ()
        {
            if (btnPositionBottom_ != null) {
                btnPositionBottom_.Dispose ();
                btnPositionBottom_ = null;
            }

            if (btnPositionLeft_ != null) {
                btnPositionLeft_.Dispose ();
                btnPositionLeft_ = null;
            }

            if (btnPositionLeftBottom_ != null) {
                btnPositionLeftBottom_.Dispose ();
                btnPositionLeftBottom_ = null;
            }

            if (btnPositionLeftTop_ != null) {
                btnPositionLeftTop_.Dispose ();
                btnPositionLeftTop_ = null;
            }

            if (btnPositionMiddleCentre_ != null) {
                btnPositionMiddleCentre_.Dispose ();
                btnPositionMiddleCentre_ = null;
            }

            if (btnPositionRight_ != null) {
                btnPositionRight_.Dispose ();
                btnPositionRight_ = null;
            }

            if (btnPositionRightBottom_ != null) {
                btnPositionRightBottom_.Dispose ();
                btnPositionRightBottom_ = null;
            }

            if (btnPositionRightTop_ != null) {
                btnPositionRightTop_.Dispose ();
                btnPositionRightTop_ = null;
            }

            if (btnPositionTop_ != null) {
                btnPositionTop_.Dispose ();
                btnPositionTop_ = null;
            }

            if (btnTextAlign_Center != null) {
                btnTextAlign_Center.Dispose ();
                btnTextAlign_Center = null;
            }

            if (btnTextAlign_Left != null) {
                btnTextAlign_Left.Dispose ();
                btnTextAlign_Left = null;
            }

            if (btnTextAlign_Right != null) {
                btnTextAlign_Right.Dispose ();
                btnTextAlign_Right = null;
            }

            if (btnTextStyleBold != null) {
                btnTextStyleBold.Dispose ();
                btnTextStyleBold = null;
            }

            if (btnTextStyleItalic != null) {
                btnTextStyleItalic.Dispose ();
                btnTextStyleItalic = null;
            }

            if (btnTextStyleUnderline != null) {
                btnTextStyleUnderline.Dispose ();
                btnTextStyleUnderline = null;
            }

            if (cbFontNames != null) {
                cbFontNames.Dispose ();
                cbFontNames = null;
            }

            if (cbHightQualityPreview != null) {
                cbHightQualityPreview.Dispose ();
                cbHightQualityPreview = null;
            }

            if (cbImageEmboss != null) {
                cbImageEmboss.Dispose ();
                cbImageEmboss = null;
            }

            if (cbImageGrayscale != null) {
                cbImageGrayscale.Dispose ();
                cbImageGrayscale = null;
            }

            if (cbMaintainFolderStructure != null) {
                cbMaintainFolderStructure.Dispose ();
                cbMaintainFolderStructure = null;
            }

            if (cbOutputFormat != null) {
                cbOutputFormat.Dispose ();
                cbOutputFormat = null;
            }

            if (cbPositionTileHorizontally != null) {
                cbPositionTileHorizontally.Dispose ();
                cbPositionTileHorizontally = null;
            }

            if (cbPositionTileVertically != null) {
                cbPositionTileVertically.Dispose ();
                cbPositionTileVertically = null;
            }

            if (cbPreserveAspectRatio != null) {
                cbPreserveAspectRatio.Dispose ();
                cbPreserveAspectRatio = null;
            }

            if (cbPreserveImageMetadata != null) {
                cbPreserveImageMetadata.Dispose ();
                cbPreserveImageMetadata = null;
            }

            if (cbRenameFileEnabled != null) {
                cbRenameFileEnabled.Dispose ();
                cbRenameFileEnabled = null;
            }

            if (cbResizeImagesEnabled != null) {
                cbResizeImagesEnabled.Dispose ();
                cbResizeImagesEnabled = null;
            }

            if (cbSaveAsOriginalFormat != null) {
                cbSaveAsOriginalFormat.Dispose ();
                cbSaveAsOriginalFormat = null;
            }

            if (cbSaveCounterPosition != null) {
                cbSaveCounterPosition.Dispose ();
                cbSaveCounterPosition = null;
            }

            if (cbSaveImageAsGrayscale != null) {
                cbSaveImageAsGrayscale.Dispose ();
                cbSaveImageAsGrayscale = null;
            }

            if (cbSaveToFilesEnabled != null) {
                cbSaveToFilesEnabled.Dispose ();
                cbSaveToFilesEnabled = null;
            }

            if (cbShowImagesAfterProcessing != null) {
                cbShowImagesAfterProcessing.Dispose ();
                cbShowImagesAfterProcessing = null;
            }

            if (cbTextSaveCounterPositin != null) {
                cbTextSaveCounterPositin.Dispose ();
                cbTextSaveCounterPositin = null;
            }

            if (cbTextSmooth != null) {
                cbTextSmooth.Dispose ();
                cbTextSmooth = null;
            }

            if (cwBorder != null) {
                cwBorder.Dispose ();
                cwBorder = null;
            }

            if (cwCrossColor != null) {
                cwCrossColor.Dispose ();
                cwCrossColor = null;
            }

            if (imgImage != null) {
                imgImage.Dispose ();
                imgImage = null;
            }

            if (imgPreview != null) {
                imgPreview.Dispose ();
                imgPreview = null;
            }

            if (lblImagePath != null) {
                lblImagePath.Dispose ();
                lblImagePath = null;
            }

            if (lblLayer != null) {
                lblLayer.Dispose ();
                lblLayer = null;
            }

            if (lblPosition != null) {
                lblPosition.Dispose ();
                lblPosition = null;
            }

            if (lblProfile != null) {
                lblProfile.Dispose ();
                lblProfile = null;
            }

            if (lblTransparency != null) {
                lblTransparency.Dispose ();
                lblTransparency = null;
            }

            if (rbCustomDPI != null) {
                rbCustomDPI.Dispose ();
                rbCustomDPI = null;
            }

            if (rbImageCustomTransparency != null) {
                rbImageCustomTransparency.Dispose ();
                rbImageCustomTransparency = null;
            }

            if (rbImageUseImageTransparency != null) {
                rbImageUseImageTransparency.Dispose ();
                rbImageUseImageTransparency = null;
            }

            if (rbOverwriteExistingFiles != null) {
                rbOverwriteExistingFiles.Dispose ();
                rbOverwriteExistingFiles = null;
            }

            if (rbPreserveImageDPI != null) {
                rbPreserveImageDPI.Dispose ();
                rbPreserveImageDPI = null;
            }

            if (rbResizeAfterWatermark != null) {
                rbResizeAfterWatermark.Dispose ();
                rbResizeAfterWatermark = null;
            }

            if (rbResizeBeforeWatermark != null) {
                rbResizeBeforeWatermark.Dispose ();
                rbResizeBeforeWatermark = null;
            }

            if (rbSkipExistingFiles != null) {
                rbSkipExistingFiles.Dispose ();
                rbSkipExistingFiles = null;
            }

            if (rbTextEmbossed != null) {
                rbTextEmbossed.Dispose ();
                rbTextEmbossed = null;
            }

            if (rbTextNormal != null) {
                rbTextNormal.Dispose ();
                rbTextNormal = null;
            }

            if (rbTextSizePoints != null) {
                rbTextSizePoints.Dispose ();
                rbTextSizePoints = null;
            }

            if (rbTextSizeProportional != null) {
                rbTextSizeProportional.Dispose ();
                rbTextSizeProportional = null;
            }

            if (rbTextTransparentEmbossed != null) {
                rbTextTransparentEmbossed.Dispose ();
                rbTextTransparentEmbossed = null;
            }

            if (sliderTransparency != null) {
                sliderTransparency.Dispose ();
                sliderTransparency = null;
            }

            if (stepperBorderIndent != null) {
                stepperBorderIndent.Dispose ();
                stepperBorderIndent = null;
            }

            if (stepperBorderWidth != null) {
                stepperBorderWidth.Dispose ();
                stepperBorderWidth = null;
            }

            if (stepperCounterIncrement != null) {
                stepperCounterIncrement.Dispose ();
                stepperCounterIncrement = null;
            }

            if (stepperCounterStart != null) {
                stepperCounterStart.Dispose ();
                stepperCounterStart = null;
            }

            if (stepperCrossThinkness != null) {
                stepperCrossThinkness.Dispose ();
                stepperCrossThinkness = null;
            }

            if (stepperCustomDPI != null) {
                stepperCustomDPI.Dispose ();
                stepperCustomDPI = null;
            }

            if (stepperFontSize != null) {
                stepperFontSize.Dispose ();
                stepperFontSize = null;
            }

            if (stepperOutputQuality != null) {
                stepperOutputQuality.Dispose ();
                stepperOutputQuality = null;
            }

            if (stepperPaddingHorizontal != null) {
                stepperPaddingHorizontal.Dispose ();
                stepperPaddingHorizontal = null;
            }

            if (stepperPaddingVertical != null) {
                stepperPaddingVertical.Dispose ();
                stepperPaddingVertical = null;
            }

            if (stepperQRDataSize != null) {
                stepperQRDataSize.Dispose ();
                stepperQRDataSize = null;
            }

            if (stepperResizeHeight != null) {
                stepperResizeHeight.Dispose ();
                stepperResizeHeight = null;
            }

            if (stepperResizeWidth != null) {
                stepperResizeWidth.Dispose ();
                stepperResizeWidth = null;
            }

            if (stepperTextAngle != null) {
                stepperTextAngle.Dispose ();
                stepperTextAngle = null;
            }

            if (stepperTextCounter != null) {
                stepperTextCounter.Dispose ();
                stepperTextCounter = null;
            }

            if (stepperTextCounterIncrement != null) {
                stepperTextCounterIncrement.Dispose ();
                stepperTextCounterIncrement = null;
            }

            if (stepperTextOutlineSize != null) {
                stepperTextOutlineSize.Dispose ();
                stepperTextOutlineSize = null;
            }

            if (stepperTextSize != null) {
                stepperTextSize.Dispose ();
                stepperTextSize = null;
            }

            if (tabViewLayer != null) {
                tabViewLayer.Dispose ();
                tabViewLayer = null;
            }

            if (tabViewProfile != null) {
                tabViewProfile.Dispose ();
                tabViewProfile = null;
            }

            if (tabViewSteps != null) {
                tabViewSteps.Dispose ();
                tabViewSteps = null;
            }

            if (tbBorderIndent != null) {
                tbBorderIndent.Dispose ();
                tbBorderIndent = null;
            }

            if (tbBorderWidth != null) {
                tbBorderWidth.Dispose ();
                tbBorderWidth = null;
            }

            if (tbCounterIncrement != null) {
                tbCounterIncrement.Dispose ();
                tbCounterIncrement = null;
            }

            if (tbCounterStart != null) {
                tbCounterStart.Dispose ();
                tbCounterStart = null;
            }

            if (tbCrossThinkness != null) {
                tbCrossThinkness.Dispose ();
                tbCrossThinkness = null;
            }

            if (tbCustomDPI != null) {
                tbCustomDPI.Dispose ();
                tbCustomDPI = null;
            }

            if (tbFilenamePrefix != null) {
                tbFilenamePrefix.Dispose ();
                tbFilenamePrefix = null;
            }

            if (tbFolder != null) {
                tbFolder.Dispose ();
                tbFolder = null;
            }

            if (tbFontSize != null) {
                tbFontSize.Dispose ();
                tbFontSize = null;
            }

            if (tbImageEmboseAdjStepper != null) {
                tbImageEmboseAdjStepper.Dispose ();
                tbImageEmboseAdjStepper = null;
            }

            if (tbImageEmbossAdj != null) {
                tbImageEmbossAdj.Dispose ();
                tbImageEmbossAdj = null;
            }

            if (tbImageFileName != null) {
                tbImageFileName.Dispose ();
                tbImageFileName = null;
            }

            if (tbImages != null) {
                tbImages.Dispose ();
                tbImages = null;
            }

            if (tbImageSize != null) {
                tbImageSize.Dispose ();
                tbImageSize = null;
            }

            if (tbImageSizeStepper != null) {
                tbImageSizeStepper.Dispose ();
                tbImageSizeStepper = null;
            }

            if (tbLayers != null) {
                tbLayers.Dispose ();
                tbLayers = null;
            }

            if (tbOutputQuality != null) {
                tbOutputQuality.Dispose ();
                tbOutputQuality = null;
            }

            if (tbPositionPaddingHorizontal != null) {
                tbPositionPaddingHorizontal.Dispose ();
                tbPositionPaddingHorizontal = null;
            }

            if (tbPositionPaddingVertical != null) {
                tbPositionPaddingVertical.Dispose ();
                tbPositionPaddingVertical = null;
            }

            if (tbQRData != null) {
                tbQRData.Dispose ();
                tbQRData = null;
            }

            if (tbQRDataSize != null) {
                tbQRDataSize.Dispose ();
                tbQRDataSize = null;
            }

            if (tbResizeHeight != null) {
                tbResizeHeight.Dispose ();
                tbResizeHeight = null;
            }

            if (tbResizeWidth != null) {
                tbResizeWidth.Dispose ();
                tbResizeWidth = null;
            }

            if (tbTextAngle != null) {
                tbTextAngle.Dispose ();
                tbTextAngle = null;
            }

            if (tbTextCounterIncrement != null) {
                tbTextCounterIncrement.Dispose ();
                tbTextCounterIncrement = null;
            }

            if (tbTextCounterStart != null) {
                tbTextCounterStart.Dispose ();
                tbTextCounterStart = null;
            }

            if (tbTextOutlineSize != null) {
                tbTextOutlineSize.Dispose ();
                tbTextOutlineSize = null;
            }

            if (tbTextSize != null) {
                tbTextSize.Dispose ();
                tbTextSize = null;
            }

            if (tvProfiles != null) {
                tvProfiles.Dispose ();
                tvProfiles = null;
            }

            if (tvText != null) {
                tvText.Dispose ();
                tvText = null;
            }

            if (wellImageCustomTransparencyColor != null) {
                wellImageCustomTransparencyColor.Dispose ();
                wellImageCustomTransparencyColor = null;
            }

            if (wellTextColor != null) {
                wellTextColor.Dispose ();
                wellTextColor = null;
            }

            if (wellTextOutlineColor != null) {
                wellTextOutlineColor.Dispose ();
                wellTextOutlineColor = null;
            }

            if (svTemplates != null) {
                svTemplates.Dispose ();
                svTemplates = null;
            }
        }
    }
}
