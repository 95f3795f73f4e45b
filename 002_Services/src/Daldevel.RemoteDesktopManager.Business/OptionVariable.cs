using System;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A variable defined by the user in the options, with its value.
	/// </summary>
	[Serializable]
	public class OptionVariable
	{
		/// <summary>The variable as written in the text (e.g. $MYVAR$).</summary>
		public string Name { get; set; } = string.Empty;

		public string Value { get; set; } = string.Empty;

		/// <summary>The value, never null.</summary>
		[XmlIgnore]
		public string SafeValue
		{
			get { return Value ?? string.Empty; }
		}
	}
}
