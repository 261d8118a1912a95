// Stand-in for macOS Cocoa's AppKit views and controls (Xamarin.Mac), which exist only on a Mac.
// They hold their state the way Cocoa does and fire the events a person's action fires.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using SkiaSharp;

namespace AppKit
{
	public enum NSCellStateValue { Mixed = -1, Off = 0, On = 1 }
	public enum NSButtonType { MomentaryLightButton = 0, PushOnPushOff = 1, Toggle = 2, Switch = 3, Radio = 4, MomentaryChange = 5, OnOff = 6, MomentaryPushIn = 7 }
	public enum NSImageScale { ProportionallyDown = 0, AxesIndependently = 1, None = 2, ProportionallyUpOrDown = 3 }
	public enum NSCellImagePosition { NoImage = 0, ImageOnly = 1, ImageLeft = 2, ImageRight = 3, ImageBelow = 4, ImageAbove = 5, ImageOverlaps = 6 }

	public class NSEvent : NSObject { }

	public class NSColor : NSObject
	{
		public double RedComponent { get; }
		public double GreenComponent { get; }
		public double BlueComponent { get; }
		public double AlphaComponent { get; }

		NSColor(double red, double green, double blue, double alpha)
		{
			RedComponent = red; GreenComponent = green; BlueComponent = blue; AlphaComponent = alpha;
		}

		public static NSColor FromRgba(double red, double green, double blue, double alpha) => new NSColor(red, green, blue, alpha);
		public static NSColor FromRgb(int red, int green, int blue) => new NSColor(red / 255.0, green / 255.0, blue / 255.0, 1);
		public static NSColor Clear => new NSColor(0, 0, 0, 0);
		public static NSColor White => new NSColor(1, 1, 1, 1);
		public CGColor CGColor => new CGColor(RedComponent, GreenComponent, BlueComponent, AlphaComponent);
		public override string ToString() => string.Join(",", new[] { RedComponent, GreenComponent, BlueComponent, AlphaComponent }.Select(c => c.ToString("0.###", CultureInfo.InvariantCulture)));
	}

	// An image whose pixels SkiaSharp holds, decoded from its file when first needed.
	public class NSImage : NSObject
	{
		readonly string fileName;
		SKBitmap bitmap;
		bool decoded;

		public NSImage(string fileName) { this.fileName = fileName; }
		internal NSImage(SKBitmap bitmap) { this.bitmap = bitmap; decoded = true; }

		internal SKBitmap Bitmap
		{
			get
			{
				if (!decoded && System.IO.File.Exists(fileName))
					bitmap = SKBitmap.Decode(fileName);
				decoded = true;
				return bitmap;
			}
		}

		public CGSize Size => Bitmap == null ? new CGSize(0, 0) : new CGSize(Bitmap.Width, Bitmap.Height);
	}

	public class NSView : NSObject
	{
		public NSView() { }
		public NSView(CGRect frame) { Frame = frame; }

		public CGRect Frame { get; set; }
		public CALayer Layer { get; set; }
		internal bool WantsLayer;
		public string Identifier { get; set; }
		public nint Tag { get; set; }
		internal NSView Superview { get; private set; }
		internal readonly List<NSView> Subviews = new List<NSView>();
		internal NSWindow OwnerWindow;

		public NSWindow Window => OwnerWindow ?? Superview?.Window;

		public void AddSubview(NSView view)
		{
			// Unlike Cocoa, a view that already has a superview stays in its old superview's
			// Subviews as well.
			view.Superview = this;
			Subviews.Add(view);
		}

		internal IEnumerable<NSView> Descendants()
		{
			foreach (var view in Subviews)
			{
				yield return view;
				foreach (var inner in view.Descendants())
					yield return inner;
			}
		}
	}

	public class NSControl : NSView
	{
		public NSControl() { }
		public NSControl(CGRect frame) : base(frame) { }

		public event EventHandler Activated;
		public bool Enabled { get; set; } = true;
		public virtual string StringValue { get; set; } = "";
		internal string ActionSelector;
		internal NSObject ActionTarget;

		// Cocoa reads the number at the start of the text, 0 when there is none.
		public int IntValue
		{
			get => (int)DoubleValue;
			set => StringValue = value.ToString(CultureInfo.InvariantCulture);
		}

		public double DoubleValue
		{
			get
			{
				var text = new string((StringValue ?? "").Trim().TakeWhile((c, i) => char.IsDigit(c) || c == '.' || (i == 0 && (c == '-' || c == '+'))).ToArray());
				return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double number) ? number : 0;
			}
			set => StringValue = value.ToString(CultureInfo.InvariantCulture);
		}

		// What a person's click or entry fires: the Activated event, then the storyboard's action.
		internal void SendAction()
		{
			Activated?.Invoke(this, EventArgs.Empty);
			if (ActionSelector != null && ActionTarget != null)
				NSApplication.SendAction(ActionTarget, ActionSelector, this);
		}
	}

	public class NSButton : NSControl
	{
		public NSButton() { }
		public NSButton(CGRect frame) : base(frame) { }

		public NSCellStateValue State { get; set; }
		public string Title { get; set; } = "";
		public NSImage Image { get; set; }
		public NSImageScale ImageScaling { get; set; }
		public NSCellImagePosition ImagePosition { get; set; }
		public bool Bordered { get; set; } = true;
		internal NSButtonType ButtonType;

		public void SetButtonType(NSButtonType type) { ButtonType = type; }

		public override string StringValue
		{
			get => ((int)State).ToString();
			set => State = value == "1" ? NSCellStateValue.On : NSCellStateValue.Off;
		}

		internal void Click()
		{
			switch (ButtonType)
			{
				case NSButtonType.Radio:
					if (Superview != null)
						foreach (var radio in Superview.Subviews.OfType<NSButton>().Where(b => b.ButtonType == NSButtonType.Radio))
							radio.State = NSCellStateValue.Off;
					State = NSCellStateValue.On;
					break;
				case NSButtonType.Switch:
				case NSButtonType.PushOnPushOff:
				case NSButtonType.Toggle:
				case NSButtonType.OnOff:
					State = State == NSCellStateValue.On ? NSCellStateValue.Off : NSCellStateValue.On;
					break;
			}
			SendAction();
		}
	}

	public class NSTextField : NSControl
	{
		public NSColor BackgroundColor { get; set; }
		public NSColor TextColor { get; set; }
		public bool Bordered { get; set; } = true;
		public bool Selectable { get; set; } = true;
		public bool Editable { get; set; } = true;
		public event EventHandler Changed;
		public event EventHandler EditingEnded;

		// A person types the text, then presses Return.
		internal void Enter(string text)
		{
			StringValue = text;
			Changed?.Invoke(new NSNotification(this), EventArgs.Empty);
			SendAction();
		}

		internal void EndEditing(string text)
		{
			StringValue = text;
			EditingEnded?.Invoke(new NSNotification(this), EventArgs.Empty);
		}
	}

	public class NSComboBox : NSTextField
	{
		internal readonly List<string> Items = new List<string>();
		int selected = -1;

		public void Add(NSObject value) { Items.Add(value.ToString()); }

		public void Select(NSObject value)
		{
			selected = Items.IndexOf(value.ToString());
			if (selected > -1)
				StringValue = Items[selected];
		}

		public NSObject SelectedValue => selected > -1 ? new NSString(Items[selected]) : null;
	}

	public class NSStepper : NSControl { }

	public class NSSlider : NSControl { }

	public class NSProgressIndicator : NSView
	{
		internal double MinValue;
		public double MaxValue { get; set; } = 100;
		public double DoubleValue { get; set; }
	}

	public class NSColorWell : NSControl
	{
		public NSColor Color { get; set; } = NSColor.White;
		// Cocoa opens the colour panel for the well; a person's colour then comes with `set`.
		public void Activate(bool exclusive)
		{
			Console.WriteLine("color panel: " + Color);
		}

		public override string StringValue
		{
			get => Color.ToString();
			set
			{
				var c = value.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
				Color = NSColor.FromRgba(c[0], c[1], c[2], c.Length > 3 ? c[3] : 1);
			}
		}
	}

	public class NSImageView : NSControl
	{
		public NSImage Image { get; set; }
	}

	public class NSBox : NSView
	{
		public string Title { get; set; }
	}

	public class NSTabView : NSView
	{
		internal readonly List<string> Labels = new List<string>();
		internal int Selected;

		/// <summary>
		/// Only stores the index here; Cocoa also shows that tab's view and tells the tab view's
		/// delegate.
		/// </summary>
		public void SelectAt(nint index) { Selected = (int)index; }
	}

	public class NSScrollView : NSView
	{
		public NSView DocumentView { get; set; }
	}

	public class NSTextStorage : NSAttributedString
	{
		public NSTextStorage() : base("") { }
		/// <summary>
		/// Only the text is kept and the attributes are dropped, unlike Cocoa, where the storage
		/// takes the attributed string whole.
		/// </summary>
		public void SetString(NSAttributedString text) { Value = text.Value; }
	}

	public class NSTextView : NSView
	{
		public NSTextStorage TextStorage { get; } = new NSTextStorage();
		public event EventHandler TextDidChange;

		internal void Type(string text)
		{
			TextStorage.SetString(new NSAttributedString(text));
			TextDidChange?.Invoke(new NSNotification(this), EventArgs.Empty);
		}
	}

	public class NSTableColumn : NSObject
	{
		public string Title { get; set; } = "";
		internal string Identifier;
	}

	public class NSTableViewDataSource : NSObject
	{
		public virtual nint GetRowCount(NSTableView tableView) => 0;
	}

	public class NSTableViewDelegate : NSObject
	{
		public virtual NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row) => null;
	}

	public class NSIndexSet : NSObject, IEnumerable<nuint>
	{
		readonly List<nuint> indexes;
		internal NSIndexSet(IEnumerable<int> rows) { indexes = rows.OrderBy(r => r).Select(r => (nuint)r).ToList(); }
		public IEnumerator<nuint> GetEnumerator() => indexes.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class NSTableView : NSControl
	{
		internal readonly List<NSTableColumn> Columns = new List<NSTableColumn>();
		readonly List<int> selection = new List<int>();   // in the order the rows were selected, the last one last

		public NSTableViewDataSource DataSource { get; set; }
		public NSTableViewDelegate Delegate { get; set; }
		public event EventHandler DoubleClick;
		internal bool AllowsMultipleSelection = true;
		internal nint EditedColumn = -1;
		internal nint EditedRow = -1;

		internal int RowCount => DataSource == null ? 0 : (int)DataSource.GetRowCount(this);

		// Cocoa keeps the selected rows that still exist.
		public void ReloadData()
		{
			selection.RemoveAll(r => r >= RowCount);
		}

		public void SelectRow(nint row, bool byExtendingSelection)
		{
			if (row < 0 || row >= RowCount)
				return;
			if (!byExtendingSelection || !AllowsMultipleSelection)
				selection.Clear();
			selection.Remove((int)row);
			selection.Add((int)row);
		}

		public nint SelectedRow => selection.Count > 0 ? selection[selection.Count - 1] : -1;
		public nint SelectedRowCount => selection.Count;
		public NSIndexSet SelectedRows => new NSIndexSet(selection);

		public void EditColumn(nint column, nint row, NSEvent theEvent, bool select)
		{
			// Only records the cell here; Cocoa also opens an editor on it.
			EditedColumn = column;
			EditedRow = row;
		}

		internal void FireDoubleClick() => DoubleClick?.Invoke(this, EventArgs.Empty);
	}
}
