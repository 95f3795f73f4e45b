namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// An example of text using variables, with what it gives.
	/// </summary>
	public class VariableSample
	{
		public VariableSample()
		{
		}

		public VariableSample(string name, string example)
		{
			Name = name ?? string.Empty;
			Example = example ?? string.Empty;
		}

		public string Name { get; set; } = string.Empty;

		public string Example { get; set; } = string.Empty;
	}
}
