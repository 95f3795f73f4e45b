using System;
using System.Diagnostics;
using System.Globalization;
using Microsoft.Win32;

namespace Daldevel.Utils
{
	/// <summary>
	/// Reads values from the registry (under Mono: its file-backed registry).
	/// </summary>
	public static class RegistryUtils
	{
		/// <summary>
		/// The value as text, or null when the key or the value does not exist or cannot be read.
		/// </summary>
		public static string GetStringValue(RegistryKey root, string keyPath, string valueName)
		{
			object value = GetValue(root, keyPath, valueName);
			if (value == null)
			{
				return null;
			}

			string[] lines = value as string[];
			if (lines != null)
			{
				return string.Join(Environment.NewLine, lines);
			}

			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The value as an integer, or null when it does not exist or is not a number.
		/// </summary>
		public static int? GetIntegerValue(RegistryKey root, string keyPath, string valueName)
		{
			object value = GetValue(root, keyPath, valueName);
			if (value == null)
			{
				return null;
			}

			if (value is int)
			{
				return (int)value;
			}

			if (value is long)
			{
				return unchecked((int)(long)value);
			}

			int result;
			if (int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
			{
				return result;
			}

			return null;
		}

		private static object GetValue(RegistryKey root, string keyPath, string valueName)
		{
			if (root == null || string.IsNullOrEmpty(keyPath))
			{
				return null;
			}

			try
			{
				using (RegistryKey key = root.OpenSubKey(keyPath, false))
				{
					return key == null ? null : key.GetValue(valueName);
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
				return null;
			}
		}
	}
}
