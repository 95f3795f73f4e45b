/*
 * Sends Intel AMT power commands to a connection's host over HTTP. CyclePower, PowerOn and
 * PowerOff each hand a command to SendPowerCommand, which first checks the licence and the host
 * name. Inside a wait-progress dialog it then builds a credential cache and fetches a form token
 * from one page. Finally it posts that token and a power state value to another page. The port
 * follows the redirection type, and every URI comes from the same string-table format.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using Daldevel.RemoteDesktopManager;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;

namespace App.Connections
{
	public static class IntelAmtPowerCommands
	{
		/// <summary>
		/// When the edition is unlicensed, this shows a message naming the edition and returns
		/// false, so callers stop before any network work.
		/// </summary>
		public static bool IsIntelAmtAvailable()
		{
			if (!Edition.IsLicensed)
			{
				AppServices.Dialogs.ShowMessage(
					string.Format(ErrorMessages.TheIntelAMTIsOnlyAvailableInTheXEdition,
					              Edition.UltimateName));
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Sends HardCycle; PowerOn and PowerOff below follow the same pattern with their own
		/// command.
		/// </summary>
		public static void CyclePower(Daldevel.RemoteDesktopManager.Business.Connection connection, string arguments) {
			SendPowerCommand(connection, IntelAMTPowerCommand.HardCycle);
		}
		
		public static void PowerOn(Daldevel.RemoteDesktopManager.Business.Connection connection, string arguments) {
			SendPowerCommand(connection, IntelAMTPowerCommand.PowerOn);
		}
		
		public static void PowerOff(Daldevel.RemoteDesktopManager.Business.Connection connection, string arguments) {
			SendPowerCommand(connection, IntelAMTPowerCommand.PowerOff);
		}

		/// <summary>
		/// Fills a string-table format with host, port and path; new Uri throws if the result is
		/// not a valid URI.
		/// </summary>
		private static Uri BuildUri(string host, int port, string path)
		{
			return new Uri(string.Format(StringTable.ReadString(554239), host,
			                             port, path));
		}
		
		/// <summary>
		/// A command the switch does not handle yields string.Empty, which is then posted as the
		/// power state.
		/// </summary>
		private static string GetPowerStateValue(Daldevel.RemoteDesktopManager.IntelAMTPowerCommand command)
		{
			string value = string.Empty;
			switch (command)
			{
				case IntelAMTPowerCommand.PowerOn:
					value = StringTable.ReadString(64111);
					break;
				case IntelAMTPowerCommand.PowerOff:
					value = StringTable.ReadString(554276);
					break;
				case IntelAMTPowerCommand.HardCycle:
					value = StringTable.ReadString(554279);
					break;
				case IntelAMTPowerCommand.Reset:
					value = StringTable.ReadString(554282);
					break;
			}
			return value;
		}
		
		/// <summary>
		/// Requests the string-table page with the given credentials and reads the whole body in
		/// 256-character chunks. It then extracts the token with a string-table regex.
		/// </summary>
		private static string FetchFormToken(Daldevel.RemoteDesktopManager.Business.Connection connection, System.Net.CredentialCache credentials)
		{
			Uri uri = BuildUri(connection.Intel.Host, 
			                   GetPort(connection.Intel.RedirectionType), StringTable.ReadString(554285));
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
			request.Method = StringTable.ReadString(554306);
			request.Credentials = credentials;
			System.IO.Stream responseStream = request.GetResponse().GetResponseStream();
			if (responseStream == null)
			{
				return string.Empty;
			}
			
			System.IO.StreamReader reader = new System.IO.StreamReader(responseStream);
			char[] buffer = new char[256];
			StringBuilder content = new StringBuilder();
			using (reader)
			{
				int read = reader.Read(buffer, 0, 256);
				while (read > 0)
				{
					string chunk = new string(buffer, 0, read);
					content.Append(chunk);
					read = reader.Read(buffer, 0, 256);
				}
			}
			string page = content.ToString();
			Regex regex = new Regex(StringTable.ReadString(554313));
			MatchCollection matches = regex.Matches(page);
			string token = string.Empty;
			// The token is taken only when the pattern matches exactly once. Zero or several
			// matches return an empty string, and SendPowerCommand stops on that.
			if (matches.Count != 1)
			{
				return token;
			}
			foreach (Match match in matches)
			{
				if (!match.Success)
				{
					continue;
				}
				// Two groups means the whole match plus one capture, and group 1 holds the token.
				if (match.Groups.Count == 2)
				{
					token = match.Groups[1].ToString();
				}
			}
			return token;
		}

		
		/// <summary>
		/// Tls selects 16993 and any other type selects 16992. All three URIs use this, so the
		/// credential URI and both request URIs share a port.
		/// </summary>
		private static int GetPort(Daldevel.RemoteDesktopManager.IntelAMTKVMRedirectionType redirectionType)
		{
			int port;
			if (redirectionType == IntelAMTKVMRedirectionType.Tls)
			{
				port = 16993;
			}
			else
			{
				port = 16992;
			}
			return port;
		}
		
		
		private static void SendPowerCommand(Daldevel.RemoteDesktopManager.Business.Connection connection, Daldevel.RemoteDesktopManager.IntelAMTPowerCommand command)
		{
			if (!IsIntelAmtAvailable())
			{
				return;
			}
			string hostName = ConnectionLabels.GetHostName(connection);
			if (string.IsNullOrEmpty(hostName))
			{
				return;
			}
			string message = string.Format(ErrorMessages.IntelAMTConnectingTo, hostName);
			AppServices.Dialogs.ShowWaitProgress(message, delegate
				{
					System.Threading.Thread.Sleep(500);
					
					System.Net.CredentialCache credentials;
					try
					{
						credentials = new CredentialCache();
						// The credential is registered for the host root with an empty path.
						// CredentialCache matches it as a prefix, so it serves both the token page
						// and the action page.
						credentials.Add(IntelAmtPowerCommands.BuildUri(connection.Intel.Host, IntelAmtPowerCommands.GetPort(connection.Intel.RedirectionType), string.Empty), StringTable.ReadString(594475), new System.Net.NetworkCredential(connection.Intel.Username, connection.Intel.Password));
						string token = IntelAmtPowerCommands.FetchFormToken(connection, credentials);
						// Without a token, nothing is posted.
						if (token == string.Empty)
						{
							return;
						}
						Uri actionUri = IntelAmtPowerCommands.BuildUri(connection.Intel.Host, IntelAmtPowerCommands.GetPort(connection.Intel.RedirectionType), StringTable.ReadString(594488));
						HttpWebRequest request = (HttpWebRequest)WebRequest.Create(actionUri);
						request.Method = StringTable.ReadString(9656);
						request.Credentials = credentials;
						// ParseQueryString(string.Empty) gives a collection whose ToString emits
						// URL-encoded name=value pairs joined by "&", and that text becomes the
						// request body.
						NameValueCollection form = HttpUtility.ParseQueryString(string.Empty);
						form.Add(StringTable.ReadString(594509), token);
						form.Add(StringTable.ReadString(594512), IntelAmtPowerCommands.GetPowerStateValue(command));
						// Every command except PowerOn adds a third field. Its value is the same
						// string-table entry that PowerOn uses as its power state.
						if (command != IntelAMTPowerCommand.PowerOn)
						{
							form.Add(StringTable.ReadString(594559), StringTable.ReadString(64111));
						}
						byte[] body = System.Text.Encoding.ASCII.GetBytes(form.ToString());
						// ContentLength is set from the ASCII byte count before the request stream
						// is opened, so it matches the bytes written.
						request.ContentLength = body.Length;
						System.IO.Stream requestStream = request.GetRequestStream();
						requestStream.Write(body, 0, body.Length);
						requestStream.Close();
						// The response only completes the exchange and is closed at once; its
						// content is not examined.
						System.Net.WebResponse response = request.GetResponse();
						response.Close();
						return;
					}
					catch
					{
					}
				}, null);
		}
	}
}
