using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace App.Connections
{
	/// <summary>
	/// The program's dialogs in their console form. The program has no main window: a message is written out
	/// (errors and warnings on the standard error), a question reads its answer from the standard input and takes
	/// its default answer when there is none, a wait runs its work, and a screen writes what it would show.
	/// </summary>
	public partial class DialogService
	{
		#region Fields

		private readonly FilterBarState filterBar;
		private readonly ListViewRefresher listViewHelper = new ListViewRefresher();
		private readonly RefreshTimer transactions;
		private readonly ConnectionFilter mainForm = new ConsoleMainForm();
		private string lastErrorMessage;

		#endregion

		public DialogService()
		{
			filterBar = new FilterBarState(this);
			transactions = new RefreshTimer(this);
		}

		#region Properties

		/// <summary>
		/// The main window: in the console form it writes what its tree would show.
		/// </summary>
		public ConnectionFilter MainForm
		{
			get { return mainForm; }
		}

		/// <summary>
		/// The window that flashes when the data source changed: the console form's one window (an entry saved offline refreshes it).
		/// </summary>
		public ConnectionFilter AlertWindow
		{
			get { return mainForm; }
		}

		public bool IsMainWindowLoaded
		{
			get { return MainForm != null; }
		}

		public bool IsInitialized { get; private set; }

		/// <summary>
		/// The text of the local filter of the connection list.
		/// </summary>
		public string LocalFilter { get; set; }

		public FilterBarState FilterBar
		{
			get { return filterBar; }
		}

		public ListViewRefresher ListView2Helper
		{
			get { return listViewHelper; }
		}

		public RefreshTimer Transactions
		{
			get { return transactions; }
		}

		/// <summary>
		/// The map of the opened remote applications: not shown in the console form.
		/// </summary>
		public FeatureMapView CurrentFeatureMap
		{
			get { return null; }
		}

		public ViewMode ViewMode
		{
			get { return ViewMode.None; }
		}

		public string GoOfflineQuestion
		{
			get { return ErrorMessages.DoYouWantToConnectInOfflineMode; }
		}

		/// <summary>
		/// The last error message shown.
		/// </summary>
		public string LastErrorMessage
		{
			get { return lastErrorMessage; }
		}

		#endregion

		#region Life cycle

		public void Initialize()
		{
			if (IsInitialized)
			{
				return;
			}

			LocalFilter = string.Empty;
			IsInitialized = true;

			// The main window opens on the entries of the current data source.
			DataSource2 dataSource = ConnectionHelper.CurrentDataSource;
			if (dataSource != null)
			{
				ConnectionHelper.RefreshSession(dataSource);
			}
		}

		public void RunOnMainThread(Action action)
		{
			MainThreadDispatcher.RunOnMainThread(action, false);
		}

		public void InvokeOnMainAndWait(Action action)
		{
			MainThreadDispatcher.RunOnMainThread(action, false);
		}

		public void Invoke(Action action)
		{
			MainThreadDispatcher.RunOnMainThread(action, false);
		}

		/// <summary>
		/// Waits; the console has no window events to process meanwhile.
		/// </summary>
		public void DelayWithEvents(int milliseconds)
		{
			Sleep(milliseconds);
		}

		public void WaitTime(int milliseconds)
		{
			Sleep(milliseconds);
		}

		public void Sleep(int milliseconds)
		{
			if (milliseconds > 0)
			{
				Thread.Sleep(milliseconds);
			}
		}

		/// <summary>
		/// Writes the message and runs the work; the wait ends with the work.
		/// </summary>
		public void ShowWaitProgress(string message, Action work, Action cancel = null)
		{
			if (!string.IsNullOrEmpty(message))
			{
				ConsoleInteraction.WriteMessage(message);
			}

			if (work != null)
			{
				work();
			}
		}

		#endregion

		#region Messages

		public bool ShowError(string message)
		{
			return ShowError(message, false);
		}

		public bool ShowError(string message, bool modal)
		{
			lastErrorMessage = message;
			ConsoleInteraction.WriteError(ErrorPrefix + message);
			return true;
		}

		public bool ShowError(ILogEntryData entry)
		{
			return ShowError(DescribeEntry(entry), false);
		}

		public bool ShowErrorMessage(string message, bool modal)
		{
			return ShowError(message, modal);
		}

		public bool ShowWarning(string message)
		{
			return ShowWarning(message, false);
		}

		public bool ShowWarning(string message, bool modal)
		{
			ConsoleInteraction.WriteError(WarningPrefix + message);
			return true;
		}

		public bool ShowWarning(ILogEntryData entry)
		{
			return ShowWarning(DescribeEntry(entry), false);
		}

		public bool ShowWarningMessage(string message, bool modal)
		{
			return ShowWarning(message, modal);
		}

		public bool ShowRequirementMessage(string message, bool modal)
		{
			return ShowWarning(message, modal);
		}

		public bool ShowMessage(string message)
		{
			return ShowMessage(message, false);
		}

		public bool ShowMessage(string message, bool modal)
		{
			ConsoleInteraction.WriteMessage(message);
			return true;
		}

		public bool ShowMessageBox(string message, bool modal)
		{
			return ShowMessage(message, modal);
		}

		public void UserAlert(string message, bool modal)
		{
			ShowWarning(message, modal);
		}

		public void ShowInfo(ILogEntryData entry)
		{
			ShowMessage(DescribeEntry(entry), false);
		}

		public void ShowDebug(ILogEntryData entry)
		{
			ConnectionLogHelper.WriteDebugLog(DescribeEntry(entry), DebugLevel.Debug, false);
		}

		public void ShowInformation(string message, string caption, ImageResource image)
		{
			ConsoleInteraction.WriteMessage(caption, message);
		}

		public void ShowInformationTooltip(string message)
		{
			ShowMessage(message, false);
		}

		public void ShowNote(string message)
		{
			ShowMessage(message, false);
		}

		public void ShowNotification(string message)
		{
			ShowMessage(message, false);
		}

		public MessagePromptResult ShowMessageWithDontShowAgain(string message)
		{
			ShowMessage(message, false);
			MessagePromptResult result = new MessagePromptResult();
			result.DontShowMessageAgain = ConsoleInteraction.Ask("Do not show this message again?", false);
			return result;
		}

		public void ShowException(Exception exception)
		{
			if (exception == null)
			{
				return;
			}

			ShowError(AppConfig.ActionQueueSettings.DisableStackTrace ? exception.Message : exception.ToString(), false);
		}

		public void LogException(string message, bool show)
		{
			ConnectionLogHelper.LogException(message);
			if (show)
			{
				ShowError(message, false);
			}
		}

		public void ShowExpiredMessage()
		{
			ShowError(ErrorMessages.TheCurrentDataSourceSubscriptionIsInvalid, false);
		}

		public DialogResult ShowConnectionError(DataSource2 dataSource, Exception error, bool askGoOffline)
		{
			string name = dataSource == null ? string.Empty : dataSource.Name;
			string message = error == null ? ErrorMessages.ConnectionFailed : error.Message;
			ShowError(string.IsNullOrEmpty(name) ? message : name + ": " + message, false);

			if (!askGoOffline)
			{
				return DialogResult.OK;
			}

			return ConsoleInteraction.Ask(ErrorMessages.DoYouWantToConnectInOfflineMode, false) ? DialogResult.Yes : DialogResult.No;
		}

		#endregion

		#region Questions

		public bool AskQuestion(string question, bool defaultAnswer)
		{
			return ConsoleInteraction.Ask(question, defaultAnswer);
		}

		public bool ShowYesNo(string question, bool defaultAnswer)
		{
			return ConsoleInteraction.Ask(question, defaultAnswer);
		}

		/// <summary>
		/// A question with up to four answers: OK for the first, No for the second, Yes for the third, Cancel for the fourth or none.
		/// </summary>
		public DialogResult ShowQuestionMultiple(string caption, string question, string first, string second, string third, string fourth)
		{
			string[] answers = new[] { first, second, third, fourth };
			DialogResult[] results = new[] { DialogResult.OK, DialogResult.No, DialogResult.Yes, DialogResult.Cancel };
			List<string> items = new List<string>();
			List<DialogResult> itemResults = new List<DialogResult>();
			for (int i = 0; i < answers.Length; i++)
			{
				if (!string.IsNullOrEmpty(answers[i]))
				{
					items.Add(answers[i]);
					itemResults.Add(results[i]);
				}
			}

			int? choice = ConsoleInteraction.Choose(question, items.ToArray());
			return choice.HasValue && choice.Value >= 0 && choice.Value < itemResults.Count ? itemResults[choice.Value] : DialogResult.Cancel;
		}

		public bool Confirm(string question, bool defaultAnswer)
		{
			return ConsoleInteraction.Ask(question, defaultAnswer);
		}

		public bool Confirm(string question)
		{
			return ConsoleInteraction.Ask(question, false);
		}

		public bool ConfirmVpn(string question, bool defaultAnswer)
		{
			return ConsoleInteraction.Ask(question, defaultAnswer);
		}

		public bool ShowAskMessage(string question, bool defaultAnswer)
		{
			return ConsoleInteraction.Ask(question, defaultAnswer);
		}

		public bool ShowMessagePrompt(string question, bool defaultAnswer)
		{
			return ConsoleInteraction.Ask(question, defaultAnswer);
		}

		/// <summary>
		/// Asks a yes/no question whose default answer is no.
		/// </summary>
		public bool ShowQuestionMessage(string question)
		{
			return ConsoleInteraction.Ask(question, false);
		}

		public bool UserAlertOkCancel(string message)
		{
			return ConsoleInteraction.Ask(message, false);
		}

		/// <summary>
		/// The entry is already opened by someone else: says by whom and asks whether to open it anyway.
		/// </summary>
		public bool ConfirmAlreadyOpened(Connection connection, string userName, string machineName, string openedDate, string comment)
		{
			StringBuilder text = new StringBuilder();
			text.AppendFormat("The entry \"{0}\" is already opened", connection == null ? string.Empty : connection.Name);
			if (!string.IsNullOrEmpty(userName))
			{
				text.AppendFormat(" by {0}", userName);
			}

			if (!string.IsNullOrEmpty(machineName))
			{
				text.AppendFormat(" on {0}", machineName);
			}

			if (!string.IsNullOrEmpty(openedDate))
			{
				text.AppendFormat(" since {0}", openedDate);
			}

			text.Append('.');
			if (!string.IsNullOrEmpty(comment))
			{
				text.AppendFormat(" Comment: {0}", comment);
			}

			ShowMessage(text.ToString(), false);
			return ConsoleInteraction.Ask("Open it anyway?", false);
		}

		public string PromptOpenComment(Connection connection)
		{
			string answer = ConsoleInteraction.ReadValue(string.Format("Comment for opening \"{0}\"", connection == null ? string.Empty : connection.Name), null);
			return answer ?? string.Empty;
		}

		public string ShowCloseCommentPrompt(Connection connection, DateTime startDate)
		{
			string answer = ConsoleInteraction.ReadValue(string.Format("Comment for closing \"{0}\" (opened {1})", connection == null ? string.Empty : connection.Name, startDate.ToString(GetDateTimeFormat(false, false))), null);
			return answer ?? string.Empty;
		}

		/// <summary>
		/// The AppleScript of the custom AppleScript batch action, read as one line; null when none is given.
		/// </summary>
		public string GetAppleScriptTextFromUI()
		{
			return ConsoleInteraction.ReadValue("AppleScript", null);
		}

		public string GetDateTimeFormat(bool longDate, bool withSeconds)
		{
			return DateFormats.GetDateTimeFormat(longDate, withSeconds);
		}

		#endregion

		#region Credentials

		public PasswordPromptResult AskCredentials(string userName, string password, bool allowSave)
		{
			return PromptCredentials(userName, password, allowSave);
		}

		/// <summary>
		/// Asks for a user name (an e-mail) and a password.
		/// </summary>
		public PasswordPromptResult PromptCredentials(string userName, string password, bool allowSave)
		{
			PasswordPromptResult result = new PasswordPromptResult();
			string name = ConsoleInteraction.ReadValue("User name", userName);
			string secret = name == null ? null : ConsoleInteraction.ReadValue("Password", password);
			if (secret == null)
			{
				result.Canceled = true;
				return result;
			}

			result.Email = name;
			result.Password = secret;
			return result;
		}

		/// <summary>
		/// Asks for the user name (when it may be changed) and password of a database; cancelled at the end of the input.
		/// </summary>
		public DatabaseCredentials ShowCredentialsDialog(string userName, bool userNameEditable, string database)
		{
			DatabaseCredentials result = new DatabaseCredentials();
			string name = userNameEditable ? ConsoleInteraction.ReadValue("User name (" + database + ")", userName) : userName;
			string secret = name == null ? null : ConsoleInteraction.ReadValue("Password (" + database + ")", string.Empty);
			result.Cancel = secret == null;
			result.UserName = name;
			result.Password = Daldevel.Utils.StringUtils.ToSecureString(secret ?? string.Empty);
			return result;
		}

		/// <summary>
		/// Asks for the credentials of a remote session.
		/// </summary>
		public CredentialResult PromptCredentials(string userName, string domain, string password)
		{
			CredentialResult result = new CredentialResult();
			string name = ConsoleInteraction.ReadValue("User name", userName);
			string domainName = name == null ? null : ConsoleInteraction.ReadValue("Domain", domain);
			string secret = domainName == null ? null : ConsoleInteraction.ReadValue("Password", password);
			if (secret == null)
			{
				result.Cancel = true;
				return result;
			}

			result.UserName = name;
			result.Domain = domainName;
			result.Password = secret;
			return result;
		}

		/// <summary>
		/// Asks for the credentials to store for a credential entry; the context says whether they were given,
		/// and its dynamic parameter holds the user name to store them under.
		/// </summary>
		public ConnectionContext PromptCredentials(CredentialsConnection connection)
		{
			ConnectionContext context = new ConnectionContext();
			CredentialResult credentials = PromptCredentials(string.Empty, string.Empty, string.Empty);
			context.IsConnected = !credentials.Cancel;
			context.Credentials = credentials;
			if (context.IsConnected && !string.IsNullOrEmpty(credentials.UserName))
			{
				context.CredentialDynamicParameter.Result = true;
				context.CredentialDynamicParameter.Value = credentials.UserName;
			}

			return context;
		}

		public PasswordPromptResult PromptForPassword(string userName, bool allowSave)
		{
			return PromptForPassword(userName, string.Empty, allowSave);
		}

		public PasswordPromptResult PromptForPassword(string userName, string password, bool allowSave)
		{
			PasswordPromptResult result = new PasswordPromptResult();
			string secret = ConsoleInteraction.ReadValue(string.IsNullOrEmpty(userName) ? "Password" : "Password for " + userName, password);
			if (secret == null)
			{
				result.Canceled = true;
				return result;
			}

			result.Email = userName;
			result.Password = secret;
			return result;
		}

		/// <summary>
		/// Asks the access token and secret of a cloud account: canceled at the end of the input, null when one is left empty.
		/// </summary>
		public TokenInfo RequestToken(string account)
		{
			ConsoleInteraction.WriteMessage(string.Format("Authorization of the account {0}", account));
			string token = ConsoleInteraction.ReadValue("Token", string.Empty);
			string secret = token == null ? null : ConsoleInteraction.ReadValue("Secret", string.Empty);
			if (secret == null)
			{
				return new TokenInfo { Canceled = true };
			}

			return token.Length == 0 || secret.Length == 0 ? null : new TokenInfo { Token = token, Secret = secret };
		}

		public CredentialResult PromptForPasswordBoxCredential(string userName, string password, bool allowSave)
		{
			return PromptCredentials(userName, string.Empty, password);
		}

		public LoginDialogResult ShowLoginDialog(string userName, string password, bool promptForPassword)
		{
			LoginDialogResult result = new LoginDialogResult();
			string name = ConsoleInteraction.ReadValue("User name", userName);
			string secret = name == null ? null : (promptForPassword ? ConsoleInteraction.ReadValue("Password", password) : password);
			if (name == null || secret == null)
			{
				result.Canceled = true;
				return result;
			}

			result.UserName = name;
			result.Password = secret;
			return result;
		}

		public CredentialPromptResult SelectCredentialType()
		{
			CredentialPromptResult result = new CredentialPromptResult();
			string[] names = Enum.GetNames(typeof(CredentialResolverConnectionType));
			int? choice = ConsoleInteraction.Choose("Credential type:", names);
			if (!choice.HasValue)
			{
				result.Canceled = true;
				return result;
			}

			result.CredentialType = (CredentialResolverConnectionType)Enum.Parse(typeof(CredentialResolverConnectionType), names[choice.Value]);
			result.ConnectionSubType = string.Empty;
			return result;
		}

		#endregion

		#region Two factor

		public TwoFactorPromptResult ShowTwoFactorPrompt(TwoFactorInfo twoFactorInfo, bool login, bool configured, bool firstAttempt)
		{
			TwoFactorPromptResult result = new TwoFactorPromptResult();
			string code = ReadTwoFactorCode(twoFactorInfo);
			if (code == null)
			{
				result.Canceled = true;
				return result;
			}

			result.ValidationCode = code;
			return result;
		}

		public bool ShowDuoDialog(TwoFactorInfo twoFactorInfo, DataSource2 dataSource, TwoFactorUsageMode mode, DataSourceSecurity security)
		{
			return ReadTwoFactorCode(twoFactorInfo) != null;
		}

		public bool ShowEmailTwoFactorDialog(TwoFactorInfo twoFactorInfo, string email, DataSourceSecurity security)
		{
			ShowMessage(string.Format("A validation code was sent to {0}.", email), false);
			return ReadTwoFactorCode(twoFactorInfo) != null;
		}

		public bool ShowSmsTwoFactorDialog(TwoFactorInfo twoFactorInfo, bool twilio)
		{
			ShowMessage("A validation code was sent by SMS.", false);
			return ReadTwoFactorCode(twoFactorInfo) != null;
		}

		public bool ShowGoogleAuthenticatorDialog(TwoFactorInfo twoFactorInfo)
		{
			return ReadTwoFactorCode(twoFactorInfo) != null;
		}

		public bool ShowYubikeyDialog(TwoFactorInfo twoFactorInfo)
		{
			return ReadTwoFactorCode(twoFactorInfo) != null;
		}

		/// <summary>
		/// A FIDO key needs a browser or a native panel: the console form cannot offer it.
		/// </summary>
		public bool ShowFidoDialog(TwoFactorInfo twoFactorInfo)
		{
			ShowError("FIDO authentication is not available on the console.", false);
			return false;
		}

		public DuoDevice SelectDuoDevice(DuoDevice[] devices)
		{
			if (devices == null || devices.Length == 0)
			{
				return null;
			}

			int? choice = ConsoleInteraction.Choose("Duo device:", devices.Select(d => d.ToString()).ToArray());
			return choice.HasValue ? devices[choice.Value] : null;
		}

		public DuoAuthenticationResult ShowDuoAuthentication(DuoDevice device, TwoFactorUsageMode mode, string userName, Func<DuoCapability, string, string, RDMSLoginInfo> callback)
		{
			DuoAuthenticationResult result = new DuoAuthenticationResult();
			string code = ConsoleInteraction.ReadValue("Duo passcode", null);
			if (string.IsNullOrEmpty(code))
			{
				result.Canceled = true;
				return result;
			}

			result.Passcode = code;
			return result;
		}

		private static string ReadTwoFactorCode(TwoFactorInfo twoFactorInfo)
		{
			string code = ConsoleInteraction.ReadValue("Validation code", null);
			if (string.IsNullOrEmpty(code))
			{
				return null;
			}

			if (twoFactorInfo != null)
			{
				twoFactorInfo.ValidationCode = code;
			}

			return code;
		}

		#endregion

		#region Screens

		/// <summary>
		/// The options screen of a batch action: the console writes that the batch action runs.
		/// </summary>
		public void ShowOptions(ActionOptions options)
		{
			ConsoleInteraction.WriteMessage("Batch action: the selected entries are processed.");
		}

		/// <summary>
		/// Whether the options screen of a batch action closes once its sessions are opened; the console has no such screen.
		/// </summary>
		public void CloseSessionAfterConnect(bool close)
		{
		}

		/// <summary>
		/// Work to run when the options screen of a batch action closes; the console shows no such screen, so there is none.
		/// </summary>
		public void PostClose(ActionOptions options)
		{
		}

		public RepositorySelectionResult SelectRepository(List<RepositoryEntity> repositories)
		{
			RepositorySelectionResult result = new RepositorySelectionResult();
			if (repositories == null || repositories.Count == 0)
			{
				result.Canceled = true;
				return result;
			}

			int? choice = ConsoleInteraction.Choose("Repository:", repositories.Select(r => r.Name).ToArray());
			if (!choice.HasValue)
			{
				result.Canceled = true;
				return result;
			}

			result.Repository = repositories[choice.Value];
			return result;
		}

		/// <summary>
		/// The entry editor: writes the entry it would show and asks whether to keep it as it is (no by default).
		/// </summary>
		public object ShowConnectionEditor(ConnectionEditRequest request)
		{
			ConnectionEditResult result = new ConnectionEditResult();
			if (request != null && request.Connection != null)
			{
				ShowMessage(string.Format("{0} entry: {1} ({2})", request.IsNew ? "New" : "Edit", request.Connection.Name, request.Connection.ConnectionType), false);
			}

			result.Edited = ConsoleInteraction.Ask("Save the entry?", false);
			return result;
		}

		public TemplateSelectionResult ShowTemplateList(Connection[] templates, bool allowDefault, bool multiSelect)
		{
			TemplateSelectionResult result = new TemplateSelectionResult();
			result.Result = DialogResult.Cancel;
			if (templates == null || templates.Length == 0)
			{
				return result;
			}

			int? choice = ConsoleInteraction.Choose("Template:", templates.Select(t => t.Name).ToArray());
			if (!choice.HasValue)
			{
				return result;
			}

			result.Result = DialogResult.OK;
			result.TemplateId = templates[choice.Value].ID.ToString();
			result.TemplateIds = new Guid[] { templates[choice.Value].ID };
			return result;
		}

		/// <summary>
		/// Shows the entries of a new play list and asks whether to open them.
		/// </summary>
		public ConnectionPlayList ShowInputConnectionPlayList(Connection[] connections)
		{
			if (connections == null || connections.Length == 0)
			{
				return null;
			}

			ShowMessage("Entries of the play list:", false);
			foreach (Connection connection in connections)
			{
				ShowMessage("  " + connection.Name, false);
			}

			if (!ConsoleInteraction.Ask("Open these entries?", true))
			{
				return null;
			}

			return new ConnectionPlayList(string.Empty, connections);
		}

		public ConnectionPlayList ResolvePlayList(ConnectionPlayList playList)
		{
			return playList;
		}

		/// <summary>
		/// Lists the offline changes to be sent and asks whether to send them.
		/// </summary>
		public bool ReviewOfflineChanges(List<OfflineSyncItem> syncItems, bool continueOnError)
		{
			if (syncItems == null || syncItems.Count == 0)
			{
				return true;
			}

			ShowMessage(string.Format("{0} offline change(s) to synchronize.", syncItems.Count), false);
			bool apply = ConsoleInteraction.Ask("Apply the offline changes?", true);
			syncItems.ForEach(item => item.Accept = apply);
			return apply;
		}

		public void ShowSaveFileDialog(string filter, string fileName, bool overwritePrompt, bool addExtension, Action<string> onFileSelected, bool modal)
		{
			string file = ConsoleInteraction.ReadValue("Save to file", fileName);
			if (onFileSelected != null)
			{
				onFileSelected(file == null ? null : Path.GetFullPath(file));
			}
		}

		public void ExportConnections(Connection[] connections)
		{
			if (connections == null || connections.Length == 0)
			{
				return;
			}

			ShowSaveFileDialog(ApplicationHost.Application.ExportFileFilter, "Export" + StringTable.ReadString(68), true, true, file =>
			{
				if (!string.IsNullOrEmpty(file))
				{
					ConnectionOperations.ExportConnections(file, connections, true, false, false, null, false);
				}
			}, false);
		}

		public void SaveContacts(ConnectionOpenResult result, bool prompt)
		{
			if (result == null)
			{
				return;
			}

			ShowMessage(string.Format("Contacts received: {0}", result), false);
		}

		public ErrorReportInfo ShowErrorReportPanel(ErrorReportInfo info, ProgressCallback callback)
		{
			return ShowReportPanel("Error report", info, null);
		}

		public ErrorReportInfo ShowSupportRequestPanel(ErrorReportInfo info, string subject, ProgressCallback callback)
		{
			return ShowReportPanel("Support request", info, subject);
		}

		public ErrorReportInfo ShowContactPanel(ErrorReportInfo info, ProgressCallback callback)
		{
			return ShowReportPanel("Contact", info, null);
		}

		private ErrorReportInfo ShowReportPanel(string title, ErrorReportInfo info, string subject)
		{
			if (info == null)
			{
				return null;
			}

			ShowMessage(title, false);
			string name = ConsoleInteraction.ReadValue("Name", info.Name);
			string email = name == null ? null : ConsoleInteraction.ReadValue("E-mail", info.Email);
			string company = email == null ? null : ConsoleInteraction.ReadValue("Company", info.CompanyName);
			if (company == null)
			{
				return null;
			}

			info.Name = name;
			info.Email = email;
			info.CompanyName = company;
			if (!string.IsNullOrEmpty(subject))
			{
				info.Message = subject + Environment.NewLine + info.Message;
			}

			return info;
		}

		#endregion

		#region Views

		public void Reload()
		{
			RefreshConnections(true);
		}

		public void RefreshConnections(bool reload)
		{
			RefreshTree(reload);
		}

		public void RefreshConnectionList(bool reload, bool keepSelection)
		{
			RefreshTree(reload);
		}

		/// <summary>
		/// The console holds no tree view: a refresh has nothing to redraw.
		/// </summary>
		public void RefreshTree(bool reload)
		{
		}

		public void RefreshFilter()
		{
			filterBar.FilterText = LocalFilter;
			ConsoleInteraction.WriteMessage("Filter", LocalFilter);
		}

		public void RefreshDataSourceStatus()
		{
		}

		public void DataSource_Refresh()
		{
			RefreshConnections(true);
		}

		public void SelectConnections(Connection[] connections)
		{
		}

		public void EnableSendCloudPrefsSetting()
		{
		}

		public void CloseAll()
		{
			CloseAllConnections(false);
		}

		/// <summary>
		/// Closes the sessions opened in tabs: the console opens none.
		/// </summary>
		public void CloseAllConnections(bool prompt)
		{
		}

		public void SaveOfflineCache(DataSource2 dataSource, bool showProgress)
		{
			OfflineManager.SaveOfflineFileWithProgress();
		}

		#endregion

		#region Helpers

		private const string ErrorPrefix = "Error: ";
		private const string WarningPrefix = "Warning: ";

		private static string DescribeEntry(ILogEntryData entry)
		{
			return entry == null ? string.Empty : entry.ToString();
		}

		#endregion
	}
}
