namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Outcome of a credentials prompt for an entry: whether the user answered, the credentials given and, for
	/// providers that pick a stored credential, the value picked.
	/// </summary>
	public class ConnectionContext
	{
		public ConnectionContext()
		{
			CredentialDynamicParameter = new DynamicParameter();
		}

		public bool IsConnected { get; set; }

		public CredentialResult Credentials { get; set; }

		public DynamicParameter CredentialDynamicParameter { get; set; }

		/// <summary>
		/// A value picked in the prompt (such as the id of a vault password) and whether one was picked.
		/// </summary>
		public class DynamicParameter
		{
			public bool Result { get; set; }

			public string Value { get; set; }
		}
	}
}
