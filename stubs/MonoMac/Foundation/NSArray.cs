// Stand-in for MonoMac's Foundation.NSArray: macOS Cocoa is the host and is not rebuilt. It holds its items.
using System;
using System.Collections.Generic;
using MonoMac.ObjCRuntime;

namespace MonoMac.Foundation
{
	public class NSArray : NSObject
	{
		internal readonly List<NSObject> items;

		internal NSArray(IEnumerable<NSObject> items)
		{
			this.items = new List<NSObject>(items);
		}

		public uint Count
		{
			get { return (uint)items.Count; }
		}

		/// <summary>The items of the array known under <paramref name="handle"/> (null when the handle names no array).</summary>
		public static T[] ArrayFromHandle<T>(IntPtr handle) where T : NSObject
		{
			NSArray known = Runtime.GetNSObject(handle) as NSArray;
			return known == null ? null : known.items.ConvertAll(item => item as T).ToArray();
		}

		/// <summary>Gives the handle of the item at <paramref name="index"/>.</summary>
		public IntPtr ValueAt(uint index)
		{
			if (index >= items.Count)
			{
				throw new ArgumentOutOfRangeException("index");
			}

			return items[(int)index] == null ? IntPtr.Zero : items[(int)index].Handle;
		}
	}

	public class NSMutableArray : NSArray
	{
		public NSMutableArray()
			: base(new NSObject[0])
		{
		}

		public void Add(NSObject obj)
		{
			items.Add(obj);
		}
	}
}
