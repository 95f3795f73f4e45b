namespace App.Connections
{
	/// <summary>
	/// A country of the country list (CountryRegistry): its code and its name.
	/// </summary>
	public class CountryEntry
	{
		public CountryEntry(string countryCode, string countryName)
		{
			CountryCode = countryCode;
			CountryName = countryName;
		}

		public string CountryCode { get; private set; }

		public string CountryName { get; private set; }
	}
}
