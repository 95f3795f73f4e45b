/*
 * Holds a process-wide list of contact handlers, built once by the static constructor, and answers
 * lookups by contact type and subtype against it. Both FindHandler overloads scan the list in
 * registration order and return the first handler whose type matches and whose subtype matches
 * ignoring case. IsHandlerEnabled combines that lookup with an edit-permission check. Descriptions
 * of contact types and the save-contacts dialog are also reached through this class.
 */
using System;
using System.Collections.Generic;

using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

namespace App.Connections
{
    public static class ContactTypeRegistry
    {
        /// <summary>
        /// Filled only by RegisterHandlers during static construction; callers get copies through
        /// AllHandlers, so outside code cannot change the registered set.
        /// </summary>
        private static readonly List<IContactHandler> handlers = new List<IContactHandler>();

        static ContactTypeRegistry()
        {
            RegisterHandlers();
        }

        public static IContactHandler[] AllHandlers => handlers.ToArray();

        public static void SaveContacts(ConnectionOpenResult result, bool prompt)
        {
            AppServices.Dialogs.SaveContacts(result, prompt);
        }

        public static IContactHandler FindHandler(ContactConnectionType contactType, string subType)
        {
	        foreach(IContactHandler template in handlers)
	        {
				if(template.ContactType == contactType)
				{
					// Both sides are mapped from null to empty and upper-cased, so a null subtype
					// matches an empty one, and "ab" matches "AB".
					if(StringUtils.NullToEmpty(((SubTypeContactHandler)template).SubType).ToUpper() == StringUtils.NullToEmpty(subType).ToUpper())
                		return template;
				}
	        }
	        return null;
        }

        public static IContactHandler FindHandler(Connection connection)
        {
	        // A null or non-contact connection returns null without scanning; otherwise type and
	        // subtype come from the connection's meta information.
	        if(connection == null || connection.ConnectionType != Daldevel.RemoteDesktopManager.ConnectionType.Contact)
	        {
			    return null;
	        }
	        foreach(IContactHandler template in handlers)
	        {
			    if(template.ContactType == connection.MetaInformation.ContactType)
			    {
				    if(StringUtils.NullToEmpty(((SubTypeContactHandler)template).SubType).ToUpper() == StringUtils.NullToEmpty(connection.MetaInformation.ConnectionSubType).ToUpper())
				    {
					    return template;
				    }
			    }
	        }
	        return null;
        }
        public static string DescribeContactType(ContactConnectionType contactType, string subType)
        {
            // Generic gets a string-table prefix before the enum name. Other types join the enum
            // name and subtype with no separator: a value X with subtype Y gives "XY", and a null
            // or empty subtype gives just "X".
            if(contactType == ContactConnectionType.Generic)
                return StringTable.ReadString(548207) + contactType;
            if(string.IsNullOrEmpty(subType))
                return contactType.ToString();
            else
                return contactType + subType;
        }
        public static bool IsHandlerEnabled(ConnectionMetaInformation metaInformation)
        {
            var adapter = FindHandler(metaInformation.ContactType, metaInformation.ConnectionSubType);
            // A handler that is not found counts as disabled; otherwise ConnectionActionPolicy's
            // edit permission decides.
            return adapter == null ? false : ConnectionActionPolicy.CanEditConnection(adapter);
        }
        public static bool IsHandlerEnabled(ContactConnectionType contactType, string subType)
        {
            var adapter = FindHandler(contactType, subType);
            return adapter == null ? false : ConnectionActionPolicy.CanEditConnection(adapter);
        }

        /// <summary>
        /// Registration order sets lookup priority: if two handlers shared a type and subtype, the
        /// earlier one would always be returned.
        /// </summary>
        private static void RegisterHandlers()
        {
            handlers.Add(new ContactHandlerOne());
            handlers.Add(new ContactHandlerTwo());
            handlers.Add(new ContactHandlerThree());
            handlers.Add(new ContactHandlerFour());
            handlers.Add(new ContactHandlerFive());
            handlers.Add(new ContactHandlerSix());
            handlers.Add(new ContactHandlerSeven());
        }
    }
}
