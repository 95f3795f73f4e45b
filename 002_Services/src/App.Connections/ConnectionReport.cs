using System.Collections.Generic;
using System.Net;
using System.Text;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// Builds the printable (HTML) reports of entries: a section per entry with its fields.
	/// </summary>
	public static class ConnectionReport
	{
		/// <summary>
		/// The report of the entries: a title, then a section per entry. The passwords are hidden, or, with a password
		/// and <paramref name="encryptPasswords"/>, encrypted with it.
		/// </summary>
		public static string BuildReport(List<Connection> connections, string title, string password, bool includeHeader, bool hidePasswords, bool encryptPasswords)
		{
			StringBuilder builder = new StringBuilder();
			if (includeHeader)
			{
				AppendHeader(title, string.Format("{0} entries", connections == null ? 0 : connections.Count), false, builder);
			}

			foreach (Connection connection in connections ?? new List<Connection>())
			{
				AppendHeader(connection.Name, connection.ConnectionTypeName, true, builder);
				AppendFieldIfNotEmpty("Folder", "group", connection.Group, builder);
				AppendFieldIfNotEmpty("Host", "host", ConnectionLabels.GetHostName(connection), builder);
				AppendFieldIfNotEmpty("User name", "user", ConnectionLabels.GetUserName(connection, false), builder);
				string secret = ConnectionLabels.GetPassword(connection, false);
				if (!string.IsNullOrEmpty(secret))
				{
					secret = hidePasswords ? "********" : EncryptPasswordBlock(secret, password, encryptPasswords);
				}
				AppendFieldIfNotEmpty("Password", "password", secret, builder);
				AppendFieldIfNotEmpty("Description", "description", connection.Description, builder);
				AppendSeparator(true, builder);
			}

			return builder.ToString();
		}

		public static string BuildImageTag(ImageResource image, string title, bool large)
		{
			return string.Format("<img class=\"{0}\" src=\"{1}.png\" alt=\"{2}\" />", large ? "large" : "small", WebUtility.HtmlEncode(image == null ? string.Empty : image.Key), WebUtility.HtmlEncode(title));
		}

		/// <summary>
		/// A label and its value in a table row; <paramref name="format"/> formats the value.
		/// </summary>
		public static string FormatLabelValue(string label, string format, string value)
		{
			return string.Format("<tr><td class=\"label\">{0}</td><td>{1}</td></tr>", WebUtility.HtmlEncode(label), WebUtility.HtmlEncode(string.Format(string.IsNullOrEmpty(format) ? "{0}" : format, value)));
		}

		public static string GetImageNameOrDefault(Connection connection, string defaultName)
		{
			return connection == null || string.IsNullOrEmpty(connection.Image) ? defaultName : connection.Image;
		}

		/// <summary>
		/// A field line: the label, then the value in an element of class <paramref name="name"/>.
		/// </summary>
		public static string FormatFieldLine(string label, string name, string value)
		{
			return string.Format("<div class=\"field\"><span class=\"label\">{0}</span> <span class=\"{1}\">{2}</span></div>", WebUtility.HtmlEncode(label), name, WebUtility.HtmlEncode(value));
		}

		/// <summary>
		/// The content, encrypted with the password when <paramref name="encrypt"/> is set and a password is given.
		/// </summary>
		public static string EncryptPasswordBlock(string content, string password, bool encrypt)
		{
			if (!encrypt || string.IsNullOrEmpty(password) || string.IsNullOrEmpty(content))
			{
				return content;
			}

			return SecurityContext.EncryptString(content, password);
		}

		public static string FormatNameValue(string label, string value)
		{
			return string.Format("<b>{0}</b>: {1}<br />", WebUtility.HtmlEncode(label), WebUtility.HtmlEncode(value));
		}

		public static void AppendSeparator(bool isSection, StringBuilder builder)
		{
			builder.AppendLine(isSection ? "</div>" : "<hr />");
		}

		public static void AppendHeader(string title, string subtitle, bool isSection, StringBuilder builder)
		{
			if (isSection)
			{
				builder.AppendLine("<div class=\"section\">");
			}

			builder.AppendLine(string.Format(isSection ? "<h2>{0}</h2>" : "<h1>{0}</h1>", WebUtility.HtmlEncode(title)));
			if (!string.IsNullOrEmpty(subtitle))
			{
				builder.AppendLine(string.Format("<p class=\"subtitle\">{0}</p>", WebUtility.HtmlEncode(subtitle)));
			}
		}

		public static void AppendFieldIfNotEmpty(string label, string name, string value, StringBuilder builder)
		{
			if (!string.IsNullOrEmpty(value))
			{
				builder.AppendLine(FormatFieldLine(label, name, value));
			}
		}

		public static void AppendFormattedFieldIfNotEmpty(string label, string format, string value, StringBuilder builder)
		{
			if (!string.IsNullOrEmpty(value))
			{
				builder.AppendLine(FormatLabelValue(label, format, value));
			}
		}
	}
}
