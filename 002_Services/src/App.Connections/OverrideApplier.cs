using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// Applies the overrides of entry settings: those the data source security gives, then those the user set
	/// for himself. Overrides are kept as an entries list (&lt;ArrayOfConnection&gt;) where each entry, by its ID,
	/// gives the settings that replace those of the entry: display, monitor and credentials.
	/// </summary>
	public static class OverrideApplier
	{
		#region Fields

		private static readonly object cacheLock = new object();
		private static readonly Dictionary<string, Dictionary<Guid, Connection>> parsed = new Dictionary<string, Dictionary<Guid, Connection>>();
		private static XmlSerializer serializer;

		#endregion

		#region Properties

		/// <summary>The overrides the user set for himself (XML), from his account.</summary>
		public static string UserOverrides { get; set; }

		/// <summary>Same as <see cref="UserOverrides"/>: the user overrides in force (the offline or the online ones).</summary>
		public static string CurrentOverrides
		{
			get { return UserOverrides; }
			set { UserOverrides = value; }
		}

		/// <summary>The overrides the data source security gives (XML).</summary>
		public static string SecurityOverrides { get; set; }

		/// <summary>Token of the security session the overrides were read with.</summary>
		public static string SecurityToken { get; set; }

		#endregion

		#region Methods

		/// <summary>Applies the overrides of an entry to it.</summary>
		/// <param name="connection">The entry (a working copy, not the one the tree holds).</param>
		/// <param name="mode">When the overrides are applied.</param>
		/// <param name="applyOverrides">False to leave the entry as it is.</param>
		public static void ApplyOverrides(Connection connection, OverrideMode mode, bool applyOverrides)
		{
			if (connection == null || !applyOverrides)
			{
				return;
			}

			Apply(connection, Find(SecurityOverrides, connection.ID));
			Apply(connection, Find(UserOverrides, connection.ID));
		}

		#endregion

		#region Private methods

		private static void Apply(Connection connection, Connection overrides)
		{
			if (overrides == null)
			{
				return;
			}

			if (overrides.DisplayMode != ConnectionDisplayMode.Default)
			{
				connection.DisplayMode = overrides.DisplayMode;
			}

			if (overrides.DisplayMonitor != 0)
			{
				connection.DisplayMonitor = overrides.DisplayMonitor;
			}

			if (!string.IsNullOrEmpty(overrides.CredentialConnectionID))
			{
				connection.CredentialConnectionID = overrides.CredentialConnectionID;
			}
			else if (!string.IsNullOrEmpty(overrides.HostUserName))
			{
				connection.CredentialConnectionID = string.Empty;
				connection.HostUserName = overrides.HostUserName;
				connection.HostDomain = overrides.HostDomain;
				connection.HostPassword = overrides.HostPassword;
			}
		}

		private static Connection Find(string overrides, Guid id)
		{
			if (string.IsNullOrEmpty(overrides))
			{
				return null;
			}

			Dictionary<Guid, Connection> entries;
			lock (cacheLock)
			{
				if (!parsed.TryGetValue(overrides, out entries))
				{
					entries = Parse(overrides);
					parsed[overrides] = entries;
				}
			}

			Connection result;
			return entries.TryGetValue(id, out result) ? result : null;
		}

		private static Dictionary<Guid, Connection> Parse(string overrides)
		{
			Dictionary<Guid, Connection> entries = new Dictionary<Guid, Connection>();
			try
			{
				if (serializer == null)
				{
					serializer = new XmlSerializer(typeof(Connection[]));
				}

				using (StringReader reader = new StringReader(overrides))
				{
					Connection[] connections = serializer.Deserialize(reader) as Connection[];
					if (connections != null)
					{
						foreach (Connection connection in connections)
						{
							if (connection != null)
							{
								entries[connection.ID] = connection;
							}
						}
					}
				}
			}
			catch (InvalidOperationException ex)
			{
				ConnectionLogHelper.LogError(ex, true);
			}
			catch (XmlException ex)
			{
				ConnectionLogHelper.LogError(ex, true);
			}
			return entries;
		}

		#endregion
	}
}
