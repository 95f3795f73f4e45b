namespace Daldevel.RemoteDesktopManager.Forms
{
	/// <summary>
	/// A terminal session view of the program (SSH, Telnet): it connects to its host and sends the commands typed into it.
	/// </summary>
	public interface IDaldevelTerminal
	{
		string HostName { get; set; }

		int Port { get; set; }

		string UserName { get; set; }

		void SetPassword(string password);

		void Connect();

		void Disconnect();

		void Send(string command);
	}
}
