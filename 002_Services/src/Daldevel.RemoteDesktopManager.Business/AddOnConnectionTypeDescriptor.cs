using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Description of a data entry type brought by an add-on.
	/// </summary>
	public class AddOnConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
	{
		public AddOnConnectionTypeDescriptor(IDataEntryAddOn addOn)
			: base(DataEntryConnectionType.MicrosoftDotNetFrameworkAssemblyExe, addOn == null ? string.Empty : addOn.AddOnID.ToString(), addOn == null ? string.Empty : addOn.AddOnID.ToString())
		{
			AddOn = addOn;
		}

		public IDataEntryAddOn AddOn { get; private set; }

		/// <summary>The type comes from an installed add-on (not a built-in one).</summary>
		public bool IsAddOn { get; set; }
	}
}
