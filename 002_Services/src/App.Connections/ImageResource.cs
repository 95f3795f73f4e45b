using System;

namespace App.Connections
{
	public class ImageResource
	{
	}
}
