// Stand-in for MonoMac's Foundation.NSData: macOS Cocoa is the host and is not rebuilt. It holds its bytes.
using System;
using System.Text;

namespace MonoMac.Foundation
{
	public class NSData : NSObject
	{
		readonly byte[] bytes;

		internal NSData(byte[] bytes)
		{
			this.bytes = bytes ?? new byte[0];
		}

		public NSData(string base64String, NSDataBase64DecodingOptions options)
		{
			if (base64String == null)
			{
				throw new ArgumentNullException("base64String");
			}

			if ((options & NSDataBase64DecodingOptions.IgnoreUnknownCharacters) != 0)
			{
				StringBuilder kept = new StringBuilder(base64String.Length);
				foreach (char c in base64String)
				{
					if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9') || c == '+' || c == '/' || c == '=')
					{
						kept.Append(c);
					}
				}

				base64String = kept.ToString();
			}

			try
			{
				bytes = Convert.FromBase64String(base64String);
			}
			catch (FormatException ex)
			{
				// Cocoa gives nil for text that is not Base64: the object cannot be made.
				throw new ArgumentException("The text is not valid Base64.", "base64String", ex);
			}
		}

		internal byte[] Bytes
		{
			get { return bytes; }
		}

		public System.IO.Stream AsStream()
		{
			return new System.IO.MemoryStream(bytes, false);
		}

		public byte[] ToArray()
		{
			return (byte[])bytes.Clone();
		}

		public static NSData FromString(string s)
		{
			if (s == null)
			{
				throw new ArgumentNullException("s");
			}

			return new NSData(Encoding.UTF8.GetBytes(s));
		}
	}
}
