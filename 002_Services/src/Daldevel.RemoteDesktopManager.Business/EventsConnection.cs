using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Events settings of an entry: typing macro, comments asked on open and close.
	/// </summary>
	[Serializable]
	public class EventsConnection
	{
		/// <summary>Keys typed once the session is open.</summary>
		public string AfterConnectionTypingMacro { get; set; } = string.Empty;

		/// <summary>Password typed by the typing macro.</summary>
		public string AfterConnectionTypingMacroPassword { get; set; } = string.Empty;

		public bool OpenCommentPrompt { get; set; }

		public bool OpenCommentIsRequired { get; set; }

		public bool CloseCommentPrompt { get; set; }

		public bool WarnIfAlreadyOpened { get; set; }
	}
}
