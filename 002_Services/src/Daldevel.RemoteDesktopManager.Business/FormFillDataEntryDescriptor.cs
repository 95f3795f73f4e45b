namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Built-in data entry type: FormFill.
	/// </summary>
	public class FormFillDataEntryDescriptor : DataEntryConnectionTypeDescriptor
	{
		public FormFillDataEntryDescriptor()
			: base(DataEntryConnectionType.Web, string.Empty, "FormFill")
		{
		}
	}
}
