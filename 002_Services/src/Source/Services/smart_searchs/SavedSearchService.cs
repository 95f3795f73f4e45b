/*
 * Exposes the saved-search operations as an instance service with a display name, for code that
 * works through ISavedSearchStore or INamed.
 */
namespace App.Connections
{
	/// <summary>
	/// Keeps no state; every member passes the call straight to SavedSearchManager, so all
	/// instances share the same configuration list.
	/// </summary>
	public class SavedSearchService : ISavedSearchStore, INamed
	{
		public SavedSearchService()
		{
		}
		
		public string DisplayName
		{
			get
			{
				// This fixed text is the only value the service provides itself.
				return "Smart search";
			}
		}
		
		public void SaveSearch(Daldevel.RemoteDesktopManager.Business.SearchItemParameters parameters, string name, string description)
		{
			SavedSearchManager.SaveSearch(parameters, name, description);
		}
		
		public Daldevel.RemoteDesktopManager.Business.SearchItemParameters UpdateSearch(Daldevel.RemoteDesktopManager.Business.SearchItemParameters parameters, Daldevel.RemoteDesktopManager.Business.SearchItemParameters newParameters, string name, string description)
		{
			// Passes back the manager's result, which is a new empty object when no saved entry
			// matched.
			return SavedSearchManager.UpdateSearch(parameters, newParameters, name, description);
		}
		
		public void SerializeSearches(string fileName, Daldevel.RemoteDesktopManager.Business.SearchItemParameters[] parameters)
		{
			SavedSearchManager.SerializeSearches(fileName, parameters);
		}
		
		public ISearchItemHandler GetHandler(Daldevel.RemoteDesktopManager.SearchItemType searchItemType)
		{
			return SavedSearchManager.GetHandler(searchItemType);
		}
		
		public void LoadSearches(string fileName)
		{
			// Duplicate-name prompts and load errors are shown as dialogs by the manager, not
			// thrown to the caller.
			SavedSearchManager.LoadSearches(fileName);
		}
		
		public bool SearchNameExists(string name)
		{
			return SavedSearchManager.SearchNameExists(name);
		}
		
		public Daldevel.RemoteDesktopManager.Business.Connection[] FindConnections(Daldevel.RemoteDesktopManager.Business.SearchItemParameters parameters)
		{
			return SavedSearchManager.FindConnections(parameters);
		}
	}
}
