/*
 * Holds the project model that XmlSerializer writes and reads as a whole, with its image records,
 * layers and profiles. A load that fails shows a dialog and returns an empty project. Layer holds
 * the text, image, border and QR settings, and stores colors as RGBA float arrays that convert to
 * and from NSColor. LayersDataSource keeps its own list of layers for the table and writes edited
 * names back to the view controller's project.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using AppKit;
using CoreGraphics;
using Foundation;
using SkiaSharp;

namespace Watermark
{

	public class ImageInfo
	{
		public string Location;
		public DateTime Modified;
		public int ItemsCount;

		public ImageInfo()
		{
		}
	}

	public class Project
	{
		public string FileName;
		public List<ImageInfo> Images;
		public List<Layer> Layers;
		public List<Profile> Profiles;
		public bool HighQualityPreview = false;
		public bool ShowImagesAfterProcessing = true;

		public Project()
		{
			Images = new List<ImageInfo>();
			Layers = new List<Layer>();
			Profiles = new List<Profile>();
		}

		/// <summary>
		/// Returns true on success. On any exception it logs the message, shows it in a dialog and
		/// returns false.
		/// </summary>
		public bool Save(string FName)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(Project));

			try
			{
				using StreamWriter myWriter = new StreamWriter(FName);
				serializer.Serialize(myWriter, this);
				myWriter.Close();
				return true;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				ViewController.Dialog(FName + ": " + e.Message, "Save project", "Ok", "");
				return false;
			}
		}

		public static Project Load(string FName)
		{

			XmlSerializer serializer = new XmlSerializer(typeof(Project));
			try
			{
				using StreamReader myReader = new StreamReader(FName);
				using XmlReader myXmlReader = XmlReader.Create(myReader, new XmlReaderSettings { XmlResolver = null });
				Project obj = (Project)serializer.Deserialize(myXmlReader);
				myReader.Close();
				// The path it was read from replaces any FileName stored in the XML.
				obj.FileName = FName;
				return obj;
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				ViewController.Dialog(FName + ": " + e.Message, "Open project", "Ok", "");
				// The fallback is an empty project. It is written out only when no file exists, so
				// a file that is present but unreadable is left as it is.
				Project p = new Project();
				if (!File.Exists(FName))
					p.Save(FName);
				return p;
			}
		}
	}

	public class Layer
	{
		/// <summary>
		/// This is the application's base directory, which builds the default ImageFileName below.
		/// </summary>
		public static string docFolderPath = AppContext.BaseDirectory;

		public string Name ="New Layer";
		public string FontName;
		public int FontSize = 90;
		/// <summary>
		/// Color arrays hold red, green, blue and alpha from 0 to 1, in the order NSColorToColor
		/// produces.
		/// </summary>
		public float[] TextColor = { 1, 1, 1, 1 };
		public string TextStyle = "";
		public string TextEffects = "";
		public float[] TextOutlineColor = { 0, 0, 1, 1 };
		public int TextOutlineSize = 0;
		public bool TextSmooth = true;
		public string TextAlign = "left";
		public string Text = "";
		public bool TextSizeProportional = true;
		public int TextSize = 40;
		public int TextAngle = 0;
		public int TextCounterStart = 0;
		public int TextCounterIncrement = 1;
		public bool SaveCounterPosition= false;
		public int Transparency = 90;
		public int Position = 1;
		public bool TileVertically = false;
		public bool TileHorizontally = false;
		public int PaddingVertically = 0;
		public int PaddingHorizontally = 0;

		public string ImageFileName = Path.Combine(docFolderPath, "123.png");
		public bool ImageGrayscale = false;
		public bool ImageEmboss = false;
		public int ImageEmbossAdj = 0;
		public int ImageSize = 15;
		public bool UseImageTransparency = false;
		public float[] ImageTransparancyColor = { 1, 1, 1, 1 };
		public float[] BorderColor = { 0, 0, 1, 1 };
		public int BorderWidth = 0;
		public int BorderIndent = 0;
		public float[] CrossColor = { 1, 0, 0, 1 };
		public int CrossThinkness = 0;
		public string QRCodeData;
		public int QRCodeZise = 30;
		public bool Template = false;


		public Layer()
		{

		}

		static public float[] NSColorToColor(NSColor Color)
		{
			return new float[] { (float)Color.RedComponent, (float)Color.GreenComponent, (float)Color.BlueComponent, (float)Color.AlphaComponent };
		}

		static public NSColor ColorToNSColor(float[] Color)
		{
			// An empty array gives opaque black. Otherwise entries 0 to 3 are read as R, G, B, A.
			if (Color.Length==0)
				return NSColor.FromRgba(0.0f, 0.0f, 0.0f, 1.0f);
			else
			return NSColor.FromRgba(Color[0], Color[1], Color[2], Color[3]);
		}

		public Layer Copy()
		{
			// MemberwiseClone is shallow, so the copy and the original share the same color
			// arrays. Changing an element through one changes the other.
			return (Layer)MemberwiseClone();
		}

	}


	public class LayersDataSource : NSTableViewDataSource
	{
		/// <summary>
		/// Only the two-argument constructor sets this.
		/// </summary>
		private ViewController rootView;

		public List<Layer> Layers = new List<Layer>();

		public LayersDataSource()
		{
		}

		/// <summary>
		/// The list is a new one, but it holds the same Layer objects as the argument.
		/// </summary>
		public LayersDataSource(List<Layer> Layers, ViewController view)
		{
			rootView = view;
			foreach (Layer  layer in Layers)
			{
				this.Layers.Add(layer);
			}
		}

		/// <summary>
		/// Replaces the contents but keeps the same list instance.
		/// </summary>
		public void Update(List<Layer> Layers)
		{
			this.Layers.Clear();
			foreach (Layer layer in Layers)
			{
				this.Layers.Add(layer);
			}
		}

		public override nint GetRowCount(NSTableView tableView)
		{
			return Layers.Count;
		}

		public void DataUpdated(string Name)
		{
			// This writes to the view controller's project at its current layer index, not to
			// this.Layers.
			rootView.TheProject.Layers[rootView.currentLayerIndex].Name = Name;
		}
	}
}
