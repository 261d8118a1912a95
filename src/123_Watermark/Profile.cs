/*
 * Holds one watermark output profile as public fields with defaults for save location, renaming
 * counters, format, quality, DPI and resizing. The constructor points the output folder at a
 * folder on the desktop, and Copy duplicates a profile.
 */
using System;
using System.IO;
using AppKit;
using Foundation;
using CoreGraphics;

namespace Watermark
{
	public class Profile
	{
		public string Name = "New Profile";
		public bool Enabled = true;

		// Save to File
		public bool SaveToFileTabEnabled = true;
		public bool MaintainFolderStructure = true;
		public string Folder = "";
		public bool SkipExistingFiles = true;
		public bool RenameFileEnabled = false;
		public string RenamePrefix = "";
		public int CounterStart = 0;
		public int CounterIncrement = 1;
		public bool SaveCounterPosition = true;
		public bool SaveAsOriginalFormat = true;
		public string OutputFormat = "JPG";
		public int OutputQuality = 75;
		public bool CustomDPI = false;
		public int DPI = 96;
		public bool PreserveImageMetadata = true;
		public bool SaveAsGrayscale = false;
		public bool ResizeEnabled = false;
		public int Width = 1024;
		public int Height = 768;
		public bool PreserveAspectRatio = true;
		public bool ResizeBeforeWatermark = true;
		public bool Template = false;

		public Profile() 
		{
			string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			Folder = Path.Combine (desktopPath, "123watermark");
		}

		/// <summary>
		/// MemberwiseClone makes a shallow copy, but every field here is a bool, int or string, so
		/// editing the copy's fields never changes the original.
		/// </summary>
		public Profile Copy ()
		{
			return (Profile)MemberwiseClone ();
		}
	}
}
