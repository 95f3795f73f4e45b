using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// The user's own lists (AppConfig.UserSettings): the recently opened entries of each data source and their own accounts.
	/// Saved in the user settings file that AppPaths names.
	/// </summary>
	[Serializable]
	[XmlRoot("UserSettings")]
	public class UserSettings
	{
		public UserSettings()
		{
			MRU = new List<MruList>();
			MyAccountSettings = new MyAccountSettings();
		}

		/// <summary>The user's Password Manager Pro auth tokens, of every workstation.</summary>
		public List<PMProToken> PMProTokenList { get; set; } = new List<PMProToken>();

		[XmlIgnore]
		public PMProToken[] PMProTokenArray
		{
			get { return PMProTokenList.ToArray(); }
		}

		public List<MruList> MRU { get; set; }

		public MyAccountSettings MyAccountSettings { get; set; }

		/// <summary>Ids of the entries the user marked as favourites.</summary>
		public List<Guid> UserFavorites { get; set; } = new List<Guid>();

		internal void Normalize()
		{
			PMProTokenList = PMProTokenList ?? new List<PMProToken>();
			MRU = MRU ?? new List<MruList>();
			MyAccountSettings = MyAccountSettings ?? new MyAccountSettings();
		}
	}
}
