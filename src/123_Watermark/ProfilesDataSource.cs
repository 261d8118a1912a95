/*
 * Feeds profile rows to an NSTableView from its own list. Edits to a profile's name or enabled
 * flag are written to the controller's project list instead.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace Watermark
{
    public class ProfilesDataSource : NSTableViewDataSource
    {
		ViewController rootView;

		public List<Profile> Profiles = new List<Profile>();

		public ProfilesDataSource ()
		{
		}

		/// <summary>
		/// Copies the entries into this instance's list, so later changes to the caller's list are
		/// not seen until Update runs. The Profile objects themselves are shared, not cloned.
		/// </summary>
		public ProfilesDataSource (List<Profile> Profiles, ViewController view)
		{
			rootView = view;
			foreach(var prof in Profiles) this.Profiles.Add(prof);
		}

		public void Update (List<Profile> Profiles)
		{
			this.Profiles.Clear ();
			foreach(var prof in Profiles) this.Profiles.Add(prof);
		}

		public override nint GetRowCount(NSTableView tableView)
        {
			return Profiles.Count;
        }

		/// <summary>
		/// Writes to the controller's currently selected profile rather than to a row argument.
		/// Both update methods need the two-argument constructor, since rootView is otherwise null.
		/// </summary>
		public void DataUpdated (string Name)
		{
			rootView.TheProject.Profiles [rootView.currentProfileIndex].Name = Name;
		}

		public void EnableUpdated(int Row, bool Enabled)
		{
			rootView.TheProject.Profiles [Row].Enabled = Enabled;
		}
    }
}
