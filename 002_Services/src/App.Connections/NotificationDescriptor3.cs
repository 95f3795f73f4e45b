using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// Entries whose credential entry is missing; it cannot be ignored.
	/// </summary>
	public class NotificationDescriptor3 : NotificationDescriptorBase
	{
		public override string ID
		{
			get { return "MissingCredential"; }
		}

		public override bool IsIgnorable
		{
			get { return false; }
		}

		protected override bool Matches(Connection connection)
		{
			return connection != null && !string.IsNullOrEmpty(connection.CredentialConnectionID) && ConnectionHelper.FindConnectionById(connection.CredentialConnectionID) == null;
		}
	}
}
