using System;
using System.Linq;
using Microsoft.Win32;
using MonoMac.WebKit;

namespace App.Connections
{
    /// <summary>
    /// Fills and submits login forms in a WebKit view. All id, name and form matches ignore case,
    /// and each search takes the first match in document order.
    /// </summary>
    public static class LoginFormFiller
    {
        /// <summary>
        /// Clicks the element whose id, or failing that whose name, matches and which lies inside
        /// the form given by formId. An id of "DOCUMENT" first tries a generic submit of that form.
        /// </summary>
        public static bool TryFillFieldByIdOrName(WebView browser, string id, string formId)
        {
            MonoMac.WebKit.WebFrame mainFrame = browser.MainFrame;
            if (mainFrame == null)
                return false;

            // If no submit control is found, the search goes on for an element literally
            // identified as "DOCUMENT".
            if (id.ToUpper() == "DOCUMENT")
            {
                if (FormLoginSubmit(mainFrame, formId))
                    return true;
            }

            var htmlObjectCol = WebExtensions.GetFrameElements<MonoMac.WebKit.DomHtmlElement>(mainFrame).Where(elt => string.Compare(elt.GetAttribute("id"), id, StringComparison.OrdinalIgnoreCase) == 0).ToList();
            foreach (MonoMac.WebKit.DomHtmlElement cElement in htmlObjectCol)
            {
                if (CheckParentForm(cElement, formId))
                {
                    WebExtensions.ClickOrNavigate(cElement, browser);
                    return true;
                }
            }

            htmlObjectCol = WebExtensions.GetFrameElements<MonoMac.WebKit.DomHtmlElement>(mainFrame).Where(elt => string.Compare(elt.GetAttribute("name"), id, StringComparison.OrdinalIgnoreCase) == 0).ToList();
            foreach (MonoMac.WebKit.DomHtmlElement cElement in htmlObjectCol)
            {
                if (CheckParentForm(cElement, formId))
                {
                    WebExtensions.ClickOrNavigate(cElement, browser);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true when the user name or password was written. The domain result never affects
        /// the return value. outHasBeenAutoSubmited is set only when a submit element was actually
        /// clicked.
        /// </summary>
        public static bool TryFillLoginForm(MonoMac.WebKit.WebView browser, LoginFormConfig cLoginSettings, bool HasBeenAutoSubmited, out bool outHasBeenAutoSubmited)
        {
            MonoMac.WebKit.WebFrame mainFrame = browser.MainFrame;
            LoginFormConfig formLogin = cLoginSettings;

            outHasBeenAutoSubmited = false;

            if (mainFrame == null)
                return false;
            if (formLogin == null)
                return false;

            bool hasUsername = false;
            bool hasPassword = false;

            // Each fallback runs only when the previous attempt wrote nothing. An empty UserName
            // also makes every attempt return false.
            if (!String.IsNullOrEmpty(formLogin.UserNameControlId))
            {
                hasUsername = TryFillInputByAttribute(mainFrame, formLogin.UserNameControlId, formLogin.UserName, formLogin.FormId, "text");
                if (!hasUsername)
                    hasUsername = TryFillInputByAttribute(mainFrame, formLogin.UserNameControlId, formLogin.UserName, formLogin.FormId, "NEXTTEXT");
                if (!hasUsername)
                    hasUsername = TryFillInputByAttribute(mainFrame, formLogin.UserNameControlId, formLogin.UserName, formLogin.FormId, "ID");
            }

            if (!String.IsNullOrEmpty(formLogin.PasswordControlId))
            {
                hasPassword = TryFillInputByAttribute(mainFrame, formLogin.PasswordControlId, formLogin.Password, formLogin.FormId, "password");
            }
            // The domain is tried as a text input, then as a password input.
            if (!String.IsNullOrEmpty(formLogin.DomainControlId))
            {
                bool tryId = TryFillInputByAttribute(mainFrame, formLogin.DomainControlId, formLogin.Domain, formLogin.FormId, "text");
                if (!tryId)
                {
                    bool optc = TryFillInputByAttribute(mainFrame, formLogin.DomainControlId, formLogin.Domain, formLogin.FormId, "password");
                }
            }
            bool bWasFound = hasUsername || hasPassword;

            if (!String.IsNullOrEmpty(formLogin.SubmitControlId))
            {
                // Auto-submit needs all of these: a submit control, a filled user name unless
                // SubmitWithoutUserName is set, a filled password unless no password control is
                // configured, no earlier submit, and AutoSubmit set. The caller's
                // HasBeenAutoSubmited flag keeps repeated calls from submitting twice.
                if (hasUsername || formLogin.SubmitWithoutUserName)
                {
                    if (hasPassword || String.IsNullOrEmpty(formLogin.PasswordControlId))
                    {
                        if (!HasBeenAutoSubmited)
                        {
                            if (formLogin.AutoSubmit)
                            {
                                // "CLICK" leaves submission to something else, so the out flag
                                // stays false.
                                if (formLogin.SubmitControlId.ToUpper() == "CLICK")
                                {
                                    return bWasFound;
                                }

                                if (TryFillFieldByIdOrName(browser, formLogin.SubmitControlId, formLogin.FormId) == true)
                                {
                                    outHasBeenAutoSubmited = true;
                                }
                            }
                        }
                    }
                }
            }
            return bWasFound;
        }

        /// <summary>
        /// Only checks that an input with this id or name exists. Type and enclosing form are not
        /// checked.
        /// </summary>
        public static bool HasFillableInput(string id, MonoMac.WebKit.WebFrame frame)
        {
            if (frame == null)
                return false;

            var dojes = WebExtensions.GetFrameElements<MonoMac.WebKit.DomHtmlInputElement>(frame).Where(elt => string.Compare(elt.GetAttribute("id"), id, StringComparison.OrdinalIgnoreCase) == 0).ToList();

            if (dojes.Count > 0)
                return true;

            dojes = WebExtensions.GetFrameElements<MonoMac.WebKit.DomHtmlInputElement>(frame).Where(elt => string.Compare(elt.Name, id, StringComparison.OrdinalIgnoreCase) == 0).ToList();

            if (dojes.Count > 0)
                return true;


            return false;
        }

        /// <summary>
        /// Writes text into the first INPUT of the given type whose id, then name, matches and
        /// which sits inside formId. A null or empty text writes nothing and returns false. Any
        /// exception is logged and reported as false.
        /// </summary>
        public static bool TryFillInputByAttribute(MonoMac.WebKit.WebFrame frame, string id, string text, string formId, string type)
        {
            try
            {
                if (frame == null ||
                    String.IsNullOrEmpty(text))
                    return false;

                // %NAME% tokens in stored values are replaced here, before any branch uses the
                // text.
                text = Environment.ExpandEnvironmentVariables(text);


                // These special ids are tested against id, not type. "NEXTTEXT" fills the first
                // password input in the form. "ID" fills the input just before it.
                if (id.ToUpper() == "NEXTTEXT")
                {
                    if (FormLoginId(frame, text, formId))
                        return true;
                }

                if (id.ToUpper() == "ID")
                {
                    if (FormLoginNextText(frame, text, formId))
                        return true;
                }

                var cElements = WebExtensions.GetFrameElements<MonoMac.WebKit.DomElement>(frame).Where(elt =>
                    string.Compare(elt.GetAttribute("id"), id, StringComparison.OrdinalIgnoreCase) == 0 &&
                    string.Compare(elt.LocalName, "INPUT", StringComparison.OrdinalIgnoreCase) == 0 &&
                    string.Compare(elt.GetAttribute("type"), type, StringComparison.OrdinalIgnoreCase) == 0);

                foreach (MonoMac.WebKit.DomElement cElementChromium in cElements)
                {
                    if (CheckParentForm(cElementChromium, formId) == true)
                    {
                        if (cElementChromium is DomHtmlInputElement)
                            (cElementChromium as DomHtmlInputElement).Value = text;
                        else
                        {
                            // Elements without the input wrapper get the value attribute set, and
                            // text appended to an innerHTML attribute.
                            cElementChromium.SetAttribute("value", text);
                            cElementChromium.SetAttribute("innerHTML", (cElementChromium.GetAttribute("innerHTML") ?? string.Empty) + text);

                        }
                        return true;
                    }
                }

                cElements = WebExtensions.GetFrameElements<MonoMac.WebKit.DomElement>(frame).Where(elt =>
                    string.Compare(elt.GetAttribute("name"), id, StringComparison.OrdinalIgnoreCase) == 0 &&
                    string.Compare(elt.LocalName, "INPUT", StringComparison.OrdinalIgnoreCase) == 0 &&
                    string.Compare(elt.GetAttribute("type"), type, StringComparison.OrdinalIgnoreCase) == 0);

                foreach (MonoMac.WebKit.DomElement cElementChromium in cElements)
                {
                    if (CheckParentForm(cElementChromium, formId) == true)
                    {
                        if (cElementChromium is DomHtmlInputElement)
                            (cElementChromium as DomHtmlInputElement).Value = text;
                        else
                        {
                            cElementChromium.SetAttribute("value", text);
                            cElementChromium.SetAttribute("innerHTML", (cElementChromium.GetAttribute("innerHTML") ?? string.Empty) + text);

                        }
                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                AppServices.ErrorLogger.AddExceptionLog(ex);
                return false;
            }
        }

        /// <summary>
        /// Walks from the element itself up through its ancestors. Returns null when no form
        /// encloses it.
        /// </summary>
        private static MonoMac.WebKit.DomHtmlFormElement FindForm(DomElement cElement)
        {
            MonoMac.WebKit.DomHtmlFormElement form = null;
            while (cElement != null)
            {
                form = cElement as MonoMac.WebKit.DomHtmlFormElement;
                if (form != null)
                    return form;

                cElement = (cElement as MonoMac.WebKit.DomNode).ParentNode as MonoMac.WebKit.DomElement;
            }

            return null;
        }

        private static bool FormLoginId(MonoMac.WebKit.WebFrame frame, string text, string formId)
        {
            if (frame == null)
                return false;

            foreach (MonoMac.WebKit.DomHtmlInputElement cElementChromium in WebExtensions.GetFrameElements<DomElement>(frame).Where(elt => string.Equals(elt.LocalName, "INPUT", StringComparison.OrdinalIgnoreCase)))
            {
                // The type test here is case-sensitive, unlike the id and name matches.
                if (cElementChromium.GetAttribute("type") == "password")
                {
                    if (CheckParentForm(cElementChromium, formId) == true)
                    {
                        cElementChromium.Value = text;
                        return true;
                    }
                }
            }
            return false;
        }

        private static bool FormLoginSubmit(MonoMac.WebKit.WebFrame frame, string formId)
        {
            if (frame == null)
                return false;
            // A submit input is clicked, so its own handlers run. Failing that, the first submit
            // button's form is submitted directly. A button outside any form is passed over.
            foreach (MonoMac.WebKit.DomHtmlInputElement cElementButtonElement in WebExtensions.GetFrameElements<DomElement>(frame).Where(elt => string.Equals(elt.LocalName, "INPUT", StringComparison.OrdinalIgnoreCase)))
            {
                if (cElementButtonElement.GetAttribute("type") == "submit")
                {
                    if (CheckParentForm(cElementButtonElement, formId))
                    {
                        cElementButtonElement.Click();
                        return true;
                    }
                }
            }
            //Not Found just submit form
            foreach (MonoMac.WebKit.DomHtmlElement cElementButtonElement in WebExtensions.GetFrameElements<DomElement>(frame).Where(elt => string.Equals(elt.LocalName, "BUTTON", StringComparison.OrdinalIgnoreCase)))
            {
                if (cElementButtonElement.GetAttribute("type") == "submit")
                {
                    if (CheckParentForm(cElementButtonElement, formId))
                    {
                        var form1 = FindForm(cElementButtonElement);
                        if (form1 != null)
                        {
                            form1.Submit();
                            return true;
                        }
                    }
                }
            }
            return false;

        }

        private static bool FormLoginNextText(MonoMac.WebKit.WebFrame frame, string text, string formId)
        {
            if (frame == null)
                return false;

            var inputs = WebExtensions.GetFrameElements<DomElement>(frame).Where(elt => string.Equals(elt.LocalName, "INPUT", StringComparison.OrdinalIgnoreCase)).ToList();
            // The scan starts at 1 because the value goes to the preceding input, so a password
            // input that comes first is never used. Only the password input is checked against the
            // form. The preceding input can be of any type.
            for (int i = 1; i < inputs.Count; i++)
            {
                var cInput = (MonoMac.WebKit.DomHtmlInputElement)inputs[i];
                if (cInput.GetAttribute("type") == "password")
                {
                    if (CheckParentForm(cInput, formId))
                    {
                        ((MonoMac.WebKit.DomHtmlInputElement)inputs[i - 1]).Value = text;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// An empty formId accepts every element.
        /// </summary>
        private static bool CheckParentForm(DomElement element, string formId)
        {
            if (string.IsNullOrEmpty(formId))
                return true;

            if (element != null)
            {
                if (string.Compare(element.GetAttribute("id"), "INPUT", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (string.Compare(element.GetAttribute("type"), "wpwebcamcfg_invisiblecontrol", StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return false;
                    }
                }
            }

            // The element itself counts as well as its ancestors. A matching name or id only
            // counts on a FORM element, so a non-form ancestor with that id is passed by and the
            // walk goes on.
            while (element != null)
            {
                if (string.Compare(element.GetAttribute("name"), formId, StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(element.GetAttribute("id"), formId, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    if (String.Compare(element.LocalName, "FORM", StringComparison.OrdinalIgnoreCase) == 0)
                        return true;
                }
                element = element.ParentNode as MonoMac.WebKit.DomElement;
            }
            return false;
        }
    }
}
