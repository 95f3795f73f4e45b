// Replacement for Rebex.Net.SshPrivateKey (Rebex is a paid library that can't be had): a private key
// (OpenSSH, PEM or PuTTY format, optionally protected by a pass phrase), read by SSH.NET.
using System.IO;
using Renci.SshNet;

namespace Rebex.Net
{
	public class SshPrivateKey
	{
		public SshPrivateKey(string fileName, string password)
		{
			KeyFile = new PrivateKeyFile(fileName, string.IsNullOrEmpty(password) ? null : password);
		}

		public SshPrivateKey(byte[] data, string password)
		{
			using (MemoryStream stream = new MemoryStream(data))
			{
				KeyFile = new PrivateKeyFile(stream, string.IsNullOrEmpty(password) ? null : password);
			}
		}

		internal PrivateKeyFile KeyFile { get; private set; }
	}
}
