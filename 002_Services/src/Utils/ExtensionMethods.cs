/*
 * Extension methods that convert AppKit images and DataTables into the app's own types and walk
 * WebKit DOM and frame trees. Images take one path: AsPngData re-encodes the NSImage from TIFF to
 * PNG, ToBitmap decodes that into a Bitmap, ToPngBytes saves the Bitmap back to PNG bytes, and
 * ToImageModel loads those bytes through the ModelData service. Descendants hands out a
 * NodeEnumerator whose state field controls reuse and disposal. GetFrameElements uses Descendants
 * on each frame and recurses into child frames.
 */
namespace App.Connections
{
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using MonoMac.AppKit;
using MonoMac.Foundation;
using MonoMac.WebKit;
using Daldevel.RemoteDesktopManager.Business;

public static partial class WebExtensions
{
	public static System.Drawing.Bitmap ToBitmap(this NSImage image)
	{
		using (NSData pngData = AsPngData(image))
		{
			using (Stream pngStream = pngData.AsStream())
			using (System.Drawing.Bitmap streamBitmap = new System.Drawing.Bitmap(pngStream))
			{
				// Copying into a new Bitmap frees the result from pngStream, which a stream-built
				// Bitmap needs kept open; the stream and the temporary Bitmap are both disposed on
				// return.
				return new System.Drawing.Bitmap(streamBitmap);
			}
		}
	}

	public static byte[] ToPngBytes(this NSImage image)
	{
		System.Drawing.Bitmap bitmap = image.ToBitmap();
		using (MemoryStream stream = new MemoryStream())
		{
			bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
			byte[] array = new byte[stream.Length];
			// Save leaves the position at the end, so it is rewound before Read copies the whole
			// length; the int cast limits the result to under 2 GB.
			stream.Seek(0L,SeekOrigin.Begin);
			stream.Read(array, 0, (int)stream.Length);
			return array;
		}
	}

	public static ImageResource ToImageModel(this NSImage image)
	{
		if (image == null)
		{
			return null;
		}
		ImageDocument imageDocument = null;
		using (MemoryStream stream = new MemoryStream(image.ToPngBytes()))
		{
			// The PNG bytes are reloaded through the ModelData service taken from Serialization2.
			imageDocument = Serialization2.GetService<ModelData>().LoadImage(stream);
		}
		return imageDocument;
	}

	public static NSData AsPngData(this NSImage image)
	{
		using (NSData tiffData = image.AsTiff())
		{
			NSBitmapImageRep imageRep = NSBitmapImageRep.ImageRepFromData(tiffData) as NSBitmapImageRep;
			// An empty property dictionary requests PNG encoding with default options.
			NSDictionary properties = new NSDictionary();
			return imageRep.RepresentationUsingTypeProperties(NSBitmapImageFileType.Png, properties);
		}
	}

	public static SchemaDataTable ToTable(this DataTable dataTable)
	{
		if (dataTable == null)
		{
			return null;
		}
		return dataTable.ToTable(false);
	}

	public static SchemaDataTable ToTable(this DataTable dataTable, bool keepOriginal)
	{
		if (dataTable == null)
		{
			return null;
		}
		SchemaDataTable table = new SchemaDataTable();
		foreach (DataColumn column in dataTable.Columns)
		{
			// Only each column's name and type are copied; constraints and keys are not.
			table.Columns.Add(column.ColumnName, column.DataType);
		}
		foreach (DataRow row in dataTable.Rows)
		{
			// ItemArray yields values in column order, which matches the columns added above.
			table.Rows.Add(row.ItemArray);
		}
		if (keepOriginal)
		{
			// This stores a reference to the source table, not a copy.
			table.OriginalDataTable = dataTable;
		}
		return table;
	}

	public static IEnumerable<T> Descendants<T>(this DomNode source) where T : DomNode
	{
		NodeEnumerator<T> enumerator = new NodeEnumerator<T>();
		enumerator.source = source;
		// State -2 marks a fresh enumerator that GetEnumerator may return as itself on the first
		// call.
		enumerator.state = -2;
		return enumerator;
	}

	public static void RemoveAll(this NSArrayController arrayController)
	{
		if (arrayController == null)
		{
			return;
		}
		// Removing from the last index down keeps the lower indices valid; with 3 items it removes
		// 2, then 1, then 0.
		for (int index = arrayController.ArrangedObjects().Length - 1; index >= 0; index--)
		{
			arrayController.RemoveAt(index);
		}
	}

	/// <summary>
	/// Inputs and buttons get a native Click. Any other element, when webView is not null, has a
	/// script built around one of its attributes run in the view; otherwise nothing happens.
	/// </summary>
	public static void ClickOrNavigate(this DomHtmlElement element, WebView webView)
	{
		DomHtmlInputElement inputElement = null;
		DomHtmlButtonElement buttonElement = null;
		inputElement = element as DomHtmlInputElement;
		if (inputElement != null)
		{
			inputElement.Click();
		}
		else
		{
			buttonElement = element as DomHtmlButtonElement;
			if (buttonElement != null)
			{
				buttonElement.Click();
			}
			else if (webView != null)
			{
				string result = webView.StringByEvaluatingJavaScriptFromString(StringTable.ReadString(522303) + element.GetAttribute(StringTable.ReadString(522354)) + StringTable.ReadString(522359));
			}
		}
	}

	public static IEnumerable<T> GetFrameElements<T>(this WebFrame frame) where T : DomElement
	{
		if (frame == null || frame.DomDocument == null)
		{
			// An empty array rather than null lets callers enumerate without a check.
			return new T[0];
		}
		List<T> elements = new List<T>();
		elements.AddRange(frame.DomDocument.Descendants<T>());
		if (frame.ChildFrames != null)
		{
			foreach (WebFrame childFrame in frame.ChildFrames)
			{
				// The parent document's elements come first, then each child frame's, depth-first
				// in ChildFrames order.
				elements.AddRange(childFrame.GetFrameElements<T>());
			}
		}
		return elements;
	}

	public static bool IsAncestorFrame(this WebFrame ancestor, WebFrame frame)
	{
		WebFrame current = frame;
		IntPtr previousHandle = IntPtr.Zero;
		// Walking stops when a parent has the same handle as the frame before it, so a top frame
		// that reports itself as parent ends the loop. A frame counts as its own ancestor.
		while (current != null && current.Handle != previousHandle)
		{
			if (ancestor == current)
			{
				return true;
			}
			previousHandle = current.Handle;
			current = current.ParentFrame;
		}
		return false;
	}

	public static void SetMainFrameUrl(this WebView webView, string url)
	{
		if (webView == null || string.IsNullOrWhiteSpace(url))
		{
			return;
		}
		// Only the text before the first '?' is parsed, so for "host/page?x=1" "host/page" is
		// checked, but the full url is still assigned below.
		NSUrl nsUrl = NSUrl.FromString(url.Split(new char[] {
			'?'
		})[0]);
		if (nsUrl == (NSUrl)null)
		{
			return;
		}
		if (string.IsNullOrEmpty(nsUrl.Scheme))
		{
			// When the parsed part has no scheme, a string-table prefix goes in front of the whole
			// url.
			url = StringTable.ReadString(64997) + url;
		}
		webView.MainFrameUrl = url;
	}

	public static NSMutableArray ToNSArray<T>(this IEnumerable<T> items) where T : NSObject
	{
		NSMutableArray result = new NSMutableArray();
		if (items != null)
		{
			foreach (T item in items)
			{
				result.Add(item);
			}
		}
		return result;
	}

	public static string GetInputValue(this DomHtmlElement element)
	{
		if (element == null)
		{
			return string.Empty;
		}
		// The input's Type is used only when the attribute is null or empty; other elements return
		// the attribute as read.
		string text = element.GetAttribute(StringTable.ReadString(522382));
		if (string.IsNullOrEmpty(text))
		{
			DomHtmlInputElement domHtmlInputElement = element as DomHtmlInputElement;
			if (domHtmlInputElement != null)
			{
				text = domHtmlInputElement.Type;
			}
		}
		return text;
	}

	private sealed partial class NodeEnumerator<T> : IEnumerable, IEnumerable<T>, IEnumerator, IDisposable, IEnumerator<T> where T : DomNode
	{
		internal DomNode source;
		internal IEnumerator<DomNode> childEnumerator;
		internal DomNode child;
		internal IEnumerator<T> descendantEnumerator;
		internal DomNode node;
		internal T current;
		internal bool isDisposed;
		/// <summary>
		/// -2 means fresh, 0 means claimed by GetEnumerator, -1 means disposed; 1 and 2 tell
		/// Dispose which inner enumerators are live.
		/// </summary>
		internal int state;

		public NodeEnumerator()
		{
		}

		T IEnumerator<T>.Current
		{
			get
			{
				return current;
			}
		}

		object IEnumerator.Current
		{
			get
			{
				return current;
			}
		}

		public void Dispose()
		{
			int previousState = state;
			isDisposed = true;
			state = -1;
			if (previousState == 1 || previousState == 2)
			{
				try
				{
					// In state 2 the descendant enumerator is released first; the finally still
					// releases childEnumerator if that throws.
					if (previousState == 2 && descendantEnumerator != null)
					{
						descendantEnumerator.Dispose();
					}
				}
				finally
				{
					if (childEnumerator != null)
					{
						childEnumerator.Dispose();
					}
				}
			}
		}

		public void Reset()
		{
			throw new NotSupportedException();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<T>)this).GetEnumerator();
		}

		IEnumerator<T> IEnumerable<T>.GetEnumerator()
		{
			// The atomic swap lets just one caller claim this object and move it to state 0; every
			// other caller gets a new enumerator over the same source.
			if (Interlocked.CompareExchange(ref state, 0, -2) == -2)
			{
				return this;
			}
			NodeEnumerator<T> enumerator = new NodeEnumerator<T>();
			enumerator.source = source;
			return enumerator;
		}
	}
}
}
