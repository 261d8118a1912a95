// Stand-in for macOS Cocoa's AppKit application, windows, view controllers, storyboard, alerts,
// panels and pasteboard (Xamarin.Mac), which exist only on a Mac. Modal answers come as lines
// from standard input (see shared/host-standin.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Foundation;

namespace AppKit
{
	public class NSApplicationDelegate : NSObject
	{
		public virtual bool ApplicationShouldTerminateAfterLastWindowClosed(NSApplication sender) => false;
		public virtual void DidFinishLaunching(NSNotification notification) { }
		public virtual void WillTerminate(NSNotification notification) { }
	}

	public class NSApplication : NSObject
	{
		public static NSApplication SharedApplication { get; private set; }
		public NSApplicationDelegate Delegate { get; set; }
		internal readonly List<NSWindow> Windows = new List<NSWindow>();

		internal NSWindow FrontWindow => Windows.LastOrDefault();

		public static void Init()
		{
			SharedApplication = new NSApplication();
		}

		// Loads Main.storyboard from the program's folder, opens its initial window, then reads
		// a person's actions as lines from standard input until it ends.
		public static void Main(string[] args)
		{
			if (SharedApplication == null)
				Init();
			MainLoop.Start();
			var app = SharedApplication;
			var storyboard = new NSStoryboard(Path.Combine(AppContext.BaseDirectory, "Main.storyboard"));
			app.Delegate = storyboard.CreateApplicationDelegate();
			var controller = storyboard.InstantiateInitialController();
			app.Show(controller, storyboard.InitialWindowTitle);
			app.Delegate?.DidFinishLaunching(new NSNotification(app));
			Console.WriteLine("window: " + app.FrontWindow.Title);
			new Host(app).Run(Console.In);
			app.Delegate?.WillTerminate(new NSNotification(app));
			SharedApplication = null;
		}

		internal void Show(NSViewController controller, string title)
		{
			var window = new NSWindow { Title = title ?? "", ContentViewController = controller };
			controller.View.OwnerWindow = window;
			Windows.Add(window);
			controller.LoadView();
			controller.ViewWillAppear();
			controller.ViewDidAppear();
		}

		internal void Close(NSViewController controller)
		{
			var window = Windows.FirstOrDefault(w => w.ContentViewController == controller);
			if (window == null)
				return;
			controller.ViewWillDisappear();
			Windows.Remove(window);
			controller.ViewDidDisappear();
		}

		// Calls the method that carries [Action(selector)] on the target, if it has one.
		internal static bool SendAction(NSObject target, string selector, NSObject sender)
		{
			for (var type = target.GetType(); type != null; type = type.BaseType)
				foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (method.GetCustomAttributes<ActionAttribute>().Any(a => a.Selector == selector))
					{
						try
						{
							method.Invoke(target, new object[] { sender });
						}
						catch (TargetInvocationException e)
						{
							throw e.InnerException;
						}
						return true;
					}
			return false;
		}
	}

	public class NSWindow : NSObject
	{
		public string Title { get; set; }
		internal NSViewController ContentViewController;
	}

	public class NSViewController : NSObject
	{
		bool loaded;

		public NSViewController() { }
		/// <summary>
		/// The handle is ignored here; in Xamarin.Mac this constructor wraps the native object at
		/// that handle.
		/// </summary>
		public NSViewController(IntPtr handle) { }

		public NSView View { get; set; } = new NSView();
		public string Title { get; set; }
		public NSStoryboard Storyboard { get; internal set; }
		public virtual NSObject RepresentedObject { get; set; }

		public virtual void AwakeFromNib() { }
		public virtual void ViewDidLoad() { }
		public virtual void ViewWillAppear() { }
		public virtual void ViewDidAppear() { }
		public virtual void ViewWillDisappear() { }
		public virtual void ViewDidDisappear() { }

		internal void LoadView()
		{
			if (loaded)
				return;
			loaded = true;
			ViewDidLoad();
		}

		// The presented controller's window becomes the front window until it is dismissed.
		public void PresentViewControllerAsModalWindow(NSViewController controller)
		{
			NSApplication.SharedApplication.Show(controller, controller.Title);
			Console.WriteLine("window: " + controller.Title);
		}

		public void DismissViewController(NSViewController controller)
		{
			NSApplication.SharedApplication.Close(controller);
		}
	}

	public enum NSAlertStyle { Warning = 0, Informational = 1, Critical = 2 }

	public class NSAlert : NSObject
	{
		public NSAlertStyle AlertStyle { get; set; }
		public string InformativeText { get; set; }
		public string MessageText { get; set; }
		readonly List<NSButton> buttons = new List<NSButton>();

		public NSButton AddButton(string title)
		{
			var button = new NSButton { Title = title };
			buttons.Add(button);
			return button;
		}

		// Cocoa sizes the alert's window here; headless there is nothing to lay out.
		public void Layout() { }

		// Prints the alert and takes the next line: a button's title or number (1 is the first).
		public nint RunModal()
		{
			Console.WriteLine("alert: " + MessageText + " | " + InformativeText + " [" + string.Join("|", buttons.Select(b => b.Title)) + "]");
			while (true)
			{
				string answer = Host.ReadAnswer();
				if (answer == null)
					return 1000;
				int index = buttons.FindIndex(b => b.Title == answer);
				if (index < 0 && int.TryParse(answer, out int number) && number >= 1 && number <= buttons.Count)
					index = number - 1;
				if (index >= 0)
					return 1000 + index;
				Console.WriteLine("error: no button " + answer);
			}
		}
	}

	public enum NSPanelButtonType { Cancel = 0, Ok = 1 }

	public class NSSavePanel : NSObject
	{
		public static NSSavePanel SavePanel => new NSSavePanel();
		public string[] AllowedFileTypes { get; set; }
		public string Filename { get; protected set; }
		protected string[] Answer;

		// Prints the panel and takes the next line: paths separated by ';', or cancel.
		public virtual nint RunModal()
		{
			Console.WriteLine(this is NSOpenPanel ? "open panel" : "save panel");
			string answer = Host.ReadAnswer();
			if (answer == null || answer.Trim() == "cancel")
				return 0;
			Answer = answer.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(p => Path.GetFullPath(p.Trim())).ToArray();
			Filename = Answer.FirstOrDefault();
			if (!(this is NSOpenPanel) && Filename != null && AllowedFileTypes?.Length > 0 && Path.GetExtension(Filename) == "")
				Filename += "." + AllowedFileTypes[0].TrimStart('.');
			return 1;
		}
	}

	public class NSOpenPanel : NSSavePanel
	{
		public static NSOpenPanel OpenPanel => new NSOpenPanel();
		public bool CanChooseFiles { get; set; } = true;
		public bool CanChooseDirectories { get; set; }
		public bool AllowsMultipleSelection { get; set; }
		public string[] Filenames => AllowsMultipleSelection ? Answer : Answer.Take(1).ToArray();
		public string Directory => Filename == null || System.IO.Directory.Exists(Filename) ? Filename : Path.GetDirectoryName(Filename);
	}

	public class NSPasteboardItem : NSObject
	{
		public string[] Types { get; internal set; }
		internal string Text;
	}

	public class NSPasteboard : NSObject
	{
		public static NSPasteboard GeneralPasteboard { get; } = new NSPasteboard();
		/// <summary>
		/// Starts empty and nothing here fills it, unlike Cocoa's general pasteboard, which holds
		/// what was last copied in any program.
		/// </summary>
		public NSPasteboardItem[] PasteboardItems { get; internal set; } = new NSPasteboardItem[0];

		public string GetStringForType(string type) => PasteboardItems.FirstOrDefault(i => i.Types.Contains(type))?.Text;
	}
}
