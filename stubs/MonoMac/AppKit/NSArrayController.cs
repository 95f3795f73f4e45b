// Stand-in for MonoMac's AppKit.NSArrayController: macOS Cocoa is the host and is not rebuilt. It holds its objects.
using System.Collections.Generic;
using MonoMac.Foundation;

namespace MonoMac.AppKit
{
	public class NSArrayController : NSObject
	{
		readonly List<NSObject> objects = new List<NSObject>();

		public void AddObject(NSObject obj)
		{
			objects.Add(obj);
		}

		public NSObject[] ArrangedObjects()
		{
			return objects.ToArray();
		}

		public void RemoveAt(int index)
		{
			objects.RemoveAt(index);
		}
	}
}
