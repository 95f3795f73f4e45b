namespace Daldevel.RemoteDesktopManager.Properties
{
	/// <summary>
	/// Texts of the data source information reports and messages of the data sources.
	/// </summary>
	public static class Resources
	{
		/// <summary>
		/// Opens the size part that follows a percentage.
		/// </summary>
		public const string KiloOctet = " (";

		public const string close_parenthese = ")";

		public const string DataSources_InfoUnit_0_Of_1 = "{0} of {1}";

		public const string DataSources_InfoUnit_0_File = "{0} file(s)";

		public const string DataSources_Unlimited = "Unlimited";

		public const string LastUpdate = "Last update";

		public const string lblDataSourceID = "Data source ID";

		public const string Now = "Now";

		/// <summary>
		/// Messages of the data sources.
		/// </summary>
		public static class LocalizedMessages
		{
			public const string S3Message_AmazonS3Client = "Amazon S3 client";

			public const string S3Message_AmazonS3ClientCrashed = "The Amazon S3 client stopped on an unknown error.";

			public const string S3Message_NetworkProblem = "Network problem";
		}
	}
}
