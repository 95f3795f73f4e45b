// Stand-in for the models of DropNet (the Dropbox service can't be reached here): the values the client hands back.
namespace DropNet.Models
{
	public class UserLogin
	{
		public string Token { get; set; }

		public string Secret { get; set; }
	}

	public class AccountInfo
	{
		public string email { get; set; }
	}

	public class MetaData
	{
		public string Path { get; set; }

		public long Bytes { get; set; }
	}
}
