namespace App.Connections
{
	/// <summary>
	/// Compares secrets in a time that does not depend on where they differ (AppServices.Comparison).
	/// </summary>
	public class ComparisonService
	{
		public bool AreEqual(string first, string second)
		{
			first = first ?? string.Empty;
			second = second ?? string.Empty;
			int difference = first.Length ^ second.Length;
			int length = first.Length < second.Length ? first.Length : second.Length;
			for (int i = 0; i < length; i++)
			{
				difference |= first[i] ^ second[i];
			}

			return difference == 0;
		}
	}
}
