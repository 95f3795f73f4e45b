namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Description of one folder type.
	/// </summary>
	public class GroupTypeInfo : ConnectionTypeDescriptor
	{
		public GroupTypeInfo(GroupConnectionType groupType, string subType, string description)
			: base(groupType, subType, description)
		{
		}

		public new GroupConnectionType TypeValue
		{
			get { return (GroupConnectionType)base.TypeValue; }
		}

		public GroupConnectionType GroupType
		{
			get { return TypeValue; }
		}
	}
}
