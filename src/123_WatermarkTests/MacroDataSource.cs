/*
 * Defines the watermark text macros: each $(…) placeholder maps to a display name, a
 * MetadataExtractor tag id and the directory type that tag lives in. The table data source keeps
 * only the display names and reports their count as the row count. The static method rebuilds and
 * returns the full dictionary on every call.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using MetadataExtractor;
using MetadataExtractor.Formats.Bmp;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.FileSystem;
using MetadataExtractor.Formats.Gif;
using MetadataExtractor.Formats.Icc;
using MetadataExtractor.Formats.Iptc;
using MetadataExtractor.Formats.Jfif;
using MetadataExtractor.Formats.Jpeg;
using MetadataExtractor.Formats.Pcx;
using MetadataExtractor.Formats.Photoshop;
using MetadataExtractor.Formats.Png;
using MetadataExtractor.Formats.QuickTime;


namespace Watermark
{
    public class MacrosesDataSource : NSTableViewDataSource
    {
		/// <summary>
		/// Starts empty, but the constructor replaces it, so after construction it holds one
		/// display name per dictionary entry.
		/// </summary>
		public List<string> Macroses = new List<string>();

		public MacrosesDataSource()
		{
			// Item1 of each tuple is the display name, so rows show text such as File Name rather
			// than the $(TagFileName) key.
			Macroses = GetSupportedMetadataTags().Select(x => x.Value.Item1).ToList();
		}

		/// <summary>
		/// The key is the placeholder as typed in watermark text; the tuple holds display name, tag
		/// id and directory type. Add throws ArgumentException on a repeated key, so a duplicate
		/// entry fails on the first call instead of silently replacing an earlier one.
		/// </summary>
		public static IDictionary<string, Tuple<string, int, Type>> GetSupportedMetadataTags()
		{
			var dict = new Dictionary<string, Tuple<string, int, Type>>();

			// These three tags come from FileMetadataDirectory, which describes the file on disk
			// (name, modified date, size) rather than metadata embedded in the image.
			dict.Add("$(TagFileName)", new Tuple<string, int, Type>("File Name", FileMetadataDirectory.TagFileName, typeof(FileMetadataDirectory)));
			dict.Add("$(TagModifiedDate)", new Tuple<string, int, Type>("Modified Date", FileMetadataDirectory.TagFileModifiedDate, typeof(FileMetadataDirectory)));
			dict.Add("$(TagFileSize)", new Tuple<string, int, Type>("File Size", FileMetadataDirectory.TagFileSize, typeof(FileMetadataDirectory)));
			// Every entry from here names ExifDirectoryBase as its directory type. Tag ids are
			// numbered per directory, so an id is only meaningful together with the type stored
			// beside it.
			dict.Add("$(TagDocumentName)", new Tuple<string, int, Type>("Document Name", ExifDirectoryBase.TagDocumentName, typeof(ExifDirectoryBase)));
			dict.Add("$(TagArtist)", new Tuple<string, int, Type>("Artist", ExifDirectoryBase.TagArtist, typeof(ExifDirectoryBase)));
			dict.Add("$(TagCameraOwnerName)", new Tuple<string, int, Type>("Camera Owner Name", ExifDirectoryBase.TagCameraOwnerName, typeof(ExifDirectoryBase)));
			dict.Add("$(TagBodySerialNumber)", new Tuple<string, int, Type>("Body Serial Number", ExifDirectoryBase.TagBodySerialNumber, typeof(ExifDirectoryBase)));
			dict.Add("$(TagCopyright)", new Tuple<string, int, Type>("Copyright", ExifDirectoryBase.TagCopyright, typeof(ExifDirectoryBase)));
			// Date Time and Date Time Original are separate Exif tags, each with its own macro, so
			// watermark text can use either.
			dict.Add("$(TagDateTime)", new Tuple<string, int, Type>("Date Time", ExifDirectoryBase.TagDateTime, typeof(ExifDirectoryBase)));
			dict.Add("$(TagDateTimeOriginal)", new Tuple<string, int, Type>("Date Time Original", ExifDirectoryBase.TagDateTimeOriginal, typeof(ExifDirectoryBase)));
			dict.Add("$(TagRating)", new Tuple<string, int, Type>("Rating", ExifDirectoryBase.TagRating, typeof(ExifDirectoryBase)));
			dict.Add("$(TagUserComment)", new Tuple<string, int, Type>("User Comment", ExifDirectoryBase.TagUserComment, typeof(ExifDirectoryBase)));
			// The dimensions and resolution here are Exif tag values, not measurements taken from
			// decoded pixels.
			dict.Add("$(TagImageWidth)", new Tuple<string, int, Type>("Image Width", ExifDirectoryBase.TagImageWidth, typeof(ExifDirectoryBase)));
			dict.Add("$(TagImageHeight)", new Tuple<string, int, Type>("Image Height", ExifDirectoryBase.TagImageHeight, typeof(ExifDirectoryBase)));
			dict.Add("$(TagXResolution)", new Tuple<string, int, Type>("X Resolution", ExifDirectoryBase.TagXResolution, typeof(ExifDirectoryBase)));
			dict.Add("$(TagYResolution)", new Tuple<string, int, Type>("Y Resolution", ExifDirectoryBase.TagYResolution, typeof(ExifDirectoryBase)));
			dict.Add("$(TagImageNumber)", new Tuple<string, int, Type>("Image Number", ExifDirectoryBase.TagImageNumber, typeof(ExifDirectoryBase)));
			dict.Add("$(TagImageDescription)", new Tuple<string, int, Type>("Image Description", ExifDirectoryBase.TagImageDescription, typeof(ExifDirectoryBase)));
			dict.Add("$(TagImageUniqueId)", new Tuple<string, int, Type>("Image Unique Id", ExifDirectoryBase.TagImageUniqueId, typeof(ExifDirectoryBase)));
			dict.Add("$(TagOrientation)", new Tuple<string, int, Type>("Orientation", ExifDirectoryBase.TagOrientation, typeof(ExifDirectoryBase)));
			dict.Add("$(TagFlash)", new Tuple<string, int, Type>("Flash", ExifDirectoryBase.TagFlash, typeof(ExifDirectoryBase)));
			dict.Add("$(TagAperture)", new Tuple<string, int, Type>("Aperture", ExifDirectoryBase.TagAperture, typeof(ExifDirectoryBase)));
			dict.Add("$(TagFocalLength)", new Tuple<string, int, Type>("Focal Length", ExifDirectoryBase.TagFocalLength, typeof(ExifDirectoryBase)));
			// The key is spelled $(TagFnumber) while the constant is TagFNumber. Dictionary's
			// default comparer is case-sensitive, so only the key's exact spelling matches.
			dict.Add("$(TagFnumber)", new Tuple<string, int, Type>("Fnumber", ExifDirectoryBase.TagFNumber, typeof(ExifDirectoryBase)));
			dict.Add("$(TagExposureIndex)", new Tuple<string, int, Type>("Exposure Index", ExifDirectoryBase.TagExposureIndex, typeof(ExifDirectoryBase)));
			dict.Add("$(TagMeteringMode)", new Tuple<string, int, Type>("Metering Mode", ExifDirectoryBase.TagMeteringMode, typeof(ExifDirectoryBase)));
			dict.Add("$(TagShutterSpeed)", new Tuple<string, int, Type>("Shutter Speed", ExifDirectoryBase.TagShutterSpeed, typeof(ExifDirectoryBase)));
			dict.Add("$(TagWhiteBalance)", new Tuple<string, int, Type>("White Balance", ExifDirectoryBase.TagWhiteBalance, typeof(ExifDirectoryBase)));
			dict.Add("$(TagWhiteBalanceMode)", new Tuple<string, int, Type>("White Balance Mode", ExifDirectoryBase.TagWhiteBalanceMode, typeof(ExifDirectoryBase)));
			dict.Add("$(TagBrightnessValue)", new Tuple<string, int, Type>("Brightness Value", ExifDirectoryBase.TagBrightnessValue, typeof(ExifDirectoryBase)));
			dict.Add("$(TagColorSpace)", new Tuple<string, int, Type>("Color Space", ExifDirectoryBase.TagColorSpace, typeof(ExifDirectoryBase)));
			dict.Add("$(TagContrast)", new Tuple<string, int, Type>("Contrast", ExifDirectoryBase.TagContrast, typeof(ExifDirectoryBase)));
			dict.Add("$(Tag35MMFilmEquivFocalLength)", new Tuple<string, int, Type>("35MM Film Equiv Focal Length", ExifDirectoryBase.Tag35MMFilmEquivFocalLength, typeof(ExifDirectoryBase)));
			dict.Add("$(TagBatteryLevel)", new Tuple<string, int, Type>("Battery Level", ExifDirectoryBase.TagBatteryLevel, typeof(ExifDirectoryBase)));
			dict.Add("$(TagDeviceSettingDescription)", new Tuple<string, int, Type>("Device Setting Description", ExifDirectoryBase.TagDeviceSettingDescription, typeof(ExifDirectoryBase)));
			dict.Add("$(TagFlashEnergy)", new Tuple<string, int, Type>("Flash Energy", ExifDirectoryBase.TagFlashEnergy, typeof(ExifDirectoryBase)));
			dict.Add("$(TagLens)", new Tuple<string, int, Type>("Lens", ExifDirectoryBase.TagLens, typeof(ExifDirectoryBase)));
			dict.Add("$(TagLensMake)", new Tuple<string, int, Type>("Lens Make", ExifDirectoryBase.TagLensMake, typeof(ExifDirectoryBase)));
			dict.Add("$(TagLensModel)", new Tuple<string, int, Type>("Lens Model", ExifDirectoryBase.TagLensModel, typeof(ExifDirectoryBase)));
			dict.Add("$(TagLensSerialNumber)", new Tuple<string, int, Type>("Lens Serial Number", ExifDirectoryBase.TagLensSerialNumber, typeof(ExifDirectoryBase)));
			dict.Add("$(TagLensSpecification)", new Tuple<string, int, Type>("Lens Specification", ExifDirectoryBase.TagLensSpecification, typeof(ExifDirectoryBase)));

			// Returned as IDictionary, but it is a new mutable Dictionary on each call, so changes
			// a caller makes are lost on the next call.
			return dict;
		}

		#region implemented abstract members of NSTableViewDataSource
		/// <summary>
		/// MacrosesTableDelegate indexes Macroses with the same row numbers, so the delegate must
		/// be given this same instance for counts and rows to agree.
		/// </summary>
		public override nint GetRowCount (NSTableView tableView)
		{
			return Macroses.Count;
		}
        #endregion
    }
}
