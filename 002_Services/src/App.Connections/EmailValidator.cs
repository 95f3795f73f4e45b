using System.Text.RegularExpressions;

namespace App.Connections
{
	/// <summary>
	/// Checks the form of an e-mail address.
	/// </summary>
	public static class EmailValidator
	{
		// local part (dot-separated atoms) @ domain of dot-separated labels ending in a top-level label of 2+ letters
		private static readonly Regex EmailPattern = new Regex(
			@"^[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+(\.[A-Za-z0-9!#$%&'*+/=?^_`{|}~-]+)*@([A-Za-z0-9]([A-Za-z0-9-]*[A-Za-z0-9])?\.)+[A-Za-z]{2,}$",
			RegexOptions.Compiled | RegexOptions.CultureInvariant);

		/// <summary>
		/// True when the text is a single well-formed e-mail address (surrounding blanks ignored).
		/// </summary>
		public static bool IsValid(string email)
		{
			if (string.IsNullOrWhiteSpace(email))
			{
				return false;
			}

			string value = email.Trim();
			return value.Length <= 254 && EmailPattern.IsMatch(value);
		}
	}
}
