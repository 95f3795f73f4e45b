using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// A kind of second factor: its name, how its settings are checked and how it is asked for.
	/// </summary>
	public interface ITwoFactorDescriptor
	{
		TwoFactorAuthenticationType AuthenticationType { get; }

		string Name { get; }

		/// <summary>
		/// True when the settings of a user are complete for this factor.
		/// </summary>
		bool IsValid(TwoFactorInfo twoFactorInfo, DataSource2 dataSource);

		/// <summary>
		/// Asks the user for the factor set up to unlock the application; true when it is given right
		/// or when none is set up.
		/// </summary>
		bool Ask();
	}
}
