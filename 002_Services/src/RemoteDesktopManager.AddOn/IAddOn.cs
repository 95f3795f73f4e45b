using System;

namespace RemoteDesktopManager.AddOn
{
	/// <summary>
	/// An add-on of Remote Desktop Manager: a session, VPN or data entry type brought by a plug-in.
	/// </summary>
	public interface IAddOn
	{
		/// <summary>Identifies the add-on; entries of its type keep this id.</summary>
		Guid AddOnID { get; }
	}
}
