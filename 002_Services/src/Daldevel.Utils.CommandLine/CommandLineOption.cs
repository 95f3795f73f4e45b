using System;
using System.Linq;

namespace Daldevel.Utils.CommandLine
{
	/// <summary>
	/// A command-line switch known by one or more names (e.g. "help" and "?"), typed with a '/' or '-' prefix.
	/// Empty names are ignored.
	/// </summary>
	public abstract class CommandLineOption
	{
		protected CommandLineOption(string[] switches)
		{
			string[] names = switches == null ? new string[0] : switches.Where(name => !string.IsNullOrEmpty(name)).ToArray();
			if (names.Length == 0)
			{
				throw new ArgumentException("A command-line option needs at least one non-empty switch name.", "switches");
			}

			Switches = names;
		}

		/// <summary>
		/// The names of the switch, without prefix.
		/// </summary>
		public string[] Switches
		{
			get;
			private set;
		}

		/// <summary>
		/// True when the switch takes a value.
		/// </summary>
		internal abstract bool TakesValue { get; }

		internal bool HasSwitch(string name)
		{
			return Switches.Any(item => string.Equals(item, name, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Records that the switch was typed, with its value when it takes one.
		/// </summary>
		internal abstract void Apply(string value);

		/// <summary>
		/// Forgets what the last parse found.
		/// </summary>
		internal abstract void Clear();
	}
}
