using System.Data;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Typed access to a row of a user (or security provider) table: the rights of a role row plus the user's own columns.
	/// </summary>
	public class SecurityGroupRow : SecurityRightsRow
	{
		public SecurityGroupRow(DataRow row)
			: base(row)
		{
		}

		public bool CanView
		{
			get { return Get<bool>("CanView"); }
			set { Set("CanView", value); }
		}

		public string Email
		{
			get { return Get<string>("Email"); }
			set { Set("Email", value); }
		}

		public bool IsEnabled
		{
			get { return Get<bool>("IsEnabled"); }
			set { Set("IsEnabled", value); }
		}

		public bool IsOwner
		{
			get { return Get<bool>("IsOwner"); }
			set { Set("IsOwner", value); }
		}

		public string ConnectionOverrides
		{
			get { return Get<string>("ConnectionOverrides"); }
			set { Set("ConnectionOverrides", value); }
		}
	}
}
