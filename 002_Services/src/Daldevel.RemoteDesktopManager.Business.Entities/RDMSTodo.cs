using System;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// A to-do item sent to a Remote Desktop Manager Server.
	/// </summary>
	[Serializable]
	public class RDMSTodo : TodoEntity
	{
		public TodoEntity TodoEntity()
		{
			return ResultConverter.CopyProperties(this, new TodoEntity());
		}
	}
}
