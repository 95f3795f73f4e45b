/*
 * Holds a single fully opaque, near-white color in calibrated RGB.
 */
using MonoMac.AppKit;
using MonoMac.CoreGraphics;
using MonoMac.Foundation;

namespace App.Connections
{
    public static class LightColors
    {
	public static NSColor PaleBackground = NSColor.FromCalibratedRgba( 0.986f, 1f, 0.98f, 1f );
    }
}
