using System;

namespace Daldevel.Utils.CommandLine
{
	public class CommandLineManager
	{
	}
}
