// Stand-in for MonoMac's Security.SecRecord: macOS Cocoa is the host and is not rebuilt.
// A keychain item or query: a kind and the attributes that are set (unset ones are null).
using MonoMac.Foundation;

namespace MonoMac.Security
{
	public class SecRecord
	{
		public SecRecord(SecKind secKind)
		{
			Kind = secKind;
		}

		internal SecKind Kind { get; private set; }

		public string Account { get; set; }

		public string ApplicationLabel { get; set; }

		public string Comment { get; set; }

		public string Label { get; set; }

		public string Server { get; set; }

		public string Service { get; set; }

		public NSData ValueData { get; set; }

		/// <summary>True when this item has the kind of <paramref name="query"/> and every attribute the query sets (the secret is not compared).</summary>
		internal bool Matches(SecRecord query)
		{
			return Kind == query.Kind
				&& Same(query.Account, Account)
				&& Same(query.ApplicationLabel, ApplicationLabel)
				&& Same(query.Comment, Comment)
				&& Same(query.Label, Label)
				&& Same(query.Server, Server)
				&& Same(query.Service, Service);
		}

		/// <summary>Sets on this item every attribute that <paramref name="attributes"/> sets.</summary>
		internal void Apply(SecRecord attributes)
		{
			Account = attributes.Account ?? Account;
			ApplicationLabel = attributes.ApplicationLabel ?? ApplicationLabel;
			Comment = attributes.Comment ?? Comment;
			Label = attributes.Label ?? Label;
			Server = attributes.Server ?? Server;
			Service = attributes.Service ?? Service;
			ValueData = attributes.ValueData ?? ValueData;
		}

		internal SecRecord Copy()
		{
			SecRecord copy = new SecRecord(Kind);
			copy.Apply(this);
			return copy;
		}

		static bool Same(string wanted, string actual)
		{
			return wanted == null || wanted == actual;
		}
	}
}
