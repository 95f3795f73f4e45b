using System;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.Utils.CommandLine
{
	/// <summary>
	/// Parses command-line arguments against registered switches.
	/// A switch is typed with a '/', '-' or '--' prefix, its name in any case. A value switch takes its value
	/// glued after ':' or '=' ("/host:server") or as the next argument ("/host server").
	/// Process returns false, after writing DefaultMessage to the console, when the arguments cannot be parsed
	/// (unknown switch, missing value, stray argument): the caller then has nothing to run.
	/// </summary>
	public class CommandLineManager
	{
		private readonly List<CommandLineOption> options = new List<CommandLineOption>();

		/// <summary>
		/// The text written to the console when the arguments cannot be parsed.
		/// </summary>
		public string DefaultMessage
		{
			get;
			set;
		}

		/// <summary>
		/// Adds a switch. When a name is registered twice, the first registration answers to it.
		/// </summary>
		public void RegisterCommandLineSwitch(CommandLineOption option)
		{
			if (option == null)
			{
				throw new ArgumentNullException("option");
			}

			options.Add(option);
		}

		/// <summary>
		/// The registered switch with this name (case-insensitive, prefix allowed), or null.
		/// </summary>
		public CommandLineOption GetCommandLineOptionBySwitch(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}

			string bare = StripPrefix(name) ?? name;
			return options.FirstOrDefault(option => option.HasSwitch(bare));
		}

		/// <summary>
		/// Removes every registered switch and the default message.
		/// </summary>
		public void Reset()
		{
			options.Clear();
			DefaultMessage = null;
		}

		/// <summary>
		/// Parses the arguments: sets Found and Values of the registered switches. Returns true when they were
		/// parsed; false (after writing DefaultMessage) when they cannot be.
		/// </summary>
		public bool Process(string[] args)
		{
			foreach (CommandLineOption option in options)
			{
				option.Clear();
			}

			if (args == null)
			{
				return true;
			}

			string error = Parse(args);
			if (error != null)
			{
				Console.WriteLine(error);
				WriteDefaultMessage();
				return false;
			}

			return true;
		}

		private string Parse(string[] args)
		{
			for (int i = 0; i < args.Length; i++)
			{
				string arg = args[i];
				if (string.IsNullOrWhiteSpace(arg))
				{
					continue;
				}

				string body = StripPrefix(arg);
				if (string.IsNullOrEmpty(body))
				{
					return string.Format("Unexpected argument: {0}", arg);
				}

				string name = body;
				string gluedValue = null;
				int separator = body.IndexOfAny(new[] { ':', '=' });
				if (separator > 0)
				{
					name = body.Substring(0, separator);
					gluedValue = body.Substring(separator + 1);
				}

				CommandLineOption option = options.FirstOrDefault(item => item.HasSwitch(name)) ?? options.FirstOrDefault(item => item.HasSwitch(body));
				if (option == null)
				{
					return string.Format("Unknown switch: {0}", arg);
				}

				if (option.HasSwitch(body))
				{
					// The whole text is the switch name (a name may hold ':' or '=').
					gluedValue = null;
				}

				if (!option.TakesValue)
				{
					if (gluedValue != null)
					{
						return string.Format("The switch {0} does not take a value.", arg);
					}

					option.Apply(null);
					continue;
				}

				string value = gluedValue;
				if (value == null && i + 1 < args.Length && !IsRegisteredSwitch(args[i + 1]))
				{
					i++;
					value = args[i];
				}

				if (string.IsNullOrEmpty(value))
				{
					return string.Format("The switch {0} needs a value.", arg);
				}

				option.Apply(value);
			}

			return null;
		}

		private bool IsRegisteredSwitch(string arg)
		{
			string body = StripPrefix(arg);
			if (string.IsNullOrEmpty(body))
			{
				return false;
			}

			int separator = body.IndexOfAny(new[] { ':', '=' });
			string name = separator > 0 ? body.Substring(0, separator) : body;
			return options.Any(option => option.HasSwitch(body) || option.HasSwitch(name));
		}

		private void WriteDefaultMessage()
		{
			if (!string.IsNullOrEmpty(DefaultMessage))
			{
				Console.WriteLine(DefaultMessage);
			}
		}

		/// <summary>
		/// The switch text without its "--", "-" or "/" prefix, or null when the argument has no prefix.
		/// </summary>
		private static string StripPrefix(string arg)
		{
			if (arg.StartsWith("--", StringComparison.Ordinal))
			{
				return arg.Substring(2);
			}

			if (arg.StartsWith("-", StringComparison.Ordinal) || arg.StartsWith("/", StringComparison.Ordinal))
			{
				return arg.Substring(1);
			}

			return null;
		}
	}
}
