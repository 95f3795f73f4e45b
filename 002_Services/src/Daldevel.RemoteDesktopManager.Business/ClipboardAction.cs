using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A "copy to clipboard" action offered for a data entry.
	/// </summary>
	public class ClipboardAction
	{
		public ClipboardAction(string name, Func<Connection, string> valueProvider)
		{
			Name = name ?? string.Empty;
			this.valueProvider = valueProvider;
		}

		private readonly Func<Connection, string> valueProvider;

		/// <summary>The name shown for the action.</summary>
		public string Name { get; private set; }

		/// <summary>The text the action puts on the clipboard for an entry.</summary>
		public string GetValue(Connection connection)
		{
			return connection == null || valueProvider == null ? string.Empty : valueProvider(connection) ?? string.Empty;
		}

		/// <summary>The action is offered for the entry: it has something to copy.</summary>
		public bool ShouldDisplay(Connection connection)
		{
			return !string.IsNullOrEmpty(GetValue(connection));
		}
	}
}
