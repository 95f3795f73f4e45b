/*
 * Sorts exceptions by type and by message fragments read from StringTable, then shows a dialog,
 * logs the error, routes it to the offline handling, or does nothing, returning true when the
 * exception counts as handled. HandleException tries its rules in a fixed order, and the first
 * match wins. IsOfType does the matching by walking the InnerException chain. Cache and cancel
 * errors go through HandleConnectionError, which packs its arguments into a GoOfflineState and
 * runs RunGoOffline on the main thread. A static flag makes any call that starts while another is
 * still running return true at once.
 */
using System;
using System.Linq;

namespace App.Connections
{
    public static class ExceptionFilter
    {
        /// <summary>
        /// Set for the whole of a HandleException call and cleared in its finally block, so an
        /// exception thrown inside the handler cannot leave it stuck true.
        /// </summary>
        private static bool isHandling;

        /// <summary>
        /// Returns false only when no rule matches and IsTransientStackTrace finds one of its
        /// fragments; every other path returns true.
        /// </summary>
        public static bool HandleException(System.Exception exception)
        {
            if (isHandling)
            {
                return true;
            }

            isHandling = true;
            try
            {
                // A thread abort anywhere in the inner chain is treated as handled, with no log
                // entry and no dialog.
                if (IsOfType<System.Threading.ThreadAbortException>(exception, null))
                {
                    return true;
                }

                // Matching on System.Exception accepts any exception type, so only the message
                // fragment decides this rule, and it runs ahead of every later rule.
                if (IsOfType<System.IO.FileNotFoundException>(exception, StringTable.ReadString(523788)) || IsOfType<System.Exception>(exception, StringTable.ReadString(523799)))
                {
                    AppServices.Dialogs.ShowError(exception.Message, false);
                    return true;
                }

                if (IsOfType<System.Net.WebException>(exception, StringTable.ReadString(523959)) || IsOfType<System.IO.FileNotFoundException>(exception, StringTable.ReadString(523959)))
                {
                    AppServices.Dialogs.ShowError(ErrorMessages.ApplicationRequiredDotNetFramework46, true);
                    return true;
                }

                if (IsOfType<Rebex.Net.FtpException>(exception, StringTable.ReadString(523984)))
                {
                    ConnectionLogHelper.LogError(exception, true);
                    return true;
                }

                if (IsOfType<System.Runtime.InteropServices.InvalidComObjectException>(exception, StringTable.ReadString(524057)))
                {
                    return true;
                }

                if (IsOfType<System.Web.Services.Protocols.SoapException>(exception, StringTable.ReadString(524205)))
                {
                    ConnectionLogHelper.LogError(exception, true);
                    return true;
                }

                if (IsOfType<System.ComponentModel.Win32Exception>(exception, StringTable.ReadString(524254)))
                {
                    return true;
                }

                // Any one of the three fragments is enough; all three branches log the error in
                // the same way.
                if (IsOfType<System.AccessViolationException>(exception, StringTable.ReadString(524333)) || IsOfType<System.AccessViolationException>(exception, StringTable.ReadString(524420)) || IsOfType<System.AccessViolationException>(exception, StringTable.ReadString(524562)))
                {
                    ConnectionLogHelper.LogError(exception, true);
                    return true;
                }

                if (IsOfType<System.IO.FileNotFoundException>(exception, StringTable.ReadString(524673)))
                {
                    return true;
                }

                if (IsOfType<System.Runtime.InteropServices.SEHException>(exception, StringTable.ReadString(524722)))
                {
                    ConnectionLogHelper.LogError(exception, true);
                    return true;
                }

                if (IsOfType<System.IO.FileNotFoundException>(exception, StringTable.ReadString(524807)))
                {
                    AppServices.Dialogs.ShowError(ErrorMessages.IISMustBeInstalledToAccessThisFeature, false);
                    return true;
                }

                // Any of the six fragments matches; the error is logged first and the database
                // dialog is shown after it.
                if (IsOfType<System.Data.SqlClient.SqlException>(exception, StringTable.ReadString(524864))
                    || IsOfType<System.Data.SqlClient.SqlException>(exception, StringTable.ReadString(524941))
                    || IsOfType<System.Data.SqlClient.SqlException>(exception, StringTable.ReadString(525095))
                    || IsOfType<System.Data.SqlClient.SqlException>(exception, StringTable.ReadString(525249))
                    || IsOfType<System.Data.SqlClient.SqlException>(exception, StringTable.ReadString(525385))
                    || IsOfType<System.Data.SqlClient.SqlException>(exception, StringTable.ReadString(525525)))
                {
                    ConnectionLogHelper.LogError(exception, true);
                    AppServices.Dialogs.ShowError(ErrorMessages.UnableToAccessDatabaseCheckVPN, false);
                    return true;
                }

                // Both types are checked without a message, so any occurrence in the chain
                // matches, and the error is passed on with showErrors false.
                if (IsOfType<CacheException>(exception, null) || IsOfType<CancelledException>(exception, null))
                {
                    HandleConnectionError(AppSettings.CurrentDataSource, exception, false);
                    return true;
                }

                if (IsOfType<System.IO.FileNotFoundException>(exception, StringTable.ReadString(525723)))
                {
                    AppServices.Dialogs.ShowInformation(ErrorMessages.PleaseInstallPowerShell, StringTable.ReadString(525780), ImageLoader.LoadImage(ImageKeys.SessionPowerShellLarge));
                    return true;
                }

                if (IsOfType<System.Exception>(exception, StringTable.ReadString(525901)))
                {
                    AppServices.Dialogs.ShowError(ErrorMessages.FIPSMustBeEnabled, false);
                    return true;
                }

                if (IsOfType<System.IO.FileNotFoundException>(exception, StringTable.ReadString(525944)))
                {
                    AppServices.Dialogs.ShowError(ErrorMessages.PleaseInstallVMwareVSpherePowerCLI, false);
                    return true;
                }

                // The dialog text is a table string followed by the raw exception message.
                if (IsOfType<System.InvalidCastException>(exception, StringTable.ReadString(526031)) || IsOfType<System.InvalidCastException>(exception, StringTable.ReadString(526074)))
                {
                    AppServices.Dialogs.ShowError(StringTable.ReadString(526191) + exception.Message, false);
                    return true;
                }

                // Fallback: when the stack trace holds none of the fragments, the error is logged
                // and counted as handled.
                if (!IsTransientStackTrace(exception))
                {
                    ConnectionLogHelper.LogError(exception, true);
                    return true;
                }

                return false;
            }
            finally
            {
                isHandling = false;
            }
        }

        /// <summary>
        /// Searches the exception and then each InnerException in turn. A match needs the type to
        /// fit and, when message is non-empty, the message to contain it, using a case-sensitive
        /// Contains.
        /// </summary>
        public static bool IsOfType<TException>(System.Exception exception, string message = null)
            where TException : System.Exception
        {
            if ((object)exception == null)
            {
                return false;
            }

            TException typed = exception as TException;
            if (typed != null && string.IsNullOrEmpty(message))
            {
                return true;
            }

            // If the type fits but the text does not, the search still goes on into the inner
            // exceptions.
            if (typed != null && typed.Message.Contains(message))
            {
                return true;
            }

            // For example, a plain Exception that wraps a SqlException with a matching message
            // fails at the top level, recurses, and returns true on the inner one. The chain ends
            // with the null check above.
            return IsOfType<TException>(exception.InnerException, message);
        }

        /// <summary>
        /// Returns without doing anything for a top-level CancelledException. Any other error is
        /// queued to run on the main thread.
        /// </summary>
        public static void HandleConnectionError(DataSource2 connection, System.Exception error, bool showErrors)
        {
            GoOfflineState state = new GoOfflineState();
            state.Connection = connection;
            state.Error = error;
            state.ShowErrors = showErrors;
            // Only the outer exception is tested here, so a CancelledException that reaches this
            // method wrapped in another exception still gets dispatched.
            if (state.Error is CancelledException)
            {
                return;
            }

            MainThreadDispatcher.RunOnMainThread(new System.Action(state.RunGoOffline), false);
        }

        public static bool IsTransientStackTrace(System.Exception exception)
        {
            if ((object)exception == null)
            {
                return false;
            }

            string stackTrace = exception.StackTrace;
            if (stackTrace == null)
            {
                return false;
            }

            // The stack trace is lowercased before the fragments are searched, so only lowercase
            // fragments can ever match.
            stackTrace = stackTrace.ToLower();
            return stackTrace.Contains(StringTable.ReadString(526431))
                || stackTrace.Contains(StringTable.ReadString(526454))
                || stackTrace.Contains(StringTable.ReadString(526495));
        }

        /// <summary>
        /// Holds the arguments of HandleConnectionError so that RunGoOffline can run later on the
        /// main thread.
        /// </summary>
        private sealed class GoOfflineState
        {
            public GoOfflineState() { }

            internal DataSource2 Connection;

            internal System.Exception Error;

            internal bool ShowErrors;

            internal void RunGoOffline()
            {
                // With offline storage, the error is resolved either by a transition or by asking
                // the user; the plain error dialog below is used only when there is no storage.
                if (OfflineManager.HasOfflineStorage(this.Connection))
                {
                    // A CacheException or a connection set to AutoGoOffline skips the prompt and
                    // moves straight to the transition.
                    if (this.Error is CacheException || this.Connection.AutoGoOffline)
                    {
                        ConnectionHelper.IsReady = true;
                        OfflineManager.RequestOnlineTransition(this.Connection, true);
                        return;
                    }

                    AppServices.Dialogs.AskQuestion(AppServices.Dialogs.GoOfflineQuestion, false);
                    // Only a Yes answer leads to the transition; any other answer just logs the
                    // error when ShowErrors is set.
                    if (AppServices.Dialogs.ShowConnectionError(this.Connection, this.Error, true) == Daldevel.RemoteDesktopManager.DialogResult.Yes)
                    {
                        ConnectionHelper.IsReady = true;
                        ConnectionLogHelper.HandleThreadAbort(this.Error);
                        OfflineManager.RequestOnlineTransition(this.Connection, true);
                        return;
                    }

                    if (this.ShowErrors)
                    {
                        ConnectionLogHelper.LogException(this.Error);
                    }

                    return;
                }

                // With ShowErrors false, as when called from HandleException, this short-circuits
                // and the connection error dialog below is always shown.
                if (this.ShowErrors && ConnectionLogHelper.LogException(this.Error))
                {
                    return;
                }

                AppServices.Dialogs.ShowConnectionError(this.Connection, this.Error, false);
            }
        }
    }
}
