using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Writes reports.
	/// The static Append methods build an HTML information page in a StringBuilder: a header, then rows of
	/// three cells (label, value, details), separator rows and bar graphs, then a footer.
	/// An instance collects rows of cells and saves them as a table: CSV for a ".csv" file, tab-separated text
	/// for a ".txt" file, an HTML page otherwise.
	/// </summary>
	public class ReportWriter
	{
		private readonly List<string[]> rows = new List<string[]>();

		#region Table report

		/// <summary>
		/// Adds a row; the first row added is the header row.
		/// </summary>
		public void AddRow(string[] cells)
		{
			rows.Add(cells == null ? new string[0] : cells.ToArray());
		}

		/// <summary>
		/// Writes the rows to the file (UTF-8), creating its folder when needed.
		/// </summary>
		public void Save(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				throw new ArgumentNullException("fileName");
			}

			string folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
			if (!string.IsNullOrEmpty(folder))
			{
				Directory.CreateDirectory(folder);
			}

			string extension = (Path.GetExtension(fileName) ?? string.Empty).ToLowerInvariant();
			string content;
			if (extension == ".csv")
			{
				content = string.Join(Environment.NewLine, rows.Select(row => string.Join(",", row.Select(EscapeCsv))));
			}
			else if (extension == ".txt")
			{
				content = string.Join(Environment.NewLine, rows.Select(row => string.Join("\t", row.Select(cell => (cell ?? string.Empty).Replace('\t', ' ').Replace("\r", " ").Replace("\n", " ")))));
			}
			else
			{
				content = ToHtmlTable();
			}

			File.WriteAllText(fileName, content + Environment.NewLine, new UTF8Encoding(false));
		}

		private string ToHtmlTable()
		{
			StringBuilder builder = new StringBuilder();
			builder.AppendLine("<!DOCTYPE html>");
			builder.AppendLine("<html><head><meta charset=\"utf-8\" /><style>table{border-collapse:collapse;font-family:sans-serif;font-size:10pt}th,td{border:1px solid #ccc;padding:3px 6px;text-align:left;vertical-align:top}th{background:#eee}</style></head><body><table>");
			for (int i = 0; i < rows.Count; i++)
			{
				string tag = i == 0 ? "th" : "td";
				builder.Append("<tr>");
				foreach (string cell in rows[i])
				{
					builder.AppendFormat("<{0}>{1}</{0}>", tag, Encode(cell));
				}

				builder.AppendLine("</tr>");
			}

			builder.AppendLine("</table></body></html>");
			return builder.ToString();
		}

		private static string EscapeCsv(string cell)
		{
			cell = cell ?? string.Empty;
			if (cell.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0)
			{
				return "\"" + cell.Replace("\"", "\"\"") + "\"";
			}

			return cell;
		}

		#endregion

		#region HTML information page

		/// <summary>
		/// Starts the page: title and a description line under it, then opens the table.
		/// </summary>
		public static void AppendHeader(StringBuilder builder, string title, string description)
		{
			builder.AppendLine("<!DOCTYPE html>");
			builder.AppendLine("<html><head><meta charset=\"utf-8\" />");
			builder.AppendFormat("<title>{0}</title>", Encode(title)).AppendLine();
			builder.AppendLine("<style>body{font-family:sans-serif;font-size:10pt}table{border-collapse:collapse;width:100%}td{padding:3px 6px;vertical-align:top}td.label{font-weight:bold;white-space:nowrap;width:30%}td.details{color:#555}tr.separator td{border-bottom:1px solid #ccc;height:4px;padding:0}.bar{background:#ddd;width:200px;height:12px;display:inline-block}.bar span{background:#4a90d9;height:12px;display:block}</style>");
			builder.AppendLine("</head><body>");
			builder.AppendFormat("<h1>{0}</h1>", Encode(title)).AppendLine();
			if (!string.IsNullOrEmpty(description))
			{
				builder.AppendFormat("<p class=\"description\">{0}</p>", Encode(description)).AppendLine();
			}

			builder.AppendLine("<table>");
		}

		/// <summary>
		/// A row with the label and the date and time: the given one, or the current one after the "now" text
		/// when none is given; shown with the format when one is given (the general format otherwise).
		/// </summary>
		public static void AppendDateTimeInfo(StringBuilder builder, DateTime? dateTime, string label, string nowText, string format)
		{
			string pattern = string.IsNullOrEmpty(format) ? "G" : format;
			string value;
			if (dateTime.HasValue)
			{
				value = dateTime.Value.ToString(pattern, CultureInfo.CurrentCulture);
			}
			else
			{
				string now = DateTime.Now.ToString(pattern, CultureInfo.CurrentCulture);
				value = string.IsNullOrEmpty(nowText) ? now : nowText + " (" + now + ")";
			}

			AppendRow(builder, label, value, null, null, null);
		}

		/// <summary>
		/// A row: label, value, and the non-empty details, notes and hints one under the other in the third cell.
		/// </summary>
		public static void AppendRow(StringBuilder builder, string label, string value, string details, string note, string hint)
		{
			string[] extra = new[] { details, note, hint }.Where(item => !string.IsNullOrEmpty(item)).Select(Encode).ToArray();
			builder.AppendFormat("<tr><td class=\"label\">{0}</td><td class=\"value\">{1}</td><td class=\"details\">{2}</td></tr>",
				Encode(label), Encode(value), string.Join("<br />", extra)).AppendLine();
		}

		/// <summary>
		/// A row whose value is Yes or No.
		/// </summary>
		public static void AppendRow(StringBuilder builder, string label, bool value, string details)
		{
			AppendRow(builder, label, value ? "Yes" : "No", details, null, null);
		}

		/// <summary>
		/// An empty separator row across the given number of cells.
		/// </summary>
		public static void AppendRow(StringBuilder builder, int columnCount)
		{
			builder.AppendFormat("<tr class=\"separator\"><td colspan=\"{0}\"></td></tr>", Math.Max(1, columnCount)).AppendLine();
		}

		/// <summary>
		/// A row with a horizontal bar filled to the percentage (0 to 100; not a number counts as 0) and its text.
		/// </summary>
		public static void AppendBarGraph(StringBuilder builder, string label, double percentage, string valueText)
		{
			double width = double.IsNaN(percentage) || double.IsInfinity(percentage) ? 0 : Math.Max(0, Math.Min(100, percentage));
			builder.AppendFormat(CultureInfo.InvariantCulture,
				"<tr><td class=\"label\">{0}</td><td class=\"value\"><div class=\"bar\"><span style=\"width:{1:0.#}%\"></span></div></td><td class=\"details\">{2}</td></tr>",
				Encode(label), width, Encode(valueText)).AppendLine();
		}

		/// <summary>
		/// Closes the table and the page.
		/// </summary>
		public static void AppendFooter(StringBuilder builder)
		{
			builder.AppendLine("</table>");
			builder.AppendLine("</body></html>");
		}

		private static string Encode(string text)
		{
			return string.IsNullOrEmpty(text) ? string.Empty : WebUtility.HtmlEncode(text).Replace("\r\n", "<br />").Replace("\n", "<br />");
		}

		#endregion
	}
}
