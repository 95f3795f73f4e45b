using System;
using System.Globalization;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Base of the handlers that describe one entry type of a family (session, credential, document, folder, contact, data entry types):
	/// its type value, its sub type and the name shown.
	/// </summary>
	public class SubTypeContactHandler : ConnectionData
	{
		public SubTypeContactHandler()
			: this(null, string.Empty, string.Empty)
		{
		}

		/// <param name="typeValue">The type value (a value of the family's type enum).</param>
		/// <param name="subType">The sub type (add-on id or sub kind), empty for none.</param>
		/// <param name="description">The name shown for the type.</param>
		protected SubTypeContactHandler(object typeValue, string subType, string description)
		{
			TypeValue = typeValue;
			SubType = subType ?? string.Empty;
			Description = description ?? string.Empty;
			Id = SubType;
			TypeID = BuildTypeId(typeValue, SubType);
		}

		/// <summary>The sub type (add-on id or sub kind), empty for none.</summary>
		public string SubType { get; set; }

		/// <summary>Same as <see cref="SubType"/>: the value an entry of this type keeps as its sub type.</summary>
		public string ConnectionSubType
		{
			get { return SubType; }
			set { SubType = value; }
		}

		/// <summary>The name shown for the type.</summary>
		public string Description { get; set; }

		/// <summary>The name of the type value (e.g. "RDPConfigured").</summary>
		public string Name
		{
			get { return Convert.ToString(TypeValue, CultureInfo.InvariantCulture) ?? string.Empty; }
		}

		/// <summary>Key of a type: the type value's name followed by the sub type.</summary>
		public static string BuildTypeId(object typeValue, string subType)
		{
			string name = Convert.ToString(typeValue, CultureInfo.InvariantCulture) ?? string.Empty;
			return string.IsNullOrEmpty(subType) ? name : name + subType;
		}
	}
}
