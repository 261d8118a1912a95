/*
 * Stores the registration email, code and PC name as XML. Save reports failure by returning false,
 * and Load falls back to a new empty Settings, so neither throws on a missing or unreadable file.
 */
using System.IO;
using System.Xml.Serialization;

namespace Watermark
{
    public class Settings
    {
		public string RegEmail;
		public string RegCode;
		public string RegPCName;

		public Settings() { }

		public bool Save (string FName)
		{
			XmlSerializer xs = new XmlSerializer (typeof(Settings));

			try 
			{
				// StreamWriter replaces any existing file content at this path.
				var tw = new StreamWriter (FName);
				xs.Serialize (tw, this);
				tw.Close ();

				return true;
			}
			catch
			{
			}
			return false;
		}

		public static Settings Load (string FName)
		{
			var xs = new XmlSerializer (typeof(Settings));

			try 
			{
				var sr = new StreamReader (FName);
				Settings settings = (Settings)xs.Deserialize (sr);
				sr.Close ();

				return settings;
			}
			catch
			{
			}
			return new Settings() ;
		}
	}
}
