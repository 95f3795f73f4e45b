using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// What the template list answered.
	/// </summary>
	public class TemplateSelectionResult
	{
		public DialogResult Result { get; set; } = DialogResult.Cancel;

		/// <summary>The template chosen.</summary>
		public string TemplateId { get; set; } = string.Empty;

		/// <summary>The templates chosen, when several may be.</summary>
		public Guid[] TemplateIds { get; set; } = new Guid[0];
	}
}
