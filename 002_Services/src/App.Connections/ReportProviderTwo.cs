using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// The report of the credential entries (passwords hidden).
	/// </summary>
	public class ReportProviderTwo : ReportProviderBase
	{
		public override Guid Id
		{
			get { return new Guid("5b0e8f3a-1c2d-4e5f-8a9b-0c1d2e3f4a52"); }
		}

		public override string Name
		{
			get { return "Credentials"; }
		}

		protected override bool Includes(Connection connection)
		{
			return connection.ConnectionType == ConnectionType.Credential;
		}
	}
}
