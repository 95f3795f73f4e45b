namespace RemoteDesktopManager.AddOn
{
	/// <summary>
	/// Data embedded in an entry as a private attachment: either a file (<see cref="Path"/>) or bytes (<see cref="Data"/>),
	/// tagged with the sub type that finds it again.
	/// </summary>
	public class EmbeddedDataInfo
	{
		public EmbeddedDataInfo()
		{
		}

		public EmbeddedDataInfo(string path, string subType)
		{
			Path = path;
			SubType = subType;
		}

		/// <summary>The file to attach; empty when the data is in <see cref="Data"/>.</summary>
		public string Path { get; set; }

		/// <summary>The bytes to attach when there is no file.</summary>
		public byte[] Data { get; set; }

		public string SubType { get; set; }
	}
}
