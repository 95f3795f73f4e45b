using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// Entries marked private, to be moved to the user's private vault (the alternate data source).
	/// </summary>
	public class NotificationDescriptor5 : NotificationDescriptorBase
	{
		public override string ID
		{
			get { return "PrivateEntry"; }
		}

		protected override ConnectionDataSourceDestination Destination
		{
			get { return ConnectionDataSourceDestination.Alternate; }
		}

		protected override bool Matches(Connection connection)
		{
			return connection != null && connection.IsPrivate;
		}
	}
}
