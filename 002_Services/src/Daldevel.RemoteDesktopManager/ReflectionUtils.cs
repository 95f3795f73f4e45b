using System;
using System.Reflection;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Reflection helpers.
	/// </summary>
	public static class ReflectionUtils
	{
		private const BindingFlags PropertyFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.IgnoreCase;

		/// <summary>
		/// The name of the method a delegate runs; for a lambda or anonymous method, the name of the method that
		/// declares it (the compiler names it "&lt;Declaring&gt;b__...").
		/// </summary>
		public static string ExtractDelegateMethodName(Delegate value)
		{
			if (value == null)
			{
				return string.Empty;
			}

			string name = value.Method.Name;
			int start = name.IndexOf('<');
			int end = name.IndexOf('>');
			if (start >= 0 && end > start + 1)
			{
				return name.Substring(start + 1, end - start - 1);
			}

			return name;
		}

		/// <summary>
		/// The value of the named property of the object, or null when the object or the property is missing.
		/// </summary>
		public static object GetPropertyValue(object target, string propertyName)
		{
			PropertyInfo property = FindProperty(target, propertyName);
			if (property == null || !property.CanRead)
			{
				return null;
			}

			return property.GetValue(property.GetGetMethod(true).IsStatic ? null : target, null);
		}

		/// <summary>
		/// Sets the named property of the object, converting the value to the property's type when needed.
		/// Returns false when the object or a writable property of that name is missing.
		/// </summary>
		public static bool SetPropertyValue(object target, string propertyName, object value)
		{
			PropertyInfo property = FindProperty(target, propertyName);
			if (property == null || !property.CanWrite)
			{
				return false;
			}

			Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
			object converted = value;
			if (value != null && !type.IsInstanceOfType(value))
			{
				converted = type.IsEnum ? Enum.Parse(type, value.ToString(), true) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
			}

			property.SetValue(property.GetSetMethod(true).IsStatic ? null : target, converted, null);
			return true;
		}

		private static PropertyInfo FindProperty(object target, string propertyName)
		{
			if (target == null || string.IsNullOrEmpty(propertyName))
			{
				return null;
			}

			try
			{
				return target.GetType().GetProperty(propertyName, PropertyFlags);
			}
			catch (AmbiguousMatchException)
			{
				return target.GetType().GetProperty(propertyName, PropertyFlags & ~BindingFlags.IgnoreCase);
			}
		}
	}
}
