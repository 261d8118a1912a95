using Foundation;

namespace Watermark
{
    [Register ("ProgressViewController")]
    partial class ProgressViewController
    {
        [Outlet]
        AppKit.NSButton btnCancel { get; set; }

        [Outlet]
        AppKit.NSProgressIndicator indicatorProgress { get; set; }

        [Outlet]
        AppKit.NSTextField lblStatus { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (btnCancel != null) {
                btnCancel.Dispose ();
                btnCancel = null;
            }

            if (indicatorProgress != null) {
                indicatorProgress.Dispose ();
                indicatorProgress = null;
            }

            if (lblStatus != null) {
                lblStatus.Dispose ();
                lblStatus = null;
            }
        }
    }
}
