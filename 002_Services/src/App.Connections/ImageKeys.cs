using System;

namespace App.Connections
{
	public static class ImageKeys
	{
	}
}
