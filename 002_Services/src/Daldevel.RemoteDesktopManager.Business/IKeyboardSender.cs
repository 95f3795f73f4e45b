using Daldevel.RemoteDesktopManager;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Sends keystrokes to the application that has the focus (typing macros).
	/// </summary>
	public interface IKeyboardSender
	{
		/// <summary>Presses and releases a key.</summary>
		void SendKey(VirtualKeyCode key);

		/// <summary>Presses and releases a key, as typed.</summary>
		void TypeKey(VirtualKeyCode key);

		/// <summary>Presses a key while the modifier keys are held down.</summary>
		void PressKeys(VirtualKeyCode[] modifiers, VirtualKeyCode key);

		/// <summary>Types a text.</summary>
		void TypeText(string text);
	}
}
