using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// Entries that use the private key of another entry (PrivateKeyHelper copies it into them).
	/// </summary>
	public class NotificationDescriptor2 : NotificationDescriptorBase
	{
		public override string ID
		{
			get { return "PrivateKeyLink"; }
		}

		protected override bool Matches(Connection connection)
		{
			return connection != null && !string.IsNullOrEmpty(connection.PrivateKeyConnectionID);
		}
	}
}
