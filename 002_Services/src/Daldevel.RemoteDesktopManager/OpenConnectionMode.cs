namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// How an entry is opened.
	/// </summary>
	public enum OpenConnectionMode
	{
		Default,
		Tab,
		Tabbed,
		NewTab,
		PopUp,
		ExternalBrowser,
		Console,
		QuickConnect,
		PromptCredentials,
		ConsolePromptCredentials,
		EmbeddedPromptCredentials,
		AlternateHost,
		Verified,
		Jump,
		FromLocal,
		ExecuteBatch,
		ExecuteQuiet,
		PromptForConnections,
		OpenFileTransferBrowse,
		PreFormFill,
		NativePostFormFill,
		WebBrowserPostFormFill
	}
}
