/*
 * Exposes one NSString constant, loaded on first access from a native library. The Lazy field
 * calls LoadSystemConstant, which hands a symbol name to GetStringConstant. The one-argument
 * overload adds this class's library path, and the other overload opens the library, reads the
 * symbol and closes the handle.
 */
#region

using System;

using MonoMac.CoreFoundation;
using MonoMac.CoreGraphics;
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;


#endregion

namespace App.Connections
{
    public static class SystemConstants
    {
	static readonly Lazy<NSString> systemConstant = new Lazy<NSString>( LoadSystemConstant );
	public static NSString SystemConstant { get { return (systemConstant.Value); } }

	static NSString GetStringConstant( string symbolName )
	{
	    return GetStringConstant( symbolName, StringTable.ReadString(572954) );
	}

	static NSString GetStringConstant( string symbolName, string libraryPath )
	{
	    IntPtr handle = Dlfcn.dlopen( libraryPath, 0 );
	    NSString constant = Dlfcn.GetStringConstant( handle, symbolName );
	    Dlfcn.dlclose( handle );
	    return constant;
	}

	static NSString LoadSystemConstant()
	{
	    return GetStringConstant( StringTable.ReadString(573084) );
	}
    }
}
