using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

namespace App.Connections
{
	/// <summary>
	/// The console form of the program's dialogs: messages go to the standard output (errors and warnings
	/// to the standard error), questions are read from the standard input and take their default answer
	/// when there is no input left.
	/// </summary>
	internal static class ConsoleInteraction
	{
		private static readonly object syncRoot = new object();
		private static BlockingCollection<string> answers;
		private static int waitingQuestions;

		/// <summary>
		/// The running program's hold on the standard input: reads it until it ends; a line typed while a question
		/// waits is its answer, other lines are ignored.
		/// </summary>
		public static void ReadInputUntilEnd()
		{
			answers = new BlockingCollection<string>();
			string line;
			while ((line = ReadInputLine()) != null)
			{
				if (waitingQuestions > 0)
				{
					answers.Add(line);
				}
			}

			answers.CompleteAdding();
		}

		private static string ReadInputLine()
		{
			try
			{
				return Console.In.ReadLine();
			}
			catch (IOException)
			{
				return null;
			}
		}

		private static string TakeAnswer()
		{
			Interlocked.Increment(ref waitingQuestions);
			try
			{
				string answer;
				return answers.TryTake(out answer, Timeout.Infinite) ? answer : null;
			}
			finally
			{
				Interlocked.Decrement(ref waitingQuestions);
			}
		}

		public static void WriteMessage(string message)
		{
			lock (syncRoot)
			{
				Console.Out.WriteLine(message ?? string.Empty);
				Console.Out.Flush();
			}
		}

		public static void WriteMessage(string caption, string message)
		{
			WriteMessage(string.IsNullOrEmpty(caption) ? message : caption + ": " + message);
		}

		public static void WriteError(string message)
		{
			lock (syncRoot)
			{
				Console.Error.WriteLine(message ?? string.Empty);
				Console.Error.Flush();
			}
		}

		/// <summary>
		/// Writes the prompt and reads one line; null when the input has ended.
		/// </summary>
		public static string ReadLine(string prompt)
		{
			lock (syncRoot)
			{
				if (!string.IsNullOrEmpty(prompt))
				{
					Console.Out.Write(prompt);
					Console.Out.Flush();
				}

				string line = answers != null ? TakeAnswer() : ReadInputLine();

				if (line == null && !string.IsNullOrEmpty(prompt))
				{
					Console.Out.WriteLine();
				}

				return line;
			}
		}

		/// <summary>
		/// Asks a yes/no question; an empty answer or the end of the input gives the default answer.
		/// </summary>
		public static bool Ask(string question, bool defaultAnswer)
		{
			string answer = ReadLine(string.Format("{0} {1} ", question, defaultAnswer ? "[Y/n]" : "[y/N]"));
			if (answer == null)
			{
				return defaultAnswer;
			}

			answer = answer.Trim();
			if (answer.Length == 0)
			{
				return defaultAnswer;
			}

			return answer.StartsWith("y", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Reads a value; the end of the input gives null, an empty answer gives the default value.
		/// </summary>
		public static string ReadValue(string label, string defaultValue)
		{
			string prompt = string.IsNullOrEmpty(defaultValue) ? label + ": " : string.Format("{0} [{1}]: ", label, defaultValue);
			string answer = ReadLine(prompt);
			if (answer == null)
			{
				return null;
			}

			return answer.Length == 0 ? (defaultValue ?? string.Empty) : answer;
		}

		/// <summary>
		/// Lets the user pick one of the items by its number; null (no choice) at the end of the input.
		/// </summary>
		public static int? Choose(string title, string[] items)
		{
			WriteMessage(title);
			for (int i = 0; i < items.Length; i++)
			{
				WriteMessage(string.Format("  {0}. {1}", i + 1, items[i]));
			}

			while (true)
			{
				string answer = ReadLine("Number: ");
				if (answer == null)
				{
					return null;
				}

				int index;
				if (int.TryParse(answer.Trim(), out index) && index >= 1 && index <= items.Length)
				{
					return index - 1;
				}
			}
		}
	}
}
