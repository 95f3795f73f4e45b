using MonoMac.AppKit;
using MonoMac.CoreGraphics;
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;
using System;
using System.Linq;

namespace App.Connections
{
    /// <summary>
    /// Static utility class used to open <see cref="NSString"/> constants from dynamic libraries.
    /// </summary>
    public static class AppleConstants
    {
        /// <summary>
        /// Lazy defers each symbol lookup until first access and then caches it. With the default
        /// thread-safety mode, concurrent first reads resolve the symbol once.
        /// </summary>
        private static readonly Lazy<NSString> _kCCPropertyInputDeviceUIDString = new Lazy<NSString>(_GetKCCPropertyInputDeviceUIDString);

        private static readonly Lazy<NSString> _kCCPropertyInputSourceString = new Lazy<NSString>(_GetKCCPropertyInputSourceString);

        private static readonly Lazy<NSString> _kCCPropertyOutputDeviceUIDString = new Lazy<NSString>(_GetKCCPropertyOutputDeviceUIDString);

        private static readonly Lazy<NSString> _kCCPropertyOutputSourceString = new Lazy<NSString>(_GetKCCPropertyOutputSourceString);

        private static readonly Lazy<NSString> _kCCPropertySourcesArrayString = new Lazy<NSString>(_GetKCCPropertySourcesArrayString);

        /// <summary>
        /// ConstantOne to ConstantFive map in order to the five fields above; reordering them
        /// changes which CoreAudio constant each property returns.
        /// </summary>
        public static NSString ConstantOne { get { return _kCCPropertyInputDeviceUIDString.Value; } }

        public static NSString ConstantTwo { get { return _kCCPropertyInputSourceString.Value; } }

        public static NSString ConstantThree { get { return _kCCPropertyOutputDeviceUIDString.Value; } }

        public static NSString ConstantFour { get { return _kCCPropertyOutputSourceString.Value; } }

        public static NSString ConstantFive { get { return _kCCPropertySourcesArrayString.Value; } }


        #region Private Methods

        /// <summary>
        /// Attempts to load the <see cref="NSString"/> referenced by the given <paramref name="constantName"/> constant name
        /// from the default library.
        /// </summary>
        /// <param name="constantName">The name of the string constant to load.</param>
        private static NSString _GetStringConstantFromPath(string constantName)
        {
            // Uses the CoreAudio binary reached through the framework's Versions/Current link, so
            // no specific framework version is named.
            return _GetStringConstantFromPath(constantName, "/System/Library/Frameworks/CoreAudio.framework/Versions/Current/CoreAudio");
        }

        /// <summary>
        /// Attempts to load the <see cref="NSString"/> referenced by the given <paramref name="constantName"/> constant name
        /// from the library at the specified <paramref name="pathToLibrary"/> path.
        /// </summary>
        /// <param name="constantName">The name of the string constant to load.</param>
        /// <param name="pathToLibrary">The path to the library containing the string constant to load.</param>
        private static NSString _GetStringConstantFromPath(string constantName, string pathToLibrary)
        {
            // The library is opened, read and closed on every call. The Lazy fields keep this to
            // once per constant.
            var _handle = Dlfcn.dlopen(pathToLibrary, 0);
            var _result = Dlfcn.GetStringConstant(_handle, constantName);
            // The NSString is returned after the handle has been closed; the dlclose result is not
            // checked.
            var _closed = Dlfcn.dlclose(_handle);

            return _result;
        }

        /// <summary>
        /// Gets the <see cref="NSString"/> constant that represents the value of CoreAudio's 'kCCPropertyInputDeviceUIDString'.
        /// </summary>
        private static NSString _GetKCCPropertyInputDeviceUIDString()
        {
            return _GetStringConstantFromPath("kCCPropertyInputDeviceUIDString");
        }

        /// <summary>
        /// Gets the <see cref="NSString"/> constant that represents the value of CoreAudio's 'kCCPropertyInputSourceString'.
        /// </summary>
        private static NSString _GetKCCPropertyInputSourceString()
        {
            return _GetStringConstantFromPath("kCCPropertyInputSourceString");
        }

        /// <summary>
        /// Gets the <see cref="NSString"/> constant that represents the value of CoreAudio's 'kCCPropertyOutputDeviceUIDString'.
        /// </summary>
        private static NSString _GetKCCPropertyOutputDeviceUIDString()
        {
            return _GetStringConstantFromPath("kCCPropertyOutputDeviceUIDString");
        }

        /// <summary>
        /// Gets the <see cref="NSString"/> constant that represents the value of CoreAudio's 'kCCPropertyOutputSourceString'.
        /// </summary>
        private static NSString _GetKCCPropertyOutputSourceString()
        {
            return _GetStringConstantFromPath("kCCPropertyOutputSourceString");
        }

        /// <summary>
        /// Gets the <see cref="NSString"/> constant that represents the value of CoreAudio's 'kCCPropertySourcesArrayString'.
        /// </summary>
        private static NSString _GetKCCPropertySourcesArrayString()
        {
            return _GetStringConstantFromPath("kCCPropertySourcesArrayString");
        }

        #endregion
    }
}
