using System;
using System.Globalization;
using System.Text;
using System.Threading;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Turns enumeration values into display text for the current culture, and holds the shared prompts.
	/// </summary>
	public static class EnumFormatter
	{
		private static CultureInfo currentCulture = CultureInfo.CurrentCulture;

		/// <summary>
		/// The kind of an application descriptor.
		/// </summary>
		public enum ApplicationKind
		{
			Default,
			Custom
		}

		public static class Messages
		{
			public const string WaitForHostAvailability = "Waiting for the host to become available...";

			public const string PrimaryMessage = "The operation could not be completed.";

			public const string SecondaryMessage = "See the application log for the details.";

			public const string TertiaryMessage = "Try again; if the problem remains, contact your administrator.";

			public const string HelpMessage = "For help, see the online help of Remote Desktop Manager.";
		}

		public static class VpnPrompts
		{
			public const string Connect = "The entry needs a VPN. Do you want to open the VPN?";

			public const string ConnectManually = "The entry needs a VPN that must be connected manually. Connect the VPN, then confirm to continue.";
		}

		/// <summary>
		/// The culture the display text is formatted for.
		/// </summary>
		public static CultureInfo CurrentCulture
		{
			get { return currentCulture; }
		}

		/// <summary>
		/// The culture of the program's own texts (English), used when a culture cannot be found.
		/// </summary>
		public static CultureInfo FallbackCulture
		{
			get { return CultureInfo.GetCultureInfo("en-US"); }
		}

		public static LocaleOptions Options
		{
			get { return new LocaleOptions { Culture = currentCulture, FallbackCulture = FallbackCulture }; }
		}

		/// <summary>
		/// The culture of a name (e.g. "fr-CA"); the fallback culture when the name is empty or unknown.
		/// </summary>
		public static CultureInfo GetCulture(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return FallbackCulture;
			}

			try
			{
				return CultureInfo.GetCultureInfo(name);
			}
			catch (CultureNotFoundException)
			{
				return FallbackCulture;
			}
		}

		public static string BoolToText(bool value)
		{
			return value ? "Yes" : "No";
		}

		/// <summary>
		/// The language of the display text (two-letter ISO name).
		/// </summary>
		public static string SelectedDatasources
		{
			get { return currentCulture.TwoLetterISOLanguageName; }
		}

		/// <summary>
		/// Takes the culture of the current thread.
		/// </summary>
		public static void Initialize()
		{
			currentCulture = Thread.CurrentThread.CurrentCulture;
		}

		/// <summary>
		/// The display name of a value: its name split into words ("ReadOnly" gives "Read only").
		/// </summary>
		public static string GetDisplayName<T>(T value)
		{
			return SplitWords(Convert.ToString(value, CultureInfo.InvariantCulture));
		}

		public static string ToLocalizedString(Enum value)
		{
			return value == null ? string.Empty : SplitWords(value.ToString());
		}

		/// <summary>
		/// The error text of an operation result.
		/// </summary>
		public static string GetResultErrorText<T>(T result)
		{
			return GetDisplayName(result) + ".";
		}

		private static string SplitWords(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return string.Empty;
			}

			StringBuilder builder = new StringBuilder(name.Length + 8);
			for (int i = 0; i < name.Length; i++)
			{
				char c = name[i];
				if (c == '_')
				{
					builder.Append(' ');
					continue;
				}

				bool wordStart = i > 0 && char.IsUpper(c) && (char.IsLower(name[i - 1]) || (i + 1 < name.Length && char.IsLower(name[i + 1]) && char.IsUpper(name[i - 1])));
				if (wordStart && builder.Length > 0 && builder[builder.Length - 1] != ' ')
				{
					builder.Append(' ');
					builder.Append(char.ToLower(c, currentCulture));
				}
				else
				{
					builder.Append(c);
				}
			}

			return builder.ToString();
		}
	}
}
