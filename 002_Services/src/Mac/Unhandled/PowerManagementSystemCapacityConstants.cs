/*
 * Reads eight string constants from a native library and exposes each one as an NSString property.
 * A property read triggers its Lazy field, which runs a loader that names a symbol.
 * GetStringConstant adds the library path, and the two-argument overload does the dlopen, the
 * symbol read and the dlclose. Loading is deferred per constant, so reading one property opens the
 * library only for that symbol.
 */
using MonoMac.CoreFoundation;
using MonoMac.CoreGraphics;
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;
using System;

namespace App.Connections
{
    public static class CoreStringConstants
    {
	/// <summary>
	/// Each Lazy field caches its loader's result after the first property read, so later reads do
	/// not touch the library.
	/// </summary>
	static readonly Lazy<NSString> coreConstant1 = new Lazy<NSString>( LoadCoreConstant1 );
	public static NSString CoreConstant1 { get { return (coreConstant1.Value); } }

	static readonly Lazy<NSString> coreConstant2 = new Lazy<NSString>( LoadCoreConstant2 );
	public static NSString CoreConstant2 { get { return (coreConstant2.Value); } }

	static readonly Lazy<NSString> coreConstant3 = new Lazy<NSString>( LoadCoreConstant3 );
	public static NSString CoreConstant3 { get { return (coreConstant3.Value);             } }

	static readonly Lazy<NSString> coreConstant4 = new Lazy<NSString>( LoadCoreConstant4 );
	public static NSString CoreConstant4 { get { return (coreConstant4.Value);             } }

	static readonly Lazy<NSString> coreConstant5 = new Lazy<NSString>( LoadCoreConstant5 );
	public static NSString CoreConstant5 { get { return (coreConstant5.Value);             } }

	static readonly Lazy<NSString> coreConstant6 = new Lazy<NSString>( LoadCoreConstant6 );
	public static NSString CoreConstant6 { get { return (coreConstant6.Value);             } }

	static readonly Lazy<NSString> coreConstant7 = new Lazy<NSString>( LoadCoreConstant7 );
	public static NSString CoreConstant7 { get { return (coreConstant7.Value);             } }

	static readonly Lazy<NSString> coreConstant8 = new Lazy<NSString>( LoadCoreConstant8 );
	public static NSString CoreConstant8 { get { return (coreConstant8.Value);             } }

	/// <summary>
	/// Every loader here goes through this overload, so all eight symbols come from the same
	/// library path.
	/// </summary>
	static NSString GetStringConstant( string symbolName )
	{
	    return GetStringConstant( symbolName, StringTable.ReadString(573121) );
	}

	static NSString GetStringConstant( string symbolName, string libraryPath )
	{
	    IntPtr handle = Dlfcn.dlopen( libraryPath, 0 );
	    NSString constant = Dlfcn.GetStringConstant( handle, symbolName );
	    // The handle is closed on every call, so each load is one full cycle of opening the
	    // library, reading the symbol and closing it.
	    Dlfcn.dlclose( handle );
	    return constant;
	}

	/// <summary>
	/// Loaders are referenced only by their Lazy fields, which call them at most once.
	/// </summary>
	static NSString LoadCoreConstant1()
	{
	    return GetStringConstant( StringTable.ReadString(573222) );
	}

	static NSString LoadCoreConstant2()
	{
	    return GetStringConstant( StringTable.ReadString(573291) );
	}

	static NSString LoadCoreConstant3()
	{
	    return GetStringConstant( StringTable.ReadString(573348) );
	}

	static NSString LoadCoreConstant4()
	{
	    return GetStringConstant( StringTable.ReadString(573423) );
	}

	static NSString LoadCoreConstant5()
	{
	    return GetStringConstant( StringTable.ReadString(573502) );
	}

	static NSString LoadCoreConstant6()
	{
	    return GetStringConstant( StringTable.ReadString(573567) );
	}

	static NSString LoadCoreConstant7()
	{
	    return GetStringConstant( StringTable.ReadString(573652) );
	}

	static NSString LoadCoreConstant8()
	{
	    return GetStringConstant( StringTable.ReadString(573723) );
	}
    }
}
