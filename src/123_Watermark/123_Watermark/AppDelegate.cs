/*
 * Sends File and Help menu actions, bound by selector name, to the view controller in RootView,
 * and opens two help pages in the system's default handler. RootView starts null, so it must be
 * assigned before any File or PRO menu item fires.
 */
using AppKit;
using Foundation;
using System;

namespace Watermark
{
	[Register("AppDelegate")]
	public class AppDelegate: NSApplicationDelegate
	{
		/// <summary>
		/// Set from outside this class; the File and PRO actions use it without a null check.
		/// </summary>
		public ViewController RootView { get; set; } = null;

		public AppDelegate() {}

		/// <summary>
		/// Returning true quits the app once its last window closes.
		/// </summary>
		public override bool ApplicationShouldTerminateAfterLastWindowClosed(NSApplication sender) 
		{
			return true;
		}

		public override void DidFinishLaunching(NSNotification notification) {}

		public override void WillTerminate(NSNotification notification) {}

		[Action("menuButtonFileNew:")]
		private void menuButtonFileNew(NSObject sender) 
		{
			RootView.New();
		}

		[Action("menuButtonFileOpen:")]
		private void menuButtonFileOpen(NSObject sender)
		{
			RootView.Open();
		}

		[Action("menuButtonFileSave:")]
		private void menuButtonFileSave(NSObject sender)
		{
			RootView.Save();
		}

		[Action("menuButtonFileSaveAs:")]
		private void menuButtonFileSaveAs(NSObject sender)
		{
			RootView.SaveAs();
		}

		[Action("menuButtonHelpPROVErsion:")]
		private void menuButtonHelpPROVErsion(Foundation.NSObject sender)
		{
			RootView.RegisterPROVersion();
		}

		[Action("menuButtonHelpSupport:")]
		private void menuButtonHelpSupport(Foundation.NSObject sender)
		{
			// UseShellExecute makes the OS open the address in its default handler instead of
			// starting it as a program.
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://helpdesk.example/support/tickets/new") { UseShellExecute = true });
		}

		[Action("menuButtonHelpUserGuide:")]
		private void menuButtonHelpUserGuide(Foundation.NSObject sender)
		{
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("https://helpdesk.example/support/home") { UseShellExecute = true });
		}

		void ReleaseDesignerOutlets()
		{
		}
	}
}
