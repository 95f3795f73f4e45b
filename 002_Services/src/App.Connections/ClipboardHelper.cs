/*
 * Puts connection data and plain text on the general macOS pasteboard, reads them back, and wipes
 * copied text after a configurable countdown. A copy with auto-clear sets
 * CurrentClearClipboardDelay and starts a ClipboardWatcher. Tick is hooked to SecondTimerElapsed;
 * it counts the delay down and clears the pasteboard at zero. The watcher cancels that countdown
 * if the pasteboard string changes first. Connections are cloned, round-tripped through the
 * serializer and written under two pasteboard types. Pasting decodes that payload and imports it
 * through ConnectionOperations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
 
using MonoMac.Foundation;
using MonoMac.AppKit;
 
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
 
namespace App.Connections {
    internal static class ClipboardHelper
    {
        /// <summary>
        /// The single watcher for the current auto-clear copy, or null when none is running.
        /// OnTimer compares itself against this field, so a replaced watcher cannot cancel the
        /// newer countdown.
        /// </summary>
        private static ClipboardWatcher watcher;
 
        /// <summary>
        /// CopyConnections writes the same serialized payload under both of these types, while text
        /// copies use only StringPasteboardType, so GetText may return either copied text or
        /// serialized connections.
        /// </summary>
        private static readonly string DataPasteboardType = "Passwords";
        private static readonly string StringPasteboardType = "Connections"; 
 
        static ClipboardHelper()
        {
            // -1 means no clear is pending, and Tick treats any negative value as idle.
            CurrentClearClipboardDelay = -1;
 
            ServiceLocator.SecondTimerElapsed += Tick;
        }
 
        public static int CurrentClearClipboardDelay { get; private set; }
 
        public static int ConfiguredClearDelay { get { return AppConfig.ActionQueueSettings.ClearClipboardDelay; } }
 
        /// <summary>
        /// Example: with a delay of 3, successive ticks give 2, 1, 0, and the fourth tick clears
        /// the pasteboard and sets -1. The tick after that calls StopWatcher, which clears again if
        /// the watcher is still set. If the watcher already reset the delay to -1 because the user
        /// copied something else, StopWatcher finds no watcher and nothing is cleared.
        /// </summary>
        public static void Tick()
        {
            if (CurrentClearClipboardDelay < 0)
            {
                StopWatcher();
                return;
            }
 
            if (CurrentClearClipboardDelay == 0)
            {
                CurrentClearClipboardDelay = -1;
                var cleared = ClearPasteboard();
            }
            else
            {
                CurrentClearClipboardDelay--;
            }
        }
 
        public static bool HasBinaryContent
        {
            get
            {
                NSData data = null;
                
                // Any data at all under DataPasteboardType counts as binary content, and the read
                // is marshalled through InvokeOnMainAndWait.
                AppServices.Dialogs.InvokeOnMainAndWait(delegate { data = NSPasteboard.GeneralPasteboard.GetDataForType(DataPasteboardType); });
                
                if (data == null)
                {
                    return false;
                }
 
                return true;
            }
        }
 
        public static void CopyConnections(Connection[] connections, Connection[] allConnections, CloneOptions settings)
        {
            var copies = new List<Connection>();
 
            foreach (var connection in connections)
            {
                var clonedConnection = connection.Clone(!settings.ChangeID, settings.IncludeSubConnections);
 
                // The serialize and deserialize round trip yields a separate copy of the clone. A
                // copy that fails to deserialize is skipped rather than aborting the whole
                // operation.
                var serializedConnection = Serializer.Serialize(clonedConnection);
                var deserializedConnection = Serializer.Deserialize(serializedConnection, typeof(Connection), true, null) as Connection;
                if (deserializedConnection == null)
                {
                    continue;
                }
 
                copies.Add(deserializedConnection);
            }
 
            if (settings.ResolveVariables)
            {
                foreach (var copy in copies)
                {
                    var expanded = VariableExpander.ExpandConnection(false, false, copy, 0);
                }
            }
 
            if (settings.IncludePasswordHistory == false)
            {
                foreach (var copy in copies)
                {
                    copy.ClearPasswordHistory();
                }
            }
 
            ConnectionTree.PreparePasswordImport(copies.ToArray(), copies.ToArray());
 
            var serializedConnections = Serializer.Serialize(copies.ToArray());
 
            // The whole array is serialized once, and the same NSData is written under both
            // declared types.
            var data = NSData.FromString(serializedConnections);
 
            AppServices.Dialogs.InvokeOnMainAndWait(delegate
            {
                var declared = NSPasteboard.GeneralPasteboard.DeclareTypes(new string[] { StringPasteboardType, DataPasteboardType }, null);
                var stringSet = NSPasteboard.GeneralPasteboard.SetDataForType(data, StringPasteboardType);
                var dataSet = NSPasteboard.GeneralPasteboard.SetDataForType(data, DataPasteboardType);
            });
        }
 
        public static bool CopyText(string text)
        {
            return SetPasteboardText(text);
        }
 
        public static bool CopyTextWithAutoClear(string text)
        {
            // The delay is armed before the copy. If SetPasteboardText fails, the countdown still
            // runs without a watcher, and Tick clears the pasteboard when it reaches zero.
            CurrentClearClipboardDelay = ConfiguredClearDelay;
 
            if (SetPasteboardText(text))
            {
                StartWatcher();
                return true;
            }
            else
            {
                return false;
            }
        }
 
        public static string GetText()
        {
            string text = string.Empty;
 
            new NSObject().InvokeOnMainThread(delegate
            {
                text = NSPasteboard.GeneralPasteboard.GetStringForType(StringPasteboardType);
            });
 
            return text;
        }
 
        public static Connection[] PasteConnections(string source)
        {
            // HasBinaryContent and the read below each go to the main thread separately, so the
            // data is checked for null again.
            if (HasBinaryContent == false)
            {
                return null;
            }
 
            NSData data = null;
 
            AppServices.Dialogs.InvokeOnMainAndWait(delegate { data = NSPasteboard.GeneralPasteboard.GetDataForType(DataPasteboardType); });
 
            if (data == null)
            {
                return null;
            }
 
            var content = NSString.FromData(data, NSStringEncoding.UTF8);
 
            if (content == null)
            {
                return null;
            }
 
            var serializedConnections = content.ToString();
 
            // The parsed result is applied with ImportMode.Fallback before its connections are
            // returned.
            var result = ConnectionOperations.ImportFromText(source, serializedConnections, null);
 
            ConnectionOperations.ApplyImport(result, ImportMode.Fallback);
 
            return result.Connections;
        }
 
        public static bool SetPasteboardText(string text)
        {
            var result = false;
 
            new NSObject().InvokeOnMainThread(delegate
            {
                // Declaring only the string type replaces whatever types were on the pasteboard,
                // including connection data written by CopyConnections.
                var declared = NSPasteboard.GeneralPasteboard.DeclareTypes(new string[] { StringPasteboardType }, null);
				result = NSPasteboard.GeneralPasteboard.SetStringForType(text, StringPasteboardType);
            });
 
            return result;
        }
 
        static bool ClearPasteboard()
        {
            var result = false;
 
            // ClearContents returns the pasteboard's new change count, so any positive value is
            // taken as success.
            new NSObject().InvokeOnMainThread(delegate { result = (NSPasteboard.GeneralPasteboard.ClearContents() > 0); });
 
            return result;
        }
 
        static void StartWatcher()
        {
            // A replaced watcher is stopped without clearing, because the pasteboard now holds the
            // new text that is about to be watched.
            if (watcher != null)
            {
                watcher.Stop(false);
            }
 
            watcher = new ClipboardWatcher();
        }
 
        static void StopWatcher()
        {
            if (watcher != null)
            {
                watcher.Stop(true);
            }
 
            watcher = null;
        }
 
        /// <summary>
        /// Polls the pasteboard every half second against the string it captured at creation. When
        /// the string changes, it disposes its timer and, if it is still the current watcher,
        /// cancels the pending clear so the newer content survives.
        /// </summary>
        private sealed class ClipboardWatcher : IDisposable
        {
            private readonly string originalText;
 
            private readonly NSTimer timer;
 
            public ClipboardWatcher()
            {
                originalText = NSPasteboard.GeneralPasteboard.GetStringForType(StringPasteboardType);
                timer = NSTimer.CreateRepeatingScheduledTimer(0.5, OnTimer);
            }
 
            public void Stop(bool clearPasteboard)
            {
                Dispose();
 
                if (clearPasteboard)
                {
                    var cleared = ClearPasteboard();
                }
            }
 
            public void Dispose()
            {
                timer.Invalidate();
                timer.Dispose();
            }
 
            private void OnTimer()
            {
                if (timer.IsValid == false)
                {
                    return;
                }
 
                var current = NSPasteboard.GeneralPasteboard.GetStringForType(StringPasteboardType);
                // This is plain string equality, so a null original compared with a null current
                // read also counts as unchanged.
                if (current == originalText)
                {
                    return;
                }

                Dispose();

                if (watcher == this)
                {
                    watcher = null;
                    CurrentClearClipboardDelay = -1;
                }
            }
        }
    }
}
