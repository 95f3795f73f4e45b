// Stand-in for EO.WebBrowser.WebView: the EO browser engine is a paid library that can't be had here.
// A view holds the URL it shows; there is no engine to run a script, so a script gives no result. The scripts
// it was given are kept, in order, as the page would have run them.
using System.Collections.Generic;

namespace EO.WebBrowser
{
	public class WebView
	{
		private readonly List<string> scripts = new List<string>();

		public string Url { get; set; }

		/// <summary>The scripts given to <see cref="EvalScript"/>, in order.</summary>
		public string[] Scripts
		{
			get { return scripts.ToArray(); }
		}

		public object EvalScript(string script)
		{
			scripts.Add(script);
			return null;
		}
	}
}
