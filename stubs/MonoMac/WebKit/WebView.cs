// Stand-in for MonoMac's WebKit (WebView, WebFrame): macOS Cocoa is the host and is not rebuilt.
// There is no browser engine here: a view reads the page of its address as a tree of elements (HtmlPage) and runs no
// script; a frame holds the document and the child frames it is given.
using System.Collections.Generic;
using MonoMac.AppKit;
using MonoMac.Foundation;

namespace MonoMac.WebKit
{
	public class WebView : NSView
	{
		string mainFrameUrl;

		/// <summary>The address of the page; setting it reads the page into the main frame (no document when it can't be read).</summary>
		public string MainFrameUrl
		{
			get { return mainFrameUrl; }
			set
			{
				mainFrameUrl = value;
				MainFrame = new WebFrame(HtmlPage.Load(value), null);
			}
		}

		public WebFrame MainFrame { get; set; }

		/// <summary>A page is read at once when its address is set: the view is never still loading.</summary>
		public bool IsLoading
		{
			get { return false; }
		}

		/// <summary>Runs no script: answers with an empty text, as WebKit does for a script without a result.</summary>
		public string StringByEvaluatingJavaScriptFromString(string script)
		{
			return string.Empty;
		}
	}

	public class WebFrame : NSObject
	{
		readonly List<WebFrame> childFrames = new List<WebFrame>();

		public WebFrame(DomDocument document, WebFrame parentFrame)
		{
			DomDocument = document;
			ParentFrame = parentFrame;
			if (parentFrame != null)
			{
				parentFrame.childFrames.Add(this);
			}
		}

		public DomDocument DomDocument { get; private set; }

		public WebFrame ParentFrame { get; private set; }

		public WebFrame[] ChildFrames
		{
			get { return childFrames.ToArray(); }
		}
	}
}
