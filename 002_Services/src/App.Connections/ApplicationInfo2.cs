using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// ApplicationInfo2 as the description of an outside application the application can start (the part in
	/// RemoteDesktopManager/external/DLLSources_Daldevel/Services.cs describes this program itself):
	/// where it is installed, which files show that it is, and how it is shown.
	/// </summary>
	public partial class ApplicationInfo2
	{
		private readonly string name;

		public ApplicationInfo2(string id, string name, ConnectionType connectionType, string optionPropertyName, string[] defaultPaths, string[] checkFileNames, EnumFormatter.ApplicationKind kind, string arguments, string extraInfo, ImageResource smallImage, ImageResource largeImage, bool isDefault, bool isCustom, bool isHidden, string downloadUrl)
		{
			Id = id;
			this.name = name;
			ConnectionType = connectionType;
			OptionPropertyName = optionPropertyName;
			DefaultPaths = defaultPaths ?? new string[0];
			CheckFileNames = checkFileNames ?? new string[0];
			Kind = kind;
			Arguments = arguments;
			ExtraInfo = extraInfo;
			SmallImage = smallImage;
			LargeImage = largeImage;
			IsDefault = isDefault;
			IsCustom = isCustom;
			IsHidden = isHidden;
			DownloadUrl = downloadUrl;
		}

		public ApplicationInfo2(string id, string name, ConnectionType connectionType, string optionPropertyName, string defaultPath, string checkFileName, string installationPathLabel, string arguments, string extraInfo, ImageResource smallImage, ImageResource largeImage, bool isDefault, bool isCustom, bool isHidden, string downloadUrl)
			: this(id, name, connectionType, optionPropertyName, ToArray(defaultPath), ToArray(checkFileName), EnumFormatter.ApplicationKind.Default, arguments, extraInfo, smallImage, largeImage, isDefault, isCustom, isHidden, downloadUrl)
		{
			InstallationPathLabel = installationPathLabel;
		}

		public string Id { get; private set; }

		/// <summary>
		/// The session type the application opens.
		/// </summary>
		public ConnectionType ConnectionType { get; private set; }

		/// <summary>
		/// Name of the application setting holding its installation path (null: kept in the custom installation paths).
		/// </summary>
		public string OptionPropertyName { get; private set; }

		/// <summary>
		/// Where the application is usually installed.
		/// </summary>
		public string[] DefaultPaths { get; private set; }

		/// <summary>
		/// Files whose presence shows that a folder holds the application.
		/// </summary>
		public string[] CheckFileNames { get; private set; }

		/// <summary>
		/// The installation paths set for the application (or its default path).
		/// </summary>
		public string[] InstallationPaths
		{
			get { return ApplicationLocator.GetInstallationPaths(this, false, true) ?? new string[0]; }
		}

		public EnumFormatter.ApplicationKind Kind { get; private set; }

		public string InstallationPathLabel { get; private set; }

		public string Arguments { get; private set; }

		public string ExtraInfo { get; private set; }

		public ImageResource SmallImage { get; private set; }

		public ImageResource LargeImage { get; private set; }

		public bool IsDefault { get; private set; }

		public bool IsCustom { get; private set; }

		public bool IsHidden { get; private set; }

		public string DownloadUrl { get; private set; }

		private static string[] ToArray(string value)
		{
			return string.IsNullOrEmpty(value) ? new string[0] : new[] { value };
		}
	}
}
