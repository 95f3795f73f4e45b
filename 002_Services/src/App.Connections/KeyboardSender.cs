using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using MonoMac.AppKit;
using NativeBindings;

namespace App.Connections
{
	/// <summary>
	/// The keyboard of the typing macros: keys and texts go to the application that has the focus through the native
	/// keystroke injector (TypingHelper), a key as its key code with the flags of the modifier keys held down.
	/// </summary>
	public class KeyboardSender : IKeyboardSender
	{
		private readonly TypingHelper helper = new TypingHelper();

		/// <summary>
		/// The native injector the keystrokes go through.
		/// </summary>
		public TypingHelper Helper
		{
			get { return helper; }
		}

		public void SendKey(VirtualKeyCode key)
		{
			Send(key, 0);
		}

		public void TypeKey(VirtualKeyCode key)
		{
			Send(key, 0);
		}

		public void PressKeys(VirtualKeyCode[] modifiers, VirtualKeyCode key)
		{
			NSEventModifierMask flags = 0;
			foreach (VirtualKeyCode modifier in modifiers)
			{
				flags |= GetModifierMask(modifier);
			}

			Send(key, (ulong)flags);
		}

		public void TypeText(string text)
		{
			helper.SendKeys(text);
		}

		private void Send(VirtualKeyCode key, ulong flags)
		{
			helper.SendKey((ushort)key, flags, true);
			helper.SendKey((ushort)key, flags, false);
		}

		private static NSEventModifierMask GetModifierMask(VirtualKeyCode key)
		{
			switch (key)
			{
				case VirtualKeyCode.SHIFT:
					return NSEventModifierMask.ShiftKeyMask;
				case VirtualKeyCode.CONTROL:
					return NSEventModifierMask.ControlKeyMask;
				case VirtualKeyCode.MENU:
					return NSEventModifierMask.AlternateKeyMask;
				case VirtualKeyCode.COMMAND:
					return NSEventModifierMask.CommandKeyMask;
				default:
					return 0;
			}
		}
	}
}
