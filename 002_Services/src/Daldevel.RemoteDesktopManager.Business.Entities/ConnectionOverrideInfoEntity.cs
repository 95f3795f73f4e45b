using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// The entry overrides of a user (XML of the overridden values), as the server keeps them.
	/// </summary>
	[Serializable]
	public class ConnectionOverrideInfoEntity
	{
		/// <summary>
		/// Id of the user the overrides belong to.
		/// </summary>
		public Guid ID { get; set; }

		public string Data { get; set; }
	}
}
