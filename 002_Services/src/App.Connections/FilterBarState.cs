namespace App.Connections
{
	/// <summary>
	/// The filter bar of the connection list: holds the filter text and hands it to the dialogs' local filter.
	/// </summary>
	public class FilterBarState
	{
		private readonly DialogService dialogs;
		private string recentFilter;

		public FilterBarState(DialogService dialogs)
		{
			this.dialogs = dialogs;
		}

		public string FilterText { get; set; }

		/// <summary>
		/// The last filter applied.
		/// </summary>
		public string RecentFilter
		{
			get { return recentFilter; }
		}

		public void ApplyFilter()
		{
			dialogs.LocalFilter = FilterText ?? string.Empty;
			recentFilter = dialogs.LocalFilter;
		}

		public void RefreshRecent()
		{
			recentFilter = FilterText ?? string.Empty;
		}
	}
}
