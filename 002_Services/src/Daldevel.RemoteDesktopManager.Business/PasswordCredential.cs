using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A password record read from a password vault.
	/// </summary>
	public class PasswordCredential
	{
		public PasswordCredential(string domain, string password, string userName, Guid passwordId, string passwordName)
		{
			Domain = domain;
			Password = password;
			UserName = userName;
			PasswordId = passwordId;
			PasswordName = passwordName;
		}

		public string Domain { get; private set; }

		public string Password { get; private set; }

		public string UserName { get; private set; }

		public Guid PasswordId { get; private set; }

		public string PasswordName { get; private set; }
	}
}
