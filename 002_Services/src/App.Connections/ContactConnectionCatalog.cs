/*
 * Exposes the contact handler catalog by forwarding handler lookup and type descriptions to the
 * static ContactTypeRegistry, so every instance shares one handler list. The only data of its own
 * is a caption read from the string table.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    public class ContactConnectionCatalog : CatalogBase<ContactConnectionType, IContactHandler>, IContactCatalog, IConnectionTypeMarker, INamed
    {
        public ConnectionAccessRight[] Handlers => ContactTypeRegistry.AllHandlers;
        public string Caption => StringTable.ReadString(548222);

        /// <summary>
        /// Both explicit interface implementations return Handlers cast to IContactHandler[]; each
        /// access makes a fresh copy of the registry's list.
        /// </summary>
        IContactHandler[] CatalogBase<ContactConnectionType, IContactHandler>.Handlers => (IContactHandler[])Handlers;
        IContactHandler[] IContactCatalog.Handlers => (IContactHandler[])Handlers;

        public IContactHandler FindHandler(ContactConnectionType contactType, string subType)
        {
            return ContactTypeRegistry.FindHandler(contactType, subType);
        }
        public string DescribeContactType(ContactConnectionType contactType, string subType)
        {
            return ContactTypeRegistry.DescribeContactType(contactType, subType);
        }
    }
}
