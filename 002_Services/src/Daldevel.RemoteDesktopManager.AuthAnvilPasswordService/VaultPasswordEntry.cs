using System;

namespace Daldevel.RemoteDesktopManager.AuthAnvilPasswordService
{
	/// <summary>
	/// A password of the AuthAnvil Password Server as the password list shows it: vault, name, whether it is private, and its id.
	/// </summary>
	public class VaultPasswordEntry
	{
		public VaultPasswordEntry(string vaultName, string passwordName, bool isPrivate, Guid passwordId)
		{
			VaultName = vaultName;
			PasswordName = passwordName;
			IsPrivate = isPrivate;
			PasswordId = passwordId;
		}

		public string VaultName { get; private set; }

		public string PasswordName { get; private set; }

		public bool IsPrivate { get; private set; }

		public Guid PasswordId { get; private set; }

		public override string ToString()
		{
			return string.IsNullOrEmpty(VaultName) ? PasswordName : VaultName + "\\" + PasswordName;
		}
	}
}
