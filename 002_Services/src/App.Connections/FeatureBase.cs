namespace App.Connections
{
	/// <summary>
	/// A feature of the program that can be switched on or off.
	/// </summary>
	public abstract class FeatureBase
	{
		public abstract bool IsEnabled { get; }
	}
}
