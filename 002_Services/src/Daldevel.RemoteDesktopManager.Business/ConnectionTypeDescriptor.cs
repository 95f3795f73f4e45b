using System;
using System.Globalization;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Describes a type whose variables may be read from an entry, with their prefix.
	/// </summary>
	public class ConnectionTypeDescriptor : SubTypeContactHandler
	{
		public ConnectionTypeDescriptor()
		{
			Prefix = string.Empty;
		}

		/// <summary>A descriptor of the variables that read a linked entry, e.g. $CRED_USERNAME$ for the credential entry.</summary>
		/// <param name="mode">The variable mode of the linked entry.</param>
		/// <param name="prefix">The prefix of its variables.</param>
		/// <param name="description">The name shown.</param>
		public ConnectionTypeDescriptor(VariableMode mode, string prefix, string description)
			: base(mode, string.Empty, description)
		{
			Mode = mode;
			Prefix = prefix ?? string.Empty;
		}

		protected ConnectionTypeDescriptor(object typeValue, string subType, string description)
			: base(typeValue, subType, description)
		{
			Prefix = string.Empty;
		}

		/// <summary>Prefix of the variables of this descriptor; empty when it has none.</summary>
		public string Prefix { get; private set; }

		/// <summary>Variable mode the variables of this descriptor are resolved in.</summary>
		public VariableMode Mode { get; private set; }

		/// <summary>The variable can be read through this descriptor.</summary>
		public bool Supports(VariableDefinition definition)
		{
			return definition != null && !string.IsNullOrEmpty(Prefix) && definition.Prefix && definition.SupportsMode(Mode);
		}

		/// <summary>Name of a variable read through this descriptor: $PREFIX_NAME$.</summary>
		public string BuildName(string name)
		{
			return string.Format(CultureInfo.InvariantCulture, "${0}_{1}$", Prefix, (name ?? string.Empty).ToUpperInvariant());
		}

		/// <summary>The entry the variables of this descriptor are read from: the linked credential or jump host entry,
		/// else the entry itself (its VPN, gateway, contact... settings).</summary>
		public virtual Connection ResolveConnection(Connection connection)
		{
			if (connection == null)
			{
				return null;
			}

			switch (Mode)
			{
				case VariableMode.Credential:
					return string.IsNullOrEmpty(connection.CredentialConnectionID) ? null : ConnectionHelper.FindConnectionById(connection.CredentialConnectionID);
				case VariableMode.JumpHost:
					return connection.Jump.ConnectionID == Guid.Empty ? null : ConnectionHelper.FindConnectionById(connection.Jump.ConnectionID, null);
				case VariableMode.Parent:
					return ConnectionHelper.GetAncestorFolder(connection);
				default:
					return connection;
			}
		}
	}
}
