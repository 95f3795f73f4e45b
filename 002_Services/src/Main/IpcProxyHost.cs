/*
 * Hosts an IPC remoting server so another process can pass this application command-line
 * parameters and refresh requests, which are then run on the main thread. StartServer registers
 * one channel and publishes a service type in SingleCall mode, so every remote call gets a fresh
 * instance. Because of that, parameters travel through a static field: Open or CloseConnections
 * fills it, and ReadParameters consumes and clears it. StopServer unregisters the channel so
 * StartServer can register it again.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.Utils;
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Windows.Forms;

namespace App.Connections
{
    public class IpcProxyHost : IRemoteDesktopManagerProxy
    {
        /// <summary>
        /// Held statically so that a repeated StartServer call returns early and StopServer can
        /// find the channel to unregister.
        /// </summary>
        private static IpcChannel _channel = null;
        /// <summary>
        /// Shared between the remoting call that stores parameters and the main-thread
        /// ReadParameters that reads them; null means nothing is pending.
        /// </summary>
        private static string[] _parameters = null;
        private static bool _isStarted;
        public static bool IsStarted
        {
            get { return _isStarted; }
            private set { _isStarted = value; }
        }


        public static void InvokeOnMainThread(MethodInvoker method)
        {
            MainThreadDispatcher.RunOnMainThread(() => method(), false);
        }

        public static void StartServer()
        {
            StartServer(typeof(RemoteDesktopManagerListener)); 
        }
        /// <summary>
        /// The given type is created anew for each incoming call at
        /// ChannelSettings.ChannelServerPath; the parameterless overload passes
        /// RemoteDesktopManagerListener. Failures are logged rather than thrown, and IsStarted is
        /// set only after both registrations succeed.
        /// </summary>
        public static void StartServer(Type type)
        {
            if (_channel != null)
                return;
            try
            {
                ConnectionLogHelper.WriteDebugLog("Preparing channel", DebugLevel.Debug, false);
                ConnectionLogHelper.WriteDebugLog("Server Name: " + ChannelSettings.ChannelServerName, DebugLevel.Debug, false);
                ConnectionLogHelper.WriteDebugLog("Client name: " + ChannelSettings.ChannelClientName, DebugLevel.Debug, false);
                ConnectionLogHelper.WriteDebugLog("Server Path: " + ChannelSettings.ChannelServerPath, DebugLevel.Debug, false);

                _channel = new IpcChannel(ChannelSettings.ChannelServerName);
                ChannelServices.RegisterChannel(_channel, false);
                RemotingConfiguration.RegisterWellKnownServiceType(type, ChannelSettings.ChannelServerPath, WellKnownObjectMode.SingleCall);
                IsStarted = true;

                ConnectionLogHelper.WriteDebugLog("Channel Prepared", DebugLevel.Debug, false);
            }
            catch (Exception ex)
            {
                ConnectionLogHelper.LogError(ex, true);
            }
        }

        public static void StopServer()
        {
            if (_channel == null)
                return;

            ChannelServices.UnregisterChannel(_channel);
            _channel = null;
            IsStarted = false;
        }


        /// <summary>
        /// Follows the same path as Open: the parameters are logged, stored and handed to the main
        /// thread. The parameters argument must not be null, because its Length is read.
        /// </summary>
        public void CloseConnections(string[] parameters)
        {
            ConnectionLogHelper.WriteDebugLog("Proxy CloseConnections", DebugLevel.Debug, false);

            for (int i = 0; i < parameters.Length; i++)
                ConnectionLogHelper.WriteDebugLog(string.Format("Parameter {0}: {1}", i, parameters[i]), DebugLevel.Debug, false);
         
            _parameters = parameters;
            InvokeOnMainThread(ReadParameters);
        }
        
        /// <summary>
        /// Replays any parameters still pending; if none are stored, ReadParameters only clears the
        /// field.
        /// </summary>
        public void Open()
        {
            InvokeOnMainThread(ReadParameters);
        }

        public void Open(string[] parameters)
        {
            ConnectionLogHelper.WriteDebugLog("Proxy Open", DebugLevel.Debug, false);

            for (int i = 0; i < parameters.Length; i++)
                ConnectionLogHelper.WriteDebugLog(string.Format("Parameter {0}: {1}", i, parameters[i]), DebugLevel.Debug, false);
         
            _parameters = parameters;
            InvokeOnMainThread(ReadParameters);
        }

        /// <summary>
        /// A non-empty array resets the command line, runs it through the console handler and
        /// launches quick connect. The field is cleared afterwards so that a later parameterless
        /// Open does not run the same parameters again.
        /// </summary>
        private static void ReadParameters()
        {
            if (_parameters != null)
            {
                ConnectionLogHelper.WriteDebugLog("Starting DefaultValues" + _parameters.Length, DebugLevel.Info, false);
            }
            if (!ArrayUtils.IsNullOrEmpty(_parameters))
            {
                CommandLineHandler.ResetCommandLine();
                CommandLineHandler.RunConsole(_parameters);
                QuickConnectLauncher.Launch();
            }
            _parameters = null;
        }

        public void RefreshConnections()
        {
            MainThreadDispatcher.RunOnMainThread(() => AppServices.Dialogs.RefreshConnections(false), false);
        }

        public void RefreshDataSources()
        {
            MainThreadDispatcher.RunOnMainThread(() =>
            {
                // Settings are reloaded before the dialogs so that the dialogs rebuild from the
                // new configuration.
                AppConfig.ReloadSettings();
                AppServices.Dialogs.Reload();
            }, false);
        }
    }
}
