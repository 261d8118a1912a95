// Stand-in for SkiaSharp.Views.Mac (the SkiaSharp.Views package on a Mac), which this machine's
// registry doesn't serve: it converts between SkiaSharp bitmaps and the Cocoa stand-in's NSImage.
using AppKit;

namespace SkiaSharp.Views.Mac
{
	public static class AppKitExtensions
	{
		public static NSImage ToNSImage(this SKBitmap bitmap) => new NSImage(bitmap.Copy());

		public static SKBitmap ToSKBitmap(this NSImage image) => image.Bitmap?.Copy();
	}
}
