using System.Globalization;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// "Natural" text order: runs of digits compare by their number ("Server2" before "Server10"),
	/// the rest compares without regard to case in the current culture.
	/// </summary>
	public static class NaturalSort
	{
		public static int Compare(string first, string second)
		{
			if (ReferenceEquals(first, second))
			{
				return 0;
			}

			if (first == null)
			{
				return -1;
			}

			if (second == null)
			{
				return 1;
			}

			int i = 0;
			int j = 0;
			while (i < first.Length && j < second.Length)
			{
				if (char.IsDigit(first[i]) && char.IsDigit(second[j]))
				{
					int startI = i;
					int startJ = j;
					while (i < first.Length && char.IsDigit(first[i]))
					{
						i++;
					}

					while (j < second.Length && char.IsDigit(second[j]))
					{
						j++;
					}

					int result = CompareNumbers(first.Substring(startI, i - startI), second.Substring(startJ, j - startJ));
					if (result != 0)
					{
						return result;
					}
				}
				else
				{
					int startI = i;
					int startJ = j;
					while (i < first.Length && !char.IsDigit(first[i]))
					{
						i++;
					}

					while (j < second.Length && !char.IsDigit(second[j]))
					{
						j++;
					}

					int result = string.Compare(first.Substring(startI, i - startI), second.Substring(startJ, j - startJ), CultureInfo.CurrentCulture, CompareOptions.IgnoreCase);
					if (result != 0)
					{
						return result;
					}
				}
			}

			return (first.Length - i).CompareTo(second.Length - j);
		}

		private static int CompareNumbers(string first, string second)
		{
			string a = first.TrimStart('0');
			string b = second.TrimStart('0');
			if (a.Length != b.Length)
			{
				return a.Length.CompareTo(b.Length);
			}

			int result = string.CompareOrdinal(a, b);
			if (result != 0)
			{
				return result;
			}

			// Same value: fewer leading zeros first.
			return first.Length.CompareTo(second.Length);
		}
	}
}
