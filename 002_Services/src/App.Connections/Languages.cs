namespace App.Connections
{
	/// <summary>
	/// Messages shown while the entries are upgraded.
	/// </summary>
	public static class Languages
	{
		public static class Translation
		{
			/// <summary>
			/// Followed by the number of the upgrade step.
			/// </summary>
			public const string StateUpgrade_ = "Upgrading the entries, step ";
		}
	}
}
