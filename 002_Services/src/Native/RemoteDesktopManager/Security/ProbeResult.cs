/*
 * Gathers a probe's outcome: a success flag, a remote system inventory that stays null until set,
 * and a list of prefixed messages kept in the order they were added.
 */
using System.Collections.Generic;

namespace App.Connections
{
	public class ProbeResult
	{
		private readonly List<PrefixedMessage> _entries = new List<PrefixedMessage>();

		private SystemInventory _remoteSystemInformation;

		private bool _success;

		public int EntryCount
		{
			get
			{
				return _entries.Count;
			}
		}

		public PrefixedMessage[] Entries
		{
			get
			{
				// Copies into a new array on each read, so changing that array leaves the stored
				// list untouched, though the message objects are shared.
				return _entries.ToArray();
			}
		}

		public SystemInventory RemoteSystemInformation
		{
			get
			{
				return _remoteSystemInformation;
			}
			set
			{
				_remoteSystemInformation = value;
			}
		}

		public bool Success
		{
			get
			{
				return _success;
			}
			set
			{
				_success = value;
			}
		}

		public void AddEntry(PrefixedMessage entry)
		{
			_entries.Add(entry);
		}

		public void ClearEntries()
		{
			_entries.Clear();
		}
	}
}
