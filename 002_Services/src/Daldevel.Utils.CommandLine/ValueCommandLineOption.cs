using System;

namespace Daldevel.Utils.CommandLine
{
	public class ValueCommandLineOption
	{
	}
}
