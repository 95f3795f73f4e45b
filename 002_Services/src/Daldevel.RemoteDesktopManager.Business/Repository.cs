using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A repository (vault) the current user has access to; Guid.Empty is the default repository.
	/// </summary>
	public class Repository
	{
		public Repository()
		{
		}

		public Repository(Guid id)
		{
			ID = id;
		}

		public Guid ID { get; set; }
	}
}
