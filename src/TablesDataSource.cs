/*
 * Keeps image records in a list that an AppKit table reads, reporting the list's length as the
 * table's row count.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace Watermark
{

	public class ImagesDataSource : NSTableViewDataSource
	{
		public List<ImageInfo> Images = new List<ImageInfo>();

		public ImagesDataSource()
		{
		}

		public ImagesDataSource(List<ImageInfo> ImagesInfo){
			foreach (ImageInfo  image in ImagesInfo)
			{
				Images.Add(image);
			}
		}

		public void Update(List<ImageInfo> ImagesInfo)
		{
			// Clearing first makes the new list replace the previous rows rather than add to them.
			Images.Clear();
			foreach (ImageInfo image in ImagesInfo)
			{
				Images.Add(image);
			}
		}

		public override nint GetRowCount(NSTableView tableView)
		{
			return Images.Count;
		}
	}
}
