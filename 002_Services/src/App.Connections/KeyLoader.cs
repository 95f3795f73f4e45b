using System;
using System.Text;
using Rebex.Net;

namespace App.Connections
{
	/// <summary>
	/// Loads the SSH private key of an entry: from its file when one is named, else from the key data kept in the entry.
	/// </summary>
	public static class KeyLoader
	{
		/// <summary>
		/// The key, or null (the error is logged) when it cannot be read or the pass phrase is wrong.
		/// </summary>
		public static SshPrivateKey LoadPrivateKey(string fileName, string privateKeyData, string passPhrase)
		{
			try
			{
				if (!string.IsNullOrEmpty(fileName))
				{
					return new SshPrivateKey(fileName, passPhrase);
				}

				return new SshPrivateKey(Encoding.UTF8.GetBytes(privateKeyData ?? string.Empty), passPhrase);
			}
			catch (Exception ex)
			{
				AppServices.ErrorLogger.LogError(ex);
				return null;
			}
		}
	}
}
