/*
 * Builds a new read-only text cell for each table cell and fills it from the data source's record
 * at that row, chosen by the column's title.
 */
using System;
using AppKit;
using Foundation;

namespace Watermark
{
	public class ImagesTableDelegate : NSTableViewDelegate
	{
		private const string CellIdentifier = "ProdCell";
		ImagesDataSource DataSource;

		public ImagesTableDelegate()
		{
		}

		public ImagesTableDelegate(ImagesDataSource datasource)
		{
			DataSource = datasource;
		}

		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			var cell = new NSTextField();
			cell.Identifier = CellIdentifier;
			cell.BackgroundColor = NSColor.Clear;
			cell.TextColor = NSColor.White;
			cell.Bordered = false;
			cell.Selectable = false;
			cell.Editable = false;

			// Columns are matched by header title, and a title other than these three leaves the
			// cell with no text assigned.
			switch (tableColumn.Title)
			{
				case "Location":
					cell.StringValue = (DataSource.Images[(int)row].Location);
					break;
				case "Modified":
					cell.StringValue = (DataSource.Images[(int)row].Modified.ToString());
					break;
				case "Items":
					cell.StringValue = (DataSource.Images[(int)row].ItemsCount.ToString());
					break;
			}

			return cell;
		}

	}
}
