using System;

namespace Daldevel.Utils
{
	public static class HtmlUtils
	{
	}
}
