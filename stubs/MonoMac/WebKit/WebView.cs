// Stand-in for MonoMac's WebKit (WebView, WebFrame): macOS Cocoa is the host and is not rebuilt.
// There is no browser engine here: a view loads nothing and runs no script; a frame holds the document and the child frames it is given.
using System.Collections.Generic;
using MonoMac.AppKit;
using MonoMac.Foundation;

namespace MonoMac.WebKit
{
	public class WebView : NSView
	{
		public string MainFrameUrl { get; set; }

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
