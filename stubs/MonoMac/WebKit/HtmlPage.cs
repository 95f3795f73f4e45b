// Part of the stand-in for MonoMac's WebKit: there is no browser engine, so a page is read as a tree of elements
// (tags and attributes only: no script, no style, no layout) and a form is submitted as a browser would post it.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace MonoMac.WebKit
{
	internal static class HtmlPage
	{
		static readonly Regex Skipped = new Regex(@"<!--.*?-->|<(script|style)\b.*?</\1\s*>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
		static readonly Regex Tag = new Regex(@"<(/?)([a-zA-Z][\w-]*)([^>]*)>", RegexOptions.Singleline);
		static readonly Regex Attribute = new Regex(@"([^\s=/""']+)(?:\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+)))?");
		static readonly HashSet<string> VoidTags = new HashSet<string> { "input", "br", "img", "meta", "link", "hr", "area", "base", "col", "embed", "param", "source", "track", "wbr" };

		/// <summary>Reads the page at this address (http, https or file); null when it can't be read.</summary>
		public static DomDocument Load(string url)
		{
			string html;
			try
			{
				using (WebClient client = new WebClient())
				{
					html = client.DownloadString(url);
				}
			}
			catch (Exception)
			{
				return null;
			}

			DomDocument document = new DomDocument { URL = url };
			Stack<DomNode> open = new Stack<DomNode>();
			open.Push(document);
			foreach (Match match in Tag.Matches(Skipped.Replace(html, string.Empty)))
			{
				string name = match.Groups[2].Value.ToLowerInvariant();
				if (match.Groups[1].Length > 0)
				{
					if (Array.Exists(open.ToArray(), n => n.LocalName == name))
					{
						while (open.Pop().LocalName != name)
						{
						}
					}
					continue;
				}

				DomElement element = name == "input" ? new DomHtmlInputElement() : name == "button" ? new DomHtmlButtonElement() : name == "form" ? new DomHtmlFormElement() : new DomHtmlElement();
				element.LocalName = name;
				foreach (Match attribute in Attribute.Matches(match.Groups[3].Value))
				{
					element.SetAttribute(attribute.Groups[1].Value, HttpUtility.HtmlDecode(attribute.Groups[2].Value + attribute.Groups[3].Value + attribute.Groups[4].Value));
				}
				open.Peek().AppendChild(element);
				if (!VoidTags.Contains(name) && !match.Groups[3].Value.EndsWith("/", StringComparison.Ordinal))
				{
					open.Push(element);
				}
			}
			return document;
		}

		public static IEnumerable<DomNode> All(DomNode node)
		{
			foreach (DomNode child in node.ChildNodes)
			{
				yield return child;
				foreach (DomNode descendant in All(child))
				{
					yield return descendant;
				}
			}
		}

		/// <summary>A click on a submit input or button submits its form.</summary>
		public static void SubmitFrom(DomElement control)
		{
			string type = control.GetAttribute("type");
			bool submits = control.LocalName == "button" ? type.Length == 0 || type.Equals("submit", StringComparison.OrdinalIgnoreCase) : type.Equals("submit", StringComparison.OrdinalIgnoreCase);
			DomNode node = control;
			while (submits && node != null && !(node is DomHtmlFormElement))
			{
				node = node.ParentNode;
			}
			if (submits && node != null)
			{
				Submit((DomHtmlFormElement)node);
			}
		}

		/// <summary>Posts (or gets) the values of the form's named inputs to its action, as a browser submits a form (check boxes and radio buttons are left out).</summary>
		public static void Submit(DomHtmlFormElement form)
		{
			DomNode root = form;
			while (root.ParentNode != null)
			{
				root = root.ParentNode;
			}
			DomDocument document = root as DomDocument;
			if (document == null || string.IsNullOrEmpty(document.URL))
			{
				return;
			}

			StringBuilder data = new StringBuilder();
			foreach (DomNode node in All(form))
			{
				DomHtmlInputElement input = node as DomHtmlInputElement;
				string type = input == null ? null : input.Type.ToLowerInvariant();
				if (input == null || input.Name.Length == 0 || type == "submit" || type == "button" || type == "checkbox" || type == "radio")
				{
					continue;
				}
				data.Append(data.Length == 0 ? string.Empty : "&").Append(HttpUtility.UrlEncode(input.Name)).Append('=').Append(HttpUtility.UrlEncode(input.Value));
			}

			Uri action = new Uri(new Uri(document.URL), form.GetAttribute("action"));
			using (WebClient client = new WebClient())
			{
				if (form.GetAttribute("method").Equals("post", StringComparison.OrdinalIgnoreCase))
				{
					client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
					client.UploadString(action, data.ToString());
				}
				else
				{
					client.DownloadString(new UriBuilder(action) { Query = data.ToString() }.Uri);
				}
			}
		}
	}
}
