using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// Opens a session built from a template and a host (AppServices.ConnectionOpener).
	/// </summary>
	public class ConnectionOpenerService
	{
		public bool OpenFromTemplate(string hostName, string userName, string password, string templateId, OpenConnectionMode mode)
		{
			Connection template = TemplateManager.FindLocalTemplate(templateId);
			if (template == null)
			{
				AppServices.Dialogs.ShowError(ErrorMessages.UnableToFindTheSelectedTemplate, false);
				return false;
			}

			if (string.IsNullOrEmpty(hostName))
			{
				AppServices.Dialogs.ShowError(ErrorMessages.HostNameRequiredWithTemplate, false);
				return false;
			}

			Connection connection = template.CloneUnsafe(null);
			connection.HostFull = hostName;
			if (!string.IsNullOrEmpty(userName))
			{
				connection.CredentialConnectionID = string.Empty;
				connection.HostUserName = userName;
			}

			if (!string.IsNullOrEmpty(password))
			{
				connection.CredentialConnectionID = string.Empty;
				connection.HostPassword = password;
			}

			return ConnectionHelper.OpenConnection(connection, mode) != null;
		}

		public void EstablishConnectionFromWeb(string hostName, string userName, string password, string templateId, OpenConnectionMode mode)
		{
			OpenFromTemplate(hostName, userName, password, templateId, mode);
		}
	}
}
