using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Gives the known kinds of second factor.
	/// </summary>
	public interface ITwoFactorAuthenticationProvider
	{
		ITwoFactorDescriptor[] Descriptors { get; }

		ITwoFactorDescriptor GetDescriptorByType(TwoFactorAuthenticationType authenticationType);

		ITwoFactorDescriptor GetDescriptorByName(string name);

		bool IsValid(TwoFactorInfo twoFactorInfo, DataSource2 dataSource);
	}
}
