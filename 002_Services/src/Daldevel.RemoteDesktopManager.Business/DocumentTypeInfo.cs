namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Description of one document type.
	/// </summary>
	public abstract class DocumentTypeInfo : SubTypeContactHandler
	{
		protected DocumentTypeInfo(DocumentConnectionType documentType, string subType, string description)
			: base(documentType, subType, description)
		{
		}

		public new DocumentConnectionType TypeValue
		{
			get { return (DocumentConnectionType)base.TypeValue; }
		}
	}
}
