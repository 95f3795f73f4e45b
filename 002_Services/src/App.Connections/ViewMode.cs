using System;

namespace App.Connections
{
	public enum ViewMode
	{
		None
	}
}
