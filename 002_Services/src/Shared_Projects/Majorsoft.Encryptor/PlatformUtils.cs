/*
 * Presents edition checks under INamed by forwarding feature-lock and sub-connection queries and
 * reading DisplayName from StringTable.
 */
namespace App.Connections
{
	public class EditionPolicyAdapter : EditionPolicyBase, INamed
	{
		public bool IsFeatureLocked
		{
			get
			{
				return ConnectionEvents.IsFeatureLocked;
			}
		}

		public bool IsSubConnectionAllowed
		{
			get
			{
				return SubConnectionPolicy.IsSubConnectionAllowed;
			}
		}

		public string DisplayName
		{
			get
			{
				return StringTable.ReadString(592026);
			}
		}
	}
}
