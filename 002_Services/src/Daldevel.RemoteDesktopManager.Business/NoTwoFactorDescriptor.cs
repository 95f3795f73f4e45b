using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// No second factor.
	/// </summary>
	public class NoTwoFactorDescriptor : ITwoFactorDescriptor
	{
		public TwoFactorAuthenticationType AuthenticationType
		{
			get { return TwoFactorAuthenticationType.None; }
		}

		public string Name
		{
			get { return "None"; }
		}

		public bool IsValid(TwoFactorInfo twoFactorInfo, DataSource2 dataSource)
		{
			return true;
		}

		public bool Ask()
		{
			return true;
		}
	}
}
