using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Answer of a server call that returns a list of values.
	/// </summary>
	[Serializable]
	public class InfoMultipleDataEntity<T> : BaseResultEntity
	{
		public T[] Data { get; set; }
	}
}
