using App.Connections;

namespace Daldevel.Utils
{
	/// <summary>
	/// String extensions over the XML Serializer.
	/// </summary>
	public static class SerializationUtils
	{
		/// <summary>
		/// True when the text starts with an XML element or declaration.
		/// </summary>
		public static bool IsXml(this string text)
		{
			return Serializer.IsXml(text);
		}

		/// <summary>
		/// The object as XML text (null for null).
		/// </summary>
		public static string SaveObjectToString(this object value)
		{
			return Serializer.Serialize(value);
		}

		/// <summary>
		/// Reads an object of type T from XML text; with ignoreErrors, gives default(T) instead of throwing.
		/// </summary>
		public static T LoadObjectFromString<T>(this string xml, bool ignoreErrors)
		{
			return Serializer.Deserialize<T>(xml, ignoreErrors);
		}
	}
}
