using System;
using System.Security.Cryptography;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// One-time passwords: HOTP (RFC 4226) and TOTP (RFC 6238) with HMAC-SHA1, secrets in Base32 (RFC 4648)
	/// as used by Google Authenticator.
	/// </summary>
	public static class OtpTools
	{
		private const string Base32Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";

		/// <summary>
		/// Time step of authenticator applications, in seconds.
		/// </summary>
		public const int DefaultTimeStep = 30;

		public const int DefaultDigits = 6;

		/// <summary>
		/// A new random secret of 160 bits, in Base32 (32 characters).
		/// </summary>
		public static string CreateRandomCode()
		{
			byte[] secret = new byte[20];
			using (RandomNumberGenerator random = RandomNumberGenerator.Create())
			{
				random.GetBytes(secret);
			}

			return ToBase32(secret);
		}

		/// <summary>
		/// The one-time code of a secret for the current time window of the given length in minutes
		/// (the code sent by e-mail or SMS: it stays the same until the window ends).
		/// </summary>
		public static string Encrypt(string key, int intervalMinutes)
		{
			int step = intervalMinutes > 0 ? intervalMinutes * 60 : DefaultTimeStep;
			return ComputeTotp(key, DateTime.UtcNow, step, DefaultDigits);
		}

		/// <summary>
		/// TOTP of a Base32 secret at the given time (RFC 6238).
		/// </summary>
		public static string ComputeTotp(string base32Secret, DateTime time, int stepSeconds, int digits)
		{
			long counter = GetTimeCounter(time, stepSeconds);
			return ComputeHotp(FromBase32(base32Secret), counter, digits);
		}

		/// <summary>
		/// HOTP of a secret for a counter (RFC 4226): dynamic truncation of HMAC-SHA1, modulo 10^digits.
		/// </summary>
		public static string ComputeHotp(byte[] secret, long counter, int digits)
		{
			if (secret == null)
			{
				throw new ArgumentNullException("secret");
			}

			if (digits < 6 || digits > 8)
			{
				throw new ArgumentOutOfRangeException("digits");
			}

			byte[] message = new byte[8];
			for (int index = 7; index >= 0; index--)
			{
				message[index] = (byte)(counter & 0xFF);
				counter >>= 8;
			}

			byte[] hash;
			using (HMACSHA1 hmac = new HMACSHA1(secret))
			{
				hash = hmac.ComputeHash(message);
			}

			int offset = hash[hash.Length - 1] & 0x0F;
			int binary = ((hash[offset] & 0x7F) << 24)
				| ((hash[offset + 1] & 0xFF) << 16)
				| ((hash[offset + 2] & 0xFF) << 8)
				| (hash[offset + 3] & 0xFF);

			int modulo = 1;
			for (int index = 0; index < digits; index++)
			{
				modulo *= 10;
			}

			return (binary % modulo).ToString().PadLeft(digits, '0');
		}

		/// <summary>
		/// Checks a code typed by the user against a Base32 secret, accepting the given number of
		/// time steps before and after now (clock drift).
		/// </summary>
		public static bool VerifyTotp(string base32Secret, string code, int stepSeconds, int window)
		{
			if (string.IsNullOrEmpty(base32Secret) || string.IsNullOrEmpty(code))
			{
				return false;
			}

			code = code.Replace(" ", string.Empty).Trim();
			if (code.Length < 6 || code.Length > 8)
			{
				return false;
			}

			byte[] secret;
			try
			{
				secret = FromBase32(base32Secret);
			}
			catch (FormatException)
			{
				return false;
			}

			long counter = GetTimeCounter(DateTime.UtcNow, stepSeconds);
			for (long current = counter - window; current <= counter + window; current++)
			{
				if (ComputeHotp(secret, current, code.Length) == code)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Decodes Base32 text (case and spaces ignored, padding optional).
		/// </summary>
		public static byte[] FromBase32(string text)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}

			text = text.Replace(" ", string.Empty).Replace("-", string.Empty).TrimEnd('=').ToUpperInvariant();
			byte[] result = new byte[text.Length * 5 / 8];
			int buffer = 0;
			int bitCount = 0;
			int index = 0;
			foreach (char character in text)
			{
				int value = Base32Alphabet.IndexOf(character);
				if (value < 0)
				{
					throw new FormatException("Invalid Base32 character: " + character);
				}

				buffer = (buffer << 5) | value;
				bitCount += 5;
				if (bitCount >= 8)
				{
					bitCount -= 8;
					result[index++] = (byte)((buffer >> bitCount) & 0xFF);
					buffer &= (1 << bitCount) - 1;
				}
			}

			return result;
		}

		/// <summary>
		/// Encodes bytes as Base32 without padding.
		/// </summary>
		public static string ToBase32(byte[] data)
		{
			StringBuilder builder = new StringBuilder();
			int buffer = 0;
			int bitCount = 0;
			foreach (byte value in data)
			{
				buffer = (buffer << 8) | value;
				bitCount += 8;
				while (bitCount >= 5)
				{
					bitCount -= 5;
					builder.Append(Base32Alphabet[(buffer >> bitCount) & 0x1F]);
					buffer &= (1 << bitCount) - 1;
				}
			}

			if (bitCount > 0)
			{
				builder.Append(Base32Alphabet[(buffer << (5 - bitCount)) & 0x1F]);
			}

			return builder.ToString();
		}

		private static long GetTimeCounter(DateTime time, int stepSeconds)
		{
			if (stepSeconds <= 0)
			{
				stepSeconds = DefaultTimeStep;
			}

			DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			long seconds = (long)(time.ToUniversalTime() - epoch).TotalSeconds;
			return seconds / stepSeconds;
		}
	}
}
