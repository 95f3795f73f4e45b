using System.Collections.Generic;
using System.Linq;
using App.Connections;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// The entry kinds provided besides the sessions and the credentials: folders, documents, contacts,
	/// VPNs and session tools.
	/// </summary>
	public static class ProviderCatalog
	{
		public static IEnumerable<ConnectionAccessRight> Providers
		{
			get
			{
				List<ConnectionAccessRight> providers = new List<ConnectionAccessRight>();
				providers.AddRange(((IEnumerable<object>)ConnectionTree.Handlers).OfType<ConnectionAccessRight>());
				providers.AddRange(((IEnumerable<object>)DocumentHandlers.Handlers).OfType<ConnectionAccessRight>());
				providers.AddRange(((IEnumerable<object>)ContactTypeRegistry.AllHandlers).OfType<ConnectionAccessRight>());
				providers.AddRange(((IEnumerable<object>)VpnHelper.Handlers).OfType<ConnectionAccessRight>());
				providers.AddRange(((IEnumerable<object>)AppServices.SessionTools.Handlers).OfType<ConnectionAccessRight>());
				return providers;
			}
		}
	}
}
