/*
 * Exposes localization values through ILocalizationSource by passing every member to a static
 * helper. Cultures, options, formatting and the four message strings come from EnumFormatter, the
 * unknown-creator text from CountryCodes, and the lookup text from the string table. The class
 * holds no state, so each read reflects the helpers' current values.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using System.Windows.Forms;

namespace App.Connections
{
	public class LocalizationFacade : ILocalizationSource, INamed
    {
		public string UnknownCreatorText
		{
			get { return CountryCodes.CreatedByUnknown; }
		}
		
		public System.Globalization.CultureInfo DefaultCulture
		{
			get { return EnumFormatter.CurrentCulture; }
		}

		public System.Globalization.CultureInfo FallbackCulture
		{
			get { return EnumFormatter.FallbackCulture; }
		}

		public string LookupText
		{
			// Read from the string table by numeric id on every access; nothing is cached.
			get { return StringTable.ReadString(77550); }
		}
		
		public LocaleOptions Options
		{
			get { return EnumFormatter.Options; }
		}
		
		public System.Globalization.CultureInfo GetCulture(string name)
		{
			return EnumFormatter.GetCulture(name);
		}
		
		public string FormatValue<T>(T value)
		{
			return EnumFormatter.GetDisplayName<T>(value);
		}

		public string BoolToText(bool value)
		{
			return EnumFormatter.BoolToText(value);
		}

		public string PrimaryMessage
		{
			get { return EnumFormatter.Messages.PrimaryMessage; }
		}

		public string SecondaryMessage
		{
			get { return EnumFormatter.Messages.SecondaryMessage; }
		}

		public string TertiaryMessage
		{
			get { return EnumFormatter.Messages.TertiaryMessage; }
		}

		public string HelpMessage
		{
			get { return EnumFormatter.Messages.HelpMessage; }
		}
    }
}
