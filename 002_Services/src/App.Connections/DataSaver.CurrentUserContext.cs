using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace App.Connections
{
	public sealed partial class DataSaver
	{
		/// <summary>
		/// Request for the user record of the logged user (the server checks the protected password given).
		/// </summary>
		private sealed class CurrentUserContext
		{
			internal DataSaver Gateway;

			internal RDMOLoginParameters LoginParameters;

			internal InfoDataEntity<UserEntity> Execute()
			{
				return Gateway.ApiClient.GetCurrentUser(LoginParameters);
			}
		}
	}
}
