using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Application-level rights of a user or a role (stored as XML with the user).
	/// </summary>
	public class CustomSecurityBase
	{
		public CustomSecurityBase()
		{
			CustomRoles = new string[0];
			OfflineMode = OfflineMode.ReadOnly;
			UserSettingsValue = string.Empty;
		}

		public bool AllowDragAndDrop { get; set; }

		public bool AllowRevealPassword { get; set; }

		public bool CanExport { get; set; }

		public bool CanImport { get; set; }

		public bool CanViewDetails { get; set; }

		public bool CanViewInformations { get; set; }

		/// <summary>
		/// The user logs in with his Windows (integrated) account.
		/// </summary>
		public bool IntegratedSecurity { get; set; }

		/// <summary>
		/// Names or ids of the roles given to the user besides his own.
		/// </summary>
		public string[] CustomRoles { get; set; }

		/// <summary>
		/// How the user may work with the offline cache.
		/// </summary>
		public OfflineMode OfflineMode { get; set; }

		/// <summary>
		/// True when the user may use the offline cache at all.
		/// </summary>
		public bool AllowOfflineMode
		{
			get { return OfflineMode != OfflineMode.None; }
		}

		/// <summary>
		/// Settings of the user kept by the data source (serialized).
		/// </summary>
		public string UserSettingsValue { get; set; }
	}
}
