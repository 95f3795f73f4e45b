using System.Collections.Generic;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// The session tools (AppServices.SessionTools). The program registers none of its own.
	/// </summary>
	public class SessionToolCatalog : CatalogBase<SessionToolConnectionType, SessionToolDescriptor>
	{
		private readonly List<SessionToolDescriptor> handlers = new List<SessionToolDescriptor>();

		public SessionToolDescriptor[] Handlers
		{
			get
			{
				lock (handlers)
				{
					return handlers.ToArray();
				}
			}
		}

		public void Register(SessionToolDescriptor descriptor)
		{
			if (descriptor == null)
			{
				return;
			}

			lock (handlers)
			{
				handlers.Add(descriptor);
			}
		}
	}
}
