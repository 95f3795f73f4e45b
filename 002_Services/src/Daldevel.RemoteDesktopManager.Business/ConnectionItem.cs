namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Handler of one document type.
	/// </summary>
	public abstract class ConnectionItem : DocumentTypeInfo
	{
		protected ConnectionItem(DocumentConnectionType documentType, string description, string[] filter, bool supportEmbedded, bool supportExternal)
			: base(documentType, string.Empty, description)
		{
			Filter = filter ?? new string[0];
			SupportEmbedded = supportEmbedded;
			SupportExternal = supportExternal;
		}

		public DocumentConnectionType DocumentType
		{
			get { return TypeValue; }
		}

		/// <summary>File name patterns of the documents of this type (e.g. "*.pdf").</summary>
		public string[] Filter { get; private set; }

		/// <summary>The document can be shown inside the application.</summary>
		public bool SupportEmbedded { get; private set; }

		/// <summary>The document can be opened with another program.</summary>
		public bool SupportExternal { get; private set; }
	}
}
