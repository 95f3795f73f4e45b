using System.Collections.Generic;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using RemoteDesktopManager.AddOn.AzureStorageExplorerAddOn;
using RemoteDesktopManager.AddOn.OfficeAddOn;
using RemoteDesktopManager.AddOn.PDFAddOn;
using RemoteDesktopManager.AddOn.SecureCRTAddOn;
using RemoteDesktopManager.AddOn.VisioAddOn;
using RemoteDesktopManager.AddOn.VmrcAddon;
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
							new SessionAddOnWrapper(new WindowsExplorerAddOn()),
							new SessionAddOnWrapper(new AzureStorageExplorerAddOn()),
							new SessionAddOnWrapper(new OfficeAddOn()),
							new SessionAddOnWrapper(new PDFAddOn()),
							new SessionAddOnWrapper(new VisioAddOn()),
							new SessionAddOnWrapper(new VMwareVmrcAddOn()),
							new SessionAddOnWrapper(new GuidSubTypeAddOn())
						};
						foreach (ConnectionTypeInfo typeInfo in ConnectionLabels.ConnectionTypeDescriptors)
						{
							if (typeInfo.ConnectionType != ConnectionType.AddOn && string.IsNullOrEmpty(typeInfo.SubType))
							{
								entries.Add(new SessionScreenEntry(typeInfo));
							}
						}
					}

					return entries.ToArray();
				}
			}
		}
	}
}
