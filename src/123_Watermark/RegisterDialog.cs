/*
 * Runs the registration dialog. Two static methods query a license server with an HTTP GET
 * carrying the code, email and machine name, and the button handlers paste a code, open purchase
 * pages or register. A successful registration stores the email and code through Settings in the
 * file named by SettingsFileName, raises DialogAccepted and dismisses the dialog through
 * Presentor, so both must be set before the user clicks Register.
 */
using System;
using System.Net;
using System.Xml.Serialization;

using Foundation;
using AppKit;
using System.Diagnostics;
using MetadataExtractor.Util;

namespace Watermark
{
    public partial class RegisterViewController : NSViewController
    {
        private NSViewController _presentor;
		public string SettingsFileName;
		public EventHandler DialogAccepted;
		public EventHandler DialogCanceled;
		public bool IsDemoVersion = true;

        public RegisterViewController (IntPtr handle) : base (handle)
        {
        }

        public NSViewController Presentor
        {
            get => _presentor;
            set => _presentor = value;
        }

        public override NSObject RepresentedObject {
            get {return base.RepresentedObject;}
            set {base.RepresentedObject = value;}
		}

		public override void ViewWillAppear ()
		{
			base.ViewWillAppear ();

		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib ();
		}

        public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
        }

        #region Custom Actions
        /// <summary>
        /// Presentor must hold the controller that presented this dialog, otherwise
        /// DismissViewController is called on null.
        /// </summary>
        void CloseDialog()
		{
			Presentor.DismissViewController(this);
		}
        #endregion

        #region Public method

		/// <summary>
		/// Read from the environment on every access, so the server can be changed without
		/// rebuilding; a missing variable falls back to the built-in address.
		/// </summary>
		static string LicenseUrl => Environment.GetEnvironmentVariable ("WATERMARK_LICENSE_URL") ?? "https://license.example/license/check123.php";

        /// <summary>
        /// Returns 1 when the trimmed response contains the character 1 anywhere, 0 for any other
        /// response, and 2 when the request throws. This lets callers tell a rejected code from an
        /// unreachable server.
        /// </summary>
        public static int IsValidRegData (string Email, string Code)
		{
			// ServicePointManager settings are process-wide, so these lines change the allowed TLS
			// versions and Expect100Continue for every later request the app makes.
			ServicePointManager.Expect100Continue = true;
			ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

			var client = new WebClient ();
			// A null email or code becomes an empty parameter, and each value is escaped so
			// characters like & or spaces in an email cannot break the query string.
			string url = String.Format ("{3}?action=open&key={0}&email={1}&compname={2}",
							 	Uri.EscapeDataString (Code ?? ""), Uri.EscapeDataString (Email ?? ""), Uri.EscapeDataString (Environment.MachineName ?? ""), LicenseUrl);
			try 
			{
				string result = client.DownloadString (url);
				client.Dispose ();
				if (result.Trim().IndexOf("1") > -1)
					return 1;
				else
					return 0;
			}
			catch 
			{
            }
			return 2;
		}

		/// <summary>
		/// Sends the same request with action=register. Unlike IsValidRegData, it folds network
		/// failures into false after writing the message to the console.
		/// </summary>
		public static bool Register (string Email, string Code)
		{
			ServicePointManager.Expect100Continue = true;
			ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

			var client = new WebClient ();
			string url = String.Format ("{3}?action=register&key={0}&email={1}&compname={2}",
							 	Uri.EscapeDataString (Code ?? ""), Uri.EscapeDataString (Email ?? ""), Uri.EscapeDataString (Environment.MachineName ?? ""), LicenseUrl);
			try 
			{
				string result = client.DownloadString (url);
				client.Dispose ();
				if (result.Trim().IndexOf("1") > -1)
					return true;
				else
					return false;
			}
			catch (Exception ex) 
			{
				Console.WriteLine (ex.Message);
            }
			return false;
		}

		public static void OfferFullVersion()
		{
			if (ViewController.Dialog("Do you want to upgrade to the full version?", "Purchase", "Yes", "No"))
			{
				var proc = new Process ();
                proc.StartInfo.FileName = "https://store.payproglobal.com/checkout?products[1][id]=PRODUCT_ID";
                // UseShellExecute lets Process hand the checkout address to the system's default
                // browser.
                proc.StartInfo.UseShellExecute = true;
                proc.Start ();
			}
		}
		#endregion

		#region UI actions
		partial void btnPasteClicked(NSObject sender)
		{
			// Only acts when the pasteboard holds something, and reads the first item as its first
			// declared type.
			if (NSPasteboard.GeneralPasteboard.PasteboardItems.Length > 0)
	    		tbCode.StringValue =  NSPasteboard.GeneralPasteboard.GetStringForType (
	    			NSPasteboard.GeneralPasteboard.PasteboardItems [0].Types [0]);
		}

		partial void btnPurchaseClicked(NSObject sender)
		{
			Process.Start (new ProcessStartInfo ("https://store.payproglobal.com/checkout?products[1][id]=PRODUCT_ID") { UseShellExecute = true });
		}

		partial void btnRegisterClicked(NSObject sender)
		{
			if (Register (tbEmail.StringValue, tbCode.StringValue))
			{
				IsDemoVersion = false;
				// Load yields an empty Settings if the file cannot be read, so RegPCName is then
				// saved as empty; otherwise the stored values are kept.
				Settings settings = Settings.Load (SettingsFileName);
				settings.RegEmail =  tbEmail.StringValue;
				settings.RegCode = tbCode.StringValue;
				settings.Save (SettingsFileName);
				DialogAccepted?.Invoke (this, EventArgs.Empty);

				CloseDialog ();
				DialogAccepted?.Invoke (this, EventArgs.Empty);

				ViewController.Dialog ("Registration Successfully! " +
					"Please close and reopen that app to use the registered version!", "123Watermark Activation", "OK", "Cancel");
				CloseDialog ();
			}
			else 
			{
				// A wrong code and an unreachable server both land here, because Register returns
				// false for either.
				var alert = new NSAlert () {
					AlertStyle = NSAlertStyle.Warning,
					InformativeText = "Incorrect registration code!",
					MessageText = "Registration"
				};
				alert.AddButton ("Ok");
				alert.Layout ();
				nint result = alert.RunModal ();
			}
		}

		partial void lblWebsiteClicked(NSObject sender)
		{
			Process.Start (new ProcessStartInfo ("https://www.product.example/") { UseShellExecute = true });
		}
		#endregion
	}
}
