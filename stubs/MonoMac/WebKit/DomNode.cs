// Stand-in for MonoMac's WebKit DOM classes: macOS Cocoa is the host and is not rebuilt.
// A node holds its children; an element holds its attributes. Clicking does nothing: there is no page to act on.
using System;
using System.Collections.Generic;
using MonoMac.Foundation;

namespace MonoMac.WebKit
{
	public class DomNode : NSObject
	{
		readonly List<DomNode> childNodes = new List<DomNode>();

		public DomNode[] ChildNodes
		{
			get { return childNodes.ToArray(); }
		}

		public DomNode AppendChild(DomNode newChild)
		{
			childNodes.Add(newChild);
			return newChild;
		}
	}

	public class DomDocument : DomNode
	{
	}

	public class DomElement : DomNode
	{
		readonly Dictionary<string, string> attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		/// <summary>The value of the attribute; empty when the element does not have it, as the DOM answers.</summary>
		public string GetAttribute(string name)
		{
			string value;
			return attributes.TryGetValue(name, out value) ? value : string.Empty;
		}

		public void SetAttribute(string name, string value)
		{
			attributes[name] = value;
		}
	}

	public class DomHtmlElement : DomElement
	{
	}

	public class DomHtmlInputElement : DomHtmlElement
	{
		/// <summary>The type of the input; "text" when its type attribute is missing, as HTML says.</summary>
		public string Type
		{
			get
			{
				string type = GetAttribute("type");
				return string.IsNullOrEmpty(type) ? "text" : type;
			}
		}

		public void Click()
		{
		}
	}

	public class DomHtmlButtonElement : DomHtmlElement
	{
		public void Click()
		{
		}
	}
}
