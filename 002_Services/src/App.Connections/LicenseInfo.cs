namespace App.Connections
{
	/// <summary>
	/// The licence of a component that the program ships (OpenSourceLicenseCatalog).
	/// </summary>
	public class LicenseInfo
	{
		public string Name { get; set; }

		public string Version { get; set; }

		public string LicenseName { get; set; }

		public string Website { get; set; }

		public string SourceLink { get; set; }

		public string LicenseFileName { get; set; }
	}
}
