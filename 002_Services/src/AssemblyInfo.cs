namespace App.Connections
{
	internal class AssemblyInfoAttribute : System.Attribute
	{
		public AssemblyInfoAttribute(string str)
		{
		}
	}
}
