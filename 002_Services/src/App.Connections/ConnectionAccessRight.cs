namespace App.Connections
{
	/// <summary>
	/// A kind of item the application knows (a session type, a contact, credential or document type, a VPN program,
	/// an application group...): what the data source rights and the excluded types are checked against.
	/// </summary>
	public interface ConnectionAccessRight
	{
		/// <summary>
		/// ID of the type (what DataSourceSettings.ExcludedTypes lists).
		/// </summary>
		string TypeID { get; }

		bool IsEnabled { get; }

		/// <summary>
		/// Outside applications of this kind (for an application group).
		/// </summary>
		ApplicationInfo2[] Applications { get; }

		/// <summary>
		/// The icons of the type (32 and 16 pixels).
		/// </summary>
		ImageResource DefaultLargeImage { get; }

		ImageResource DefaultSmallImage { get; }
	}
}
