using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;

namespace App.Connections
{
	/// <summary>
	/// The user's private vault (AppServices.VaultService).
	/// </summary>
	public class VaultService
	{
		/// <summary>
		/// A hash of the private vault entries loaded now; null when there are none.
		/// </summary>
		public string GetPrivateVaultHash()
		{
			Connection[] vault = ConnectionHelper.AllConnections.Where(AdminOverrides.IsPrivateVault).ToArray();
			if (vault.Length == 0)
			{
				return null;
			}

			return StringUtils.GetHashCode32(Serializer.SerializeToXml(vault)).ToString();
		}
	}
}
