using System.Collections.Generic;
using RemoteDesktopManager.AddOn.SecureCRTAddOn;
using RemoteDesktopManager.AddOn.WindowsExplorerAddOn;

namespace App.Connections
{
	/// <summary>
	/// The session add-ons built into the program (AppServices.SessionAddOns).
	/// </summary>
	public class SessionAddOnCatalog
	{
		private readonly object syncRoot = new object();
		private List<ConnectionAddOnEntry> entries;

		public IEnumerable<ConnectionAddOnEntry> Entries
		{
			get
			{
				lock (syncRoot)
				{
					if (entries == null)
					{
						entries = new List<ConnectionAddOnEntry>
						{
							new SessionAddOnWrapper(new SecureCRTAddOn()),
							new SessionAddOnWrapper(new WindowsExplorerAddOn())
						};
					}

					return entries.ToArray();
				}
			}
		}
	}
}
