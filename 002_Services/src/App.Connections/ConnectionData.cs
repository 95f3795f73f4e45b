namespace App.Connections
{
	/// <summary>
	/// Base of the item kinds: the type value (a ConnectionType, VPNApplication... value) and, for add-ons, their ID.
	/// </summary>
	public abstract class ConnectionData : ConnectionAccessRight
	{
		private bool isEnabled = true;
		private string typeId;

		protected ConnectionData()
		{
		}

		protected ConnectionData(object typeValue, string id)
		{
			TypeValue = typeValue;
			Id = id;
		}

		/// <summary>
		/// The value of the type (e.g. the ConnectionType of a session type).
		/// </summary>
		public object TypeValue { get; set; }

		/// <summary>
		/// ID of the add-on that brings the type (empty for built-in types).
		/// </summary>
		public string Id { get; set; }

		public virtual string TypeID
		{
			get
			{
				if (typeId != null)
				{
					return typeId;
				}

				return TypeValue == null ? Id : TypeValue.ToString();
			}
			set { typeId = value; }
		}

		public virtual bool IsEnabled
		{
			get { return isEnabled; }
			set { isEnabled = value; }
		}

		public virtual ApplicationInfo2[] Applications
		{
			get { return new ApplicationInfo2[0]; }
		}

		/// <summary>
		/// The image of the type's key (the type ID followed by Large or Small).
		/// </summary>
		public virtual ImageResource DefaultLargeImage
		{
			get { return ImageLoader.LoadImage(TypeID + "Large"); }
		}

		public virtual ImageResource DefaultSmallImage
		{
			get { return ImageLoader.LoadImage(TypeID + "Small"); }
		}
	}
}
