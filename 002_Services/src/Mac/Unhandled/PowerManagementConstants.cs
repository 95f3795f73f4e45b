/*
 * Holds ten NSString values built from string-table entries through NSString's explicit conversion
 * from string. Unlike the dlopen-based classes, these are created eagerly when the class's static
 * fields are initialized, and the fields are public and writable.
 */
using MonoMac.CoreFoundation;
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;


namespace App.Connections
{
    public static class ProductStrings
    {
	public static NSString ProductKey1 = (NSString)StringTable.ReadString(571666);
	public static NSString ProductKey2 = (NSString)StringTable.ReadString(571713);
	public static NSString ProductKey3 = (NSString)StringTable.ReadString(571756);
	public static NSString ProductKey4 = (NSString)StringTable.ReadString(571801);
	public static NSString ProductKey5 = (NSString)StringTable.ReadString(571856);
	public static NSString ProductKey6 = (NSString)StringTable.ReadString(571901);
	public static NSString ProductKey7 = (NSString)StringTable.ReadString(571956);
	public static NSString ProductKey8 = (NSString)StringTable.ReadString(572005);
	public static NSString ProductKey9 = (NSString)StringTable.ReadString(572068);
	public static NSString ProductKey10 = (NSString)StringTable.ReadString(572125);
    }
}
