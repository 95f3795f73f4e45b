namespace App.Connections
{
	/// <summary>
	/// A Dropbox access token and secret given by the user; BadToken when what was given cannot be used.
	/// </summary>
	public interface DropboxToken
	{
		bool BadToken { get; }

		string Secret { get; }

		string Token { get; }
	}
}
