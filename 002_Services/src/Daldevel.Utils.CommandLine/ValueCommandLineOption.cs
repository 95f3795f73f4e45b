using System.Collections.Generic;

namespace Daldevel.Utils.CommandLine
{
	/// <summary>
	/// A switch followed by a value ("/host server", "/host:server" or "/host=server"); each time it is typed
	/// adds one value.
	/// </summary>
	public class ValueCommandLineOption : CommandLineOption
	{
		private readonly List<string> values = new List<string>();

		public ValueCommandLineOption(string[] switches)
			: base(switches)
		{
		}

		/// <summary>
		/// The values typed for the switch, in order (empty when it was not typed).
		/// </summary>
		public string[] Values
		{
			get { return values.ToArray(); }
		}

		internal override bool TakesValue
		{
			get { return true; }
		}

		internal override void Apply(string value)
		{
			values.Add(value);
		}

		internal override void Clear()
		{
			values.Clear();
		}
	}
}
