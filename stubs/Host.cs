// Stand-in for a person at a Mac: the event loop of the Cocoa stand-in reads their actions as
// lines from standard input (shared/host-standin.md) and carries them out on the front window.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Foundation;
using SkiaSharp;

namespace AppKit
{
	class Host
	{
		static TextReader input;
		readonly NSApplication app;

		public Host(NSApplication app) { this.app = app; }

		// The next line that isn't blank or a comment, or null at the end of the input.
		internal static string ReadAnswer()
		{
			string line;
			do
				line = input?.ReadLine();
			while (line != null && (line.Trim() == "" || line.TrimStart().StartsWith("#")));
			return line?.Trim();
		}

		public void Run(TextReader reader)
		{
			input = reader;
			while (true)
			{
				MainLoop.RunQueued();
				string line = ReadAnswer();
				if (line == null)
					break;
				try
				{
					Execute(line);
				}
				catch (Exception e)
				{
					Console.WriteLine("error: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e).GetType().Name + ": " + e.Message);
				}
			}
			MainLoop.RunQueued();
			input = null;
		}

		NSViewController Front => app.FrontWindow?.ContentViewController;

		// An outlet of the front window's controller, or a control sending that action.
		NSView Find(string name)
		{
			var controller = Front;
			var property = controller.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (property?.GetCustomAttribute<OutletAttribute>() != null && property.GetValue(controller) is NSView view)
				return view;
			var sender = new[] { controller.View }.Concat(controller.View.Descendants()).OfType<NSControl>().FirstOrDefault(c => c.ActionSelector == name);
			return sender ?? throw new InvalidOperationException("no outlet or action " + name);
		}

		T Find<T>(string name) where T : NSView =>
			Find(name) as T ?? throw new InvalidOperationException(name + " is not a " + typeof(T).Name);

		static void Enabled(NSView view, string name)
		{
			if (view is NSControl control && !control.Enabled)
				throw new InvalidOperationException(name + " is disabled");
		}

		void Execute(string line)
		{
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			string rest(int from) => string.Join(" ", line.Split(' ').Skip(1).SkipWhile(w => w == "").Skip(from));
			string name = words.Length > 1 ? words[1] : null;
			switch (words[0])
			{
				case "click" when words.Length == 3:
					var document = Find<NSScrollView>(name).DocumentView;
					var buttons = new[] { document }.Concat(document?.Descendants() ?? Enumerable.Empty<NSView>()).OfType<NSButton>().ToList();
					int index = int.Parse(words[2]);
					if (index >= buttons.Count)
						throw new InvalidOperationException(name + " holds " + buttons.Count + " buttons");
					buttons[index].Click();
					break;
				case "click" when name != null:
					var button = Find<NSButton>(name);
					Enabled(button, name);
					button.Click();
					break;
				case "menu" when name != null:
					if (!NSApplication.SendAction(Front, name, null) && !(app.Delegate != null && NSApplication.SendAction(app.Delegate, name, null)))
						throw new InvalidOperationException("no menu item sends " + name);
					break;
				case "set" when name != null:
					var view = Find(name);
					Enabled(view, name);
					string value = rest(1);
					switch (view)
					{
						case NSComboBox combo:
							if (!combo.Items.Contains(value))
								throw new InvalidOperationException(name + " has no item " + value);
							combo.Select(new NSString(value));
							combo.Enter(value);
							break;
						case NSTextField field:
							field.Enter(value);
							break;
						case NSTextView text:
							text.Type(value.Replace("\\n", "\n"));
							break;
						case NSStepper _:
						case NSSlider _:
						case NSColorWell _:
							((NSControl)view).StringValue = value;
							((NSControl)view).SendAction();
							break;
						default:
							throw new InvalidOperationException(name + " takes no value");
					}
					break;
				case "select" when words.Length > 2:
					var table = Find<NSTableView>(name);
					var rows = words.Skip(2).Select(int.Parse).ToList();
					table.SelectRow(rows[0], false);
					foreach (int row in rows.Skip(1))
						table.SelectRow(row, true);
					table.SendAction();
					break;
				case "doubleclick" when words.Length == 3:
					var clicked = Find<NSTableView>(name);
					clicked.SelectRow(int.Parse(words[2]), false);
					clicked.FireDoubleClick();
					break;
				case "edit" when words.Length > 4:
					var edited = Find<NSTableView>(name);
					int editRow = int.Parse(words[2]), editColumn = int.Parse(words[3]);
					if (editRow >= edited.RowCount || editColumn >= edited.Columns.Count)
						throw new InvalidOperationException(name + " has no cell " + editRow + " " + editColumn);
					switch (edited.Delegate.GetViewForItem(edited, edited.Columns[editColumn], editRow))
					{
						case NSTextField cell:
							edited.SelectRow(editRow, false);
							edited.SendAction();
							cell.EndEditing(rest(3));
							break;
						case NSButton check:
							check.State = rest(3) == "on" ? NSCellStateValue.On : NSCellStateValue.Off;
							check.SendAction();
							break;
					}
					break;
				case "clipboard" when name != null:
					NSPasteboard.GeneralPasteboard.PasteboardItems = new[] { new NSPasteboardItem { Types = new[] { "public.utf8-plain-text" }, Text = rest(0) } };
					break;
				case "show" when name == "window":
					Console.WriteLine("window: " + app.FrontWindow?.Title);
					break;
				case "show" when name != null:
					Show(name, Find(name));
					break;
				case "save" when words.Length > 2:
					var image = Find<NSImageView>(name).Image?.Bitmap ?? throw new InvalidOperationException(name + " shows no image");
					using (var stream = File.Create(rest(1)))
						image.Encode(stream, SKEncodedImageFormat.Png, 100);
					Console.WriteLine("saved: " + rest(1));
					break;
				case "wait":
					var modal = Front;
					while (app.Windows.Count > 1 && Front == modal)
						MainLoop.RunQueued(100);
					break;
				default:
					throw new InvalidOperationException("can't do: " + line);
			}
		}

		static void Show(string name, NSView view)
		{
			switch (view)
			{
				case NSTableView table:
					for (int row = 0; row < table.RowCount; row++)
						Console.WriteLine(name + " row " + row + ": " + string.Join(" | ", table.Columns.Select(c => Cell(table.Delegate?.GetViewForItem(table, c, row)))));
					Console.WriteLine(name + " selected: " + string.Join(" ", table.SelectedRows));
					break;
				case NSImageView imageView:
					var size = imageView.Image?.Size;
					Console.WriteLine(name + ": " + (size == null ? "no image" : size.Value.Width + "x" + size.Value.Height));
					break;
				case NSTabView tabs:
					Console.WriteLine(name + ": " + tabs.Selected + " " + tabs.Labels.ElementAtOrDefault(tabs.Selected));
					break;
				case NSTextView text:
					Console.WriteLine(name + ": " + text.TextStorage.Value.Replace("\n", "\\n"));
					break;
				case NSProgressIndicator progress:
					Console.WriteLine(name + ": " + progress.DoubleValue + " of " + progress.MaxValue);
					break;
				case NSButton button:
					Console.WriteLine(name + ": " + button.State + (button.Enabled ? "" : " (disabled)"));
					break;
				case NSControl control:
					Console.WriteLine(name + ": " + control.StringValue + (control.Enabled ? "" : " (disabled)"));
					break;
				default:
					Console.WriteLine(name + ": " + view.GetType().Name);
					break;
			}
		}

		static string Cell(NSView cell) => cell switch
		{
			NSButton check => check.State == NSCellStateValue.On ? "[x]" : "[ ]",
			NSTextField field => field.StringValue,
			_ => ""
		};
	}
}
