/*
 * Two stateless facades pass calls straight to static helpers. PreferencesFacade exposes
 * environment and connection settings from EnvironmentHelper and converts between enums such as
 * authentication level, screen color, keyboard hook and sound hook and their numeric codes.
 * LogFacade routes connection, entity, role and user events and errors to ConnectionLogHelper,
 * some through its ErrorReporter. In LogFacade, the helper each method calls, rather than the
 * method's name, decides which event is recorded.
 */
using System;
using System.Data;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace App.Connections
{
  public class PreferencesFacade : IUserPreferences, INamed
  {
    public bool IsEnabled
    {
      // Exposes the helper's macOS-version check; nothing is cached, so the flag is read on every
      // access.
      get { return EnvironmentHelper.IsMacOsVersionSixOrLater; }
    }

    public string ConfigPath
    {
      get { return EnvironmentHelper.SettingsFilePath; }
    }

    public string LookupText
    {
      get { return StringTable.ReadString(77618); }
    }

    /// <summary>
    /// Returns whatever BuildUrlPath builds from the path; this class reads no setting itself.
    /// </summary>
    public string ReadSetting(string path)
    {
      return EnvironmentHelper.BuildUrlPath(path);
    }

    /// <summary>
    /// Turns a numeric code into an AuthentificationLevel through the helper; ToAuthCode below
    /// calls the helper's conversion the other way.
    /// </summary>
    public AuthentificationLevel GetAuthLevel(uint code)
    {
      return EnvironmentHelper.ParseAuthentificationLevel(code);
    }

    public uint ToAuthCode(AuthentificationLevel level)
    {
      return EnvironmentHelper.ToAuthentificationCode(level);
    }

    /// <summary>
    /// Yields the bits-per-pixel value the helper gives for the color.
    /// </summary>
    public int ToColorDepth(ScreenColor color)
    {
      return EnvironmentHelper.ScreenColorToBitsPerPixel(color);
    }

    public int GetHookCode(KeyboardHook hook)
    {
      return EnvironmentHelper.ConvertKeyboardHookToInt(hook);
    }

    /// <summary>
    /// Asks the helper for its keyboard-layout table on every call; the table is not kept here.
    /// </summary>
    public SchemaDataTable GetHooks()
    {
      return EnvironmentHelper.BuildKeyboardLayoutTable();
    }

    /// <summary>
    /// ParseIndex and ReadValue take the same layout string; the first returns the helper's layout
    /// id, the second its layout name.
    /// </summary>
    public int ParseIndex(string layout)
    {
      return EnvironmentHelper.GetKeyboardLayoutId(layout);
    }

    public string ReadValue(string layout)
    {
      return EnvironmentHelper.GetKeyboardLayoutName(layout);
    }

    public string GetDefaultName()
    {
      return EnvironmentHelper.GetEmptyString();
    }

    /// <summary>
    /// Converts an int to a SoundHook; ToSoundCode calls the helper for the opposite mapping.
    /// </summary>
    public SoundHook GetSoundHook(int value)
    {
      return EnvironmentHelper.ParseSoundHook(value);
    }

    public int ToSoundCode(SoundHook hook)
    {
      return EnvironmentHelper.SoundHookToInt(hook);
    }

    public Core.ClientSpec ToClientSpec(RDPClientSpec spec)
    {
      return EnvironmentHelper.ToClientSpec(spec);
    }
  }

  /// <summary>
  /// Each method makes one ConnectionLogHelper call and passes its arguments on unchanged;
  /// ShowSession, ShowFolder and LogDebug add a fixed false, and LogErrorException adds a fixed
  /// true.
  /// </summary>
  public class LogFacade : ILogService, INamed
  {
    public string LookupText
    {
      get { return StringTable.ReadString(77639); }
    }
    public void ShowLogTable(DataTable table, ConnectionLogGridDateKind dateKind)
    {
      ConnectionLogHelper.FormatLogTable(table, dateKind);
    }

    /// <summary>
    /// Sends the entry to the error reporter as an error.
    /// </summary>
    public void AddLogRow(ILogEntryData entry)
    {
      ConnectionLogHelper.ErrorReporter.ReportError(entry);
    }

    /// <summary>
    /// Sends the entry to the error reporter as a connection-closed report.
    /// </summary>
    public void RemoveLogRow(ILogEntryData entry)
    {
      ConnectionLogHelper.ErrorReporter.ReportConnectionClosed(entry);
    }

    public string FormatLogCell(DataRow row, string columnName, ConnectionLogGridDateKind dateKind)
    {
      return ConnectionLogHelper.GetDisplayValue(row, columnName, dateKind);
    }
    public void ShowSession(ILogEndEvent endEvent)
    {
      ConnectionLogHelper.LogDisconnected(endEvent, false);
    }
    public void SetConnectionName(Connection connection, string message)
    {
      ConnectionLogHelper.LogInfo(connection, message);
    }
    public void ShowFolder(IConnectionResultEvent resultEvent)
    {
      ConnectionLogHelper.LogConnecting(resultEvent, false);
    }
    public void RefreshConnection(Connection connection)
    {
      ConnectionLogHelper.LogEntryShortcutAdded(connection);
    }
    public void UpdateConnection(Connection connection, string message, string details)
    {
      ConnectionLogHelper.LogEntryViewed(connection, message, details);
    }
    public void RemoveConnection(Connection connection)
    {
      ConnectionLogHelper.LogCredentialsSentToPlugin(connection);
    }
    /// <summary>
    /// The level defaults to Info when omitted.
    /// </summary>
    public void LogDebug(string message, DebugLevel level = DebugLevel.Info)
    {
      ConnectionLogHelper.WriteDebugLog(message, level, false);
    }
    /// <summary>
    /// Hands the exception to the helper's thread-abort handling.
    /// </summary>
    public void LogException(Exception exception)
    {
      ConnectionLogHelper.HandleThreadAbort(exception);
    }
    /// <summary>
    /// Returns the bool produced by the helper's LogException for this error.
    /// </summary>
    public bool IsFatalException(Exception error)
    {
      return ConnectionLogHelper.LogException(error);
    }
    public void LogMessage(string text)
    {
      ConnectionLogHelper.LogException(text);
    }
    public void ShowGroup(ConnectionInfo2 group)
    {
      ConnectionLogHelper.LogEntityCreated(group);
    }
    public void AddGroup(ConnectionInfo2 group)
    {
      ConnectionLogHelper.LogEntityModified(group);
    }
    public void RemoveGroup(ConnectionInfo2 group)
    {
      ConnectionLogHelper.LogEntityRemoved(group);
    }
    public void ShowMessage(string message)
    {
      ConnectionLogHelper.LogMessage(message);
    }
    /// <summary>
    /// Both connections and the flag, false by default, go to LogMacroScript; the overload below
    /// passes a move request instead.
    /// </summary>
    public void MoveConnection(Connection connection, Connection target, bool flag = false)
    {
      ConnectionLogHelper.LogMacroScript(connection, target, flag);
    }
    public void MoveConnectionRequest(ConnectionMoveRequest request)
    {
      ConnectionLogHelper.LogMacroScript(request);
    }
    public void SaveEntity(RepositoryEntity entity)
    {
      ConnectionLogHelper.LogRepositoryEntityCreated(entity);
    }
    public void UpdateEntity(RepositoryEntity entity)
    {
      ConnectionLogHelper.LogRepositoryEntityUpdated(entity);
    }
    public void DeleteEntity(RepositoryEntity entity)
    {
      ConnectionLogHelper.LogRepositoryEntityDeleted(entity);
    }
    public void SaveRole(RoleEntity role)
    {
      ConnectionLogHelper.LogRoleCreated(role);
    }
    public void UpdateRole(RoleEntity role)
    {
      ConnectionLogHelper.LogRoleUpdated(role);
    }
    public void DeleteRole(RoleEntity role)
    {
      ConnectionLogHelper.LogRoleDeleted(role);
    }
    /// <summary>
    /// Calls LogError with true as the second argument; LogError below uses the helper's string
    /// overload with no flag.
    /// </summary>
    public void LogErrorException(Exception error)
    {
      ConnectionLogHelper.LogError(error, true);
    }
    public void LogError(string text)
    {
      ConnectionLogHelper.LogError(text);
    }
    /// <summary>
    /// Details default to null and are passed through as given.
    /// </summary>
    public void SaveUser(UserEntity user, string details = null)
    {
      ConnectionLogHelper.LogUserCreated(user, details);
    }
    public void UpdateUser(UserEntity user)
    {
      ConnectionLogHelper.LogUserUpdated(user);
    }
    public void DeleteUser(UserEntity user)
    {
      ConnectionLogHelper.LogUserDeleted(user);
    }
    /// <summary>
    /// Logs a VPN disconnect for a start event; ShowTag logs a VPN connecting event for a stop
    /// event.
    /// </summary>
    public void ShowPermission(IConnectionStartEvent startEvent)
    {
      ConnectionLogHelper.LogVpnDisconnected(startEvent);
    }
    public void ShowTag(IConnectionStopEvent stopEvent)
    {
      ConnectionLogHelper.LogVpnConnecting(stopEvent);
    }

    /// <summary>
    /// This method and the next two send the entry to the error reporter at warning, info and debug
    /// level respectively.
    /// </summary>
    public void ExportLogTable(ILogEntryData entry)
    {
      ConnectionLogHelper.ErrorReporter.ReportWarning(entry);
    }

    public void ImportLogTable(ILogEntryData entry)
    {
      ConnectionLogHelper.ErrorReporter.ReportInfo(entry);
    }

    public void ClearLogTable(ILogEntryData entry)
    {
      ConnectionLogHelper.ErrorReporter.ReportDebug(entry);
    }

    /// <summary>
    /// Appends the text to the named file through the helper.
    /// </summary>
    public void ShowAlert(string fileName, string text)
    {
      ConnectionLogHelper.AppendToFile(fileName, text);
    }
  }
}
