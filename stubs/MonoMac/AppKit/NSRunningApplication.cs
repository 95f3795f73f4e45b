// Stand-in for MonoMac's AppKit.NSRunningApplication: macOS Cocoa is the host and is not rebuilt.
// The running applications of the main bundle are the processes of this machine that run this program
// (run by the same runtime as this process, with the program's executable on their command line, read from /proc:
// this copy of it when the path is full), this process always among them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using MonoMac.Foundation;

namespace MonoMac.AppKit
{
	public class NSRunningApplication : NSObject
	{
		/// <summary>The file name of the program that the main bundle runs.</summary>
		const string ExecutableName = "RemoteDesktopManager.exe";

		readonly int processIdentifier;

		NSRunningApplication(int processIdentifier)
		{
			this.processIdentifier = processIdentifier;
		}

		public int ProcessIdentifier
		{
			get { return processIdentifier; }
		}

		public static NSRunningApplication[] GetRunningApplications(string bundleIdentifier)
		{
			List<NSRunningApplication> running = new List<NSRunningApplication>();
			if (!string.Equals(bundleIdentifier, NSBundle.MainBundle.BundleIdentifier, StringComparison.Ordinal))
			{
				return running.ToArray();
			}

			string executable = Path.Combine(NSBundle.MainBundle.BundlePath, ExecutableName);
			string runtime = ReadRuntime("self");
			int current = Process.GetCurrentProcess().Id;
			running.Add(new NSRunningApplication(current));
			foreach (Process process in Process.GetProcesses())
			{
				if (process.Id != current && RunsProgram(process.Id, executable, runtime))
				{
					running.Add(new NSRunningApplication(process.Id));
				}
			}

			return running.ToArray();
		}

		/// <summary>The application of the process <paramref name="pid"/>; null when no such process runs.</summary>
		public static NSRunningApplication GetRunningApplication(int pid)
		{
			try
			{
				return new NSRunningApplication(Process.GetProcessById(pid).Id);
			}
			catch (ArgumentException)
			{
				return null;
			}
		}

		/// <summary>The windows of another process can't be brought forward here: activation has nothing to do and succeeds.</summary>
		public bool Activate(NSApplicationActivationOptions options)
		{
			return true;
		}

		[DllImport("libc", SetLastError = true)]
		static extern int readlink(string path, byte[] buffer, int size);

		static string ReadRuntime(string process)
		{
			try
			{
				byte[] target = new byte[4096];
				int length = readlink("/proc/" + process + "/exe", target, target.Length);
				return length > 0 ? System.Text.Encoding.UTF8.GetString(target, 0, length) : null;
			}
			catch (Exception)
			{
				return null;
			}
		}

		static bool RunsProgram(int processIdentifier, string executable, string runtime)
		{
			string commandLine;
			try
			{
				if (ReadRuntime(processIdentifier.ToString()) != runtime)
				{
					return false;
				}

				commandLine = File.ReadAllText("/proc/" + processIdentifier + "/cmdline");
			}
			catch (Exception)
			{
				return false;
			}

			foreach (string argument in commandLine.Split('\0'))
			{
				if (string.Equals(Path.GetFileName(argument), ExecutableName, StringComparison.OrdinalIgnoreCase))
				{
					return !Path.IsPathRooted(argument) || string.Equals(Path.GetFullPath(argument), executable, StringComparison.Ordinal);
				}
			}

			return false;
		}
	}
}
