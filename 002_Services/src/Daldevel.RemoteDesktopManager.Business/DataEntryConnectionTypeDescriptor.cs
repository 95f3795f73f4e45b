namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Description of one data entry type.
	/// </summary>
	public abstract class DataEntryConnectionTypeDescriptor : SubTypeContactHandler
	{
		protected DataEntryConnectionTypeDescriptor(DataEntryConnectionType connectionType, string subType, string description)
			: base(connectionType, subType, description)
		{
		}

		public DataEntryConnectionType ConnectionType
		{
			get { return (DataEntryConnectionType)TypeValue; }
		}

		/// <summary>The copy actions offered for the data entries of this type.</summary>
		public virtual ClipboardAction[] ClipboardCustomActions
		{
			get { return new ClipboardAction[0]; }
		}
	}
}
