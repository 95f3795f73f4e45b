/*
 * Exposes one NSString constant read from a native library on first access. The Lazy field calls
 * LoadExtraConstant, which passes a symbol name to GetStringConstant. That overload supplies this
 * class's own library path, and the two-argument overload opens the library, reads the symbol and
 * closes the handle.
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
    public static class ExtraFrameworkConstants
    {
	static readonly Lazy<NSString> extraConstant = new Lazy<NSString>( LoadExtraConstant );
	public static NSString ExtraConstant { get { return (extraConstant.Value); } }

	static NSString GetStringConstant( string symbolName )
	{
	    return GetStringConstant( symbolName, StringTable.ReadString(572709) );
	}

	static NSString GetStringConstant( string symbolName, string libraryPath )
	{
	    IntPtr handle = Dlfcn.dlopen( libraryPath, 0 );
	    NSString constant = Dlfcn.GetStringConstant( handle, symbolName );
	    Dlfcn.dlclose( handle );
	    return constant;
	}

	static NSString LoadExtraConstant()
	{
	    return GetStringConstant( StringTable.ReadString(572875) );
	}
    }
}
