/*
 * Supplies each row's cell view for the macro table, showing the macro display names held by a
 * MacrosesDataSource.
 */
using System;
using AppKit;

namespace Watermark
{
    /// <summary>
    /// Table Delegate is reponsible for providing views for each item in the table.
    /// </summary>
    public class MacrosesTableDelegate : NSTableViewDelegate
    {
        private const string CellIdentifier = "ProdCell";

        private MacrosesDataSource DataSource;

        public MacrosesTableDelegate()
        { }

		public MacrosesTableDelegate(MacrosesDataSource datasource)
        {
            DataSource = datasource;
        }

		/// <summary>
		/// Creates a fresh read-only, borderless text field on every call instead of reusing cells
		/// by identifier. Only a column titled Macros gets text, and the parameterless constructor
		/// leaves DataSource null, so that column would then throw.
		/// </summary>
		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			var view = new NSTextField();
			view.Identifier = CellIdentifier;
			view.BackgroundColor = NSColor.Clear;
			view.Bordered = false;
			view.Selectable = false;
			view.Editable = false;
			switch (tableColumn.Title)
			{
				case "Macros":
					view.StringValue = DataSource.Macroses[(int)row];

					break;
			}
			return view;
		}
    }
}
