/*
 * Turns a typing-macro string into keystrokes and window actions on the local keyboard. RunMacro
 * first fills in user name, domain and password placeholders from the connection and expands
 * connection variables. It then takes one of three routes: a typing-mode sender, a terminal
 * script, or its own tokenizer. The tokenizer is ParsingNewSyntaxParameters, with ParseBracket and
 * ParseParenthesis calling each other over one KeysParameterParser cursor. ExecuteNextMacro walks
 * the resulting commands in order in a queued callback, hands each key action to the main thread
 * and sleeps between steps. All key output goes through the one IKeyboardSender held in OsFactory.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
    public static class TypingMacros
    {
        /// <summary>
        /// Raw key codes, used as they stand. They are passed as the final key to PressKeys or
        /// collected as modifiers by SetModificationsKeys.
        /// </summary>
        private const VirtualKeyCode CommandKey = (VirtualKeyCode)55;
        private const VirtualKeyCode ShiftKey = (VirtualKeyCode)56;
        private const VirtualKeyCode OptionKey = (VirtualKeyCode)58;
        private const VirtualKeyCode ControlKey = (VirtualKeyCode)59;
        private const VirtualKeyCode ReturnKey = (VirtualKeyCode)36;
        private const VirtualKeyCode TabKey = (VirtualKeyCode)48;
        private const VirtualKeyCode ForwardDeleteKey = (VirtualKeyCode)117;

        /// <summary>
        /// Resolved once, when the class is first used; every method sends through this same
        /// instance via Keyboard.
        /// </summary>
        private static readonly IKeyboardSender OsFactory = Serialization2.Resolve<IKeyboardSender>();

        public static IKeyboardSender Keyboard
        {
            get { return OsFactory; }
        }

        /// <summary>
        /// Execute a macro not connection related.
        /// </summary>
        public static void RunMacro(string macro)
        {
            // Uses a 300 ms wait, a 50 ms delay and no connection. With
            // disableCheckStartConnection false, the connection-password substitution is skipped,
            // and the macro-password step is skipped because the connection is null.
            RunMacro(macro, 300, 50, null, false);
        }

        public static void SendCtrlAltF6()
        {
            // One PressKeys call holds CONTROL and MENU while ForwardDeleteKey is pressed.
            Keyboard.PressKeys(new VirtualKeyCode[] { VirtualKeyCode.CONTROL, VirtualKeyCode.MENU }, ForwardDeleteKey);
        }

        public static void SendEnter()
        {
            // Delegates to the private overload with a new, empty modifier list and an empty macro
            // line.
            SendEnter(new List<VirtualKeyCode>(), string.Empty);
        }

        /// <summary>
        /// Any exception from PauseVisible goes to HandleThreadAbort and yields false, so the pause
        /// command in ExecuteNextMacro never sees it thrown.
        /// </summary>
        public static bool TryPerformAction()
        {
            try
            {
                return WindowManager.PauseVisible();
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.HandleThreadAbort(ex);
            }
            return false;
        }

        /// <summary>
        /// Appends modifier codes to tabKeys in a fixed order (Shift, Option, Control, Command),
        /// one for each marker text found anywhere in keys. The list is only added to, so a reused
        /// list would keep codes from earlier calls.
        /// </summary>
        private static void SetModificationsKeys(string keys, List<VirtualKeyCode> tabKeys)
        {
            if (keys.Contains(StringTable.ReadString(65961)))
            {
                tabKeys.Add(ShiftKey);
            }
            if (keys.Contains(StringTable.ReadString(31078)))
            {
                tabKeys.Add(OptionKey);
            }
            if (keys.Contains(StringTable.ReadString(556266)))
            {
                tabKeys.Add(ControlKey);
            }
            if (keys.Contains(StringTable.ReadString(68089)))
            {
                tabKeys.Add(CommandKey);
            }
        }

        /// <summary>
        /// Called after the tokenizer has consumed '{'; it re-emits that brace and reads the group.
        /// Two-character groups are settled at once: end of input stops with what was read, the
        /// pairs '{' '}' and '}' '}' become fixed table strings, and any other pair ending in '}'
        /// is copied, so "{a}" stays "{a}".
        /// </summary>
        private static void ParseBracket(KeysParameterParser parser, StringBuilder stringBuilder)
        {
            stringBuilder.Append('{');

            char first = parser.GetNextCharacter();

            if (first == char.MinValue)
                return;
            char second = parser.GetNextCharacter();

            if (second == char.MinValue)
                return;

            if (first == '{' && second == '}')
            {
                stringBuilder.Append(StringTable.ReadString(556269));
                return;
            }

            if (first == '}' && second == '}')
            {
                stringBuilder.Append(StringTable.ReadString(556274));
                return;
            }

            if (second == '}')
            {
                stringBuilder.Append(first);
                stringBuilder.Append(second);
                return;
            }

            // Longer groups copy characters until a '}' (kept), a ')' (not kept) or end of input,
            // recursing into nested groups.
            stringBuilder.Append(first);
            stringBuilder.Append(second);
            while (true)
            {
                char ch = parser.GetNextCharacter();

                if (ch == 0 || ch == ')')
                    break;

                if (ch == '(')
                    ParseParenthesis(parser, stringBuilder);
                else if (ch == '{')
                    ParseBracket(parser, stringBuilder);
                else if (ch == '}')
                {
                    stringBuilder.Append(ch);
                    break;
                }
                else
                    stringBuilder.Append(ch);
            }
        }

        /// <summary>
        /// Copies a parenthesised group with both parentheses and any nested groups; for example,
        /// "(a{b})" yields "(a{b})". Reaching end of input or a '}' first throws FormatException.
        /// </summary>
        private static void ParseParenthesis(KeysParameterParser parser, StringBuilder stringBuilder)
        {
            stringBuilder.Append('(');
            while (true)
            {
                char ch = parser.GetNextCharacter();

                if (ch == 0 || ch == '}')
                    throw new FormatException();

                if (ch == ')')
                {
                    stringBuilder.Append(ch);
                    break;
                }

                if (ch == '(')
                    ParseParenthesis(parser, stringBuilder);
                else if (ch == '{')
                    ParseBracket(parser, stringBuilder);
                else
                    stringBuilder.Append(ch);
            }
        }

        /// <summary>
        /// Three chained Replace calls run in order, so text produced by an earlier replacement can
        /// be rewritten by a later one. Null or empty input passes through unchanged.
        /// </summary>
        private static string ReplaceOffSensitiveNewSyntax(string macro)
        {
            if (string.IsNullOrEmpty(macro))
                return macro;

            return macro.Replace(StringTable.ReadString(31078), StringTable.ReadString(556279))
                .Replace(StringTable.ReadString(556286), StringTable.ReadString(556289))
                .Replace(StringTable.ReadString(527280), StringTable.ReadString(556296));
        }

        /// <summary>
        /// With no modifiers found, a plain RETURN is typed; otherwise ReturnKey is pressed while
        /// the collected modifiers are held.
        /// </summary>
        private static void SendEnter(List<VirtualKeyCode> tabKeys, string macroLine)
        {
            SetModificationsKeys(macroLine, tabKeys);

            if (tabKeys.Count == 0)
                Keyboard.TypeKey(VirtualKeyCode.RETURN);
            else
                Keyboard.PressKeys(tabKeys.ToArray(), ReturnKey);
        }

        /// <summary>
        /// The title is the trimmed line without its first 8 characters and its last one. For a
        /// 20-character line with no outer spaces, characters 8 to 18 are kept and then trimmed.
        /// The first visible window whose title contains that text gets focus. With no match the
        /// user is asked, and the window list is refreshed and searched again until a match is
        /// found or the prompt is declined.
        /// </summary>
        private static void TypeWindow(string macroLine)
        {
            bool done = false;
            while (!done)
            {
                string title = macroLine.Trim().Substring(8, macroLine.Length - 9).Trim();

                WindowManager.UpdateWindowList();
                foreach (WindowManager.VisibleWindow window in WindowManager.List)
                {
                    string titleEx = window.Title;
                    // this is a rather simple algorithm, but should be sufficient in most cases
                    if (titleEx.Contains(title))
                    {
                        if (window.IsVisible)
                        {
                            WindowManager.SwitchToWindow(window);
                            done = true;
                            break;
                        }
                    }
                }
                if (!done)
                {
                    if (!AppServices.Dialogs.Confirm(string.Format(ErrorMessages.UnableToFindAWindowContainingTheTitleX, title)))
                        return;
                }
            }
        }

        /// <summary>
        /// Same pattern as SendEnter, but for the tab key: a plain TAB, or TabKey with the
        /// collected modifiers held.
        /// </summary>
        private static void TypeKey(List<VirtualKeyCode> tabKeys, string macroLine)
        {
            SetModificationsKeys(macroLine, tabKeys);

            if (tabKeys.Count == 0)
                Keyboard.TypeKey(VirtualKeyCode.TAB);
            else
                Keyboard.PressKeys(tabKeys.ToArray(), TabKey);
        }

        /// <summary>
        /// Splits the macro into commands. For example, "ab(cd)ef" yields "ab", "(cd)" and "ef":
        /// the run "ab" is flushed when '(' arrives, the group is copied whole, and the tail is
        /// flushed at the end.
        /// </summary>
        private static IEnumerable<string> ParsingNewSyntaxParameters(string macro)
        {
            if (string.IsNullOrEmpty(macro))
                return new string[0];

            List<string> tempReducedMacro = new List<string>();
            KeysParameterParser parser = new KeysParameterParser(macro);
            StringBuilder stringBuilder = new StringBuilder();

            while (true)
            {
                char ch = parser.GetNextCharacter();

                if (ch == '\0')
                    break;

                switch (ch)
                {
                    // Closers met outside a group are dropped.
                    case ')':
                    case '}':
                        continue;
                    case '(':
                    case '{':
                    case '|':
                    case '+':
                    case '^':
                    case '%':
                    case ' ':
                    case '\t':
                        string tempString = stringBuilder.ToString();
                        // A pending run is flushed as its own command only if it holds no prefix
                        // or separator characters. Otherwise it stays in the builder, so a prefix
                        // joins the next group: "+{x}" gives the single command "+{x}".
                        if (tempString.IndexOfAny(new[] { '+', '^', '%', '|', ' ', '\t' }) < 0)
                        {
                            if (tempString.Length > 0)
                                tempReducedMacro.Add(FormatString(tempString));

                            stringBuilder.Remove(0, stringBuilder.Length);
                        }

                        if (ch == '(')
                        {
                            ParseParenthesis(parser, stringBuilder);
                            if (stringBuilder.Length > 0)
                                tempReducedMacro.Add(FormatString(stringBuilder.ToString()));
                            stringBuilder.Remove(0, stringBuilder.Length);
                        }
                        else if (ch == '{')
                        {
                            ParseBracket(parser, stringBuilder);
                            if (stringBuilder.Length > 0)
                                tempReducedMacro.Add(FormatString(stringBuilder.ToString()));
                            stringBuilder.Remove(0, stringBuilder.Length);
                        }
                        else if (ch == ' ')
                        {
                            // Space and tab each become a fixed table command of their own.
                            tempReducedMacro.Add(StringTable.ReadString(65));
                            stringBuilder.Remove(0, stringBuilder.Length);
                        }
                        else if (ch == '\t')
                        {
                            tempReducedMacro.Add(StringTable.ReadString(556303));
                            stringBuilder.Remove(0, stringBuilder.Length);
                        }
                        else
                            stringBuilder.Append(ch);
                        break;
                    default:
                        stringBuilder.Append(ch);
                        break;
                }
            }
            // Flushes whatever run is left when input ends.
            if (stringBuilder.Length > 0)
                tempReducedMacro.Add(FormatString(stringBuilder.ToString()));
            return tempReducedMacro.ToArray();
        }

        /// <summary>
        /// A three-character token that starts and ends with the two table marker strings is
        /// reduced to its middle character; any other token passes through unchanged.
        /// </summary>
        private static string FormatString(string test)
        {
            if (string.IsNullOrEmpty(test))
                return string.Empty;

            if (test.Length == 3 && test.StartsWith(StringTable.ReadString(556306)) && test.EndsWith(StringTable.ReadString(556309)))
                return test.Substring(1, 1);

            return test;
        }

        public static void RunMacro(string macro, int wait, int delay, Connection connection, bool disableCheckStartConnection)
        {
            if (string.IsNullOrEmpty(macro))
                return;

            // Typing mode is used only when the optimization is not disabled in settings and
            // KeyLoader supports the connection. This choice also decides whether passwords pass
            // through ReplaceOffSensitiveNewSyntax.
            bool typeFromForm = !AppConfig.ActionQueueSettings.DisableTypingMacroOptimization && KeyLoader.SupportsTypingMode(connection);
            bool puttyCompatible = ConnectionHelpers.IsPuttyCompatible(connection);

            if (macro.Contains(StringTable.ReadString(31054)))
            {
                string userName = ConnectionHelper.GetUserName(connection, true);
                macro = macro.Replace(StringTable.ReadString(31054), userName);
            }

            if (macro.Contains(StringTable.ReadString(556312)))
            {
                string domain = ConnectionHelper.GetDomain(connection, true);
                macro = macro.Replace(StringTable.ReadString(556312), domain);
            }

            // The connection password is inserted only when the caller sets
            // disableCheckStartConnection.
            if (disableCheckStartConnection)
            {
                if (macro.Contains(StringTable.ReadString(31447)))
                {
                    string password = ConnectionHelper.GetPassword(connection, true);
                    if (!typeFromForm)
                        password = ReplaceOffSensitiveNewSyntax(password);

                    macro = macro.Replace(StringTable.ReadString(31447), password);
                }
            }

            // This step needs a connection; without one, the placeholder is left in the text.
            if (macro.Contains(StringTable.ReadString(556329)) && connection != null)
            {
                string macroPassword = connection.Events.AfterConnectionTypingMacroPassword;
                if (!typeFromForm)
                    macroPassword = ReplaceOffSensitiveNewSyntax(macroPassword);

                macro = macro.Replace(StringTable.ReadString(556329), macroPassword);
            }

            // Runs on the text after the direct substitutions above.
            macro = VariableExpander.ExpandConnectionText(macro, connection, 0, true);

            // The typing-mode and terminal routes each get the whole macro as one string and
            // return; only the fallback route tokenizes.
            if (typeFromForm)
            {
                KeyLoader.SendMacroInTypingMode(connection, new[] { macro });
                return;
            }

            if (puttyCompatible)
            {
                // SendScriptToTerminal runs through Dialogs.Invoke and is given the wait value.
                AppServices.Dialogs.Invoke(() => ConnectionHelpers.SendScriptToTerminal(connection, new[] { macro }, wait));
                return;
            }

            // If the macro has the opening marker but not the closing one, every opening marker is
            // swapped for the text SendEscapedBracket sends, before tokenizing.
            if (macro.Contains(StringTable.ReadString(556306)))
            {
                if (!macro.Contains(StringTable.ReadString(556309)))
                    macro = macro.Replace(StringTable.ReadString(556306), StringTable.ReadString(556362));
            }
            // Tokenizing runs on the caller's thread, so a FormatException from ParseParenthesis
            // reaches the caller. The keystrokes are sent later, in the queued callback.
            IEnumerable<string> commands = ParsingNewSyntaxParameters(macro);

            MainThreadDispatcher.QueueWaitCallback(state => ExecuteNextMacro(wait, delay, commands));
        }

        /// <summary>
        /// Checks run in order and use substring tests, so a command matching several markers takes
        /// the first branch. Most checks compare upper-cased text; the last three are
        /// case-sensitive.
        /// </summary>
        private static void ExecuteNextMacro(int wait, int delay, IEnumerable<string> commands)
        {
            try
            {
                foreach (string command in commands)
                {
                    if (command.ToUpperInvariant().Contains(StringTable.ReadString(556369)))
                    {
                        // Wait commands sleep for wait ms and send nothing.
                        Thread.Sleep(wait);
                        continue;
                    }

                    if (command.ToUpperInvariant().Contains(StringTable.ReadString(556384)) || command.ToUpperInvariant().Contains(StringTable.ReadString(556411)))
                    {
                        // The pause check runs on the main thread, then the loop sleeps for delay
                        // ms.
                        MainThreadDispatcher.RunOnMainThread(CheckPauseVisible, false);

                        Thread.Sleep(delay);
                        continue;
                    }

                    if (command.ToUpperInvariant().Contains(StringTable.ReadString(556436)) || command.ToUpperInvariant().Contains(StringTable.ReadString(556465)))
                    {
                        MainThreadDispatcher.RunOnMainThread(SendCtrlAltF6, false);

                        Thread.Sleep(delay);
                        continue;
                    }

                    if (command.ToUpperInvariant().Contains(StringTable.ReadString(556500)))
                    {
                        // The captured command gives TypeWindow the title text. The search and any
                        // prompts run on the main thread.
                        MainThreadDispatcher.RunOnMainThread(() => TypeWindow(command), false);

                        Thread.Sleep(delay);
                        continue;
                    }

                    // A new list is made for each command, because SetModificationsKeys only
                    // appends and the lambdas below capture the list.
                    List<VirtualKeyCode> tabKeys = new List<VirtualKeyCode>();

                    if (command.ToUpperInvariant().Contains(StringTable.ReadString(556517)))
                    {
                        // Enter and tab commands are not followed by a delay.
                        MainThreadDispatcher.RunOnMainThread(() => SendEnter(tabKeys, command), false);
                        continue;
                    }

                    if (command.ToUpperInvariant().Contains(StringTable.ReadString(556532)))
                    {
                        MainThreadDispatcher.RunOnMainThread(() => TypeKey(tabKeys, command), false);
                        continue;
                    }

                    // An exact match of the marker alone sends the escaped form. Other commands
                    // that contain the marker go to KeySender.SendKeys whole.
                    if (command == StringTable.ReadString(556306))
                    {
                        MainThreadDispatcher.RunOnMainThread(SendEscapedBracket, false);
                        continue;
                    }

                    if (command.Contains(StringTable.ReadString(556306)))
                    {
                        MainThreadDispatcher.RunOnMainThread(() => KeySender.SendKeys(command), false);
                        continue;
                    }

                    // Anything else is typed as literal text. Whitespace-only text is typed but is
                    // not followed by a pause.
                    MainThreadDispatcher.RunOnMainThread(() => Keyboard.TypeText(command), false);

                    if (!string.IsNullOrEmpty(command.Trim()))
                        Thread.Sleep(delay);
                }
            }
            catch (Exception ex)
            {
                // The first exception stops the remaining commands, and the error is reported on
                // the main thread.
                MainThreadDispatcher.RunOnMainThread(() => ReportError(ex), false);
            }
        }

        private static void CheckPauseVisible()
        {
            TryPerformAction();
        }

        private static void SendEscapedBracket()
        {
            KeySender.SendKeys(StringTable.ReadString(556362));
        }

        private static void ReportError(Exception ex)
        {
            ConnectionLogHelper.HandleThreadAbort(ex);
            // At debug level the full exception text is shown; otherwise only its message.
            if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Debug))
                AppServices.Dialogs.ShowError(ErrorMessages.UnableToExecuteTheMacroCrLfCrLf + ex, false);
            else
                AppServices.Dialogs.ShowError(ErrorMessages.UnableToExecuteTheMacroCrLfCrLf + ex.Message, false);
        }

        /// <summary>
        /// Forward-only cursor over the macro. '\0' signals end of input, so a NUL character inside
        /// the text also ends parsing.
        /// </summary>
        private sealed class KeysParameterParser
        {
            private int _index;
            private readonly string _testString = string.Empty;

            public KeysParameterParser(string keys)
            {
                _testString = keys;
            }

            public char GetNextCharacter()
            {
                if (_index < 0)
                    return '\0';

                if (_index >= _testString.Length)
                    return '\0';

                char ch = _testString[_index];
                ++_index;
                return ch;
            }
        }
    }
}
