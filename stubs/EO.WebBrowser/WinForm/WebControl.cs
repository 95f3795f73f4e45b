// Stand-in for EO.WebBrowser.WinForm.WebControl, the WinForms control that shows an EO WebView (a paid library that can't be had here):
// a plain WinForms control.
using System.Windows.Forms;

namespace EO.WebBrowser.WinForm
{
	public class WebControl : Control
	{
	}
}
