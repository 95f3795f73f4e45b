// Stand-in for MonoMac's WebKit DOM classes: macOS Cocoa is the host and is not rebuilt.
// A node holds its children and knows its parent; an element holds its attributes. Clicking a submit control
// submits its form, and a form is submitted by posting its named inputs to its action (HtmlPage); any other click
// does nothing.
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

		/// <summary>The lower-case tag name of an element, as the DOM gives it for HTML; null for other nodes.</summary>
		public string LocalName { get; set; }

		public DomNode ParentNode { get; private set; }

		public DomElement ParentElement
		{
			get { return ParentNode as DomElement; }
		}

		public DomNode AppendChild(DomNode newChild)
		{
			childNodes.Add(newChild);
			newChild.ParentNode = this;
			return newChild;
		}
	}

	public class DomDocument : DomNode
	{
		/// <summary>The address the document was loaded from.</summary>
		public string URL { get; set; }

		/// <summary>The host name of the document's address; empty for a document that was not loaded from one.</summary>
		public string Domain
		{
			get
			{
				Uri uri;
				return Uri.TryCreate(URL ?? string.Empty, UriKind.Absolute, out uri) ? uri.Host : string.Empty;
			}
		}

		public DomHtmlElement body
		{
			get
			{
				foreach (DomNode node in HtmlPage.All(this))
				{
					if (node.LocalName == "body")
					{
						return (DomHtmlElement)node;
					}
				}
				return null;
			}
		}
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
		public string Value
		{
			get { return GetAttribute("value"); }
			set { SetAttribute("value", value); }
		}

		public string Name
		{
			get { return GetAttribute("name"); }
		}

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
			HtmlPage.SubmitFrom(this);
		}
	}

	public class DomHtmlButtonElement : DomHtmlElement
	{
		public void Click()
		{
			HtmlPage.SubmitFrom(this);
		}
	}

	public class DomHtmlFormElement : DomHtmlElement
	{
		public void Submit()
		{
			HtmlPage.Submit(this);
		}
	}
}
