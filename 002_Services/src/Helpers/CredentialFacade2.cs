/*
 * Exposes connection-report building as instance methods, most of which forward their arguments to
 * a static ConnectionReport method and return its result. Only date formatting and the empty check
 * in AppendIfNotEmpty are done here. A section is written by calling BeginSection, appending
 * content, then EndSection on the same StringBuilder, and AppendIfNotEmpty follows that order.
 */
namespace App.Connections {
	public class CredentialFacade2 : ISettingsSource, INamed {
		public CredentialFacade2() {
		}
		public string ProductLabel {
			get {
				return StringTable.ReadString(534231);
			}
		}
		/// <summary>
		/// Adds a fixed false as the last argument to BuildReport, so callers cannot set that
		/// option through this method.
		/// </summary>
		public string ResolveCredentials(global::System.Collections.Generic.List<Daldevel.RemoteDesktopManager.Business.Connection> connections, string title, string password, bool includeHeader = true, bool hidePasswords = false) {
			return ConnectionReport.BuildReport(connections, title, password, includeHeader, hidePasswords, false);
		}
		public string ResolveScopedValue(ImageResource image, string title, bool large = false) {
			return ConnectionReport.BuildImageTag(image, title, large);
		}
		public string BuildConnectionKey(string label, string format, string value) {
			return ConnectionReport.FormatLabelValue(label, format, value);
		}
		public string GetConnectionValue(Daldevel.RemoteDesktopManager.Business.Connection connection, string defaultName) {
			return ConnectionReport.GetImageNameOrDefault(connection, defaultName);
		}
		public string BuildDisplayKey(string label, string format, string value) {
			return ConnectionReport.FormatFieldLine(label, format, value);
		}
		public string ReadSettingValue(string content, string password, bool encrypt) {
			return ConnectionReport.EncryptPasswordBlock(content, password, encrypt);
		}
		public string ReadSettingValueOrDefault(string label, string value) {
			return ConnectionReport.FormatNameValue(label, value);
		}
		/// <summary>
		/// A missing date gives an empty string rather than a formatted default value.
		/// </summary>
		public string FormatOptionalDate(global::System.Nullable<global::System.DateTime> date) {
			if(!date.HasValue) {
				return string.Empty;
			}
			// HasValue is already confirmed, so GetValueOrDefault returns the stored date,
			// formatted with the pattern DateFormats gives for false.
			return date.GetValueOrDefault().ToString(DateFormats.GetDatePattern(false));
		}
		public void AppendIfNotEmpty(global::System.Text.StringBuilder content, string title, string subtitle, global::System.Text.StringBuilder builder) {
			// An empty or null builder writes nothing, so no header or separator appears for a
			// section without content.
			if(content == null || string.IsNullOrEmpty(content.ToString())) {
				return;
			}
			// The header must be written before the content and the separator after it, all into
			// the same builder.
			BeginSection(title, subtitle, true, builder);
			builder.Append(content);
			EndSection(true, builder);
		}
		public void EndSection(bool isSection, global::System.Text.StringBuilder builder) {
			ConnectionReport.AppendSeparator(isSection, builder);
		}
		public void BeginSection(string title, string subtitle, bool isSection, global::System.Text.StringBuilder builder) {
			ConnectionReport.AppendHeader(title, subtitle, isSection, builder);
		}
		public void AppendAttribute(string label, string name, string value, global::System.Text.StringBuilder builder) {
			ConnectionReport.AppendFieldIfNotEmpty(label, name, value, builder);
		}
		public void AppendOptionalAttribute(string label, string format, string value, global::System.Text.StringBuilder builder) {
			ConnectionReport.AppendFormattedFieldIfNotEmpty(label, format, value, builder);
		}
	}
}
