using System;
using System.Collections;

namespace Daldevel.Utils
{
	/// <summary>
	/// Array helpers.
	/// </summary>
	public static class ArrayUtils
	{
		/// <summary>
		/// A new empty string array.
		/// </summary>
		public static string[] Empty
		{
			get { return new string[0]; }
		}

		public static bool IsNullOrEmpty<T>(T[] array)
		{
			return array == null || array.Length == 0;
		}

		public static bool IsNullOrEmpty(ICollection collection)
		{
			return collection == null || collection.Count == 0;
		}

		/// <summary>
		/// True when the array holds an item equal to the value.
		/// </summary>
		public static bool Exists<T>(T[] array, T value)
		{
			if (array == null)
			{
				return false;
			}

			return Array.IndexOf(array, value) >= 0;
		}

		/// <summary>
		/// The items of both arrays, the first one's first; a null array counts as empty.
		/// </summary>
		public static T[] Concat<T>(T[] first, T[] second)
		{
			if (first == null)
			{
				first = new T[0];
			}

			if (second == null)
			{
				second = new T[0];
			}

			T[] result = new T[first.Length + second.Length];
			Array.Copy(first, 0, result, 0, first.Length);
			Array.Copy(second, 0, result, first.Length, second.Length);
			return result;
		}

		/// <summary>
		/// The bytes as lower-case hexadecimal text (the usual text form of a hash).
		/// </summary>
		public static string BytesToString(byte[] data)
		{
			return StringUtils.ByteArrayToHexString(data);
		}
	}
}
