/*
 * Shows the supported metadata tags in a table and lets the user pick one. Insert stores the
 * selected tag key in Macros, raises DialogAccepted, then closes the dialog; Cancel just closes
 * it. The table's data source and delegate are created and attached in ViewDidLoad. Both buttons
 * close through Presentor, so it must be set before either is clicked.
 */
using System;
using System.Collections.Generic;

using AppKit;
using Foundation;

using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.FileSystem;

namespace Watermark
{
	public partial class MacrosViewController : NSViewController
	{
		NSViewController _presentor;
		MacrosesDataSource macrosesDS;
		MacrosesTableDelegate macrosesDlg;
		public string Macros;
		public EventHandler DialogAccepted;
		public EventHandler DialogCanceled;

		public MacrosViewController (IntPtr handle) : base (handle)
		{
		}

		public NSViewController Presentor 
		{
			get => _presentor; 
			set => _presentor = value; 
		}

		public override NSObject RepresentedObject 
		{
			get {return base.RepresentedObject;}
			set {base.RepresentedObject = value;}
		}

		public override void ViewWillAppear ()
		{
			base.ViewWillAppear ();

		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			btnCancel.Activated += BtnCancel_Activated;
			btnInsert.Activated += BtnInsert_Activated;

			macrosesDS = new MacrosesDataSource ();
			macrosesDlg = new MacrosesTableDelegate (macrosesDS);
			tbMacroses.DataSource = macrosesDS;
			tbMacroses.Delegate = macrosesDlg;
			tbMacroses.ReloadData ();
		}

		#region UI actions

		private void BtnInsert_Activated (object sender, EventArgs e)
		{
			// With no selected row (-1), Macros keeps its value and the dialog stays open.
			if (tbMacroses.SelectedRow < 0)
				return;

			// The selected row index is used as a position in the tag dictionary's key collection,
			// which is copied into an array for indexing.
			var dict = MacrosesDataSource.GetSupportedMetadataTags ();
			var keys = new string[dict.Keys.Count];
			dict.Keys.CopyTo (keys, 0);


			Macros = keys [(int)tbMacroses.SelectedRow];
			// Handlers run before dismissal, so they can read Macros while the dialog is still
			// shown.
			DialogAccepted?.Invoke (this, EventArgs.Empty);
			CloseDialog ();
		}

		private void BtnCancel_Activated (object sender, EventArgs e)
		{
			CloseDialog ();
		}
		#endregion

		#region Custom Actions

		void CloseDialog ()
		{
			Presentor.DismissViewController (this);
		}

		#endregion	
	}
}
