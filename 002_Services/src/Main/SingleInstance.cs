/*
 * Detects whether another copy of this macOS application is running, matching copies by bundle
 * identifier, and can bring that copy to the front. The check applies only when OneInstance is
 * set.
 */
using MonoMac.AppKit;
using MonoMac.Foundation;

namespace App.Connections
{
    public static class SingleInstance
    {
        public static string InstanceName { get; set; }
        public static bool OneInstance { get; set; }

        public static void ActivateExistingInstance()
        {
            // Check for a another instance of the app
            NSRunningApplication[] running = NSRunningApplication.GetRunningApplications(NSBundle.MainBundle.BundleIdentifier);

            if (running.Length > 0)
            {
                int ownId = System.Diagnostics.Process.GetCurrentProcess().Id;
                foreach (NSRunningApplication CurrentProcessIdentifier in running)
                {
                    // The running list includes this process, so its own id is skipped and only
                    // the first other copy is activated.
                    if (CurrentProcessIdentifier.ProcessIdentifier == ownId)
                        continue;
                    CurrentProcessIdentifier.Activate(NSApplicationActivationOptions.ActivateIgnoringOtherApps);
                    break;
                }
            }
        }

        public static bool IsFirstInstance()
        {
            return IsFirstInstance(false);
        }

        public static bool IsFirstInstance(bool activateApp)
        {
            if (!OneInstance)
                return true;

            // Exactly one match means the list holds only this process.
            bool first = NSRunningApplication.GetRunningApplications(NSBundle.MainBundle.BundleIdentifier).Length == 1;
            if (!first && activateApp)
                ActivateExistingInstance();
            return first;
        }
    }
}
