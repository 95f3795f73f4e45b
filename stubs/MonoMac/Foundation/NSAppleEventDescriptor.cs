// Stand-in for MonoMac's Foundation.NSAppleEventDescriptor: macOS Cocoa is the host and is not rebuilt.
// It holds a text or a list of descriptors.
using System.Collections.Generic;

namespace MonoMac.Foundation
{
	public class NSAppleEventDescriptor : NSObject
	{
		readonly List<NSAppleEventDescriptor> items = new List<NSAppleEventDescriptor>();

		public NSAppleEventDescriptor(string text)
		{
			StringValue = text;
		}

		public NSAppleEventDescriptor(params NSAppleEventDescriptor[] list)
		{
			items.AddRange(list);
		}

		public string StringValue { get; private set; }

		public int NumberOfItems
		{
			get { return items.Count; }
		}

		/// <summary>The item at a 1-based index, as AppleScript counts.</summary>
		public NSAppleEventDescriptor DescriptorAtIndex(int index)
		{
			return index >= 1 && index <= items.Count ? items[index - 1] : null;
		}
	}
}
