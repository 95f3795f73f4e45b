// Stand-in for MonoMac's Foundation.NSString: macOS Cocoa is the host and is not rebuilt. It holds its text.
using System;
using System.Collections.Generic;
using System.Text;
using MonoMac.ObjCRuntime;

namespace MonoMac.Foundation
{
	public class NSString : NSObject
	{
		static readonly Dictionary<IntPtr, NSString> natives = new Dictionary<IntPtr, NSString>();

		readonly string value;

		public NSString(string str)
		{
			if (str == null)
			{
				throw new ArgumentNullException("str");
			}

			value = str;
		}

		/// <summary>Wraps the string known under <paramref name="handle"/> (empty when the handle names no string).</summary>
		public NSString(IntPtr handle)
			: base(handle)
		{
			NSString known = Runtime.GetNSObject(handle) as NSString;
			value = known != null ? known.value : string.Empty;
		}

		public static NSString FromData(NSData data, NSStringEncoding encoding)
		{
			if (data == null)
			{
				return null;
			}

			Encoding decoder;
			switch (encoding)
			{
				case NSStringEncoding.ASCIIStringEncoding:
					decoder = Encoding.ASCII;
					break;
				case NSStringEncoding.Unicode:
					decoder = Encoding.Unicode;
					break;
				default:
					decoder = new UTF8Encoding(false, true);
					break;
			}

			try
			{
				return new NSString(decoder.GetString(data.Bytes));
			}
			catch (DecoderFallbackException)
			{
				// Cocoa answers nil when the bytes are not valid in the encoding.
				return null;
			}
		}

		/// <summary>Gives the handle of a new string kept until <see cref="ReleaseNative"/>.</summary>
		public static IntPtr CreateNative(string str)
		{
			if (str == null)
			{
				return IntPtr.Zero;
			}

			NSString native = new NSString(str);
			lock (natives)
			{
				natives[native.Handle] = native;
			}

			return native.Handle;
		}

		public static void ReleaseNative(IntPtr handle)
		{
			lock (natives)
			{
				natives.Remove(handle);
			}
		}

		/// <summary>The text of the string known under <paramref name="handle"/>; null when the handle names no string.</summary>
		public static string FromHandle(IntPtr handle)
		{
			NSString known = Runtime.GetNSObject(handle) as NSString;
			return known == null ? null : known.value;
		}

		public static implicit operator string(NSString str)
		{
			return str == null ? null : str.value;
		}

		public static explicit operator NSString(string str)
		{
			return str == null ? null : new NSString(str);
		}

		public override string ToString()
		{
			return value;
		}

		public override bool Equals(object obj)
		{
			NSString other = obj as NSString;
			return other != null && string.Equals(value, other.value, StringComparison.Ordinal);
		}

		public override int GetHashCode()
		{
			return StringComparer.Ordinal.GetHashCode(value);
		}
	}
}
