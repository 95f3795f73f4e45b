/*
 * Finds the user name field, password field, submit control and enclosing form of a login page
 * loaded in a WebKit frame, and reports their ids for autofill. FindLoginForm first scans every
 * element of the document, picking inputs by type and collecting submit-like controls. It then
 * lets GetCandidateInputs with FindUserNameField and FindPasswordField override those picks with a
 * positional rule: the field just before the first password field is the user name. Status and
 * message go into the caller's ActionOutcome, while ids go into the returned
 * AutofillDiscoveryResult, and when this frame has no field its child frames are searched
 * recursively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MonoMac.WebKit;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;


namespace App.Connections
{
    public class LoginFormLocator
    {
        /// <summary>
        /// Discovered is true only when a user name or password field was found in this frame or a
        /// child frame. On success the outcome holds OK and an empty message, otherwise Error and a
        /// message. Controls are reported by id, or by name when the id is empty, so a field with
        /// neither gives an empty id.
        /// </summary>
        public static AutofillDiscoveryResult FindLoginForm(WebFrame frame, Connection connection, ActionOutcome outcome = null, bool includeEmail = true)
        {
            
            
            DomDocument document = frame.DomDocument;

            AutofillDiscoveryResult result = new AutofillDiscoveryResult();
            result.Discovered = false;
            
            // A fresh outcome is made when none is passed, so the status writes below never hit
            // null, though the caller then cannot read them.
            if(outcome == null)
                outcome = new ActionOutcome();

            if(string.IsNullOrEmpty(connection.WebBrowserUrl))
            {
                outcome.Status = BatchActionResultStatus.Error;
                outcome.Message = ErrorMessages.EmptyWebBrowserURL;
                return result;
            }
            
            // An empty domain, or one that throws when read, is treated the same as a missing
            // document.
            if(document == null || string.IsNullOrEmpty(GetDomain(document)))
            {
                outcome.Status = BatchActionResultStatus.Error;
                outcome.Message = ErrorMessages.CouldNotLoadTheHTMLDocument;
                return result;           
            }
            
            string defaultSubmitControlId = connection.Web.SubmitControlId;
           
            List<string> submitControlIds = new List<string>();
            DomHtmlElement userNameField = null;
            DomHtmlElement passwordField = null;
            
            // First pass over all elements in document order. Only the first text input is kept,
            // but each email input (when includeEmail) replaces the user name pick, and each
            // password input replaces the previous one, so the last password field in the document
            // wins.
            foreach(DomHtmlElement element in WebExtensions.Descendants<DomHtmlElement>(document))
            {
                // Any exception raised while reading one element skips just that element and the
                // scan goes on.
                try{
	                if(string.Compare(element.LocalName, "input", StringComparison.OrdinalIgnoreCase) == 0)
	                {
	                    string type = WebExtensions.GetInputValue(element);
	                    if(type == "text" && userNameField == null)
	                        userNameField = element;
	                    else if(type == "email" && includeEmail)
	                        userNameField = element;
	                    else if(type == "password")
	                        passwordField = element;
	                    else if(type == "submit")
	                    {
	                        string controlId = GetElementId(element);
	                        
	                        if(!string.IsNullOrEmpty(controlId))
	                            submitControlIds.Add(controlId);
	                    }
	                }
	                else if(string.Compare(element.LocalName, "button", StringComparison.OrdinalIgnoreCase) == 0)
	                {
	                    string type = WebExtensions.GetInputValue(element);
	                    if(type == "submit")
	                    {
	                        string controlId = GetElementId(element);
	                        
	                        if(!string.IsNullOrEmpty(controlId))
	                            submitControlIds.Add(controlId);
	                    }
	                }
	                else if(string.Compare(element.LocalName, "a", StringComparison.OrdinalIgnoreCase) == 0)
	                {
	                    string cssClass = element.GetAttribute("class");
	                    // Anchors count as submit controls when their class contains btn in any
	                    // letter case, for example a class of "Btn-primary".
	                    if(cssClass.ToUpper().Contains(("btn").ToUpper()))
	                    {
	                        string controlId = GetElementId(element);
	                        if(!string.IsNullOrEmpty(controlId))
	                            submitControlIds.Add(controlId);
	                    }
	                }
                }catch{}
            }
            
            result.SubmitControlIds = submitControlIds.ToArray();
            // With no submit controls found, the connection's configured submit id is used;
            // otherwise the first one in document order.
            if(submitControlIds.Count == 0)
                result.SubmitControlId = defaultSubmitControlId;
            
            if(submitControlIds.Count > 0)
                result.SubmitControlId =  submitControlIds[0];
                
            // Second pass, over the body only. Its user name and password picks override the first
            // pass only when they are not null.
            DomHtmlElement[] candidates = GetCandidateInputs(frame.DomDocument, includeEmail);
            DomHtmlElement userNameCandidate = FindUserNameField(candidates);
            DomHtmlElement passwordCandidate = FindPasswordField(candidates);
            
            if(userNameCandidate != null)
                userNameField = userNameCandidate;
            
            if(passwordCandidate != null)
                passwordField = passwordCandidate;

            if(userNameField != null)
                result.UserNameControlId = GetElementId(userNameField);
            
            if(passwordField != null)
                result.PasswordControlId = GetElementId(passwordField);
            
            // Walks up from the user name field, or from the password field when there is none, to
            // the nearest enclosing form; FormId stays unset if no ancestor is a form.
            DomHtmlElement elem = null;
            if((elem = userNameField) == null)
                elem = passwordField;
            
            while(elem != null)
            {
                if(string.Compare(elem.LocalName, "form", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    result.FormId = GetElementId(elem);
                    break;
                }   
                elem = elem.ParentElement as DomHtmlElement;
            }
            
            if(userNameField != null || passwordField != null)
            {
                outcome.Status = BatchActionResultStatus.OK;
                outcome.Message = string.Empty;
                result.Discovered = true;
                return result;
            }
            
            // Child frames are tried only when this frame had neither field. The same outcome is
            // shared, the first child that discovers anything is returned, and a child that throws
            // is skipped. includeEmail is not passed on, so children use its default of true.
            if(frame != null && frame.ChildFrames != null)
            {            
                foreach(WebFrame childFrame in frame.ChildFrames)
                {
                    try
                    {
                        result = FindLoginForm(childFrame, connection, outcome);
                        if(result.Discovered)
                            return result;
                    }catch(Exception)
                    {
                    }
                }
            }
            
            // Reached when neither this frame nor any child found a field. The returned result is
            // then the last child's result that did not throw, or this frame's own result, with
            // any submit ids it found.
            outcome.Status = BatchActionResultStatus.Error;
            outcome.Message = ErrorMessages.CouldNotFindTheControls;
            
            return result;

        }
        
        
        /// <summary>
        /// Lists input elements under the body, in document order, whose type is text or password,
        /// plus email only when includeEmail is set; other input types and non-input elements are
        /// dropped. A missing document or body gives an empty array.
        /// </summary>
        public static DomHtmlElement[] GetCandidateInputs(DomDocument document, bool includeEmail = false)
        {
            if(document == null || document.body == null)
                return new DomHtmlElement[0];
                
            List<DomHtmlElement> inputs = new List<DomHtmlElement>();
            var items = WebExtensions.Descendants<DomHtmlElement>(document.body).ToArray();

            foreach(DomHtmlElement element in items)
            {
                if(string.Compare(element.LocalName, "input", StringComparison.OrdinalIgnoreCase) == 0)
                {   
                    switch(WebExtensions.GetInputValue(element))
                    {
                        case "text":
                            inputs.Add(element);
                            break;
                        
                        case "password":
                            inputs.Add(element);
                            break;
                        
                        case "email":                        
                            if(includeEmail)
                                inputs.Add(element);
                            break;
                    }
                }
            }
            
            return inputs.ToArray();
        }
        
        public static DomHtmlElement FindPasswordField(DomHtmlElement[] fields)
        {
            int index = IndexOfPasswordField(fields);
            
            if(index < 0)
                return null;
            
            return fields[index];
        }
        
        /// <summary>
        /// Returns the position of the first password input, or -1 when there is none or the array
        /// is empty.
        /// </summary>
        public static int IndexOfPasswordField(DomHtmlElement[] fields)
        {
            for(int i = 0; i < fields.Length; i++)
            {
                DomHtmlElement element = fields[i];
    
                string type = WebExtensions.GetInputValue(element);
                if(type == "password")
                    return i;
            }
    
            return -1;
        }
        
        /// <summary>
        /// Takes the field right before the first password field as the user name. Example:
        /// candidates [text, text, password] give index 2, so the second text field is returned; a
        /// password at index 0, or no password, gives null.
        /// </summary>
        public static DomHtmlElement FindUserNameField(DomHtmlElement[] fields)
        {
            int index = IndexOfPasswordField(fields);
            
            if(index < 1)
                return null;
            
            return fields[index - 1];
        }
        private static string GetDomain(DomDocument document)
        {
            if(document == null)
                return string.Empty;
            
            try{
                return document.Domain;
            }catch(Exception)
            {
                return string.Empty;
            }   
        }
        
        /// <summary>
        /// Returns the id attribute, or the name attribute when the id is empty; a null element
        /// gives an empty string.
        /// </summary>
        private static string GetElementId(DomHtmlElement element)
        {
            if(element == null)
                return string.Empty;
            
            if(string.IsNullOrEmpty(element.GetAttribute("id")))
                return  element.GetAttribute("name");
            
            return  element.GetAttribute("id");
        }
    }
}
