// Stand-in for MonoMac's AppKit.NSPasteboard: macOS Cocoa is the host and is not rebuilt.
// The general pasteboard is kept in memory for the process.
using System.Collections.Generic;
using System.Text;
using MonoMac.Foundation;

namespace MonoMac.AppKit
{
	public class NSPasteboard : NSObject
	{
		static readonly NSPasteboard generalPasteboard = new NSPasteboard();

		readonly object sync = new object();
		readonly HashSet<string> declaredTypes = new HashSet<string>();
		readonly Dictionary<string, NSData> contents = new Dictionary<string, NSData>();
		int changeCount;

		NSPasteboard()
		{
		}

		public static NSPasteboard GeneralPasteboard
		{
			get { return generalPasteboard; }
		}

		/// <summary>Empties the pasteboard and declares the types it will hold; gives the new change count.</summary>
		public int DeclareTypes(string[] newTypes, NSObject newOwner)
		{
			lock (sync)
			{
				declaredTypes.Clear();
				contents.Clear();
				if (newTypes != null)
				{
					declaredTypes.UnionWith(newTypes);
				}

				return ++changeCount;
			}
		}

		/// <summary>Empties the pasteboard; gives the new change count.</summary>
		public int ClearContents()
		{
			lock (sync)
			{
				declaredTypes.Clear();
				contents.Clear();
				return ++changeCount;
			}
		}

		public bool SetDataForType(NSData data, string dataType)
		{
			if (data == null || dataType == null)
			{
				return false;
			}

			lock (sync)
			{
				if (!declaredTypes.Contains(dataType))
				{
					return false;
				}

				contents[dataType] = data;
				return true;
			}
		}

		public bool SetStringForType(string str, string dataType)
		{
			if (str == null)
			{
				return false;
			}

			return SetDataForType(NSData.FromString(str), dataType);
		}

		public NSData GetDataForType(string dataType)
		{
			if (dataType == null)
			{
				return null;
			}

			lock (sync)
			{
				NSData data;
				return contents.TryGetValue(dataType, out data) ? data : null;
			}
		}

		public string GetStringForType(string dataType)
		{
			NSData data = GetDataForType(dataType);
			return data == null ? null : Encoding.UTF8.GetString(data.Bytes);
		}
	}
}
