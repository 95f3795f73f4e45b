using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// Entries whose expiration date is past.
	/// </summary>
	public class NotificationDescriptor1 : NotificationDescriptorBase
	{
		public override string ID
		{
			get { return "ExpiredEntry"; }
		}

		protected override bool Matches(Connection connection)
		{
			return connection != null && connection.MetaInformation.IsExpired;
		}
	}
}
