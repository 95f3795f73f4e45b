namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// How an entry is to be opened.
	/// </summary>
	public class OpenConnectionParameter
	{
		public OpenConnectionParameter()
			: this(OpenConnectionMode.Default)
		{
		}

		public OpenConnectionParameter(OpenConnectionMode mode)
		{
			Mode = mode;
			FocusApplication = true;
		}

		public OpenConnectionMode Mode { get; set; }

		/// <summary>Bring the application to the front once the entry is open.</summary>
		public bool FocusApplication { get; set; }

		/// <summary>The entry is opened through this jump host entry.</summary>
		public Connection Jump { get; set; }

		public OpenConnectionParameter Copy()
		{
			return (OpenConnectionParameter)MemberwiseClone();
		}
	}
}
