namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Security data stored with a user record (XML), holding his second-factor settings.
	/// </summary>
	public class SecurityKeyInfo
	{
		public string UserInfoID { get; set; }

		public TwoFactorInfo TwoFactorInfo { get; set; }

		public string Serialize()
		{
			return App.Connections.Serializer.Serialize(this);
		}
	}
}
