using System;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// The report of all the entries.
	/// </summary>
	public class ReportProviderOne : ReportProviderBase
	{
		public override Guid Id
		{
			get { return new Guid("5b0e8f3a-1c2d-4e5f-8a9b-0c1d2e3f4a51"); }
		}

		public override string Name
		{
			get { return "Entries"; }
		}

		protected override bool Includes(Connection connection)
		{
			return true;
		}
	}
}
