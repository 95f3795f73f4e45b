using System;
using System.Security;
using Daldevel.Utils;

namespace App.Connections
{
	/// <summary>
	/// The signed-in user of a server data source and the encryption of its saved password (AppServices.Security).
	/// </summary>
	public class SecurityService
	{
		public string UserName { get; set; }

		public SecureString UserPassword { get; set; }

		/// <summary>
		/// The id of the signed-in user (the same as SecurityContext.UserInfoID).
		/// </summary>
		public Guid? UserID
		{
			get { return SecurityContext.UserInfoID; }
		}

		public SecureString ProtectPassword(string password)
		{
			return StringUtils.ToSecureString(password);
		}

		public string Encrypt(string value, string key)
		{
			return AppServices.Manager.EncryptWithKey(value, key);
		}

		/// <summary>
		/// Decrypts a value made by Encrypt; empty when the key or the data is wrong.
		/// </summary>
		public string Decrypt(string value, string key)
		{
			try
			{
				return AppServices.Manager.DecryptWithKey(value, key);
			}
			catch (Exception ex)
			{
				ConnectionLogHelper.WriteDebugLog("Unable to decrypt: " + ex.Message, Daldevel.RemoteDesktopManager.DebugLevel.Security, false);
				return string.Empty;
			}
		}
	}
}
