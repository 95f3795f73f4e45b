namespace App.Connections
{
	/// <summary>
	/// What an export to a file did: the file and the number of entries written, or why it failed.
	/// </summary>
	public class ExportResult
	{
		public string FileName { get; set; }

		public int Count { get; set; }

		/// <summary>Why the export failed; null when it succeeded.</summary>
		public string Error { get; set; }
	}
}
