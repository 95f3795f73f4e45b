/*
 * Keeps the user's saved smart searches in the app's configuration list. It saves, renames or
 * replaces, imports and exports them, and runs a saved search against the open connections. A
 * fixed set of handlers, one looked up per search item type, is built once when the class is first
 * used. On import, entries whose names already exist go through an overwrite prompt and then
 * UpdateSearch. New entries are appended to the list.
 */
using System.Linq;
namespace App.Connections
{
	using System;
	using System.Collections.Generic;
	using Daldevel.RemoteDesktopManager;
	using Daldevel.RemoteDesktopManager.Business;
	
	public static class SavedSearchManager
	{
		/// <summary>
		/// Filled once by the static constructor and never changed afterwards; GetHandler scans it
		/// in this order.
		/// </summary>
		private static readonly List<ISearchItemHandler> handlers;
		static SavedSearchManager()
		{
			handlers = new List<ISearchItemHandler>();
			handlers.Add(new SearchItemHandler01());
			handlers.Add(new SearchItemHandler02());
			handlers.Add(new SearchItemHandler03());
			handlers.Add(new SearchItemHandler04());
			handlers.Add(new SearchItemHandler05());
			handlers.Add(new SearchItemHandler06());
			handlers.Add(new SearchItemHandler07());
			handlers.Add(new SearchItemHandler08());
			handlers.Add(new SearchItemHandler09());
			handlers.Add(new SearchItemHandler10());
			handlers.Add(new SearchItemHandler11());
			handlers.Add(new SearchItemHandler12());
			handlers.Add(new SearchItemHandler13());
			handlers.Add(new SearchItemHandler14());
			handlers.Add(new SearchItemHandler15());
			handlers.Add(new SearchItemHandler16());
			handlers.Add(new SearchItemHandler17());
			handlers.Add(new SearchItemHandler18());
		}
		
		/// <summary>
		/// ToArray gives a new copy on each call, so callers cannot change the registered handler
		/// list.
		/// </summary>
		public static ISearchItemHandler[] Handlers
		{
			get
			{
				return handlers.ToArray();
			}
		}
		
		/// <summary>
		/// Sets the name and description on the caller's object itself, then appends it without
		/// checking for a duplicate name.
		/// </summary>
		public static void SaveSearch(SearchItemParameters parameters, string name, string description)
		{
			parameters.Name = name;
			parameters.Description = description;
			AppConfig.ActionQueueSettings.SavedSearchItemParametersList.Add(parameters);
		}
		
		/// <summary>
		/// If parameters has no name, the entry is found by the name argument; otherwise it is
		/// found by parameters' own name. For example, parameters named "A" with name "B" finds the
		/// entry "A" and stores newParameters there under the name "B". If nothing matches, the
		/// list is left unchanged and a new empty object is returned. A null parameters throws
		/// here.
		/// </summary>
		public static SearchItemParameters UpdateSearch(SearchItemParameters parameters, SearchItemParameters newParameters, string name, string description)
		{
			var context = new NameMatchContext();
			context.Name = name;
			context.Parameters = parameters;
			var index = (context.Parameters.Name == null) ? AppConfig.ActionQueueSettings.SavedSearchItemParametersList.FindIndex(context.MatchesName) : AppConfig.ActionQueueSettings.SavedSearchItemParametersList.FindIndex(context.MatchesParameterName);
			if (index != -1)
			{
				newParameters.Name = context.Name;
				newParameters.Description = description;
				AppConfig.ActionQueueSettings.SavedSearchItemParametersList[index] = newParameters;
				return newParameters;
			}
			return new SearchItemParameters();
		}
		
		public static void SerializeSearches(string fileName, SearchItemParameters[] parameters)
		{
			// A null file name exports nothing, with no error.
			if (fileName == null)
			{
				return;
			}
			Serializer.SerializeToFile(fileName, parameters);
		}
		
		/// <summary>
		/// Returns the first registered handler whose type matches, or null if none does.
		/// </summary>
		public static ISearchItemHandler GetHandler(SearchItemType searchItemType)
		{
			ISearchItemHandler handler;
			using (List<ISearchItemHandler>.Enumerator enumerator = handlers.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					handler = enumerator.Current;
					if (handler.SearchItemType == searchItemType)
					{
						return handler;
					}
				}
			}
			return null;
		}
		
		public static void LoadSearches(string fileName)
		{
			try
			{
				SearchItemParameters[] searches = Serializer.Deserialize(fileName, typeof(SearchItemParameters[])) as SearchItemParameters[];
				if (searches == null)
				{
					return;
				}
				// The action carries over between items. After the "no prompt" result, later
				// duplicates are overwritten without asking. After the skip result, the prompt
				// appears again for the next duplicate.
				OverrideMessageAction action = OverrideMessageAction.Ask;
				SearchItemParameters[] items = searches;
				for (int i = 0; i < items.Length; i++)
				{
					var context = new ExistingNameContext();
					context.Parameters = items[i];
					if (action != OverrideMessageAction.DoNotAsk && SearchNameExists(context.Parameters.Name))
					{
						if (action == OverrideMessageAction.SkipAll)
						{
							continue;
						}
						string message = string.Format(ErrorMessages.TheNameXAlreadyExistsDoYouWantToOverrideIt, context.Parameters.Name);
						// A dialog result not listed in the switch leaves the action unchanged, so
						// the item is then overwritten.
						switch (AppServices.Dialogs.ShowCustomDialog(ImageLoader.LoadImage(ImageKeys.StatusWarningLarge), message, Labels.butNo, 
							Labels.butYesToAll, Labels.butYes, string.Empty))
						{
							case DialogResult.Button3:
								action = OverrideMessageAction.Ask;
								break;
							case DialogResult.Button1:
								action = OverrideMessageAction.Skip;
								break;
							case DialogResult.Button2:
								action = OverrideMessageAction.DoNotAsk;
								break;
						}
						switch (action)
						{
							case OverrideMessageAction.Skip:
							case OverrideMessageAction.SkipAll:
								continue;
							case OverrideMessageAction.Cancel:
								return;
						}
					}
					// Reached for new names and for duplicates the user chose to overwrite. The
					// existing entry is replaced in place through UpdateSearch, keeping its
					// position in the list.
					if (SearchNameExists(context.Parameters.Name))
					{
						var existing = AppConfig.ActionQueueSettings.SavedSearchItemParametersList.Find(context.MatchesName);
						var updated = UpdateSearch(existing, context.Parameters, context.Parameters.Name, context.Parameters.Description);
						continue;
					}
					AppConfig.ActionQueueSettings.SavedSearchItemParametersList.Add(context.Parameters);
				}
			}
			catch (Exception ex)
			{
				bool logged = ConnectionLogHelper.LogException(ex);
				bool shown = AppServices.Dialogs.ShowErrorMessage(ErrorMessages.UnableToLoadTheData, false);
			}
		}
		
		/// <summary>
		/// Checks the array view of the saved searches with plain string equality, which is
		/// case-sensitive; a null name matches an entry whose name is null.
		/// </summary>
		public static bool SearchNameExists(string name)
		{
			foreach (SearchItemParameters parameters in AppConfig.ActionQueueSettings.SavedSearchItemParametersArray)
			{
				if (parameters.Name == name)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Only one level of children is searched. Each top-level connection's matching children
		/// are added before the connection itself, so children come before their parent in the
		/// result.
		/// </summary>
		public static Connection[] FindConnections(SearchItemParameters parameters)
		{
			List<Connection> result = new List<Connection>();
			foreach (Connection connection in AppServices.UiState.Connections)
			{
				if (parameters.SubConnectionMode != SearchItemSubConnectionMode.OnlyConnections)
				{
					foreach (Connection child in connection.Children)
					{
						if (MatchesAll(child, parameters))
						{
							result.Add(child);
						}
					}
				}
				if (MatchesAll(connection, parameters))
				{
					result.Add(connection);
				}
			}
			return result.ToArray();
		}
		
		/// <summary>
		/// A search with no criteria matches nothing. Otherwise every criterion must match, and
		/// checking stops at the first one that fails.
		/// </summary>
		private static bool MatchesAll(Connection connection, SearchItemParameters parameters)
		{
			if (!parameters.Data.Any())
			{
				return false;
			}
			foreach (SearchItemData data in parameters.Data)
			{
				if (!data.IsMatch(connection))
				{
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Holds the values used by the FindIndex predicates in UpdateSearch; null list items never
		/// match.
		/// </summary>
		private sealed class NameMatchContext
		{
			internal string Name;
			internal SearchItemParameters Parameters;
			
			public NameMatchContext()
			{
			}
			
			internal bool MatchesName(SearchItemParameters item)
			{
				return item != null && item.Name == Name;
			}
			
			internal bool MatchesParameterName(SearchItemParameters item)
			{
				return item != null && item.Name == Parameters.Name;
			}
		}
		
		private sealed class ExistingNameContext
		{
			internal SearchItemParameters Parameters;
			
			public ExistingNameContext()
			{
			}
			
			internal bool MatchesName(SearchItemParameters item)
			{
				return item != null && item.Name == Parameters.Name;
			}
		}
	}
}
