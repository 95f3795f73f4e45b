using System;
using System.Linq;
using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
    public class KeySender
    {
        public static void SendKeys(string keyName)
        {
            char[] braceChars = { '{', '}' };
            var filtered = keyName.Where(c => !braceChars.Contains(c));
            string key = new string(filtered.ToArray()).ToUpper();

            VirtualKeyCode keyCode = VirtualKeyCode.NOOP;
            switch (key)
            {
                case "BACK_QUOTE": break;
                case "BACKSLASH": keyCode = VirtualKeyCode.BACK; break;
                case "CAPS_LOCK": keyCode = VirtualKeyCode.CAPITAL; break;
                case "DELETE": keyCode = VirtualKeyCode.DELETE; break;
                case "DOWN": keyCode = VirtualKeyCode.DOWN; break;
                case "END": keyCode = VirtualKeyCode.END; break;
                case "ENTER": keyCode = VirtualKeyCode.RETURN; break;
                case "ESCAPE": keyCode = VirtualKeyCode.ESCAPE; break;
                case "SPACE": break;
                case "HOME": keyCode = VirtualKeyCode.HOME; break;
                case "INSERT": keyCode = VirtualKeyCode.INSERT; break;
                case "LEFT": keyCode = VirtualKeyCode.LEFT; break;
                case "OPEN_BRACKET": break;
                case "CLOSE_BRACKET": break;
                case "SEMICOLON": break;
                case "QUOTE": break;
                case "RIGHT": keyCode = VirtualKeyCode.RIGHT; break;
                case "COMMA": break;
                case "TAB": keyCode = VirtualKeyCode.TAB; break;
                case "UP": keyCode = VirtualKeyCode.UP; break;
                case "F1": keyCode = VirtualKeyCode.F1; break;
                case "F2": keyCode = VirtualKeyCode.F2; break;
                case "F3": keyCode = VirtualKeyCode.F3; break;
                case "F4": keyCode = VirtualKeyCode.F4; break;
                case "F5": keyCode = VirtualKeyCode.F5; break;
                case "F6": keyCode = VirtualKeyCode.F6; break;
                case "F7": keyCode = VirtualKeyCode.F7; break;
                case "F8": keyCode = VirtualKeyCode.F8; break;
                case "F9": keyCode = VirtualKeyCode.F9; break;
                case "F10": keyCode = VirtualKeyCode.F10; break;
                case "F11": keyCode = VirtualKeyCode.F11; break;
                case "F12": keyCode = VirtualKeyCode.F12; break;
                case "F13": keyCode = VirtualKeyCode.F13; break;
                case "F14": keyCode = VirtualKeyCode.F14; break;
                case "F15": keyCode = VirtualKeyCode.F15; break;
                case "F16": keyCode = VirtualKeyCode.F16; break;
                case "ADD": keyCode = VirtualKeyCode.ADD; break;
                case "SUBTRACT": keyCode = VirtualKeyCode.SUBTRACT; break;
                case "MULTIPLY": keyCode = VirtualKeyCode.MULTIPLY; break;
                case "DIVIDE": keyCode = VirtualKeyCode.DIVIDE; break;
            }

            if (keyCode != VirtualKeyCode.NOOP)
            {
                TypingMacros.Keyboard.SendKey(keyCode);
            }
            else
            {
                AppServices.ErrorLogger.Log
                (
                    String.Format("Receive unsupported virtualKeyCode from client: {0}.", keyName),
                    DebugLevel.Warning
                );
            }
        }
    }
}
