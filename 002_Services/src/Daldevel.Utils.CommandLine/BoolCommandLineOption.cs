namespace Daldevel.Utils.CommandLine
{
	/// <summary>
	/// A switch without value: Found tells whether it was typed.
	/// </summary>
	public class BoolCommandLineOption : CommandLineOption
	{
		public BoolCommandLineOption(string[] switches)
			: base(switches)
		{
		}

		public bool Found
		{
			get;
			private set;
		}

		internal override bool TakesValue
		{
			get { return false; }
		}

		internal override void Apply(string value)
		{
			Found = true;
		}

		internal override void Clear()
		{
			Found = false;
		}
	}
}
