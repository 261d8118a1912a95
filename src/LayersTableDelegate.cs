/*
 * Supplies the cells for the layers table: each row gets a new editable, borderless text field,
 * and only the column titled "Layers" shows a name, taken from the data source's layer at that
 * row. When editing ends, the field's text goes to the data source, which renames the project's
 * layer at the view controller's current index.
 */
using System;
using AppKit;
using Foundation;

namespace Watermark
{
	public class LayersTableDelegate : NSTableViewDelegate
	{
		private const string CellIdentifier = "ProdCell";
		LayersDataSource DataSource;

		public LayersTableDelegate()
		{
		}

		public LayersTableDelegate(LayersDataSource datasource)
		{
			DataSource = datasource;
		}

		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			var cell = new NSTextField();
			cell.Identifier = CellIdentifier;
			cell.BackgroundColor = NSColor.Clear;
			cell.Bordered = false;
			cell.Selectable = false;
			cell.Editable = true;
			cell.EditingEnded += ItemView_EditingEnded;
			cell.Tag = row;
			switch (tableColumn.Title)
			{
				case "Layers":
					cell.StringValue = (DataSource.Layers[(int)row].Name);
					break;
			}

			return cell;
		}

		void ItemView_EditingEnded(object sender, EventArgs e)
		{
			// The event's sender is an NSNotification, and its Object is the text field that was
			// edited.
			var cell = (sender as NSNotification).Object as NSTextField;
			if (cell != null)
			{
				DataSource.DataUpdated(cell.StringValue);
			}
		}
	}
}
