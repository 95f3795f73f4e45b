// Stand-in for MonoMac's Foundation.NSArray: macOS Cocoa is the host and is not rebuilt. It holds its items.
using System;
using System.Collections.Generic;

namespace MonoMac.Foundation
{
	public class NSArray : NSObject
	{
		readonly NSObject[] items;

		internal NSArray(IEnumerable<NSObject> items)
		{
			this.items = new List<NSObject>(items).ToArray();
		}

		public uint Count
		{
			get { return (uint)items.Length; }
		}

		/// <summary>Gives the handle of the item at <paramref name="index"/>.</summary>
		public IntPtr ValueAt(uint index)
		{
			if (index >= items.Length)
			{
				throw new ArgumentOutOfRangeException("index");
			}

			return items[index] == null ? IntPtr.Zero : items[index].Handle;
		}
	}
}
