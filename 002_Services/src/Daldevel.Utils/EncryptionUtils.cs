using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Daldevel.Utils
{
	/// <summary>
	/// Hashing and password-based encryption helpers.
	/// Encryption is AES-256 in CBC mode with PKCS7 padding; the key is derived from the password with
	/// PBKDF2 (Rfc2898DeriveBytes, HMAC-SHA1) over a random salt. The cipher data is laid out as
	/// salt (16 bytes) + IV (16 bytes) + cipher text; text results are that data in base 64.
	/// </summary>
	public static class EncryptionUtils
	{
		private const int SaltSize = 16;
		private const int KeySize = 32;
		private const int BlockSize = 16;
		private const int Iterations = 1000;

		#region Hashes

		/// <summary>
		/// MD5 of the UTF-8 text, as lower-case hexadecimal (empty for empty text).
		/// </summary>
		public static string CreateMD5Hash(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return string.Empty;
			}

			using (MD5 md5 = MD5.Create())
			{
				return StringUtils.ByteArrayToHexString(md5.ComputeHash(Encoding.UTF8.GetBytes(text)));
			}
		}

		/// <summary>
		/// SHA-256 of the UTF-8 text, as lower-case hexadecimal (empty for empty text).
		/// </summary>
		public static string CreateSHAHash(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return string.Empty;
			}

			using (SHA256 sha = SHA256.Create())
			{
				return StringUtils.ByteArrayToHexString(sha.ComputeHash(Encoding.UTF8.GetBytes(text)));
			}
		}

		/// <summary>
		/// A new random salt of 16 bytes, in base 64 (for salted password hashes).
		/// </summary>
		public static string GenerateSalt()
		{
			byte[] salt = new byte[SaltSize];
			using (RandomNumberGenerator random = RandomNumberGenerator.Create())
			{
				random.GetBytes(salt);
			}

			return Convert.ToBase64String(salt);
		}

		#endregion

		#region Encryption

		/// <summary>
		/// Encrypts the UTF-8 text with the password; returns base 64 (null stays null, empty stays empty).
		/// </summary>
		public static string Encrypt(string plainText, string password)
		{
			if (string.IsNullOrEmpty(plainText))
			{
				return plainText;
			}

			return Convert.ToBase64String(Encrypt(Encoding.UTF8.GetBytes(plainText), password));
		}

		/// <summary>
		/// Encrypts the rest of the stream with the password; returns a new stream positioned at its start.
		/// </summary>
		public static Stream Encrypt(Stream plainStream, string password)
		{
			if (plainStream == null)
			{
				return null;
			}

			byte[] plain;
			using (MemoryStream buffer = new MemoryStream())
			{
				plainStream.CopyTo(buffer);
				plain = buffer.ToArray();
			}

			return new MemoryStream(Encrypt(plain, password));
		}

		public static byte[] Encrypt(byte[] plainData, string password)
		{
			if (plainData == null)
			{
				return null;
			}

			byte[] salt = new byte[SaltSize];
			using (RandomNumberGenerator random = RandomNumberGenerator.Create())
			{
				random.GetBytes(salt);
			}

			using (Aes aes = CreateAes(password, salt))
			{
				aes.GenerateIV();
				using (MemoryStream output = new MemoryStream())
				{
					output.Write(salt, 0, salt.Length);
					output.Write(aes.IV, 0, aes.IV.Length);
					using (ICryptoTransform encryptor = aes.CreateEncryptor())
					using (CryptoStream cryptoStream = new CryptoStream(output, encryptor, CryptoStreamMode.Write))
					{
						cryptoStream.Write(plainData, 0, plainData.Length);
						cryptoStream.FlushFinalBlock();
						return output.ToArray();
					}
				}
			}
		}

		/// <summary>
		/// Decrypts base 64 text made by Encrypt(string, string) (null stays null, empty stays empty).
		/// Throws CryptographicException for a wrong password or damaged data.
		/// </summary>
		public static string Decrypt(string cipherText, string password)
		{
			if (string.IsNullOrEmpty(cipherText))
			{
				return cipherText;
			}

			return Encoding.UTF8.GetString(Decrypt(Convert.FromBase64String(cipherText), password));
		}

		/// <summary>
		/// Decrypts data made by Encrypt(byte[], string) or Encrypt(Stream, string).
		/// Throws CryptographicException for a wrong password or damaged data.
		/// </summary>
		public static byte[] Decrypt(byte[] cipherData, string password)
		{
			if (cipherData == null)
			{
				return null;
			}

			if (cipherData.Length < SaltSize + BlockSize * 2 || (cipherData.Length - SaltSize) % BlockSize != 0)
			{
				throw new CryptographicException("The encrypted data is not valid.");
			}

			byte[] salt = new byte[SaltSize];
			byte[] iv = new byte[BlockSize];
			Array.Copy(cipherData, 0, salt, 0, SaltSize);
			Array.Copy(cipherData, SaltSize, iv, 0, BlockSize);
			int offset = SaltSize + BlockSize;

			using (Aes aes = CreateAes(password, salt))
			{
				aes.IV = iv;
				using (ICryptoTransform decryptor = aes.CreateDecryptor())
				{
					return decryptor.TransformFinalBlock(cipherData, offset, cipherData.Length - offset);
				}
			}
		}

		private static Aes CreateAes(string password, byte[] salt)
		{
			Aes aes = Aes.Create();
			aes.KeySize = KeySize * 8;
			aes.BlockSize = BlockSize * 8;
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			using (Rfc2898DeriveBytes derived = new Rfc2898DeriveBytes(StringUtils.NullToEmpty(password), salt, Iterations))
			{
				aes.Key = derived.GetBytes(KeySize);
			}

			return aes;
		}

		#endregion
	}
}
