using System.Collections.Generic;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Builds the command line of an outside program: leading arguments, then switches ("/name" or "/name value")
	/// in the order they were added. <see cref="ToString"/> gives the command line.
	/// </summary>
	public class ProcessArgumentBuilder
	{
		private const string SwitchPrefix = "/";

		private readonly List<string> arguments = new List<string>();

		public ProcessArgumentBuilder(params string[] leadingArguments)
		{
			if (leadingArguments == null)
			{
				return;
			}

			foreach (string argument in leadingArguments)
			{
				if (!string.IsNullOrEmpty(argument))
				{
					arguments.Add(argument);
				}
			}
		}

		/// <summary>Puts the text between double quotes, escaping the quotes and the backslashes before them.</summary>
		public static string QuoteString(string value)
		{
			if (value == null)
			{
				return "\"\"";
			}

			StringBuilder quoted = new StringBuilder("\"");
			int backslashes = 0;
			foreach (char c in value)
			{
				if (c == '\\')
				{
					backslashes++;
					continue;
				}

				if (c == '"')
				{
					quoted.Append('\\', backslashes * 2 + 1);
				}
				else
				{
					quoted.Append('\\', backslashes);
				}

				backslashes = 0;
				quoted.Append(c);
			}

			// Backslashes before the closing quote are doubled so that they do not escape it.
			quoted.Append('\\', backslashes * 2);
			quoted.Append('"');
			return quoted.ToString();
		}

		public void AddSwitch(string name)
		{
			arguments.Add(SwitchPrefix + name);
		}

		/// <summary>Adds a switch and its value; the value goes as given (quote it with <see cref="QuoteString"/> when needed).</summary>
		public void AddSwitchAndValue(string name, string value)
		{
			arguments.Add(SwitchPrefix + name);
			arguments.Add(value ?? string.Empty);
		}

		public override string ToString()
		{
			return string.Join(" ", arguments);
		}
	}
}
