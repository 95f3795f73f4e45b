using System;

namespace App.Connections
{
	/// <summary>
	/// A web browser extension paired with the program (Linker): the id given to it, the AES key (base 64) its
	/// requests are encrypted with, and its realm.
	/// </summary>
	[Serializable]
	public class HttpBrowserLinkerInfo
	{
		public Guid Id { get; set; }

		public string AesKey { get; set; }

		public string Realm { get; set; }
	}
}
