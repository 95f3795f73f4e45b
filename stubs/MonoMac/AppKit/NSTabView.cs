// Stand-in for MonoMac's AppKit.NSTabView and NSTabViewItem: macOS Cocoa is the host and is not rebuilt.
// The tab view keeps its items and the selected one; it draws nothing.
using System;
using System.Collections.Generic;
using MonoMac.Foundation;

namespace MonoMac.AppKit
{
	public class NSTabView : NSView
	{
		readonly List<NSTabViewItem> items = new List<NSTabViewItem>();

		public NSTabViewItem[] Items
		{
			get { return items.ToArray(); }
		}

		public NSTabViewItem Selected { get; private set; }

		public void Add(NSTabViewItem tabViewItem)
		{
			items.Add(tabViewItem);
			tabViewItem.TabView = this;
			Selected = Selected ?? tabViewItem;
		}

		public void Remove(NSTabViewItem tabViewItem)
		{
			items.Remove(tabViewItem);
			tabViewItem.TabView = null;
			if (Selected == tabViewItem)
			{
				Selected = items.Count > 0 ? items[0] : null;
			}
		}

		public void Select(NSTabViewItem tabViewItem)
		{
			if (items.Contains(tabViewItem))
			{
				Selected = tabViewItem;
			}
		}
	}

	public class NSTabViewItem : NSObject
	{
		public NSTabViewItem(NSObject identifier)
		{
			Identifier = identifier;
		}

		public NSObject Identifier { get; private set; }

		public string Label { get; set; }

		public NSView View { get; set; }

		public NSTabView TabView { get; internal set; }
	}
}
