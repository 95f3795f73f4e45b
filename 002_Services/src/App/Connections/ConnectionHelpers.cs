/*
 * Static helpers for terminal-style connections: sending a list of commands to a live terminal on
 * a background worker, copying settings both ways between a PuttyConnection and a
 * TerminalConnection, building a key string from a Guid, composing SSH error text, and testing
 * whether a connection's type and sub-mode fit the PuttyConnection form. The two converters mirror
 * each other field by field, but Default enum values on the terminal side become a concrete mode
 * on the PuttyConnection side, and proxy port 3128 on one side pairs with 0 on the other.
 * SendScriptToTerminal returns as soon as its worker starts, and sending goes on after it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Daldevel.Utils;
using System.Text.RegularExpressions;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Data;
using System.Windows.Forms;

namespace App.Connections
{
    public static class ConnectionHelpers
    {
        public static string SharedText;

        /// <summary>
        /// Returns true once a connected terminal exists and the worker has started. Returns false
        /// if the factory yields null or anything before the worker start throws. A true result
        /// says nothing about whether any command was sent. delay goes to AppServices.Dialogs.Sleep
        /// after every element of the split list, including blank ones that are skipped.
        /// </summary>
        public static bool SendScriptToTerminal(Daldevel.RemoteDesktopManager.Business.Connection c, string[] commands, int delay)
        {
            try
            {
                // The connection is made on the calling thread, so a failure here shows up as a
                // false result rather than as an error on the worker.
                var conn = AppServices.TerminalFactory.CreateConnectedDaldevelTerminal(c);
                if (conn == null)
                    return false;

                // Each command is split on CRLF or LF so a multi-line entry becomes separate
                // sends. Because the pattern has a capturing group, Regex.Split also keeps the
                // line breaks as elements. For example, "ls\npwd" yields "ls", "\n", "pwd", which
                // is three loop passes and three sleeps.
                var sendCommands = new List<string>();
                commands.ForEach(t =>
                {
                    var subCommands = Regex.Split(t, @"(\r\n|\n)", RegexOptions.IgnoreCase);
                    subCommands.ForEach(sendCommands.Add);
                });
                // commands is reassigned so the worker's closure reads the flattened list.
                commands = sendCommands.ToArray();

                // The per-command sleeps run on this worker, off the caller's thread. No
                // RunWorkerCompleted handler is attached, so nothing reports when the sequence
                // ends.
                var bw = new System.ComponentModel.BackgroundWorker();
                bw.DoWork += (sender2, e2) =>
                {
                    foreach (var command in commands)
                    {
                        // Variables are expanded at send time, before line breaks are stripped, so
                        // a line break produced by an expansion is removed as well.
                        var outputCommand = VariableExpander.ExpandPath(command);
                        outputCommand = Regex.Replace(outputCommand, @"(\r\n|\n)", @"", RegexOptions.IgnoreCase);

                        // Whitespace-only results, including the line-break elements kept by the
                        // split, are not sent.
                        if (!string.IsNullOrWhiteSpace(outputCommand))
                        {
                            // A failed send is logged and the loop goes on to the next command, so
                            // one bad command does not stop the rest.
                            try
                            {
                                conn.Send(outputCommand);
                            }
                            catch (Exception e)
                            {
                                ConnectionLogHelper.LogError(e, true);
                            }
                        }

                        AppServices.Dialogs.Sleep(delay);
                    }
                };

                bw.RunWorkerAsync();

                return true;
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.LogError(ex, true);
                return false;
            }
        }

        /// <summary>
        /// Builds a new TerminalConnection from a PuttyConnection. For host, password and user
        /// name, the direct value wins, and the Session value is used only when the direct one is
        /// null or empty.
        /// </summary>
        public static TerminalConnection ConvertPuttyToTerminal(PuttyConnection putty)
        {
            var terminal = new TerminalConnection();
            terminal.Host = !string.IsNullOrEmpty(putty.Host) ? putty.Host : putty.SessionHost;
            terminal.HostPort = putty.Port;
            terminal.InternetProtocol = putty.InternetProtocol;
            terminal.Password = !string.IsNullOrEmpty(putty.Password) ? putty.Password : putty.SessionPassword;
            terminal.AlwaysAskForPassword = putty.AlwaysAskForPassword;

            // Each forwarding entry is split on colons and read by part count. Two parts give
            // destination:port, three add a leading source port, and four add a leading source
            // host. For example, "8080:db:5432" gives SourcePort 8080, Destination db and
            // DestinationPort 5432. Entries with fewer than two parts are skipped. Entries with
            // more than four are added with no fields set. A non-numeric port makes
            // Convert.ToInt32 throw out of this method.
            if (!ArrayUtils.IsNullOrEmpty(putty.PortFowardingArray))
            {
                var portForwards = new List<PortForward>();
                foreach (var entry in putty.PortFowardingArray)
                {
                    var portForward = new PortForward();
                    var parts = entry.Split(':');
                    if (parts.Length < 2)
                        continue;

                    if (parts.Length == 2)
                    {
                        portForward.Destination = parts[0];
                        portForward.DestinationPort = Convert.ToInt32(parts[1]);
                    }

                    if (parts.Length == 3)
                    {
                        portForward.SourcePort = Convert.ToInt32(parts[0]);
                        portForward.Destination = parts[1];
                        portForward.DestinationPort = Convert.ToInt32(parts[2]);
                    }

                    if (parts.Length == 4)
                    {
                        portForward.Source = parts[0];
                        portForward.SourcePort = Convert.ToInt32(parts[1]);
                        portForward.Destination = parts[2];
                        portForward.DestinationPort = Convert.ToInt32(parts[3]);
                    }

                    portForwards.Add(portForward);
                }

                // PortForwards is assigned only when the source array has entries; otherwise the
                // new TerminalConnection keeps its own value.
                terminal.PortForwards = portForwards.ToArray();
            }

            terminal.SetPrivateKeyPassPhrase(putty.GetPrivateKeyPassPhrase());
            // The prompt is kept only when no passphrase is stored, so a saved passphrase turns
            // the prompt off.
            terminal.PrivateKeyPromptForPassPhrase = putty.PrivateKeyPromptForPassPhrase && string.IsNullOrEmpty(putty.PrivateKeyPassPhrase);
            terminal.ProxyHost = putty.ProxyUrl;
            // A port of 3128 here is stored as 0, and ConvertTerminalToPutty turns 0 back into
            // 3128. For example, 3128 gives 0, and 8080 stays 8080.
            terminal.ProxyHostPort = putty.ProxyPort != 3128 ? putty.ProxyPort : 0;
            terminal.ProxyPassword = putty.ProxyPassword;

            // The proxy type is copied only when UseProxy is set. Host, port and credentials are
            // copied either way.
            if (putty.UseProxy)
            {
                switch (putty.ProxyType)
                {
                    case TelnetProxyType.None:
                        terminal.ProxyType = TelnetTerminalProxyType.None;
                        break;
                    case TelnetProxyType.Http:
                        terminal.ProxyType = TelnetTerminalProxyType.Http;
                        break;
                    case TelnetProxyType.Socks4:
                        terminal.ProxyType = TelnetTerminalProxyType.Socks4;
                        break;
                    case TelnetProxyType.Socks5:
                        terminal.ProxyType = TelnetTerminalProxyType.Socks5;
                        break;
                }
            }

            terminal.ProxyUsername = putty.ProxyUserName;
            terminal.Username = !string.IsNullOrEmpty(putty.LoginName) ? putty.LoginName : putty.SessionLoginName;
            terminal.Verbose = putty.Verbose;
            terminal.Font = putty.FontName;
            terminal.FontSize = Convert.ToInt32(putty.FontSize);
            terminal.AfterConnectMacros = putty.Scripting;
            terminal.AfterConnectMacroDelay = putty.ScriptingDelay;
            terminal.AfterConnectMacroEnterAfterCommand = putty.ScriptingEnterAfterCommand;
            terminal.OverrideTerminalName = putty.TerminalName;

            // TelnetEncoding must be non-null because ToLowerInvariant is called on it. A match on
            // the string-table substring sets UTF-8; any other value leaves Encoding as it was.
            if (putty.TelnetEncoding.ToLowerInvariant().Contains(StringTable.ReadString(560730)))
            {
                terminal.Encoding = TerminalEncoding.Utf8;
            }

            // Each two-way mode maps its one named value and sends everything else to the other
            // option. For example, any AutoWrap other than Enabled becomes Disabled, and LocalEcho
            // false becomes ForceOff rather than Default.
            terminal.AutoWrap = putty.AutoWrap == TelnetAutoWrapMode.Enabled ? TerminalAutoWrap.Enabled : TerminalAutoWrap.Disabled;
            terminal.LocalEcho = putty.LocalEcho ? TerminalLocalEcho.ForceOn : TerminalLocalEcho.ForceOff;
            terminal.ForceNonDestructiveBackspace = putty.ForceNonDestructiveBackspace;
            terminal.ImplicitCRinLF = putty.ImplicitCarriageReturnInLineFeed;
            terminal.MaxScrollbackLines = putty.HistoryMaxLength;
            terminal.CursorKeyMode = putty.CursorKeyMode == TelnetCursorKeyMode.Application ? TerminalCursorKeyMode.Application : TerminalCursorKeyMode.Normal;
            terminal.BackspaceKeyMode = putty.BackspaceSequence == TelnetBackspaceSequence.ControlH ? TerminalBackspaceKeyMode.ControlH : TerminalBackspaceKeyMode.Delete;
            terminal.HomeEndKeyMode = putty.HomeEndKeysMode == TelnetHomeEndKeysMode.Standard ? TerminalHomeEndKeyMode.Standard : TerminalHomeEndKeyMode.Rxvt;

            // Function key modes are matched by name, and a value outside the five listed leaves
            // the terminal's value in place.
            switch (putty.FunctionKeysMode)
            {
                case TelnetFunctionKeysMode.Linux:
                    terminal.FunctionKeysMode = TerminalFunctionKeysMode.Linux;
                    break;
                case TelnetFunctionKeysMode.XtermR6:
                    terminal.FunctionKeysMode = TerminalFunctionKeysMode.XtermR6;
                    break;
                case TelnetFunctionKeysMode.Vt400:
                    terminal.FunctionKeysMode = TerminalFunctionKeysMode.Vt400;
                    break;
                case TelnetFunctionKeysMode.Vt100Plus:
                    terminal.FunctionKeysMode = TerminalFunctionKeysMode.Vt100Plus;
                    break;
                case TelnetFunctionKeysMode.Sco:
                    terminal.FunctionKeysMode = TerminalFunctionKeysMode.Sco;
                    break;
            }

            // When the font name differs from the string-table value, the font mode becomes
            // Custom. Font and FontSize are written again with the same values set above.
            if (putty.FontName != StringTable.ReadString(560741))
            {
                terminal.FontMode = TerminalFontMode.Custom;
                terminal.Font = putty.FontName;
                terminal.FontSize = Convert.ToInt32(putty.FontSize);
            }

            return terminal;
        }

        /// <summary>
        /// Concatenation calls Guid.ToString, so the key is a string-table value followed by the
        /// hyphenated 32-digit form of the Guid.
        /// </summary>
        public static string FormatGuidKey(Guid id)
        {
            return string.Concat(StringTable.ReadString(560764), id);
        }

        /// <summary>
        /// Known event codes get their own message, and any other code, including ones added later,
        /// falls back to the generic terminal error. The result is the message, then a string-table
        /// value, then detail. A null detail just leaves the text ending after the string-table
        /// value.
        /// </summary>
        public static string GetSshErrorMessage(SshTerminalConnectionEventCode code, string detail)
        {
            string message;
            switch (code)
            {
                case SshTerminalConnectionEventCode.FatalError:
                    message = ErrorMessages.FatalErrorPleaseMakeSureYourConnectionSettingsAreValid;
                    break;
                case SshTerminalConnectionEventCode.TunnelFailed:
                    message = ErrorMessages.ErrorUnableToEstablishTheTunnelConnectionPleaseMakeSureYourConnectionSettingsAreValid;
                    break;
                case SshTerminalConnectionEventCode.ConnectionFailed:
                    message = ErrorMessages.ErrorUnableToEstablishTheConnectionPleaseMakeSureYourConnectionSettingsAreValid;
                    break;
                case SshTerminalConnectionEventCode.PasswordAuthenticationDenied:
                    message = ErrorMessages.ErrorPasswordAuthenticationDenied;
                    break;
                case SshTerminalConnectionEventCode.PrivateKeyDenied:
                    message = ErrorMessages.ErrorKeyFileNotFoundOrDenied;
                    break;
                default:
                    message = ErrorMessages.ErrorAnUnknownErrorHasOccuredWithTheDaldevelTerminal;
                    break;
            }

            return message + StringTable.ReadString(45018) + detail;
        }

        /// <summary>
        /// Returns true for SSHShell and Telnet at any sub-mode, and for Putty only at SubMode 0. A
        /// null connection gives false.
        /// </summary>
        public static bool IsPuttyCompatible(Daldevel.RemoteDesktopManager.Business.Connection connection)
        {
            if (connection == null)
                return false;

            return connection.ConnectionType == ConnectionType.SSHShell
                || connection.ConnectionType == ConnectionType.Telnet
                || (connection.ConnectionType == ConnectionType.Putty && connection.SubMode == 0);
        }

        /// <summary>
        /// Builds a new PuttyConnection with UseSession always false. Host, password and login are
        /// written to the direct fields and never to the Session ones.
        /// </summary>
        public static PuttyConnection ConvertTerminalToPutty(TerminalConnection terminal)
        {
            var putty = new PuttyConnection();
            putty.UseSession = false;
            putty.Host = terminal.Host;
            putty.Port = terminal.HostPort;
            putty.InternetProtocol = terminal.InternetProtocol;
            putty.Password = terminal.Password;
            putty.AlwaysAskForPassword = terminal.AlwaysAskForPassword;

            if (!ArrayUtils.IsNullOrEmpty(terminal.PortForwards))
            {
                var portForwards = new List<string>();
                foreach (var portForward in terminal.PortForwards)
                {
                    // Each forward is written in its own ToString form.
                    portForwards.Add(portForward.ToString());
                }

                putty.PortFowardingArray = portForwards.ToArray();
            }

            putty.SetPrivateKeyPassPhrase(terminal.GetPrivateKeyPassPhrase());
            putty.PrivateKeyPromptForPassPhrase = terminal.PrivateKeyPromptForPassPhrase && string.IsNullOrEmpty(terminal.PrivateKeyPassPhrase);
            putty.ProxyUrl = terminal.ProxyHost;
            // A port of 0 becomes 3128, the reverse of ConvertPuttyToTerminal. For example, 0
            // gives 3128, and 8080 stays 8080.
            putty.ProxyPort = terminal.ProxyHostPort == 0 ? 3128 : terminal.ProxyHostPort;
            putty.ProxyPassword = terminal.ProxyPassword;

            switch (terminal.ProxyType)
            {
                case TelnetTerminalProxyType.None:
                    putty.ProxyType = TelnetProxyType.None;
                    break;
                case TelnetTerminalProxyType.Http:
                    putty.ProxyType = TelnetProxyType.Http;
                    break;
                case TelnetTerminalProxyType.Socks4:
                    putty.ProxyType = TelnetProxyType.Socks4;
                    break;
                case TelnetTerminalProxyType.Socks5:
                    putty.ProxyType = TelnetProxyType.Socks5;
                    break;
            }

            // UseProxy follows the proxy type. None turns the proxy off and replaces the None that
            // the switch set with Http. Any other type turns it on.
            if (terminal.ProxyType == TelnetTerminalProxyType.None)
            {
                putty.UseProxy = false;
                putty.ProxyType = TelnetProxyType.Http;
            }
            else
            {
                putty.UseProxy = true;
            }

            putty.ProxyUserName = terminal.ProxyUsername;
            putty.LoginName = terminal.Username;
            putty.Verbose = terminal.Verbose;
            putty.FontName = terminal.Font;
            putty.FontSize = terminal.FontSize;
            putty.Scripting = terminal.AfterConnectMacros;
            putty.ScriptingDelay = terminal.AfterConnectMacroDelay;
            putty.ScriptingEnterAfterCommand = terminal.AfterConnectMacroEnterAfterCommand;
            putty.TerminalName = terminal.OverrideTerminalName;

            // Only UTF-8 writes an encoding name; other encodings leave TelnetEncoding at the new
            // object's value.
            if (terminal.Encoding == TerminalEncoding.Utf8)
            {
                putty.TelnetEncoding = StringTable.ReadString(560773);
            }

            // Default on the terminal side folds into the first option of each two-way mapping:
            // AutoWrap and LocalEcho on, cursor keys Application, backspace ControlH, and Home/End
            // Standard.
            putty.AutoWrap = terminal.AutoWrap == TerminalAutoWrap.Default || terminal.AutoWrap == TerminalAutoWrap.Enabled
                ? TelnetAutoWrapMode.Enabled
                : TelnetAutoWrapMode.Disabled;
            putty.LocalEcho = terminal.LocalEcho == TerminalLocalEcho.Default || terminal.LocalEcho == TerminalLocalEcho.ForceOn;
            putty.ForceNonDestructiveBackspace = terminal.ForceNonDestructiveBackspace;
            putty.ImplicitCarriageReturnInLineFeed = terminal.ImplicitCRinLF;
            putty.HistoryMaxLength = terminal.MaxScrollbackLines;
            putty.CursorKeyMode = terminal.CursorKeyMode == TerminalCursorKeyMode.Default || terminal.CursorKeyMode == TerminalCursorKeyMode.Application
                ? TelnetCursorKeyMode.Application
                : TelnetCursorKeyMode.Normal;
            putty.BackspaceSequence = terminal.BackspaceKeyMode == TerminalBackspaceKeyMode.Default || terminal.BackspaceKeyMode == TerminalBackspaceKeyMode.ControlH
                ? TelnetBackspaceSequence.ControlH
                : TelnetBackspaceSequence.Delete;
            putty.HomeEndKeysMode = terminal.HomeEndKeyMode == TerminalHomeEndKeyMode.Default || terminal.HomeEndKeyMode == TerminalHomeEndKeyMode.Standard
                ? TelnetHomeEndKeysMode.Standard
                : TelnetHomeEndKeysMode.Rxvt;

            // Function key modes are matched by name; a terminal value outside the five listed
            // leaves the PuttyConnection value as created.
            switch (terminal.FunctionKeysMode)
            {
                case TerminalFunctionKeysMode.Linux:
                    putty.FunctionKeysMode = TelnetFunctionKeysMode.Linux;
                    break;
                case TerminalFunctionKeysMode.XtermR6:
                    putty.FunctionKeysMode = TelnetFunctionKeysMode.XtermR6;
                    break;
                case TerminalFunctionKeysMode.Vt400:
                    putty.FunctionKeysMode = TelnetFunctionKeysMode.Vt400;
                    break;
                case TerminalFunctionKeysMode.Vt100Plus:
                    putty.FunctionKeysMode = TelnetFunctionKeysMode.Vt100Plus;
                    break;
                case TerminalFunctionKeysMode.Sco:
                    putty.FunctionKeysMode = TelnetFunctionKeysMode.Sco;
                    break;
            }

            // Font and FontSize are already copied above whatever the font mode is, so this block
            // writes the same values again.
            if (terminal.FontMode == TerminalFontMode.Custom)
            {
                putty.FontName = terminal.Font;
                putty.FontSize = terminal.FontSize;
            }

            return putty;
        }
    }
}
