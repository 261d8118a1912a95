using Foundation;

namespace Watermark
{
	[Register ("RegisterViewController")]
	partial class RegisterViewController
	{
		[Outlet]
		AppKit.NSTextField tbCode { get; set; }

		[Outlet]
		AppKit.NSTextField tbEmail { get; set; }

		[Action ("btnPasteClicked:")]
		partial void btnPasteClicked (Foundation.NSObject sender);

		[Action ("btnPurchaseClicked:")]
		partial void btnPurchaseClicked (Foundation.NSObject sender);

		[Action ("btnRegisterClicked:")]
		partial void btnRegisterClicked (Foundation.NSObject sender);

		[Action ("lblWebsiteClicked:")]
		partial void lblWebsiteClicked (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (tbEmail != null) {
				tbEmail.Dispose ();
				tbEmail = null;
			}

			if (tbCode != null) {
				tbCode.Dispose ();
				tbCode = null;
			}
		}
	}
}
