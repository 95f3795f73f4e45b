namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Answer to a credentials prompt.
	/// </summary>
	public class CredentialResult
	{
		public bool Canceled { get; set; }

		/// <summary>
		/// Same as <see cref="Canceled"/>.
		/// </summary>
		public bool Cancel
		{
			get { return Canceled; }
			set { Canceled = value; }
		}

		public string UserName { get; set; }

		public string Domain { get; set; }

		public string Password { get; set; }
	}
}
