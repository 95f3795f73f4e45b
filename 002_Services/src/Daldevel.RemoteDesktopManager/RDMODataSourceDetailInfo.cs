using System;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// The signed-in user's standing on an online data source.
	/// </summary>
	[Serializable]
	public class RDMODataSourceDetailInfo
	{
		public bool IsOwner { get; set; }

		public bool IsAdministrator { get; set; }
	}
}
