namespace App.Connections
{
	/// <summary>
	/// How much of an entry is written when it is serialized.
	/// </summary>
	public enum SerializationMode
	{
		/// <summary>Everything is written.</summary>
		Default = 0,

		/// <summary>The flat properties that a database keeps in their own columns are left out of the data.</summary>
		ExcludeFlatRdmProperties = 1
	}
}
