using System;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// The application and connection logs as a service (AppServices.ErrorLogger): hands everything to ConnectionLogHelper.
	/// </summary>
	public class ErrorLogService
	{
		public void Log(Exception exception)
		{
			ConnectionLogHelper.LogError(exception, true);
		}

		public void Log(string message)
		{
			ConnectionLogHelper.LogMessage(message);
		}

		public void Log(string message, DebugLevel level)
		{
			ConnectionLogHelper.WriteDebugLog(message, level, false);
		}

		public void LogError(Exception exception)
		{
			ConnectionLogHelper.LogError(exception, true);
		}

		public void LogError(string message)
		{
			ConnectionLogHelper.LogError(message);
		}

		public bool LogException(Exception exception)
		{
			return ConnectionLogHelper.LogException(exception);
		}

		public void LogException(string message)
		{
			ConnectionLogHelper.LogException(message);
		}

		public void AddExceptionLog(Exception exception)
		{
			ConnectionLogHelper.LogError(exception, true);
		}

		/// <summary>
		/// Logs the error and shows its message.
		/// </summary>
		public void DisplayMessage(Exception exception)
		{
			ConnectionLogHelper.LogError(exception, true);
			AppServices.Dialogs.ShowError(exception.Message, false);
		}

		public void LogMessage(string message)
		{
			ConnectionLogHelper.LogMessage(message);
		}

		public void LogString(string message)
		{
			ConnectionLogHelper.LogMessage(message);
		}

		/// <summary>
		/// Logs the error and shows it.
		/// </summary>
		public void HandleError(Exception exception)
		{
			if (exception == null)
			{
				return;
			}

			if (!ConnectionLogHelper.LogException(exception))
			{
				AppServices.Dialogs.ShowError(exception.Message, false);
			}
		}

		/// <summary>
		/// Logs the error and asks whether to try again.
		/// </summary>
		public bool CatchErrorAndAskRetry(Exception exception)
		{
			ConnectionLogHelper.LogError(exception, false);
			string message = exception == null ? string.Empty : exception.Message;
			return AppServices.Dialogs.AskQuestion(message + Environment.NewLine + "Try again?", false);
		}

		public void LogConnecting(IConnectionResultEvent logEvent)
		{
			ConnectionLogHelper.LogConnecting(logEvent, false);
		}

		public void LogDisconnected(ILogEndEvent logEvent)
		{
			ConnectionLogHelper.LogDisconnected(logEvent, false);
		}

		public void LogVpnConnecting(IConnectionStopEvent logEvent)
		{
			ConnectionLogHelper.LogVpnConnecting(logEvent);
		}

		public void LogVpnDisconnected(IConnectionStartEvent logEvent)
		{
			ConnectionLogHelper.LogVpnDisconnected(logEvent);
		}

		public void LogMacroScript(ConnectionMoveRequest request)
		{
			ConnectionLogHelper.LogMacroScript(request);
		}

		public void LogCredentialsSentToPlugin(Connection connection)
		{
			ConnectionLogHelper.LogCredentialsSentToPlugin(connection);
		}

		public void LogInfo(Connection connection, string message)
		{
			ConnectionLogHelper.LogInfo(connection, message);
		}
	}
}
