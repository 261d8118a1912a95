using Foundation;

namespace Watermark
{
	[Register ("MacrosViewController")]
	partial class MacrosViewController
	{
		[Outlet]
		AppKit.NSButton btnCancel { get; set; }

		[Outlet]
		AppKit.NSButton btnInsert { get; set; }

		[Outlet]
		AppKit.NSTableView tbMacroses { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (tbMacroses != null) {
				tbMacroses.Dispose ();
				tbMacroses = null;
			}

			if (btnCancel != null) {
				btnCancel.Dispose ();
				btnCancel = null;
			}

			if (btnInsert != null) {
				btnInsert.Dispose ();
				btnInsert = null;
			}
		}
	}
}
