namespace App.Connections
{
	/// <summary>
	/// Answer to the second-factor prompt.
	/// </summary>
	public class TwoFactorPromptResult
	{
		public bool Canceled { get; set; }

		/// <summary>
		/// The code typed by the user.
		/// </summary>
		public string ValidationCode { get; set; }

		/// <summary>
		/// The user chose to work offline instead.
		/// </summary>
		public bool GoOffline { get; set; }
	}
}
