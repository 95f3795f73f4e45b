using System;
using System.Globalization;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A variable that texts of entries may hold ($HOST$, $USERNAME$...), with the entries it can be read from.
	/// </summary>
	public class VariableDefinition
	{
		public VariableDefinition(string name, string description, string example, VariableMode[] modes, VariableResolver action, bool prefix, bool defaultOnly, bool onlyOnce)
		{
			Name = name ?? string.Empty;
			Description = description ?? string.Empty;
			Example = example ?? string.Empty;
			Modes = modes ?? new VariableMode[0];
			Action = action;
			Prefix = prefix;
			DefaultOnly = defaultOnly;
			OnlyOnce = onlyOnce;
		}

		/// <summary>Name of the variable, without the $ signs and the prefix (e.g. HOST).</summary>
		public string Name { get; private set; }

		public string Description { get; private set; }

		public string Example { get; private set; }

		/// <summary>The modes the variable can be read in (all when empty).</summary>
		public VariableMode[] Modes { get; private set; }

		/// <summary>Gives the value of the variable.</summary>
		public VariableResolver Action { get; private set; }

		/// <summary>The variable can be read from linked entries, through the prefix of their descriptor.</summary>
		public bool Prefix { get; private set; }

		/// <summary>The variable is only read from the entry itself (or with no entry at all).</summary>
		public bool DefaultOnly { get; private set; }

		/// <summary>The variable is defined once only.</summary>
		public bool OnlyOnce { get; private set; }

		public bool SupportDefault
		{
			get { return SupportsMode(VariableMode.Default); }
		}

		/// <summary>The variable can be resolved before the entry is opened (ad hoc).</summary>
		public bool SupportAddhoc
		{
			get { return SupportsMode(VariableMode.AddHoc); }
		}

		/// <summary>The variable needs no entry (application, date, screen...).</summary>
		public bool SupportGlobal
		{
			get { return DefaultOnly; }
		}

		public bool SupportsMode(VariableMode mode)
		{
			if (DefaultOnly)
			{
				return mode == VariableMode.Default;
			}
			return Modes.Length == 0 || Array.IndexOf(Modes, mode) >= 0;
		}

		/// <summary>The variable as written in a text for one mode (e.g. $HOST$, $PARENT_HOST$).</summary>
		public string GetDisplayName(VariableMode mode)
		{
			return BuildName(Name, mode);
		}

		/// <summary>A variable as written in a text for one mode: $NAME$, or $PREFIX_NAME$ for a linked entry.</summary>
		public static string BuildName(string name, VariableMode mode)
		{
			string prefix = GetModePrefix(mode);
			string upper = (name ?? string.Empty).ToUpperInvariant();
			if (string.IsNullOrEmpty(prefix))
			{
				return string.Format(CultureInfo.InvariantCulture, StringTable.ReadString(33415), upper);
			}
			return string.Format(CultureInfo.InvariantCulture, StringTable.ReadString(33396), prefix, upper);
		}

		/// <summary>The prefix of the variables of a mode, the same as the variable expander writes.</summary>
		private static string GetModePrefix(VariableMode mode)
		{
			switch (mode)
			{
				case VariableMode.Parent:
					return StringTable.ReadString(33262);
				case VariableMode.Credential:
					return StringTable.ReadString(33275);
				case VariableMode.Vpn:
					return StringTable.ReadString(33292);
				case VariableMode.Web:
				case VariableMode.WebWithUserName:
				case VariableMode.WebWithPassword:
					return StringTable.ReadString(33301);
				case VariableMode.Gateway:
					return StringTable.ReadString(33318);
				case VariableMode.JumpHost:
					return StringTable.ReadString(33335);
				case VariableMode.Contact:
					return StringTable.ReadString(33350);
				case VariableMode.Inventory:
					return StringTable.ReadString(33355);
				case VariableMode.PreConnection:
					return StringTable.ReadString(33368);
				case VariableMode.Session:
					return StringTable.ReadString(33379);
				default:
					return string.Empty;
			}
		}
	}
}
