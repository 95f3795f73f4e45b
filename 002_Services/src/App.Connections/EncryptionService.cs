using System;
using System.IO;

namespace App.Connections
{
	/// <summary>
	/// Encrypts backups with a password (AppServices.Encryption), with the ciphers of SecurityContext.
	/// </summary>
	public class EncryptionService
	{
		/// <summary>
		/// Encrypts the whole stream; the result is a new stream at its start.
		/// </summary>
		public Stream EncryptStream(Stream source, string password)
		{
			if (source.CanSeek)
			{
				source.Position = 0;
			}

			return SecurityContext.EncryptStream(source, password);
		}

		/// <summary>
		/// Decrypts data made by EncryptStream; null when the password or the data is wrong.
		/// </summary>
		public byte[] DecryptData(byte[] data, string password)
		{
			if (data == null)
			{
				return null;
			}

			try
			{
				return SecurityContext.DecryptBytes(data, password);
			}
			catch (Exception ex)
			{
				ConnectionLogHelper.LogError(ex, false);
				return null;
			}
		}
	}
}
