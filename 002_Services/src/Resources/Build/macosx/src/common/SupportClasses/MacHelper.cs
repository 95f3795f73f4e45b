/*
 * Holds one process-wide flag telling whether the code runs under a PowerShell host, which the
 * startup code reads to skip its single-instance check and IPC server, plus a helper that throws
 * PlatformNotSupportedException.
 */
using System;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.CoreGraphics;
using Daldevel.Utils;

namespace App.Connections
{
    public static class ScriptHost
    {
        static bool _isPowerShell = false;

        public static bool IsPowerShell
        {
            get
            {
                return _isPowerShell;
            }
            set
            {
                _isPowerShell = value;
            }
        }

        public static void ThrowNotSupported()
        {
            throw new PlatformNotSupportedException();
        }
    }
}
