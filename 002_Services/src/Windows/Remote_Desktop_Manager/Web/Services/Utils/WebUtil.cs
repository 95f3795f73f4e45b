/*
 * Fills web login forms and provides small HTTP download and post helpers. FillLoginForm writes
 * the user name, password and optional domain through TrySetFieldValue, then clicks the submit
 * control through TryInvokeElement, but only when the required fields were filled. Both of those
 * methods look for a match by element id, then by name, then recurse into child frames.
 * IEElementValidationInvokeMemberElement limits every match to the form named by formId. The
 * WebView overload finds elements in a hidden WebBrowser copy of the page, then sets values in the
 * live view by running JavaScript.
 */
using Daldevel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using System.Web;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EO.WebBrowser;
using EO.WebBrowser.WinForm;


namespace App.Connections
{
	/// <summary>
	/// Every member is static, so state is shared process-wide. The methods take the document or
	/// view to work on as arguments.
	/// </summary>
	public static class LoginFormFiller2
	{
        #region Members
        static int _internetTickCount = 0;
        static int _awaitedTickCount = 0;

        /// <summary>
        /// Filled from the string table when the type is first used, and read only by
        /// IsIgnoredExtension.
        /// </summary>
        static readonly List<string> _ImageExtensions = new List<string>() 
        {
            StringTable.ReadString(2178),
            StringTable.ReadString(70428),
            StringTable.ReadString(70474),
            StringTable.ReadString(77510),
            StringTable.ReadString(76434),
            StringTable.ReadString(76572),
            StringTable.ReadString(549489),
            StringTable.ReadString(549498),
            StringTable.ReadString(549507)
        };
        #endregion

        #region Methods

		/// <summary>
		/// Clicks the first element in form formId whose id, or failing that whose name, equals
		/// targetAttributeValue ignoring case. If the current document has none, it searches child
		/// frames depth-first. Returns false for a null document, when nothing matches, or when any
		/// exception is caught.
		/// </summary>
		public static bool TryInvokeElement(HtmlDocument doc, string targetAttributeValue, string formId)
		{
			string id = targetAttributeValue;

			if (doc == null)
				return false;

			try
			{
				// "IDPOST" in any case first tries to click a submit input or button in the form.
				// If there is none, the normal id and name search below still runs with "IDPOST"
				// as the id. A null id throws here and ends in the catch, so the method returns
				// false.
				if (id.ToUpper() == "IDPOST")
				{
					if (IEDocumentInvokeMemberButton(doc, formId))
						return true;
				}

				// The id pass runs before the name pass. An element matched by id therefore wins
				// even if an element matched by name comes earlier in the document.
				List<HtmlElement> htmlElements = doc.All.Cast<HtmlElement>().Where(x => String.Compare(x.Id, id, StringComparison.InvariantCultureIgnoreCase) == 0).ToList();

				foreach (HtmlElement element in htmlElements)
				{
					if (IEElementValidationInvokeMemberElement(element, formId))
					{
						object val = element.InvokeMember("click");
						return true;
					}
				}

				htmlElements = doc.All.Cast<HtmlElement>().Where(x => String.Compare(x.Name, id, StringComparison.InvariantCultureIgnoreCase) == 0).ToList();

				foreach (HtmlElement element in htmlElements)
				{
					if (IEElementValidationInvokeMemberElement(element, formId))
					{
						object val = element.InvokeMember("click");
						return true;
					}
				}

				// Each frame repeats the whole search, including the "IDPOST" shortcut. The first
				// frame that succeeds ends the loop.
				if (doc.Window != null && doc.Window.Frames != null)
				{
					foreach (HtmlWindow window in doc.Window.Frames)
					{
						bool val = TryInvokeElement(window.Document, targetAttributeValue, formId);
						if (val == true)
						{
							return true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				// The exception is passed to the log helper and the method falls through to return
				// false.
				ConnectionLogHelper.HandleThreadAbort(ex);
			}

			return false;
		}

        /// <summary>
        /// Turns the FEATURE_DISABLE_NAVIGATION_SOUNDS entry on for the whole process.
        /// DisableFeature below turns it off again.
        /// </summary>
        public static void EnableFeature()
        {
            try
            {
                // With PreserveSig, a failing HRESULT comes back in result and is not thrown. The
                // catch only sees failures to load or bind the native call.
                int result = CoInternetSetFeatureEnabled(FEATURE_DISABLE_NAVIGATION_SOUNDS, SET_FEATURE_ON_PROCESS, true);
            }
            catch (Exception exc)
            {
                AppServices.ErrorLogger.LogError(exc);
            }
        }

        public static void DisableFeature()
        {
            try
            {
                int result = CoInternetSetFeatureEnabled(FEATURE_DISABLE_NAVIGATION_SOUNDS, SET_FEATURE_ON_PROCESS, false);
            }
            catch (Exception exc)
            {
                AppServices.ErrorLogger.LogError(exc);
            }
        }

        /// <summary>
        /// Null or empty input is returned unchanged. Otherwise one leading "/" or "\" is removed:
        /// "/a/b" becomes "a/b", but "//a" only becomes "/a".
        /// </summary>
        public static string NormalizeUrl(string currentPath)
        {
            if (string.IsNullOrEmpty(currentPath))
                return currentPath;

            if (currentPath.StartsWith("/") || currentPath.StartsWith(@"\"))
            {
                currentPath = currentPath.Substring(1);
            }

            // When the string-table marker occurs anywhere in the path, everything from the first
            // ';' on is dropped. If there is no ';', Split returns the whole string.
            if (currentPath.Contains(StringTable.ReadString(8105)))
            {
                return currentPath.Split(';').FirstOrDefault();
            }

            return currentPath;
        }

        /// <summary>
        /// Fills the form in a WinForms WebBrowser. isSubmit ends true only when a submit element
        /// was actually clicked.
        /// </summary>
        public static void FillLoginForm(WebBrowser wbScreen, LoginFormConfig credential, bool isButtonAlreadyInvoked, out bool isSubmit)
        {
            if (wbScreen.IsDisposed)
            {
                // The out parameter must be assigned on every path, which is why isSubmit is also
                // set before the null check below.
                isSubmit = false;
                return;
            }

            HtmlDocument htmlDocument = wbScreen.Document;

            LoginFormConfig loginObject = credential;
            isSubmit = false;
            if (htmlDocument == null || loginObject == null)
                return;

            bool usernameInvokeSucess = false;
            bool passwordInvokeSucess = false;


            if (!string.IsNullOrEmpty(loginObject.UserNameControlId))
            {
                // The user name is first tried against inputs of one type-attribute value. If no
                // input matches, it is retried with a second type.
                usernameInvokeSucess = LoginFormFiller2.TrySetFieldValue(htmlDocument, loginObject.UserNameControlId, loginObject.UserName, loginObject.FormId, StringTable.ReadString(529282));

                if (!usernameInvokeSucess)
                {
                    usernameInvokeSucess = LoginFormFiller2.TrySetFieldValue(htmlDocument, loginObject.UserNameControlId, loginObject.UserName, loginObject.FormId, StringTable.ReadString(48928));
                }
            }

            if (!string.IsNullOrEmpty(loginObject.PasswordControlId))
            {
                passwordInvokeSucess = LoginFormFiller2.TrySetFieldValue(htmlDocument, loginObject.PasswordControlId, loginObject.Password, loginObject.FormId, "password");
            }

            if (!string.IsNullOrEmpty(loginObject.DomainControlId))
            {
                // The domain result is kept only for its own retry with type "password". It plays
                // no part in the submit decision below.
                bool domainInvokeSucess = LoginFormFiller2.TrySetFieldValue(htmlDocument, loginObject.DomainControlId, loginObject.Domain, loginObject.FormId, StringTable.ReadString(529282));

                if (!domainInvokeSucess)
                {
                    domainInvokeSucess = LoginFormFiller2.TrySetFieldValue(htmlDocument, loginObject.DomainControlId, loginObject.Domain, loginObject.FormId, "password");
                }
            }

            if (!string.IsNullOrEmpty(loginObject.SubmitControlId))
            {
                // Submitting needs a user name that was set, unless the configuration allows
                // submitting without one. It also needs a password that was set, unless no
                // password control is configured. An empty password value makes TrySetFieldValue
                // return false, so submission is then skipped.
                if (usernameInvokeSucess || loginObject.SubmitWithoutUserName)
                {
                    if (passwordInvokeSucess || string.IsNullOrEmpty(loginObject.PasswordControlId))
                    {
                        if (!isButtonAlreadyInvoked)
                        {
                            // A submit id of "POST" in any case leaves isSubmit false and clicks
                            // nothing. This is unlike "IDPOST", which TryInvokeElement handles
                            // itself.
                            if (loginObject.SubmitControlId.ToUpper() == "POST")
                            {
                                return;
                            }

                            isSubmit = TryInvokeElement(htmlDocument, loginObject.SubmitControlId, loginObject.FormId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the form in an EO WebView. The page is fetched again by URL and loaded into a
        /// hidden WebBrowser, and that copy is used only to find elements and compute indices.
        /// Values are written into wbScreen by JavaScript, so an element is filled only if it
        /// exists in the downloaded HTML with the same id or position as on the live page.
        /// </summary>
        public static void FillLoginForm(ref WebView wbScreen, WebControl wbHtmlHelper, LoginFormConfig credential, bool isButtonAlreadyInvoked, out bool isSubmit)
        {
            if (wbHtmlHelper.IsDisposed)
            {
                isSubmit = false;
                return;
            }

            WebClient webClient = new WebClient();
            string html = webClient.DownloadString(wbScreen.Url);
            // Only this exact, case-sensitive doctype text is removed. Other doctype spellings
            // stay in the HTML.
            html = html.Replace("<!DOCTYPE html>", string.Empty);


            WebBrowser webBrowser1 = new WebBrowser();
            webBrowser1.ScriptErrorsSuppressed = true;
            webBrowser1.Navigate("about:blank");
            // Pumps the message loop for up to ten seconds until about:blank is complete. Other UI
            // events can run during the wait. If the deadline passes first, Document may still be
            // null, and the null check below handles that.
            DateTime deadline = DateTime.Now.AddSeconds(10);
            while (webBrowser1.ReadyState != WebBrowserReadyState.Complete && DateTime.Now < deadline)
                Application.DoEvents();

            if (webBrowser1.Document != null)
            {
                webBrowser1.Document.Write(html);
            }

            HtmlDocument htmlDocument = webBrowser1.Document;

            LoginFormConfig loginObject = credential;
            isSubmit = false;
            if (htmlDocument == null || loginObject == null)
            {
                // The hidden browser is disposed before each return once it has been created.
                webBrowser1.Dispose();
                return;
            }

            bool usernameInvokeSucess = false;
            bool passwordInvokeSucess = false;


            if (!string.IsNullOrEmpty(loginObject.UserNameControlId))
            {
                usernameInvokeSucess = TrySetFieldValueWithScript(htmlDocument, loginObject.UserNameControlId, loginObject.UserName, loginObject.FormId, StringTable.ReadString(529282), ref wbScreen);

                if (!usernameInvokeSucess)
                {
                    usernameInvokeSucess = TrySetFieldValueWithScript(htmlDocument, loginObject.UserNameControlId, loginObject.UserName, loginObject.FormId, StringTable.ReadString(48928), ref wbScreen);
                }
            }

            if (!string.IsNullOrEmpty(loginObject.PasswordControlId))
            {
                passwordInvokeSucess = TrySetFieldValueWithScript(htmlDocument, loginObject.PasswordControlId, loginObject.Password, loginObject.FormId, "password", ref wbScreen);
            }

            if (!string.IsNullOrEmpty(loginObject.DomainControlId))
            {
                bool domainInvokeSucess = TrySetFieldValueWithScript(htmlDocument, loginObject.DomainControlId, loginObject.Domain, loginObject.FormId, StringTable.ReadString(529282), ref wbScreen);

                if (!domainInvokeSucess)
                {
                    domainInvokeSucess = TrySetFieldValueWithScript(htmlDocument, loginObject.DomainControlId, loginObject.Domain, loginObject.FormId, "password", ref wbScreen);
                }
            }

            webBrowser1.Dispose();

            if (!string.IsNullOrEmpty(loginObject.SubmitControlId))
            {
                if (usernameInvokeSucess || loginObject.SubmitWithoutUserName)
                {
                    if (passwordInvokeSucess || string.IsNullOrEmpty(loginObject.PasswordControlId))
                    {
                        if (!isButtonAlreadyInvoked)
                        {
                            if (loginObject.SubmitControlId.ToUpper() == "POST")
                            {
                                return;
                            }

                            // Unlike the WebBrowser overload, submission uses getElementById only,
                            // with no name, frame or "IDPOST" search. isSubmit records that the
                            // script was issued, not that an element was found or clicked.
                            wbScreen.EvalScript("document.getElementById('" + HttpUtility.JavaScriptStringEncode(loginObject.SubmitControlId) + "').click()");
                            isSubmit = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the "form" attribute of the first element whose id matches ignoring case, or
        /// null when no element matches.
        /// </summary>
        public static string FindElementValueById(HtmlDocument doc, string targetAttributeValue)
        {
            string id = targetAttributeValue;

            List<HtmlElement> htmlElements = doc.All.Cast<HtmlElement>().Where(x => String.Compare(x.Id, id, StringComparison.InvariantCultureIgnoreCase) == 0).ToList();

            if (htmlElements.Count > 0)
            {
                string val = htmlElements[0].GetAttribute("form");
                return val;
            }
            else
                return null;
        }

		/// <summary>
		/// Path.GetExtension keeps the leading dot. List.IndexOf compares with the default string
		/// equality, which is case-sensitive, so an extension must match an entry exactly.
		/// </summary>
		public static bool IsIgnoredExtension(string url)
		{
			return _ImageExtensions.IndexOf(Path.GetExtension(url)) >= 0;
		}

		/// <summary>
		/// Sets value on an INPUT whose type attribute equals attribute (ignoring case) and whose
		/// id, or failing that name, equals targetAttributeValue, inside form formId. If none
		/// matches here, it searches frames. Two special ids from the string table switch to
		/// positional lookups around password inputs instead. A null or empty value returns false
		/// without touching the page.
		/// </summary>
		public static bool TrySetFieldValue(HtmlDocument doc, string targetAttributeValue, string value, string formId, string attribute)
        {
            string id = targetAttributeValue;

            try
            {
                if (doc == null || string.IsNullOrEmpty(value))
                    return false;

                // Expansion happens once here. The recursive frame calls receive the value already
                // expanded.
                value = VariableExpander.ExpandPath(value);

                if (id.ToUpper() == StringTable.ReadString(529325))
                {
                    if (IEDocumentInvokeMemberIlpOld(doc, value, formId))
                        return true;
                }

                if (id.ToUpper() == StringTable.ReadString(529346))
                {
                    if (IEDocumentInvokeMemberIlpOldValue(doc, value, formId))
                        return true;
                }

                List<HtmlElement> htmlElements = doc.All.Cast<HtmlElement>().Where(x => String.Compare(x.Id, id, StringComparison.InvariantCultureIgnoreCase) == 0
                    && String.Compare(x.TagName, "INPUT", StringComparison.InvariantCultureIgnoreCase) == 0
                    && String.Compare(x.GetAttribute("type"), attribute, StringComparison.InvariantCultureIgnoreCase) == 0).ToList();

                foreach (HtmlElement element in htmlElements)
                {
					if (IEElementValidationInvokeMemberElement(element, formId))
                    {
                        element.SetAttribute("value", value);
                        // Marks the filled field by appending a yellow background to whatever
                        // inline style it already had.
                        element.Style = (element.Style ?? string.Empty) + "background-color: yellow";
                        return true;
                    }
                }


                htmlElements = doc.All.Cast<HtmlElement>().Where(x => String.Compare(x.Name, id, StringComparison.InvariantCultureIgnoreCase) == 0
                    && String.Compare(x.TagName, "INPUT", StringComparison.InvariantCultureIgnoreCase) == 0
                    && String.Compare(x.GetAttribute("type"), attribute, StringComparison.InvariantCultureIgnoreCase) == 0).ToList();

                foreach (HtmlElement element in htmlElements)
                {
					if (IEElementValidationInvokeMemberElement(element, formId))
                    {
                        element.SetAttribute("value", value);
                        element.Style = (element.Style ?? string.Empty) + "background-color: yellow";
                        return true;
                    }
                }

                if (doc.Window != null && doc.Window.Frames != null)
                {
                        // A frame whose document throws is skipped so that the remaining frames
                        // are still tried.
                        foreach (HtmlWindow window in doc.Window.Frames)
                        {
                            try
                            {
                                if (TrySetFieldValue(window.Document, targetAttributeValue, value, formId, attribute))
                                {
                                    return true;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }

                return false;
            }
            catch (Exception exc)
            {
                ConnectionLogHelper.HandleThreadAbort(exc);
                return false;
            }
        }

        /// <summary>
        /// Finds the target in doc as TrySetFieldValue does, but writes into wbScreen with
        /// EvalScript. frame is the script path to the current frame's window. Each level of
        /// recursion appends ".frames[i]", so the second frame inside the first frame becomes
        /// "window.frames[0].frames[1]".
        /// </summary>
        public static bool TrySetFieldValueWithScript(HtmlDocument doc, string targetAttributeValue, string value, string formId, string attribute, ref WebView wbScreen, string frame = "window")
        {
            string id = targetAttributeValue;

            try
            {
                if (doc == null || string.IsNullOrEmpty(value))
                    return false;

                value = VariableExpander.ExpandPath(value);

                if (id.ToUpper() == StringTable.ReadString(529325))
                {
                    // idx counts all INPUT elements in this frame's document, matching what the
                    // script's getElementsByTagName('INPUT') returns. For inputs [text, hidden,
                    // password] in the form, idx is 2, so INPUT[2] is set and focused.
                    int idx = FindPasswordInputIndex(doc, formId, 0);
                    if (idx >= 0)
                    {
                        wbScreen.EvalScript(frame + ".document.getElementsByTagName('INPUT')[" + idx + "].value='" + HttpUtility.JavaScriptStringEncode(value) + "'");
                        wbScreen.EvalScript(frame + ".document.getElementsByTagName('INPUT')[" + idx + "].focus()");
                        return true;
                    }
                }

                if (id.ToUpper() == StringTable.ReadString(529346))
                {
                    // The search starts at 1 so that the password input always has a predecessor.
                    // For inputs [text, password], idx is 1 and the value goes into INPUT[0].
                    int idx = FindPasswordInputIndex(doc, formId, 1);
                    if (idx >= 1)
                    {
                        wbScreen.EvalScript(frame + ".document.getElementsByTagName('INPUT')[" + (idx - 1) + "].value='" + HttpUtility.JavaScriptStringEncode(value) + "'");
                        return true;
                    }
                }

                List<HtmlElement> htmlElements = doc.All.Cast<HtmlElement>().Where(x => String.Compare(x.Id, id, StringComparison.InvariantCultureIgnoreCase) == 0
                    && String.Compare(x.TagName, "INPUT", StringComparison.InvariantCultureIgnoreCase) == 0
                    && String.Compare(x.GetAttribute("type"), attribute, StringComparison.InvariantCultureIgnoreCase) == 0).ToList();

                foreach (HtmlElement element in htmlElements)
                {
					if (IEElementValidationInvokeMemberElement(element, formId))
                    {
                        // The id and value are escaped with JavaScriptStringEncode so that quotes
                        // or backslashes stay inside the single-quoted script literals. The second
                        // script appends a string-table suffix after the encoded id.
                        string elementId = HttpUtility.JavaScriptStringEncode(element.Id);
                        string setValue = frame + ".document.getElementById('" + elementId + "').value='" + HttpUtility.JavaScriptStringEncode(value) + "'";
                        string setAttribute = frame + ".document.getElementById('" + elementId + StringTable.ReadString(549331);

                        object val = wbScreen.EvalScript(setValue);
                        val = wbScreen.EvalScript(setAttribute);
                        return true;
                    }
                }


                htmlElements = doc.All.Cast<HtmlElement>().Where(x => String.Compare(x.Name, id, StringComparison.InvariantCultureIgnoreCase) == 0
                    && String.Compare(x.TagName, "INPUT", StringComparison.InvariantCultureIgnoreCase) == 0
                    && String.Compare(x.GetAttribute("type"), attribute, StringComparison.InvariantCultureIgnoreCase) == 0).ToList();

                foreach (HtmlElement element in htmlElements)
                {
					if (IEElementValidationInvokeMemberElement(element, formId))
                    {
                        // The script addresses the element by element.Id, not by the name that
                        // matched it.
                        string elementId = HttpUtility.JavaScriptStringEncode(element.Id);
                        string setValue = frame + ".document.getElementById('" + elementId + "').value='" + HttpUtility.JavaScriptStringEncode(value) + "'";
                        string setAttribute = frame + ".document.getElementById('" + elementId + StringTable.ReadString(549331);

                        object val = wbScreen.EvalScript(setValue);
                        val = wbScreen.EvalScript(setAttribute);
                        return true;
                    }
                }

                if (doc.Window != null && doc.Window.Frames != null)
                {
                    // An indexed loop is used because the index is needed to build the frame path
                    // passed to the recursive call.
                    for (int i = 0; i < doc.Window.Frames.Count; i++)
                    {
                        try
                        {
                            if (TrySetFieldValueWithScript(doc.Window.Frames[i].Document, targetAttributeValue, value, formId, attribute, ref wbScreen, frame + ".frames[" + i + "]"))
                            {
                                return true;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                return false;
            }
            catch (Exception exc)
            {
                ConnectionLogHelper.HandleThreadAbort(exc);
                return false;
            }
        }

        /// <summary>
        /// Sets the value of, and focuses, the first INPUT whose type is exactly "password"
        /// (case-sensitive) inside the form. The attribute parameter carries the value to write.
        /// </summary>
        private static bool IEDocumentInvokeMemberIlpOld(HtmlDocument doc, string attribute, string formId)
        {
            HtmlElementCollection htmlInputTags = doc.GetElementsByTagName("INPUT");

            foreach (HtmlElement tag in htmlInputTags)
            {
                if (tag.GetAttribute("type") == "password")
                {
                    if (IEElementValidationInvokeMemberElement(tag, formId))
                    {
                        tag.SetAttribute("value", attribute);
                        tag.Focus();
                        return true;
                    }
                }
            }

            return false;
        }

		/// <summary>
		/// Scans INPUT elements first, then BUTTON elements. It clicks the first one whose type is
		/// exactly "submit" and that lies inside the form.
		/// </summary>
		private static bool IEDocumentInvokeMemberButton(HtmlDocument doc, string formId)
		{
			HtmlElementCollection htmlInputTags = doc.GetElementsByTagName("INPUT");
			foreach (HtmlElement tag in htmlInputTags)
			{
				if (tag.GetAttribute("type") == "submit")
				{
					if (IEElementValidationInvokeMemberElement(tag, formId))
					{
						object val = tag.InvokeMember("click");
						return true;
					}
				}
			}

			htmlInputTags = doc.GetElementsByTagName("BUTTON");
			foreach (HtmlElement tag in htmlInputTags)
			{
				if (tag.GetAttribute("type") == "submit")
				{
					if (IEElementValidationInvokeMemberElement(tag, formId))
					{
						object val = tag.InvokeMember("click");
						return true;
					}
				}
			}

			return false;
		}

        /// <summary>
        /// Writes into the INPUT immediately before the first password input that lies in the form.
        /// Only the password input is checked against formId, not the input that receives the
        /// value.
        /// </summary>
        private static bool IEDocumentInvokeMemberIlpOldValue(HtmlDocument doc, string attribute, string formId)
        {
            HtmlElementCollection htmlInputTags = doc.GetElementsByTagName("INPUT");

            for (int i = 1; i < htmlInputTags.Count; i++)
            {
                HtmlElement tag = htmlInputTags[i];

                if (tag.GetAttribute("type") == "password")
                {
                    if (IEElementValidationInvokeMemberElement(tag, formId))
                    {
                        int idx = i - 1;

                        htmlInputTags[idx].SetAttribute("value", attribute);
                        return true;
                    }
                }
            }

            return false;
        }

		/// <summary>
		/// Returns true when formId is empty, accepting any element, hidden ones included.
		/// Otherwise hidden inputs are rejected, and the element and its ancestors are walked
		/// upward until a FORM whose id or name equals formId ignoring case. For example, an input
		/// inside &lt;form name="login"&gt; passes with formId "LOGIN".
		/// </summary>
		private static bool IEElementValidationInvokeMemberElement(HtmlElement element, string formId)
        {
            if (string.IsNullOrEmpty(formId))
                return true;

            if (element != null)
            {
				if (string.Compare(element.TagName, "INPUT", StringComparison.InvariantCultureIgnoreCase) == 0)
					if (string.Compare(element.GetAttribute("type"), "hidden", StringComparison.InvariantCultureIgnoreCase) == 0)
						return false;
            }

            while (element != null)
            {
                if ((string.Compare(element.Id, formId, StringComparison.InvariantCultureIgnoreCase) == 0 || string.Compare(element.Name, formId, StringComparison.InvariantCultureIgnoreCase) == 0) && string.Compare(element.TagName, "FORM", StringComparison.InvariantCultureIgnoreCase) == 0)
                    return true;

                element = element.Parent;
            }

            return false;
        }

        /// <summary>
        /// Sends a HEAD request and returns Content-Length. It returns 0 for an empty uri, or when
        /// the header is missing or does not parse as int, which includes sizes above int.MaxValue.
        /// It returns -1 after logging any exception, so callers can tell a failure from an unknown
        /// size.
        /// </summary>
        public static int GetRemoteFileSize(string uri)
        {
            if (string.IsNullOrEmpty(uri))
                return 0;

            try
            {
                WebRequest request = WebRequest.Create(uri);

                ProxyConfigurator.ApplyProxySettings(request);

                request.Method = "HEAD";
                using (var response = request.GetResponse())
                {
                    int contentLength;

                    if (int.TryParse(response.Headers.Get("Content-Length"), out contentLength))
                        return contentLength;
                    else
                        return 0;
                }
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.LogError(ex, true);
                return -1;
            }
        }

        /// <summary>
        /// Sends a conditional GET using endLastModified. A 304, 404 or 403 returns a result
        /// holding only the response and leaves endLastModified unchanged. Any other status,
        /// including other protocol errors returned by CreateRequestGetResponse, has its body read
        /// into ByteArray, and endLastModified is set from the response.
        /// </summary>
        public static DownloadResult DownloadIfModified(string uri, ref DateTime endLastModified)
        {
            if (string.IsNullOrEmpty(uri))
                return null;

            DownloadResult result = new DownloadResult();

            HttpWebResponse resp = CreateRequestGetResponse(uri, endLastModified);
            result.HttpResponse = resp;
            if (resp.StatusCode == HttpStatusCode.NotModified || resp.StatusCode == HttpStatusCode.NotFound || resp.StatusCode == HttpStatusCode.Forbidden)
            {
                return result;
            }

            using (Stream dataStream = resp.GetResponseStream())
            {
                endLastModified = resp.LastModified;

                using (MemoryStream output = new MemoryStream())
                {
                    StreamUtils.Copy(dataStream, output);
                    result.ByteArray = output.ToArray();
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the whole response body as text. StreamReader detects a byte-order mark and
        /// otherwise assumes UTF-8. Errors from GetResponse are not caught here and reach the
        /// caller.
        /// </summary>
        public static string DownloadString(string uri)
        {
            if (string.IsNullOrEmpty(uri))
                return null;


            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(uri));
            request.KeepAlive = false;

            ProxyConfigurator.ApplyProxySettings(request);


            using (HttpWebResponse resp = (HttpWebResponse)request.GetResponse())
            using (Stream stream = resp.GetResponseStream())
            {
                if (stream != null)
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        string html = reader.ReadToEnd();
                        return html;
                    }
                }
            }

            return null;

        }

        /// <summary>
        /// The body is copied into a MemoryStream and rewound to position 0, so the caller can
        /// still read it after the response is closed. The caller owns the returned stream.
        /// </summary>
        public static Stream DownloadStream(string uri)
        {
            if (string.IsNullOrEmpty(uri))
                return null;

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(uri));
            request.KeepAlive = false;

            ProxyConfigurator.ApplyProxySettings(request);

            using (HttpWebResponse resp = (HttpWebResponse)request.GetResponse())
            using (Stream stream = resp.GetResponseStream())
            {
                if (stream != null)
                {


                    MemoryStream re = new MemoryStream();
                    Daldevel.Utils.StreamUtils.Copy(stream, re);
                    re.Position = 0;
                    return re; 
                }
            }

            return null;
        }

        public static HttpWebResponse PostData(string url, string data)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(url));

            ProxyConfigurator.ApplyProxySettings(request);


            // ContentLength is the UTF-8 byte count, not the character count; for example "é" is
            // one character but two bytes. data is sent as given, so it must already be
            // form-urlencoded.
            byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(data);
            // Set the Method property of the request to POST.
            request.Method = "POST";
            request.ContentLength = byteArray.Length;

            request.ContentType = "application/x-www-form-urlencoded";

            // Get the request stream.
            using (Stream dataStream = request.GetRequestStream())
            {
                // Write the data to the request stream.
                dataStream.Write(byteArray, 0, byteArray.Length);
            }

            // Get the response.
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            // The caller receives an open response and must dispose it.
            return response;
        }

        /// <summary>
        /// Returns the index, within this document's full INPUT collection, of the first input at
        /// or after start whose type is exactly "password" and that lies in the form. Returns -1
        /// when there is none.
        /// </summary>
        private static int FindPasswordInputIndex(HtmlDocument doc, string formId, int start)
        {
            HtmlElementCollection htmlInputTags = doc.GetElementsByTagName("INPUT");
            for (int i = start; i < htmlInputTags.Count; i++)
            {
                if (htmlInputTags[i].GetAttribute("type") == "password" && IEElementValidationInvokeMemberElement(htmlInputTags[i], formId))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Returns null for an empty uri. HttpWebRequest throws for status codes such as 304 and
        /// 404, so protocol errors are turned back into their response for the caller to inspect.
        /// All other failures are rethrown.
        /// </summary>
        static HttpWebResponse CreateRequestGetResponse(string uri, DateTime lastModified)
        {
            if (string.IsNullOrEmpty(uri))
                return null;

            try
            {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(uri));

            // DateTime.MinValue means no previous download, so the request is sent without a
            // condition.
            if (lastModified != DateTime.MinValue)
                request.IfModifiedSince = lastModified;

            ProxyConfigurator.ApplyProxySettings(request);


            return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException exc)
            {
                if (exc.Status == WebExceptionStatus.ProtocolError)
                    return  (HttpWebResponse)exc.Response;
                else
                    throw;
            }
        }
        #endregion

		#region Win32 API

		/// <summary>
		/// PreserveSig keeps the native HRESULT as the int return value instead of converting it
		/// into an exception.
		/// </summary>
		[DllImport("urlmon.dll")]
        [PreserveSig]
        [return: MarshalAs(UnmanagedType.Error)]
        static extern int CoInternetSetFeatureEnabled(int featureEntry,
                    [MarshalAs(UnmanagedType.U4)] int dwFlags,
                    bool fEnable);



        #endregion
        private const int FEATURE_DISABLE_NAVIGATION_SOUNDS = 21;
        /// <summary>
        /// Passed as dwFlags so that the feature setting applies to the whole process.
        /// </summary>
        private const int SET_FEATURE_ON_PROCESS = 0x00000002;
    }
}
