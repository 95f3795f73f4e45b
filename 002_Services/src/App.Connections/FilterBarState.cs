namespace App.Connections
{
	/// <summary>
	/// The filter bar of the connection list: holds the filter text and hands it to the dialogs' local filter.
	/// </summary>
	public class FilterBarState
	{
		private readonly DialogService dialogs;

		public FilterBarState(DialogService dialogs)
		{
			this.dialogs = dialogs;
		}

		public string FilterText { get; set; }

		public void ApplyFilter()
		{
			dialogs.LocalFilter = FilterText ?? string.Empty;
		}

		/// <summary>
		/// Redraws the list of recent filters; the console form shows none.
		/// </summary>
		public void RefreshRecent()
		{
		}
	}
}
