using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A variable defined in the data source settings ($NAME$ in entries is replaced by its value).
	/// </summary>
	[Serializable]
	public class DataSourceVariable
	{
		public string Name { get; set; }

		public string Value { get; set; }
	}
}
