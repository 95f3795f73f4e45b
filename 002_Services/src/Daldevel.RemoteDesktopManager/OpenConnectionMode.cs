using System;

namespace Daldevel.RemoteDesktopManager
{
	public enum OpenConnectionMode
	{
		AlternateHost,
		Console,
		ConsolePromptCredentials,
		Default,
		EmbeddedPromptCredentials,
		ExecuteBatch,
		ExternalBrowser,
		FromLocal,
		Jump,
		NativePostFormFill,
		NewTab,
		OpenFileTransferBrowse,
		PopUp,
		PreFormFill,
		PromptCredentials,
		PromptForConnections,
		QuickConnect,
		Tab,
		Tabbed,
		Verified,
		WebBrowserPostFormFill
	}
}
