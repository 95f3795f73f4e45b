namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Description of one session type.
	/// </summary>
	public class ConnectionTypeInfo : SubTypeContactHandler
	{
		public ConnectionTypeInfo(ConnectionType connectionType, string subType, string description)
			: base(connectionType, subType, description)
		{
		}

		public ConnectionType ConnectionType
		{
			get { return (ConnectionType)TypeValue; }
		}

		/// <summary>Gives a new entry the settings of this type.</summary>
		/// <param name="connection">The new entry.</param>
		/// <param name="templateName">Name of the template it is created as, empty for none.</param>
		public virtual void ApplyDefaults(Connection connection, string templateName)
		{
			if (connection == null)
			{
				return;
			}

			connection.ConnectionType = ConnectionType;
			connection.ConnectionSubType = SubType;
			if (!string.IsNullOrEmpty(templateName))
			{
				connection.TemplateName = templateName;
			}
		}
	}
}
