using System;

namespace App.Connections
{
	public class PopupLicenseExpirationType
	{
	}
}
