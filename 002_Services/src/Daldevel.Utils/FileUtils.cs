using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Daldevel.Utils
{
	/// <summary>
	/// File and folder helpers.
	/// </summary>
	public static class FileUtils
	{
		#region Paths

		/// <summary>
		/// Joins a folder and a relative path (null parts count as empty). On systems whose separator is '/',
		/// backslashes of the relative part are taken as separators.
		/// </summary>
		public static string Combine(string path1, string path2)
		{
			path1 = StringUtils.NullToEmpty(path1);
			path2 = StringUtils.NullToEmpty(path2);
			if (Path.DirectorySeparatorChar == '/')
			{
				path2 = path2.Replace('\\', '/');
			}

			if (path1.Length == 0)
			{
				return path2;
			}

			if (path2.Length == 0)
			{
				return path1;
			}

			return Path.Combine(path1, path2);
		}

		/// <summary>
		/// The extension with its dot (".txt"), or an empty string when there is none.
		/// </summary>
		public static string GetExtension(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return string.Empty;
			}

			try
			{
				return StringUtils.NullToEmpty(Path.GetExtension(path));
			}
			catch (ArgumentException)
			{
				int dot = path.LastIndexOf('.');
				int separator = Math.Max(path.LastIndexOf('/'), path.LastIndexOf('\\'));
				return dot > separator && dot < path.Length - 1 ? path.Substring(dot) : string.Empty;
			}
		}

		public static string GetFullPath(string path)
		{
			return Path.GetFullPath(path);
		}

		/// <summary>
		/// True when the text can be used as a file path: not empty and free of invalid path characters.
		/// </summary>
		public static bool IsFilePathValid(string path)
		{
			if (string.IsNullOrWhiteSpace(path))
			{
				return false;
			}

			if (path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
			{
				return false;
			}

			try
			{
				string fileName = Path.GetFileName(path);
				return fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
			}
			catch (ArgumentException)
			{
				return false;
			}
		}

		/// <summary>
		/// Replaces each character that is not allowed in a file name (and each control character) with the replacement.
		/// </summary>
		public static string TrimIllegalChars(string fileName, string replacement)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return fileName;
			}

			char[] invalid = Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }).ToArray();
			replacement = StringUtils.NullToEmpty(replacement);
			StringBuilder builder = new StringBuilder(fileName.Length);
			foreach (char c in fileName)
			{
				if (char.IsControl(c) || Array.IndexOf(invalid, c) >= 0)
				{
					builder.Append(replacement);
				}
				else
				{
					builder.Append(c);
				}
			}

			return builder.ToString();
		}

		/// <summary>
		/// Removes the characters that are not allowed in a path, and surrounding blanks and quotes.
		/// </summary>
		public static string TrimIllegalPathChars(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return path;
			}

			char[] invalid = Path.GetInvalidPathChars();
			StringBuilder builder = new StringBuilder(path.Length);
			foreach (char c in path)
			{
				if (Array.IndexOf(invalid, c) < 0)
				{
					builder.Append(c);
				}
			}

			return builder.ToString().Trim().Trim('"').Trim();
		}

		#endregion

		#region Files

		public static string ReadAllText(string path)
		{
			return File.ReadAllText(path);
		}

		public static byte[] ReadAllBytes(string path)
		{
			return File.ReadAllBytes(path);
		}

		/// <summary>
		/// The size of the file in bytes, or -1 when it does not exist or cannot be read.
		/// </summary>
		public static long GetFileSize(string path)
		{
			try
			{
				if (string.IsNullOrEmpty(path))
				{
					return -1;
				}

				FileInfo info = new FileInfo(path);
				return info.Exists ? info.Length : -1;
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex.Message);
				return -1;
			}
		}

		/// <summary>
		/// Sets or clears the read-only attribute of an existing file (on Unix: the write permission bits).
		/// </summary>
		public static void SetFileReadOnly(string path, bool readOnly)
		{
			if (string.IsNullOrEmpty(path) || !File.Exists(path))
			{
				return;
			}

			FileAttributes attributes = File.GetAttributes(path);
			FileAttributes wanted = readOnly ? attributes | FileAttributes.ReadOnly : attributes & ~FileAttributes.ReadOnly;
			if (wanted != attributes)
			{
				File.SetAttributes(path, wanted);
			}
		}

		/// <summary>
		/// A readable name for the type of a file or folder: "File folder" for a folder, "PDF File" for a ".pdf"
		/// file, "File" for a file without extension.
		/// </summary>
		public static string GetFileTypeName(string path)
		{
			if (string.IsNullOrEmpty(path))
			{
				return string.Empty;
			}

			if (Directory.Exists(path))
			{
				return "File folder";
			}

			string extension = GetExtension(path).TrimStart('.');
			if (extension.Length == 0)
			{
				return "File";
			}

			return extension.ToUpper(CultureInfo.InvariantCulture) + " File";
		}

		#endregion

		#region Folders

		/// <summary>
		/// Creates the folder (and its parents). Returns true when it exists afterwards; on failure returns false,
		/// and writes the reason to the trace when logError is set.
		/// </summary>
		public static bool CreateDirectory(string path, bool logError)
		{
			if (string.IsNullOrEmpty(path))
			{
				return false;
			}

			try
			{
				Directory.CreateDirectory(path);
				return Directory.Exists(path);
			}
			catch (Exception ex)
			{
				if (logError)
				{
					Trace.WriteLine(string.Format(CultureInfo.InvariantCulture, "Unable to create the folder {0}: {1}", path, ex.Message));
				}

				return false;
			}
		}

		/// <summary>
		/// Deletes the files of a folder, its sub-folders when recursive, and the folder itself when deleteRoot.
		/// Files and folders whose names are listed in the exclusions (case-insensitive) are kept, and so are the
		/// folders that hold them. Read-only files are made writable first when clearReadOnly. Returns true when
		/// everything that was to go is gone (true for a missing folder); errors are thrown only when throwOnError.
		/// </summary>
		public static bool DeleteDirectory(string path, bool recursive, bool deleteRoot, bool clearReadOnly, bool throwOnError, string[] excludedFiles, string[] excludedDirectories)
		{
			if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
			{
				return true;
			}

			bool result = true;
			bool keptSomething = false;
			string[] files = null;
			string[] directories = null;
			if (!TryDelete(() => { files = Directory.GetFiles(path); directories = Directory.GetDirectories(path); }, throwOnError))
			{
				return false;
			}

			foreach (string file in files)
			{
				if (IsExcluded(Path.GetFileName(file), excludedFiles))
				{
					keptSomething = true;
					continue;
				}

				result &= TryDelete(() =>
				{
					if (clearReadOnly)
					{
						SetFileReadOnly(file, false);
					}

					File.Delete(file);
				}, throwOnError);
			}

			foreach (string directory in directories)
			{
				if (!recursive || IsExcluded(Path.GetFileName(directory), excludedDirectories))
				{
					keptSomething = true;
					continue;
				}

				bool deleted = DeleteDirectory(directory, true, true, clearReadOnly, throwOnError, excludedFiles, excludedDirectories);
				if (Directory.Exists(directory))
				{
					keptSomething = true;
				}

				result &= deleted;
			}

			if (deleteRoot && !keptSomething)
			{
				result &= TryDelete(() => Directory.Delete(path, false), throwOnError);
			}

			return result;
		}

		private static bool IsExcluded(string name, string[] exclusions)
		{
			return exclusions != null && exclusions.Any(item => string.Equals(item, name, StringComparison.OrdinalIgnoreCase));
		}

		private static bool TryDelete(Action delete, bool throwOnError)
		{
			try
			{
				delete();
				return true;
			}
			catch (Exception ex)
			{
				if (throwOnError)
				{
					throw;
				}

				Trace.WriteLine(ex.Message);
				return false;
			}
		}

		#endregion
	}
}
