using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// Result of a permission check before an entry or a folder is created, edited or deleted.
	/// </summary>
	public class AccessResult
	{
		/// <summary>
		/// Why an operation was refused.
		/// </summary>
		public enum ValidationError
		{
			None,
			SecurityPrevent,
			SecurityDeny,
			PrivateConnection
		}

		public AccessResult(SaveMode saveMode)
			: this(saveMode, ValidationError.None)
		{
		}

		public AccessResult(SaveMode saveMode, ValidationError error)
		{
			SaveMode = saveMode;
			Error = error;
		}

		public SaveMode SaveMode { get; private set; }

		public ValidationError Error { get; private set; }

		/// <summary>
		/// True when the operation is allowed.
		/// </summary>
		public bool Result
		{
			get { return Error == ValidationError.None; }
		}

		/// <summary>
		/// True when the refusal comes from the rights of the destination folder.
		/// </summary>
		public bool IsDeniedInGroup { get; set; }
	}
}
