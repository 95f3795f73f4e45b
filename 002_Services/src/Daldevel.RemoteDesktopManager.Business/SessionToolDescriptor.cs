using Daldevel.RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Description of one session tool type.
	/// </summary>
	public class SessionToolDescriptor : SubTypeContactHandler
	{
		public SessionToolDescriptor(SessionToolConnectionType toolType, string description)
			: base(toolType, string.Empty, description)
		{
		}

		public SessionToolConnectionType ToolType
		{
			get { return (SessionToolConnectionType)TypeValue; }
		}
	}
}
