namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Built-in data entry type: CommandLineApp.
	/// </summary>
	public class CommandLineAppDataEntryDescriptor : DataEntryConnectionTypeDescriptor
	{
		public CommandLineAppDataEntryDescriptor()
			: base(DataEntryConnectionType.Credential, string.Empty, "CommandLineApp")
		{
		}
	}
}
