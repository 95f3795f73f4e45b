/*
 * Looks up nine string constants exported by a native library and exposes them as NSString
 * properties. Each property reads a Lazy field whose loader passes a symbol name to
 * GetStringConstant. The one-argument overload adds the library path, and the two-argument
 * overload opens the library, reads the symbol and closes the handle again. Nothing is loaded
 * until a property is first read.
 */
using System;
using MonoMac.CoreFoundation;
using MonoMac.CoreGraphics;
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;


namespace App.Connections
{
    public static class FrameworkStringConstants
    {
	/// <summary>
	/// Lazy runs the loader only on the first read of the property and caches the result; with this
	/// constructor, Lazy's default mode also makes that first load thread-safe.
	/// </summary>
	static readonly Lazy<NSString> stringConstant1 = new Lazy<NSString>( LoadStringConstant1 );
	public static NSString StringConstant1 { get { return (stringConstant1.Value); } }

	static readonly Lazy<NSString> stringConstant2 = new Lazy<NSString>( LoadStringConstant2 );
	public static NSString StringConstant2 { get { return (stringConstant2.Value); } }

	static readonly Lazy<NSString> stringConstant3 = new Lazy<NSString>( LoadStringConstant3 );
	public static NSString StringConstant3 { get { return (stringConstant3.Value); } }

	static readonly Lazy<NSString> stringConstant4 = new Lazy<NSString>( LoadStringConstant4 );
	public static NSString StringConstant4 { get { return (stringConstant4.Value); } }

	static readonly Lazy<NSString> stringConstant5 = new Lazy<NSString>( LoadStringConstant5 );
	public static NSString StringConstant5 { get { return (stringConstant5.Value); } }

	static readonly Lazy<NSString> stringConstant6 = new Lazy<NSString>( LoadStringConstant6 );
	public static NSString StringConstant6 { get { return (stringConstant6.Value); } }

	static readonly Lazy<NSString> stringConstant7 = new Lazy<NSString>( LoadStringConstant7 );
	public static NSString StringConstant7 { get { return (stringConstant7.Value); } }

	static readonly Lazy<NSString> stringConstant8 = new Lazy<NSString>( LoadStringConstant8 );
	public static NSString StringConstant8 { get { return (stringConstant8.Value); } }

	static readonly Lazy<NSString> stringConstant9 = new Lazy<NSString>( LoadStringConstant9 );
	public static NSString StringConstant9 { get { return (stringConstant9.Value); } }

	/// <summary>
	/// All nine loaders go through this overload, so they share one library path taken from the
	/// string table.
	/// </summary>
	static NSString GetStringConstant( string symbolName )
	{
	    return GetStringConstant( symbolName, StringTable.ReadString(572186) );
	}

	static NSString GetStringConstant( string symbolName, string libraryPath )
	{
	    // Mode 0 passes no flags, and the handle is opened and closed around every lookup, so each
	    // of the nine loads opens the library once.
	    IntPtr handle = Dlfcn.dlopen( libraryPath, 0 );
	    NSString constant = Dlfcn.GetStringConstant( handle, symbolName );
	    Dlfcn.dlclose( handle );
	    return constant;
	}

	/// <summary>
	/// Each loader names one symbol, and its Lazy field calls it at most once.
	/// </summary>
	static NSString LoadStringConstant1()
	{
	    return GetStringConstant( StringTable.ReadString(572303) );
	}

	static NSString LoadStringConstant2()
	{
	    return GetStringConstant( StringTable.ReadString(572344) );
	}

	static NSString LoadStringConstant3()
	{
	    return GetStringConstant( StringTable.ReadString(572385) );
	}

	static NSString LoadStringConstant4()
	{
	    return GetStringConstant( StringTable.ReadString(572450) );
	}

	static NSString LoadStringConstant5()
	{
	    return GetStringConstant( StringTable.ReadString(572511) );
	}

	static NSString LoadStringConstant6()
	{
	    return GetStringConstant( StringTable.ReadString(572562) );
	}

	static NSString LoadStringConstant7()
	{
	    return GetStringConstant( StringTable.ReadString(572611) );
	}

	static NSString LoadStringConstant8()
	{
	    return GetStringConstant( StringTable.ReadString(559341) );
	}

	static NSString LoadStringConstant9()
	{
	    return GetStringConstant( StringTable.ReadString(572662) );
	}
    }
}
