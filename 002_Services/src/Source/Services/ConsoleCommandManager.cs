/*
 * Turns the process's command-line arguments into one action: opening a file or protocol URL,
 * closing or filtering sessions, changing passwords, registering, or opening connections or a
 * template. ExecuteArguments sorts out a few single-argument cases and a first-instance check.
 * RunConsole then tries file and URL arguments before parsing switches, and ExecuteCommand
 * dispatches on the action that ParseOptions chose. All parsed values sit in static fields shared
 * by the methods, so ParseOptions must run before any handler reads them. Handlers return 0 on
 * success and -1 on failure. Branches that only store values on QuickConnectLauncher return null
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;
using Daldevel.Utils.CommandLine;

namespace App.Connections
{
	public static class CommandLineHandler
	{
		private enum Action
		{
			Open, 
			ChangePassword, 
			Register, 
			OpenTemplate, 
			Close, 
			CloseVPN, 
			OpenVPN, 
			Filter
		}
		
		/// <summary>
		/// Each id is passed to StringTable.ReadString both when a switch is registered and when
		/// its option is looked up, so the registered text and the lookup text always match.
		/// HelpSwitchId and HelpShortSwitchId name a single bool option.
		/// </summary>
		private const int HelpSwitchId = 555411;
		private const int HelpShortSwitchId = 6969;
		private const int CloseSwitchId = 555420;
		private const int CloseOnDisconnectSwitchId = 555431;
		private const int FilterSwitchId = 555466;
		private const int DataSourceSwitchId = 555481;
		private const int DepartmentSwitchId = 555504;
		private const int SessionSwitchId = 555527;
		private const int NewPasswordSwitchId = 555544;
		private const int RegistrationNameSwitchId = 555575;
		private const int RegistrationSerialSwitchId = 555600;
		private const int HostSwitchId = 555629;
		private const int PortSwitchId = 555638;
		private const int UserNameSwitchId = 46593;
		private const int DomainSwitchId = 555647;
		private const int PasswordSwitchId = 48320;
		private const int TabPageSwitchId = 555660;
		private const int TabTitleSwitchId = 555675;
		private const int TemplateSwitchId = 555692;
		
		public static string ReservedText01;
		public static string ReservedText02;
		public static string ReservedText03;
		public static string ReservedText04;
		public static string ReservedText05;
		public static string ReservedText06;
		public static string ReservedText07;
		public static string ReservedText08;
		public static string ReservedText09;
		public static string ReservedText10;
		public static string ReservedText11;
		public static string ReservedText12;
		public static string ReservedText13;
		public static string ReservedText14;
		public static string ReservedText15;
		public static string ReservedText16;
		public static string ReservedText17;
		public static string ReservedText18;
		public static string ReservedText19;
		public static string ReservedText20;
		public static string ReservedText21;
		public static string ReservedText22;
		public static string ReservedText23;
		
		/// <summary>
		/// Filled by ParseOptions and read by the handlers. ResetCommandLine resets only the switch
		/// manager, so these fields keep values from an earlier parse until a later parse
		/// overwrites them.
		/// </summary>
		private static Action action;
		private static CommandLineManager commandLine;
		
		/// <summary>
		/// connectionIds comes from the session switch and dataSourceId from the data source
		/// switch; both stay null when their switch is absent.
		/// </summary>
		private static Guid[] connectionIds;
		private static Guid? dataSourceId;
		
		private static string department;
		private static string domain;
		private static string filter;
		private static bool showHelp;
		private static string hostName;
		private static string newPassword;
		private static string registrationName;
		private static string registrationSerial;
		private static string password;
		private static string port;
		private static string tabPageName;
		private static string tabTitle;
		private static string templateId;
		private static string userName;
		
		public static CommandLineManager CommandLine
		{
			get
			{
				// The manager is assigned before RegisterSwitches runs, because RegisterSwitches
				// returns early while commandLine is null.
				if (commandLine == null)
				{
					commandLine = new CommandLineManager();
					RegisterSwitches();
				}
				
				return commandLine;
			}
		}
		
		public static bool ConsoleMode
		{
			get;
			private set;
		}
		
		/// <summary>
		/// Set by ExecuteArguments when its single argument matches the first string table entry it
		/// compares against.
		/// </summary>
		public static bool RestartSwitchFound
		{
			get;
			private set;
		}
		
		private static Connection[] SelectedConnections
		{
			// Resolves connectionIds into connections on every access, giving null when there is
			// no data source or no ids. Ids that FindConnectionById cannot resolve are skipped:
			// three ids with one unknown give a two-element array, and all unknown give an empty
			// array.
			get
			{
				DataSource2 dataSource = SelectedDataSource;
				if (dataSource == null)
				{
					return null;
				}
				
				if (connectionIds == null || connectionIds.Length == 0)
				{
					return null;
				}
				
				List<Connection> _ret = new List<Connection>();
				foreach (Guid id in connectionIds)
				{
					Connection connection = ConnectionHelper.FindConnectionById(id, null);
					if (connection != null)
					{
						_ret.Add(connection);
					}
				}
				
				return _ret.ToArray();
			}
		}
		
		private static DataSource2 SelectedDataSource
		{
			// Null when no data source id was parsed. Otherwise it gives whatever
			// AppSettings.FindDataSource returns, which ExecuteCommand checks for null.
			get
			{
				Guid? id = dataSourceId;
				if (!id.HasValue)
				{
					return null;
				}
				
				return AppSettings.FindDataSource(dataSourceId.GetValueOrDefault());
			}
		}
		
		private static string HelpMessage
		{
			get
			{
				return ErrorMessages.ConsoleManagerHelpMessage;
			}
		}
		
		/// <summary>
		/// Starts the executable through the shell with a verb from the string table and waits at
		/// most 20000 ms (20 s). The process is returned even if it is still running when the wait
		/// ends, and null is returned when Process.Start starts nothing.
		/// </summary>
		public static Process LaunchProcess(string arguments)
		{
			Process process = Process.Start(new ProcessStartInfo(AppPaths.ExecutableDataFolder)
			{
				UseShellExecute = true, 
				Verb = StringTable.ReadString(555319), 
				Arguments = arguments
			});
			if (process != null)
			{
				process.WaitForExit(20000);
			}

			return process;
		}
		
		/// <summary>
		/// Null args and an empty array both give null. A single argument is compared
		/// case-insensitively against three string table entries, and each match returns null. Any
		/// other input first passes a first-instance check; if another instance exists, the
		/// arguments go to SendArguments and 0 is returned.
		/// </summary>
		public static int? ExecuteArguments(string[] args)
		{
			int? _ret = default (int?);
			if (args == null)
			{
				return default (int?);
			}
			else if (args.Length == 1)
			{
				string arg = args[0];
				if (StringUtils.AreCaseInsensitiveEquals(arg, StringTable.ReadString(555330)))
				{
					RestartSwitchFound = true;
					// Pauses for 2 seconds before falling through to return null.
					Thread.Sleep(2000);
				}
				else if (StringUtils.AreCaseInsensitiveEquals(arg, StringTable.ReadString(555353)))
				{
				}
				else if (StringUtils.AreCaseInsensitiveEquals(arg, StringTable.ReadString(555368)))
				{
					AppServices.AutoUpdater.ExecuteUpdate();
				}
				else
				{
					if (!SingleInstance.IsFirstInstance(true))
					{
						AppServices.ErrorReporter.SendArguments(args);
						return 0;
					}
					
					// Only the one argument is passed on, in a new array, so RunConsole's
					// single-argument file and URL checks apply to it.
					_ret = RunConsole(new string[] { arg });
				}
			}
			else if (args.Length > 1)
			{
				if (!SingleInstance.IsFirstInstance(true))
				{
					AppServices.ErrorReporter.SendArguments(args);
					return 0;
				}
				
				_ret = RunConsole(args);
			}
			
			return _ret;
		}
		
		public static void ResetCommandLine()
		{
			CommandLine.Reset();
			RegisterSwitches();
		}
		
		/// <summary>
		/// args must not be null, since its Length is read at once. A single argument naming an
		/// existing file goes to OpenFile. One starting with the string table prefix
		/// (case-insensitive, invariant culture) goes to ProtocolUrlHelper. Anything else prints
		/// the banner and parses switches; empty args or a failed parse return 0.
		/// </summary>
		public static int? RunConsole(string[] args)
		{
			if (args.Length == 1)
			{
				string filename = args[0];
				if (File.Exists(filename))
				{
					return OpenFile(filename);
				}
				
				if (filename.StartsWith(StringTable.ReadString(555387), true, CultureInfo.InvariantCulture))
				{
					return ProtocolUrlHelper.ApplyUrlSettings(filename);
				}
			}
			
			ConsoleMode = true;
			WriteLine(string.Empty, true);
			WriteLine(AppServices.ErrorReporter.DataSourceManagerCopyright + StringTable.ReadString(65) + AppServices.AssemblyInfo.Copyright, true);
			WriteLine(string.Format(ErrorMessages.ConsoleManagerCopyright, DateTime.Now.Year), true);
			if (args.Length != 0)
			{
				// Reading CommandLine guarantees the switches are registered before Process runs.
				if (CommandLine.Process(args))
				{
					return ExecuteCommand();
				}
			}
			
			return 0;
		}
		
		private static int? ExecuteCommand()
		{
			// Order matters here. A parse failure returns -1 and help wins over any action.
			// Settings load before the actions that do not need a data source (Close, Filter,
			// Register, OpenTemplate). The remaining actions need SelectedDataSource to resolve.
			if (!ParseOptions())
			{
				return -1;
			}
			
			if (showHelp)
			{
				return ShowHelp();
			}
			
			AppConfig.LoadSettings();
			if (action == Action.Close)
			{
				return CloseConnections();
			}
			else if (action == Action.Filter)
			{
				return ApplyFilter();
			}
			else if (action == Action.Register)
			{
				return Register();
			}
			else if (action == Action.OpenTemplate)
			{
				return OpenTemplate();
			}
			else if (SelectedDataSource == null)
			{
				AppServices.Dialogs.ShowError(ErrorMessages.ConsoleManagerDataSourceNotFound, false);
				WriteLine(ErrorMessages.ConsoleManagerDataSourceNotFound, true);
				return -1;
			}
			
			// Switches the session to the selected data source when none is current, a different
			// one is current, or the current one has no connections. If ChangeDataSource leaves a
			// different source current, the source is assigned directly before the refresh. This
			// runs before SelectedConnections is read below.
			if (ConnectionHelper.CurrentDataSource == null || (ConnectionHelper.CurrentDataSource.ID != SelectedDataSource.ID || ConnectionHelper.AllConnections.Length == 0))
			{
				AppServices.SessionService.ChangeDataSource(SelectedDataSource.ID);
				if (ConnectionHelper.CurrentDataSource.ID != SelectedDataSource.ID)
				{
					ConnectionHelper.CurrentDataSource = SelectedDataSource;
				}
				
				ConnectionHelper.RefreshSession(SelectedDataSource);
			}
			
			// When no session id resolves, only the data source (and a department, if given) is
			// handed to QuickConnectLauncher. It returns null without the license check.
			if (ArrayUtils.IsNullOrEmpty(SelectedConnections))
			{
				QuickConnectLauncher.DataSourceID = SelectedDataSource.ID;
				if (!string.IsNullOrEmpty(department) && SelectedDataSource != null)
				{
					QuickConnectLauncher.Department = department;
				}
				
				return null;
			}
			
			if (!Edition.IsLicensed)
			{
				WriteLine(ErrorMessages.ConsoleManagerEnterpriseOnly, true);
				return -1;
			}
			
			// Only ChangePassword and Open can reach this point, since the other parsed actions
			// returned earlier. Any other value gets the no-action message and -1.
			switch (action)
			{
				case Action.ChangePassword:
					
					return ChangePassword();
				case Action.Open:
					
					return OpenConnections();
			}
			
			WriteLine(ErrorMessages.ConsoleManagerNoActionSpecified, true);
			return -1;
		}
		
		/// <summary>
		/// Tries each resolved connection in turn and saves only those whose SetPassword succeeds,
		/// printing one line per connection. It still returns 0 when some or all fail; -1 means no
		/// connection resolved.
		/// </summary>
		private static int ChangePassword()
		{
			if (ArrayUtils.IsNullOrEmpty(SelectedConnections))
			{
				return -1;
			}
			
			foreach (Connection current in SelectedConnections)
			{
				if (current.SetPassword(newPassword))
				{
					ConnectionHelper.SaveConnection(SelectedDataSource, current, ConnectionDataSourceDestination.Undefined, true);
					WriteLine(string.Format(ErrorMessages.ConsoleManagerPasswordChangedForX, current.Name), true);
				}
				else
				{
					WriteLine(string.Format(ErrorMessages.ConsoleManagerThePpasswordCantBeChangedForX, current.Name), true);
				}
			}
			
			return 0;
		}
		
		/// <summary>
		/// Uses the raw parsed ids rather than SelectedConnections, so closing needs no data source
		/// or resolved connections.
		/// </summary>
		private static int? CloseConnections()
		{
			if (ArrayUtils.IsNullOrEmpty(connectionIds))
			{
				return -1;
			}
			
			QuickConnectLauncher.ConnectionIDs = connectionIds;
			QuickConnectLauncher.Close = true;
			return 0;
		}
		
		/// <summary>
		/// Chosen only when the filter switch had at least one value. The tab page name is passed
		/// along if the tab page switch was given before the filter check.
		/// </summary>
		private static int? ApplyFilter()
		{
			QuickConnectLauncher.Filter = filter;
			QuickConnectLauncher.TabPageName = tabPageName;
			return default (int?);
		}
		
		/// <summary>
		/// Embedded and RDPConfigured connections are collected for QuickConnectLauncher and turn
		/// the result into null. The others are opened as tabs here. For example, one embedded
		/// connection and one plain connection give a tab for the plain one, a one-id list and a
		/// null result.
		/// </summary>
		private static int? OpenConnections()
		{
			if (ArrayUtils.IsNullOrEmpty(SelectedConnections))
			{
				return -1;
			}
			
			int? _ret = 0;
			List<Guid> list = new List<Guid>();
			QuickConnectLauncher.Action = ProtocolHandlerAction.Open;
			foreach (Connection current in SelectedConnections)
			{
				if (current.OpenEmbedded || current.ConnectionType == ConnectionType.RDPConfigured)
				{
					QuickConnectLauncher.DataSourceID = SelectedDataSource.ID;
					list.Add(current.ID);
					_ret = default (int?);
				}
				else
				{
					if (!AppConfig.ActionQueueSettings.OpenSessionShortcutSilent)
					{
						WriteLine(string.Format(ErrorMessages.ConsoleManagerOpeningSessionX, current.Name), false);
					}
					
					// True when the connection's own setting is True, or when it is Default and
					// the global setting allows multiple connections. With the global setting true
					// and the connection set to False, the result is false.
					bool allowMultiple = (AppConfig.ActionQueueSettings.AllowMultipleConnectionPerSession && current.MetaInformation.AllowMultipleConnections == DefaultBoolean.Default) || current.MetaInformation.AllowMultipleConnections == DefaultBoolean.True;
					if (!allowMultiple)
					{
						// A standalone connection that disallows multiples returns null at once,
						// either after a reconnect or after CheckDuplicateGroup. Later connections
						// in the array are then not processed and the launcher fields below are
						// not set.
						if (ConnectionHelper.IsStandaloneConnection(current))
						{
							if (AppConfig.ActionQueueSettings.ReconnectOnDoubleClick)
							{
								if (ConnectionHelper.IsSessionConnection(current))
								{
									AppServices.SessionService.Reconnect(current);
									return default (int?);
								}
							}
							
							ConnectionHelper.CheckDuplicateGroup(current);
							return default (int?);
						}
					}
					
					ConnectionHelper.OpenConnection(current, OpenConnectionMode.Tab);
				}
			}
			
			// Hands the collected ids, even an empty list, to QuickConnectLauncher, together with
			// the tab and connection values parsed from switches. The password is converted to a
			// SecureString.
			QuickConnectLauncher.ConnectionIDs = list.ToArray();
			QuickConnectLauncher.TabPageName = tabTitle;
			QuickConnectLauncher.TabTitle = tabTitle;
			QuickConnectLauncher.TabPageName = tabPageName;
			QuickConnectLauncher.HostName = hostName;
			QuickConnectLauncher.PortText = port;
			QuickConnectLauncher.UserName = userName;
			QuickConnectLauncher.Domain = domain;
			QuickConnectLauncher.Password = StringUtils.ToSecureString(password);
			return _ret;
		}
		
		/// <summary>
		/// The emptiness check on templateId and hostName also rejects empty switch values, which
		/// ParseOptions lets through. An embedded template hands every parsed field to
		/// QuickConnectLauncher and returns null. Otherwise only host, user name, password and
		/// template id reach OpenFromTemplate, which decides between 0 and -1.
		/// </summary>
		private static int? OpenTemplate()
		{
			if (!Edition.IsLicensed)
			{
				WriteLine(string.Format(ErrorMessages.ConsoleManagerThisCommandCanOnlyBeUsedWithAnXEdition, Edition.RequiredEditionName), true);
				return -1;
			}
			
			if (string.IsNullOrEmpty(templateId) || string.IsNullOrEmpty(hostName))
			{
				WriteLine(ErrorMessages.ConsoleManagerInvalidParameters, true);
				return -1;
			}
			
			Connection template = TemplateManager.FindLocalTemplate(templateId);
			if (template == null)
			{
				WriteLine(ErrorMessages.ConsoleManagerUnableToFindTheTemplate, true);
				return -1;
			}
			
			if (template.OpenEmbedded)
			{
				QuickConnectLauncher.TemplateID = templateId;
				QuickConnectLauncher.TabPageName = tabPageName;
				QuickConnectLauncher.TabTitle = tabTitle;
				QuickConnectLauncher.HostName = hostName;
				QuickConnectLauncher.PortText = port;
				QuickConnectLauncher.UserName = userName;
				QuickConnectLauncher.Domain = domain;
				QuickConnectLauncher.Password = StringUtils.ToSecureString(password);
				QuickConnectLauncher.Action = ProtocolHandlerAction.Open;
				return default (int?);
			}
			else
			{
				if (AppServices.ConnectionOpener.OpenFromTemplate(hostName, userName, password, templateId, OpenConnectionMode.Tab))
				{
					return 0;
				}
				
				return -1;
			}
		}
		
		/// <summary>
		/// Stores the name and serial in settings and then calls ValidateRegistration. Success is
		/// judged by Edition.IsLicensed after validation rather than by the returned error.
		/// Settings are saved only on success; a failure prints the RegistrationError value after a
		/// string table prefix.
		/// </summary>
		private static int Register()
		{
			AppConfig.ActionQueueSettings.RegistrationName = registrationName;
			AppConfig.ActionQueueSettings.RegistrationSerial = registrationSerial;
			RegistrationError error = Edition.ValidateRegistration(true);
			if (Edition.IsLicensed)
			{
				AppConfig.SaveSettings(false);
				WriteLine(ErrorMessages.ConsoleManagerRegistrationSuccessful, true);
				return 0;
			}
			
			WriteLine(ErrorMessages.ConsoleManagerInvalidSerialNumberSpecified, true);
			AppConfig.ActionQueueSettings.RegistrationName = registrationName;
			AppConfig.ActionQueueSettings.RegistrationSerial = registrationSerial;
			WriteLine(StringTable.ReadString(555400) + error.ToString(), true);
			return -1;
		}
		
		/// <summary>
		/// An empty input gives null and a single connection is returned as is. Otherwise the first
		/// connection that is not RemoteSessionTimer and that ConnectionLabels supports wins, then
		/// the first RemoteSessionTimer, else null. For example, [timer, supported connection]
		/// yields the second element.
		/// </summary>
		private static Connection SelectPrimaryConnection(Connection[] connections)
		{
			if (ArrayUtils.IsNullOrEmpty(connections))
			{
				return null;
			}
			
			if (connections.Length == 1)
			{
				return connections[0];
			}
			
			foreach (Connection current in connections)
			{
				if (current.ConnectionType != ConnectionType.RemoteSessionTimer && ConnectionLabels.IsSupported(current.ConnectionType, current.ConnectionSubType))
				{
					return current;
				}
			}
			
			foreach (Connection current2 in connections)
			{
				if (current2.ConnectionType == ConnectionType.RemoteSessionTimer)
				{
					return current2;
				}
			}
			
			return null;
		}
		
		private static void RegisterSwitches()
		{
			// Does nothing until the CommandLine getter or ResetCommandLine has a manager to fill.
			if (commandLine == null)
			{
				return;
			}
			
			commandLine.RegisterCommandLineSwitch(new BoolCommandLineOption(new string[] { StringTable.ReadString(HelpSwitchId), StringTable.ReadString(HelpShortSwitchId) }));
			RegisterBoolSwitch(CloseSwitchId);
			RegisterBoolSwitch(CloseOnDisconnectSwitchId);
			
			// Each of these fifteen ids becomes a value option with a single name; help, close and
			// close-on-disconnect are the only bool options.
			int[] valueSwitchIds = new int[]
			{
				FilterSwitchId, 
				DataSourceSwitchId, 
				DepartmentSwitchId, 
				SessionSwitchId, 
				NewPasswordSwitchId, 
				RegistrationNameSwitchId, 
				RegistrationSerialSwitchId, 
				HostSwitchId, 
				PortSwitchId, 
				UserNameSwitchId, 
				DomainSwitchId, 
				PasswordSwitchId, 
				TabPageSwitchId, 
				TabTitleSwitchId, 
				TemplateSwitchId
			};
			foreach (int switchId in valueSwitchIds)
			{
				commandLine.RegisterCommandLineSwitch(new ValueCommandLineOption(new string[] { StringTable.ReadString(switchId) }));
			}
			
			// The help text also becomes the manager's default message.
			commandLine.DefaultMessage = HelpMessage;
		}
		
		private static void RegisterBoolSwitch(int switchId)
		{
			commandLine.RegisterCommandLineSwitch(new BoolCommandLineOption(new string[] { StringTable.ReadString(switchId) }));
		}
		
		/// <summary>
		/// Looks the option up by its switch text and casts it. A null lookup stays null, and an
		/// option registered with the other kind would make the cast throw InvalidCastException.
		/// </summary>
		private static BoolCommandLineOption GetBoolOption(int switchId)
		{
			return (BoolCommandLineOption)CommandLine.GetCommandLineOptionBySwitch(StringTable.ReadString(switchId));
		}
		
		private static ValueCommandLineOption GetValueOption(int switchId)
		{
			return (ValueCommandLineOption)CommandLine.GetCommandLineOptionBySwitch(StringTable.ReadString(switchId));
		}
		
		/// <summary>
		/// True only with at least one value; callers read only Values[0].
		/// </summary>
		private static bool HasValues(ValueCommandLineOption option)
		{
			return option != null && option.Values.Length > 0;
		}
		
		/// <summary>
		/// Help is only recorded, and parsing continues after it. Invalid data source or session
		/// ids print an error and return false. The action is then chosen by precedence: Close,
		/// Filter, ChangePassword, Register, OpenTemplate, else Open. For example, giving both the
		/// filter and new-password switches selects Filter.
		/// </summary>
		private static bool ParseOptions()
		{
			BoolCommandLineOption helpOption = GetBoolOption(HelpSwitchId);
			if (helpOption == null)
			{
				// The short help name is looked up only when the long lookup returns null.
				helpOption = GetBoolOption(HelpShortSwitchId);
			}
			
			if (helpOption.Found)
			{
				showHelp = true;
			}
			
			BoolCommandLineOption closeOnDisconnectOption = GetBoolOption(CloseOnDisconnectSwitchId);
			if (closeOnDisconnectOption != null && closeOnDisconnectOption.Found)
			{
				QuickConnectLauncher.CloseOnDisconnnect = true;
			}
			
			ValueCommandLineOption dataSourceOption = GetValueOption(DataSourceSwitchId);
			if (HasValues(dataSourceOption))
			{
				try
				{
					// The Guid constructor throws on malformed text, which the catch turns into
					// the invalid data source message. The department is read only when a data
					// source switch is present.
					dataSourceId = new Guid(dataSourceOption.Values[0]);
					ValueCommandLineOption departmentOption = GetValueOption(DepartmentSwitchId);
					if (HasValues(departmentOption))
					{
						department = departmentOption.Values[0];
					}
				}
				catch
				{
					WriteLine(ErrorMessages.ConsoleManagerInvalidDataSourceId, true);
					return false;
				}
			}
			
			ValueCommandLineOption sessionOption = GetValueOption(SessionSwitchId);
			if (HasValues(sessionOption))
			{
				try
				{
					// Empty entries are dropped, so a value with two separators in a row still
					// yields two ids. A null value becomes empty and gives an empty array. One
					// malformed id rejects the whole list, and connectionIds is left unchanged
					// because it is assigned only after the loop.
					string[] ids = StringUtils.NullToEmpty(sessionOption.Values[0]).Split(new string[] { StringTable.ReadString(8105) }, StringSplitOptions.RemoveEmptyEntries);
					List<Guid> list = new List<Guid>();
					foreach (string id in ids)
					{
						list.Add(new Guid(id));
					}
					
					connectionIds = list.ToArray();
				}
				catch
				{
					WriteLine(ErrorMessages.ConsoleManagerInvalidSessionIdSpecified, true);
					return false;
				}
			}
			
			BoolCommandLineOption closeOption = GetBoolOption(CloseSwitchId);
			// Close returns before the tab, host or credential switches are read, so those fields
			// keep any earlier values.
			if (closeOption != null && closeOption.Found)
			{
				action = Action.Close;
				return true;
			}
			
			ValueCommandLineOption tabPageOption = GetValueOption(TabPageSwitchId);
			if (HasValues(tabPageOption))
			{
				tabPageName = tabPageOption.Values[0];
			}
			
			ValueCommandLineOption filterOption = GetValueOption(FilterSwitchId);
			if (HasValues(filterOption))
			{
				filter = filterOption.Values[0];
				action = Action.Filter;
				return true;
			}
			
			ValueCommandLineOption newPasswordOption = GetValueOption(NewPasswordSwitchId);
			ValueCommandLineOption registrationNameOption = GetValueOption(RegistrationNameSwitchId);
			ValueCommandLineOption registrationSerialOption = GetValueOption(RegistrationSerialSwitchId);
			ValueCommandLineOption templateOption = GetValueOption(TemplateSwitchId);
			ValueCommandLineOption hostOption = GetValueOption(HostSwitchId);
			ValueCommandLineOption portOption = GetValueOption(PortSwitchId);
			ValueCommandLineOption userNameOption = GetValueOption(UserNameSwitchId);
			ValueCommandLineOption domainOption = GetValueOption(DomainSwitchId);
			ValueCommandLineOption passwordOption = GetValueOption(PasswordSwitchId);
			// Host, port, credentials and tab title are stored before the action checks, so
			// ChangePassword, Register, OpenTemplate and Open can all use them.
			if (HasValues(hostOption))
			{
				hostName = hostOption.Values[0];
			}
			
			if (HasValues(portOption))
			{
				port = portOption.Values[0];
			}
			
			if (HasValues(userNameOption))
			{
				userName = userNameOption.Values[0];
			}
			
			if (HasValues(domainOption))
			{
				domain = domainOption.Values[0];
			}
			
			if (HasValues(passwordOption))
			{
				password = passwordOption.Values[0];
			}
			
			ValueCommandLineOption tabTitleOption = GetValueOption(TabTitleSwitchId);
			if (HasValues(tabTitleOption))
			{
				tabTitle = tabTitleOption.Values[0];
			}
			
			if (HasValues(newPasswordOption))
			{
				newPassword = newPasswordOption.Values[0];
				action = Action.ChangePassword;
				return true;
			}
			
			// Either registration switch selects Register, but both are required. TrimStart(':')
			// drops every leading colon, so '::abc' becomes 'abc', before RemoveQuotes runs.
			if (HasValues(registrationSerialOption) || HasValues(registrationNameOption))
			{
				action = Action.Register;
				if (!HasValues(registrationNameOption))
				{
					WriteLine(ErrorMessages.ConsoleManagerTheNewRegistrationNameMustBeSpecified, true);
					return false;
				}
				
				if (!HasValues(registrationSerialOption))
				{
					WriteLine(ErrorMessages.ConsoleManagerTheNewRegistrationSerialNumberMustBeSpecified, true);
					return false;
				}
				
				registrationName = StringUtils.RemoveQuotes(registrationNameOption.Values[0].TrimStart(':'));
				registrationSerial = StringUtils.RemoveQuotes(registrationSerialOption.Values[0].TrimStart(':'));
			}
			else
			{
				// A template needs the host switch; without it parsing fails.
				if (HasValues(templateOption))
				{
					if (!HasValues(hostOption))
					{
						WriteLine(ErrorMessages.ConsoleManagerTheHostNameMustBeSpecified, true);
						return false;
					}
					
					templateId = templateOption.Values[0];
					action = Action.OpenTemplate;
					return true;
				}
				
				// Open is the fallback even without session ids; ExecuteCommand then handles the
				// empty selection through QuickConnectLauncher.
				action = Action.Open;
			}
			
			return true;
		}
		
		private static int? OpenFile(string filename)
		{
			// Path.GetExtension keeps the leading dot, and both sides are upper-cased, so the
			// comparison ignores case. NullToEmpty turns a missing extension into an empty string,
			// which matches none of the entries.
			string extension = StringUtils.NullToEmpty(Path.GetExtension(filename)).ToUpper();
			if (extension == StringTable.ReadString(68).ToUpper() || extension == StringTable.ReadString(555709).ToUpper() || extension == StringTable.ReadString(2121).ToUpper())
			{
				string content = FileUtils.ReadAllText(filename);
				// Content that is not XML is reported as an encrypted file and gives -1 before any
				// deserialization.
				if (!SerializationUtils.IsXml(content))
				{
					AppServices.Dialogs.ShowError(ErrorMessages.UnableToOpenEncryptedFile, false);
					return -1;
				}
				
				Connection[] connections = (Connection[])Serializer.Deserialize(content, typeof(Connection[]), false, null);
				// For this one extension the file is deleted after it has been read and
				// deserialized; a failed deletion is ignored and opening continues.
				if (extension == StringTable.ReadString(555709).ToUpper())
				{
					try
					{
						File.Delete(filename);
					}
					catch
					{
					}
				}
				
				if (connections.Length > 0)
				{
					Connection connection = SelectPrimaryConnection(connections);
					// An embedded primary connection goes to QuickConnectLauncher with the whole
					// array as linked connections and returns null. Otherwise only the primary
					// connection opens as a tab and the result is 0.
					if (connection.OpenEmbedded)
					{
						QuickConnectLauncher.Connection = connection;
						QuickConnectLauncher.LinkedConnections = connections;
						QuickConnectLauncher.Action = ProtocolHandlerAction.Open;
						return default (int?);
					}
					
					ConnectionHelper.OpenConnection(connection, OpenConnectionMode.Tab);
					return 0;
				}
				
				return -1;
			}
			
			// Builds an embedded RDPFilename connection from the file. If loading fails, control
			// falls through to the auto-update call below.
			if (extension == StringTable.ReadString(69414).ToUpper())
			{
				Connection connection = ConnectionHelper.CreateConnection(ConnectionType.RDPFilename, false);
				connection.DisplayMode = ConnectionDisplayMode.Embedded;
				if (ConnectionOperations.LoadFromFile(connection, filename))
				{
					QuickConnectLauncher.Connection = connection;
					return default (int?);
				}
			}
			
			// Reached by any other extension or a failed load. An exception from RunAutoUpdate is
			// logged and shown, and the result is still 0.
			try
			{
				ServiceLocator.RunAutoUpdate();
			}
			catch (Exception ex)
			{
				ConnectionLogHelper.LogException(ex);
				AppServices.Dialogs.ShowError(ErrorMessages.ConsoleManagerTheApplicationIsUnableToExecuteTheAutoUpdate, false);
			}
			
			return 0;
		}
		
		/// <summary>
		/// Prints the same text that RegisterSwitches sets as the manager's default message.
		/// </summary>
		private static int ShowHelp()
		{
			WriteLine(HelpMessage, true);
			return 0;
		}
		
		private static void WriteLine(string message, bool newLine = true)
		{
			// Each message goes to the debug log at Information level and to standard output.
			ConnectionLogHelper.WriteDebugLog(message, DebugLevel.Information, false);
			Console.WriteLine(message);
		}
	}
}
