using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Answer of a server call that returns one value.
	/// </summary>
	[Serializable]
	public class InfoDataEntity<T> : BaseResultEntity
	{
		public T Data { get; set; }
	}
}
