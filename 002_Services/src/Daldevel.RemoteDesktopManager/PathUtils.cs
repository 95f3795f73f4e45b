using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Path, address and process helpers.
	/// </summary>
	public static class PathUtils
	{
		/// <summary>
		/// "host:port" (an IPv6 host in brackets); the host alone when the port is not positive.
		/// </summary>
		public static string Format(string host, int port)
		{
			host = (host ?? string.Empty).Trim();
			if (host.IndexOf(':') >= 0 && host.IndexOf("://", StringComparison.Ordinal) < 0 && !host.StartsWith("[", StringComparison.Ordinal))
			{
				host = "[" + host + "]";
			}

			if (port <= 0)
			{
				return host;
			}

			return string.Format(CultureInfo.InvariantCulture, "{0}:{1}", host.TrimEnd('/'), port);
		}

		/// <summary>
		/// The number the text holds; the default value when it holds none.
		/// </summary>
		public static int ToInt32(string value, int defaultValue)
		{
			int result;
			return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
		}

		/// <summary>
		/// The base address of a web API: the scheme (https when the URL has none), host and port of the URL, with
		/// the port given when it is positive.
		/// </summary>
		public static string GetApiBaseUrl(string webUrl, int port)
		{
			string url = (webUrl ?? string.Empty).Trim();
			UriBuilder builder = new UriBuilder(url.IndexOf("://", StringComparison.Ordinal) < 0 ? "https://" + url : url);
			if (port > 0)
			{
				builder.Port = port;
			}

			return builder.Uri.GetLeftPart(UriPartial.Authority);
		}

		/// <summary>
		/// A relative '/'-separated path: backslashes become slashes, empty and "." segments go, ".." removes the
		/// segment before it, and there is no leading or trailing slash.
		/// </summary>
		public static string Normalize(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return path;
			}

			List<string> segments = new List<string>();
			foreach (string segment in path.Replace('\\', '/').Split('/'))
			{
				if (segment.Length == 0 || segment == ".")
				{
					continue;
				}

				if (segment == "..")
				{
					if (segments.Count > 0)
					{
						segments.RemoveAt(segments.Count - 1);
					}

					continue;
				}

				segments.Add(segment);
			}

			return string.Join("/", segments);
		}

		/// <summary>
		/// The folder where a program is installed: the folder of the expected executable when it exists, else the
		/// folder of the first file of that name found in the PATH folders, else the folder of the expected executable.
		/// </summary>
		public static string ResolveInstallPath(string programName, string expectedExecutable)
		{
			if (!string.IsNullOrEmpty(expectedExecutable) && File.Exists(expectedExecutable))
			{
				return Path.GetDirectoryName(expectedExecutable);
			}

			if (!string.IsNullOrEmpty(programName))
			{
				string fileName = Path.GetFileName(programName);
				foreach (string folder in Daldevel.Utils.SystemUtils.GetEnvironmentPaths)
				{
					try
					{
						if (File.Exists(Path.Combine(folder, fileName)))
						{
							return folder;
						}
					}
					catch (ArgumentException)
					{
					}
				}
			}

			return string.IsNullOrEmpty(expectedExecutable) ? string.Empty : Path.GetDirectoryName(expectedExecutable);
		}

		/// <summary>
		/// True when another running process has this process as its parent (read from /proc on Linux; from the
		/// process snapshot through "ps" elsewhere).
		/// </summary>
		public static bool HasChildProcesses(Process process)
		{
			if (process == null)
			{
				return false;
			}

			int id;
			try
			{
				if (process.HasExited)
				{
					return false;
				}

				id = process.Id;
			}
			catch (InvalidOperationException)
			{
				return false;
			}

			if (Directory.Exists("/proc"))
			{
				foreach (string folder in Directory.GetDirectories("/proc"))
				{
					int parentId;
					if (TryReadParentId(folder, out parentId) && parentId == id)
					{
						return true;
					}
				}

				return false;
			}

			return ReadParentIdsFromPs().Contains(id);
		}

		/// <summary>
		/// The memory this process uses (its working set), in megabytes.
		/// </summary>
		public static long WorkingSetSize
		{
			get
			{
				using (Process current = Process.GetCurrentProcess())
				{
					return current.WorkingSet64 / (1024 * 1024);
				}
			}
		}

		private static bool TryReadParentId(string procFolder, out int parentId)
		{
			parentId = 0;
			int ignored;
			if (!int.TryParse(Path.GetFileName(procFolder), out ignored))
			{
				return false;
			}

			try
			{
				// /proc/<pid>/stat: "pid (command) state ppid ..."; the command may hold spaces and parentheses.
				string stat = File.ReadAllText(Path.Combine(procFolder, "stat"));
				int end = stat.LastIndexOf(')');
				if (end < 0)
				{
					return false;
				}

				string[] fields = stat.Substring(end + 1).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				return fields.Length > 1 && int.TryParse(fields[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out parentId);
			}
			catch (IOException)
			{
				return false;
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}
		}

		private static HashSet<int> ReadParentIdsFromPs()
		{
			HashSet<int> result = new HashSet<int>();
			try
			{
				ProcessStartInfo info = new ProcessStartInfo("ps", "-A -o ppid=");
				info.UseShellExecute = false;
				info.RedirectStandardOutput = true;
				info.CreateNoWindow = true;
				using (Process ps = Process.Start(info))
				{
					string output = ps.StandardOutput.ReadToEnd();
					ps.WaitForExit(5000);
					foreach (string line in output.Split('\n'))
					{
						int value;
						if (int.TryParse(line.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
						{
							result.Add(value);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
			}

			return result;
		}
	}
}
