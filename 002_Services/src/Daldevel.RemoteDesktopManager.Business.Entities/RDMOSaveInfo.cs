using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
	/// <summary>
	/// Answer of a save of entries on a server SOAP service (RDMS, RDMO): outcome, message, id and whether it existed.
	/// </summary>
	[Serializable]
	public class RDMOSaveInfo
	{
		public SaveResult Result { get; set; }

		public string ErrorMessage { get; set; }

		public Guid? ID { get; set; }

		public bool? Exists { get; set; }

		public SaveInfoEntity ToEntity()
		{
			return new SaveInfoEntity
			{
				Result = Result,
				ErrorMessage = ErrorMessage,
				ID = ID,
				Exists = Exists
			};
		}
	}
}
