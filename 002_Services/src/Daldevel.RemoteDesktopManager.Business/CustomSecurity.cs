using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Rights of a user or a role besides add/edit/delete: import, export, reveal password, offline...,
	/// plus the folder-level denials merged from the user's roles.
	/// </summary>
	public class CustomSecurity : CustomSecurityBase
	{
		public CustomSecurity()
		{
		}

		/// <param name="grantAll">true for the rights of an administrator, false for the rights of a plain user</param>
		public CustomSecurity(bool grantAll)
		{
			if (grantAll)
			{
				GrantAll();
			}
		}

		/// <summary>
		/// The user cannot add entries at the root of the data source.
		/// </summary>
		public bool DenyAddInRoot { get; set; }

		/// <summary>
		/// The user cannot add entries in the folders of his groups.
		/// </summary>
		public bool DenyAdd { get; set; }

		/// <summary>
		/// The user cannot edit entries in the folders of his groups.
		/// </summary>
		public bool DenyEdit { get; set; }

		/// <summary>
		/// The user cannot delete entries in the folders of his groups.
		/// </summary>
		public bool DenyDelete { get; set; }

		/// <summary>
		/// Gives every right and removes every denial.
		/// </summary>
		public void GrantAll()
		{
			AllowDragAndDrop = true;
			AllowRevealPassword = true;
			CanExport = true;
			CanImport = true;
			CanViewDetails = true;
			CanViewInformations = true;
			OfflineMode = OfflineMode.ReadWrite;
			DenyAddInRoot = false;
			DenyAdd = false;
			DenyEdit = false;
			DenyDelete = false;
		}

		/// <summary>
		/// The XML form kept in the user record.
		/// </summary>
		public string ToXml()
		{
			return Serializer.Serialize(this);
		}

		public string ToXmlString()
		{
			return ToXml();
		}
	}
}
