/*
 * Batch action for web-browser connections that finds a login form on the connection's page and
 * stores that form's control ids on the connection. It loads the connection's URL into a WebView
 * held by a zero-size borderless window inside a modal session. It then pumps the run loop until
 * the page stops loading or a tick limit is reached, and searches the main frame. If nothing is
 * found, it waits a second, shorter time and searches once more. A 500 ms timer advances the
 * shared tick counter, so the counter must be reset and the timer started before each wait loop.
 * The UI update batch opened at the start is always closed in finally.
 */
using System.Windows.Forms;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;
using System.Timers;
using MonoMac.Foundation;
using MonoMac.AppKit;
using System.Drawing;
using MonoMac.ObjCRuntime;
using MonoMac.WebKit;
using System.Threading;


namespace App.Connections
{
    public class AutoDiscoverAutofillWebAction : ConnectionBatchAction
    {
        /// <summary>
        /// Number of half-second timer ticks since the last reset; read by the wait loops in
        /// Perform and incremented by the Elapsed handler.
        /// </summary>
        private int _ticksCount = 0;
        private readonly System.Timers.Timer _webViewTimer = new System.Timers.Timer();

        public AutoDiscoverAutofillWebAction()
        {
            LargeIcon = ImageLoader.LoadImage(ImageKeys.BatchActionAutoDiscoverAutofillWebSmall);
            Icon = ImageLoader.LoadImage(ImageKeys.BatchActionAutoDiscoverAutofillWebLarge);
            // 500 ms per tick, so 10 ticks cap the first wait at about 5 seconds and 5 ticks cap
            // the retry at about 2.5 seconds.
            _webViewTimer.Interval = 500;
            _webViewTimer.Elapsed += _webViewTimer_Elapsed;
        }

        public override BatchActionCategory Category
        {
            get
            {
                return BatchActionCategory.Utilities;
            }
        }

        public override string Label
        {
            get
            {
                return Labels.mnuAutoDiscoverAutofillWeb;
            }
        }

        public override bool IsApplicable(Daldevel.RemoteDesktopManager.Business.Connection connection, BatchActionArgs data)
        {
            return connection.ConnectionType == ConnectionType.WebBrowser;
        }

        public override ActionOutcome Perform(Daldevel.RemoteDesktopManager.Business.Connection connection, BatchActionArgs data)
        {
            var result = new ActionOutcome { ConnectionId = connection.ID, Status = BatchActionResultStatus.Undefined };
            AppServices.UiState.UiUpdates.OpenBatch();
            var view = new MonoMac.WebKit.WebView();
            // The window only hosts the view so it can load inside a modal session; its zero size
            // gives it no visible area.
            var window = new NSWindow(new RectangleF(0, 0, 0, 0), NSWindowStyle.Borderless, NSBackingStore.Nonretained, false);
            try
            {
                window.ReleasedWhenClosed = true;
                window.ContentView = view;
                var runSession = NSApplication.SharedApplication.BeginModalSession(window);
                WebExtensions.SetMainFrameUrl(view, connection.WebBrowserUrl);
                this._ticksCount = 0;
                this._webViewTimer.Start();
                var response = NSRunResponse.Continues;
                // The first wait ends when the page finishes loading, 10 ticks pass, or the modal
                // session stops returning Continues.
                while (this._ticksCount < 10 && view.IsLoading && response == NSRunResponse.Continues)
                {
                    response = (NSRunResponse)NSApplication.SharedApplication.RunModalSession(runSession);
                    // Interval / 1000 turns 500 ms into 0.5 seconds, so each pass pumps the
                    // current run loop for up to half a second.
                    NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.FromTimeIntervalSinceNow(this._webViewTimer.Interval / 1000));
                }
                this._webViewTimer.Stop();
                // The outcome object is passed in, so the locator may update it; this method
                // itself never changes Status from Undefined.
                var autoDiscoverResult = LoginFormLocator.FindLoginForm(view.MainFrame, connection, result, true);
                if (!autoDiscoverResult.Discovered)
                {
                    this._ticksCount = 0;
                    this._webViewTimer.Start();
                    response = NSRunResponse.Continues;

                    // The retry wait ignores IsLoading, so it always runs until 5 ticks pass or
                    // the session ends, giving late content time to appear.
                    while (this._ticksCount < 5 && response == NSRunResponse.Continues)
                    {
                        response = (NSRunResponse)NSApplication.SharedApplication.RunModalSession(runSession);
                        NSRunLoop.Current.RunUntil(NSRunLoopMode.Default, NSDate.FromTimeIntervalSinceNow(this._webViewTimer.Interval / 1000));
                    }
                    this._webViewTimer.Stop();
                    autoDiscoverResult = LoginFormLocator.FindLoginForm(view.MainFrame, connection, result, true);
                }
               
                // The modal session is ended before the connection is saved, whether or not a form
                // was found.
                NSApplication.SharedApplication.EndModalSession(runSession);
                if (autoDiscoverResult.Discovered)
                {
                    connection.Web.SubmitControlId = autoDiscoverResult.SubmitControlId;
                    connection.Web.UserNameControlId = autoDiscoverResult.UserNameControlId;
                    connection.Web.PasswordControlId = autoDiscoverResult.PasswordControlId;
                    connection.Web.FormId = autoDiscoverResult.FormId;
                    AppServices.UiState.SaveConnection(AppServices.UiState.UiUpdates, connection, ConnectionDataSourceDestination.Default);
                }
            }
            finally
            {
                AppServices.UiState.UiUpdates.CloseBatch();
            }
            // Runs only when Perform does not throw, because it sits after the finally block.
            AppServices.Dialogs.MainForm.Refresh(false);
            return result;
        }
     
        void _webViewTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            this._ticksCount++;
            // The handler stops the timer itself at 10 ticks, matching the first loop's limit.
            if (this._ticksCount >= 10)
            {
                this._webViewTimer.Stop();
            }
        }
    }
}
