/*
 * Initializes AppKit, then runs its event loop until the app quits.
 */
using AppKit;

namespace Watermark
{
	static class MainClass
	{
		static void Main(string[] args)
		{
			NSApplication.Init();
			NSApplication.Main(args);
		}
	}
}
