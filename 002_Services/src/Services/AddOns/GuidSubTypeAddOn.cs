/*
 * Registers a document session add-on whose identifier, name and description all come from
 * StringTable, and lets other code tell whether a connection belongs to it. It supports embedded
 * sessions and throws PlatformNotSupportedException from CreateEditor.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.AddOn;
using Daldevel.RemoteDesktopManager.Business;
using RemoteDesktopManager.AddOn;
using System;

namespace App.Connections
{
    public class GuidSubTypeAddOn : BaseSessionAddOn3
    {
        public static string SubTypeGuidText;

        public override string AddOnDescription
        {
            get
            {
                return StringTable.Get(553417);
            }
        }

        public override Guid AddOnID
        {
            get
            {
                return new Guid(StringTable.Get(553438));
            }
        }

        public override SessionAddOnConnectionCategory ConnectionCategory
        {
            get
            {
                return SessionAddOnConnectionCategory.Document;
            }
        }

        public override string Name
        {
            get
            {
                return StringTable.Get(553515);
            }
        }

        public override bool SupportEmbedded
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns false for a null connection, a connection type other than AddOn, or an empty
        /// subtype. Otherwise it compares the subtype, ignoring case, with the add-on identifier as
        /// formatted by Guid.ToString, which uses hyphens and no braces, so a subtype stored with
        /// braces never matches.
        /// </summary>
        public static bool IsGuidSubTypeConnection(Connection connection)
        {
            if (connection == null
                || connection.ConnectionType != ConnectionType.AddOn
                || string.IsNullOrEmpty(connection.ConnectionSubType))
            {
                return false;
            }

            return connection.ConnectionSubType.ToUpper() == new Guid(StringTable.Get(553438)).ToString().ToUpper();
        }

        public override ISessionEditorUserControl CreateEditor()
        {
            throw new PlatformNotSupportedException();
        }
    }
}
