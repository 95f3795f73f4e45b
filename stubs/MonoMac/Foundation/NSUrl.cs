// Stand-in for MonoMac's Foundation.NSUrl: macOS Cocoa is the host and is not rebuilt. It holds its address.
using System;

namespace MonoMac.Foundation
{
	public class NSUrl : NSObject
	{
		readonly string value;

		NSUrl(string value)
		{
			this.value = value;
		}

		/// <summary>The scheme ("http"...); empty when the address has none.</summary>
		public string Scheme
		{
			get
			{
				int colon = value.IndexOf(':');
				return colon > 0 && value.Substring(0, colon).IndexOfAny(new[] { '/', '.', '?' }) < 0 ? value.Substring(0, colon) : string.Empty;
			}
		}

		/// <summary>Null when the text is not a valid address (it has a space, as Cocoa refuses).</summary>
		public static NSUrl FromString(string url)
		{
			return url == null || url.IndexOf(' ') >= 0 ? null : new NSUrl(url);
		}

		public override string ToString()
		{
			return value;
		}
	}
}
