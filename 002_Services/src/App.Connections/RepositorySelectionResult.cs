using Daldevel.RemoteDesktopManager.Business.Entities;

namespace App.Connections
{
	/// <summary>
	/// Answer to the choice of a repository.
	/// </summary>
	public class RepositorySelectionResult
	{
		public bool Canceled { get; set; }

		public RepositoryEntity Repository { get; set; }
	}
}
