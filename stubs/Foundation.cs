// Stand-in for macOS Cocoa's Foundation (Xamarin.Mac), which exists only on a Mac.
// It holds just what 123Watermark calls, so that the program runs headless here.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Foundation
{
	[AttributeUsage(AttributeTargets.Class)]
	public class RegisterAttribute : Attribute
	{
		public string Name { get; }
		public RegisterAttribute(string name) { Name = name; }
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class OutletAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Method)]
	public class ActionAttribute : Attribute
	{
		public string Selector { get; }
		public ActionAttribute(string selector) { Selector = selector; }
	}

	public class NSObject : IDisposable
	{
		public virtual void Dispose() { GC.SuppressFinalize(this); }

		// Cocoa runs the block at once on the main thread; from another thread it waits
		// until the main run loop has run it.
		public void InvokeOnMainThread(Action action)
		{
			if (MainLoop.IsMainThread)
				action();
			else
				MainLoop.Post(action).Wait();
		}

		public void BeginInvokeOnMainThread(Action action) => MainLoop.Post(action);
	}

	public class NSString : NSObject
	{
		readonly string value;
		public NSString(string value) { this.value = value; }
		public override string ToString() => value;
	}

	public class NSAttributedString : NSObject
	{
		public string Value { get; protected set; }
		public NSAttributedString(string value) { Value = value ?? ""; }
	}

	public class NSNotification : NSObject
	{
		public NSObject Object { get; }
		public NSNotification(NSObject obj) { Object = obj; }
	}

	public class NSBundle : NSObject
	{
		public static NSBundle MainBundle { get; } = new NSBundle();
		public string ResourcePath => AppContext.BaseDirectory.TrimEnd('/');

		public string PathForResource(string name, string type)
		{
			string path = System.IO.Path.Combine(ResourcePath, name + "." + type);
			return System.IO.File.Exists(path) ? path : null;
		}
	}

	// The main thread's queue of work, run by the event loop before it reads each line.
	static class MainLoop
	{
		static int mainThread;
		static BlockingCollection<(Action Work, ManualResetEventSlim Done)> queue = new BlockingCollection<(Action, ManualResetEventSlim)>();

		public static bool IsMainThread => Thread.CurrentThread.ManagedThreadId == mainThread;

		public static void Start()
		{
			mainThread = Thread.CurrentThread.ManagedThreadId;
			queue = new BlockingCollection<(Action, ManualResetEventSlim)>();
		}

		public static ManualResetEventSlim Post(Action action)
		{
			var done = new ManualResetEventSlim();
			queue.Add((action, done));
			return done;
		}

		// Runs what is queued; with a timeout, first waits that long for work to come.
		public static bool RunQueued(int timeout = 0)
		{
			bool ran = false;
			while (queue.TryTake(out var item, ran ? 0 : timeout))
			{
				ran = true;
				try { item.Work(); }
				finally { item.Done.Set(); }
			}
			return ran;
		}
	}
}

namespace CoreGraphics
{
	public struct CGSize
	{
		public double Width, Height;
		public CGSize(double width, double height) { Width = width; Height = height; }
	}

	public struct CGRect
	{
		public double X, Y, Width, Height;
		public CGRect(double x, double y, double width, double height) { X = x; Y = y; Width = width; Height = height; }
	}

	public class CGColor
	{
		public double[] Components { get; }
		public CGColor(double red, double green, double blue, double alpha) { Components = new[] { red, green, blue, alpha }; }
	}
}

namespace CoreAnimation
{
	public class CALayer : Foundation.NSObject
	{
		public CoreGraphics.CGColor BackgroundColor { get; set; }
	}
}
