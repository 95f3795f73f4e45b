/*
 * Defines seven shared colors in calibrated RGB, each fully opaque, with components from 0 to 1. A
 * component maps to an 8-bit value when multiplied by 255; for example, MediumGray's 0.8666667
 * gives 221 for red, green and blue.
 */
using MonoMac.AppKit;

namespace App.Connections
{
    public static class ThemeColors
    {
	public static NSColor SuccessGreen = NSColor.FromCalibratedRgba( 0.019607844f, 0.44313726f, 0f, 1f );
	public static NSColor LightGray = NSColor.FromCalibratedRgba( 0.917f, 0.917f, 0.917f, 1f );
	public static NSColor MediumGray = NSColor.FromCalibratedRgba( 0.8666667f, 0.8666667f, 0.8666667f, 1f );
	public static NSColor DeepBlue = NSColor.FromCalibratedRgba( 0.10980392f, 0.30980393f, 0.57254905f, 1f );
	public static NSColor PaleBlue = NSColor.FromCalibratedRgba( 0.8117647f, 0.84705883f, 0.90588236f, 1f );
	public static NSColor SteelBlue = NSColor.FromCalibratedRgba( 0.38039216f, 0.49803922f, 0.6862745f, 1f );
	public static NSColor AccentBlue = NSColor.FromCalibratedRgba( 0.12941177f, 0.3529412f, 0.6509804f, 1f );
    }


}
