/*
 * Builds the cells of a profiles table from a ProfilesDataSource: an editable text field for the
 * "Profiles" column and a checkbox for the "Enabled" column. Each cell's Tag holds its row number.
 * Name edits go back through DataUpdated and checkbox toggles through EnableUpdated.
 */
using System;
using AppKit;

namespace Watermark
{
    /// <summary>
    /// Table Delegate is reponsible for providing views for each item in the table.
    /// </summary>
    public class ProfilesTableDelegate : NSTableViewDelegate
    {
		private const string CellIdentifier = "ProdCell";

        private ProfilesDataSource DataSource;

		public ProfilesTableDelegate()
        { }

		public ProfilesTableDelegate(ProfilesDataSource datasource)
        {
            DataSource = datasource;
        }

		/// <summary>
		/// Every call makes a new view. Columns are matched by title, and any other column gets a
		/// blank text field with default settings.
		/// </summary>
		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			NSTextField view = new NSTextField();
			if (tableColumn.Title == "Profiles")
			{
				view.Identifier = CellIdentifier;
				view.BackgroundColor = NSColor.Clear;
				view.Bordered = false;
				view.Selectable = false;
				view.Editable = true;
				view.EditingEnded += ItemView_EditingEnded;
				// Records the row so the handlers can tell which profile the cell belongs to.
				view.Tag = row;
				view.StringValue = DataSource.Profiles [(int)row].Name;

				return view;
			}
			else if (tableColumn.Title == "Enabled")
			{
				var checkBox = new NSButton();
				checkBox.SetButtonType(NSButtonType.Switch);
				// For example, a profile with Enabled true shows a checked box.
				checkBox.State = DataSource.Profiles[(int)row].Enabled?NSCellStateValue.On:NSCellStateValue.Off;
				checkBox.Title = "";
				checkBox.ImagePosition = NSCellImagePosition.ImageOverlaps;
				checkBox.Tag = row;
				checkBox.Activated += Button_Activated;
				return checkBox;
			}
			else return view;
		}

		void Button_Activated(object sender, EventArgs e)
		{
			var view = sender as NSButton;
			if (view != null)
			{
				// Passes the row from Tag and whether the box is now checked.
				DataSource.EnableUpdated ((int)view.Tag, view.State == NSCellStateValue.On);
			}
		}

		void ItemView_EditingEnded (object sender, EventArgs e)
		{
			// The edited field comes from the notification's Object. DataUpdated receives only the
			// new text, not the row kept in Tag.
			var view = (sender as Foundation.NSNotification).Object as NSTextField;

			if (view != null)
			{
				DataSource.DataUpdated (view.StringValue);
			}
		}
	}
}
