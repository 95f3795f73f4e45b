using System;
using System.Data;

namespace Daldevel.Utils
{
	/// <summary>
	/// Reads columns of a data reader that may hold database nulls.
	/// </summary>
	public static class DataUtils
	{
		public static string ReadString(IDataReader reader, int index)
		{
			return reader.IsDBNull(index) ? null : Convert.ToString(reader.GetValue(index));
		}

		public static int ReadInt(IDataReader reader, int index, int defaultValue)
		{
			return reader.IsDBNull(index) ? defaultValue : Convert.ToInt32(reader.GetValue(index));
		}
	}
}
