using System;

namespace App.Connections
{
	/// <summary>
	/// Encrypts the secrets kept in the settings (AppServices.Crypto) with the ciphers of SecurityContext.
	/// </summary>
	public class CryptoService
	{
		/// <summary>
		/// Key of this user on this machine (DOMAIN\user).
		/// </summary>
		public string MachineKey
		{
			get { return Environment.UserDomainName + "\\" + Environment.UserName; }
		}

		public string Encrypt(string value, string secret)
		{
			return SecurityContext.EncryptString(value, secret);
		}

		public string Decrypt(string value, string secret)
		{
			return SecurityContext.DecryptString(value, secret);
		}
	}
}
