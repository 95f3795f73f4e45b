using System;
using System.Net;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Newtonsoft.Json;
using RestSharp;

namespace Daldevel.Server.ApiWrapper
{
	/// <summary>
	/// JSON web API client shared by the server clients (Remote Desktop Manager Server, Remote Desktop Manager Online):
	/// every call is a request to {base url}{operation} that answers with a result envelope (<see cref="BaseResultEntity"/>).
	/// Calls without arguments are GET requests; calls with arguments are POST requests carrying the arguments as a JSON object.
	/// A server that cannot be reached raises a <see cref="WebException"/>; an HTTP error answer gives an envelope with an error result.
	/// The operations that both servers offer under the same name and arguments are defined here.
	/// </summary>
	public abstract class WebApiClientBase
	{
		/// <summary>
		/// Header carrying the session key of the login with every call.
		/// </summary>
		public const string SessionHeaderName = "SessionKey";

		/// <summary>
		/// Message of the envelope built for an answer refused because the client is not (or no longer) logged in.
		/// </summary>
		public const string AuthenticationFailedMessage = "Authentication failed";

		private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
		{
			NullValueHandling = NullValueHandling.Include,
			MissingMemberHandling = MissingMemberHandling.Ignore,
			DateTimeZoneHandling = DateTimeZoneHandling.Utc
		};

		private readonly RestClient restClient;

		protected WebApiClientBase(string baseUrl)
		{
			if (string.IsNullOrEmpty(baseUrl))
			{
				throw new ArgumentException("The server address is empty.", "baseUrl");
			}

			BaseUrl = NormalizeUrl(baseUrl);
			restClient = new RestClient(BaseUrl);
			restClient.CookieContainer = new CookieContainer();
			restClient.Timeout = 60000;
			restClient.Proxy = WebRequest.DefaultWebProxy;
		}

		public string BaseUrl { get; private set; }

		/// <summary>
		/// Set when the user cancelled the login: the owner stops calling the server.
		/// </summary>
		public bool UserCanceled { get; set; }

		/// <summary>
		/// Session key of the current login; empty before a login and after a log out.
		/// </summary>
		public string SessionKey { get; protected set; }

		public SaveInfoEntity AddLogEntry(LogEntryEntity logEntry)
		{
			return Post<SaveInfoEntity>("AddLogEntry", new { logEntry });
		}

		public SaveInfoEntity ChangePassword(string oldPassword, string newPassword)
		{
			return Post<SaveInfoEntity>("ChangePassword", new { oldPassword, newPassword });
		}

		public SaveInfoEntity ChangeSecurityProvider(ConnectionInfoEntity[] connections, DataSourceSettingsEntity settings)
		{
			return Post<SaveInfoEntity>("ChangeSecurityProvider", new { connections, settings });
		}

		public DeleteInfoEntity DeleteAttachment(AttachmentItem attachment)
		{
			return Post<DeleteInfoEntity>("DeleteAttachment", new { attachment });
		}

		public DeleteInfoEntity DeleteConnection(string connectionID)
		{
			return Post<DeleteInfoEntity>("DeleteConnection", new { connectionID });
		}

		public DeleteInfoEntity DeleteGroupInfo(Guid groupInfoID)
		{
			return Post<DeleteInfoEntity>("DeleteGroupInfo", new { groupInfoID });
		}

		public DeleteInfoEntity DeleteUserInfo(Guid userInfoID)
		{
			return Post<DeleteInfoEntity>("DeleteUserInfo", new { userInfoID });
		}

		public InfoDataEntity<AccountInfoEntity> GetAccountInfo()
		{
			return Get<InfoDataEntity<AccountInfoEntity>>("GetAccountInfo");
		}

		public InfoDataEntity<byte[]> GetAttachmentDocument(string connectionID, string attachmentID)
		{
			return Post<InfoDataEntity<byte[]>>("GetAttachmentDocument", new { connectionID, attachmentID });
		}

		public InfoDataEntity<string> GetConnectionOverridesHash()
		{
			return Get<InfoDataEntity<string>>("GetConnectionOverridesHash");
		}

		public InfoDataEntity<DataSourceInfoEntity> GetDataSourceInfo()
		{
			return Get<InfoDataEntity<DataSourceInfoEntity>>("GetDataSourceInfo");
		}

		public InfoDataEntity<string> GetEmbeddedAttachment(string connectionID, string attachmentID)
		{
			return Post<InfoDataEntity<string>>("GetEmbeddedAttachment", new { connectionID, attachmentID });
		}

		public InfoMultipleDataEntity<GroupInfoEntity> GetGroupInfos()
		{
			return Get<InfoMultipleDataEntity<GroupInfoEntity>>("GetGroupInfos");
		}

		public InfoMultipleDataEntity<GroupInfoEntity> GetGroupInfosByUserInfoId(Guid userInfoID)
		{
			return Post<InfoMultipleDataEntity<GroupInfoEntity>>("GetGroupInfosByUserInfoId", new { userInfoID });
		}

		public InfoMultipleDataEntity<string> GetGroupNames()
		{
			return Get<InfoMultipleDataEntity<string>>("GetGroupNames");
		}

		public InfoMultipleDataEntity<ConnectionHistoryEntity> GetHistoryDeleted()
		{
			return Get<InfoMultipleDataEntity<ConnectionHistoryEntity>>("GetHistoryDeleted");
		}

		public InfoDataEntity<LogEntriesEntity> GetLogEntries(LogFilterEntity filter)
		{
			return Post<InfoDataEntity<LogEntriesEntity>>("GetLogEntries", new { filter });
		}

		public InfoMultipleDataEntity<string> GetMachineNames()
		{
			return Get<InfoMultipleDataEntity<string>>("GetMachineNames");
		}

		public InfoMultipleDataEntity<string> GetUserNames()
		{
			return Get<InfoMultipleDataEntity<string>>("GetUserNames");
		}

		public InfoMultipleDataEntity<UserEntity> GetUsers()
		{
			return Get<InfoMultipleDataEntity<UserEntity>>("GetUsers");
		}

		public InfoDataEntity<bool> KeepAlive()
		{
			return Get<InfoDataEntity<bool>>("KeepAlive");
		}

		public InfoDataEntity<LoginResultEntity> Login(string userName, RDMOLoginParameters loginParameters)
		{
			InfoDataEntity<LoginResultEntity> result = Post<InfoDataEntity<LoginResultEntity>>("Login", new { userName, loginParameters });
			SessionKey = result.Data == null ? null : result.Data.SessionKey;
			return result;
		}

		public SaveInfoEntity SaveAttachment(AttachmentItem attachment)
		{
			return Post<SaveInfoEntity>("SaveAttachment", new { attachment });
		}

		public SaveInfoEntity SaveAttachmentDocument(string connectionID, string attachmentID, byte[] data)
		{
			return Post<SaveInfoEntity>("SaveAttachmentDocument", new { connectionID, attachmentID, data });
		}

		public SaveInfoEntity SaveConnection(ConnectionInfoEntity connection)
		{
			return Post<SaveInfoEntity>("SaveConnection", new { connection });
		}

		public SaveInfoEntity SaveConnectionOverride(ConnectionOverrideInfoEntity connectionOverride)
		{
			return Post<SaveInfoEntity>("SaveConnectionOverride", new { connectionOverride });
		}

		public SaveInfoEntity SaveConnections(ConnectionInfoEntity[] connections)
		{
			return Post<SaveInfoEntity>("SaveConnections", new { connections });
		}

		public SaveInfoEntity SaveDataSourceSettings(DataSourceSettingsEntity settings)
		{
			return Post<SaveInfoEntity>("SaveDataSourceSettings", new { settings });
		}

		public SaveInfoEntity SaveGroupInfo(string originalName, GroupInfoEntity groupInfo)
		{
			return Post<SaveInfoEntity>("SaveGroupInfo", new { originalName, groupInfo });
		}

		public SaveInfoEntity SaveUser(UserEntity user)
		{
			return Post<SaveInfoEntity>("SaveUser", new { user });
		}

		public SaveInfoEntity SaveUserSettings(string xml)
		{
			return Post<SaveInfoEntity>("SaveUserSettings", new { xml });
		}

		protected T Get<T>(string operation) where T : BaseResultEntity, new()
		{
			return Execute<T>(new RestRequest(operation, Method.GET));
		}

		protected T Post<T>(string operation, object arguments) where T : BaseResultEntity, new()
		{
			var request = new RestRequest(operation, Method.POST);
			request.AddParameter("application/json", JsonConvert.SerializeObject(arguments, JsonSettings), ParameterType.RequestBody);
			return Execute<T>(request);
		}

		/// <summary>
		/// The address with one slash between its parts (a server address ending with a slash followed by an API path
		/// starting with one gives two) and a slash at the end.
		/// </summary>
		private static string NormalizeUrl(string url)
		{
			int schemeEnd = url.IndexOf("://", StringComparison.Ordinal);
			int start = schemeEnd < 0 ? 0 : schemeEnd + 3;
			string path = url.Substring(start);
			while (path.Contains("//"))
			{
				path = path.Replace("//", "/");
			}

			url = url.Substring(0, start) + path;
			return url.EndsWith("/", StringComparison.Ordinal) ? url : url + "/";
		}

		private T Execute<T>(RestRequest request) where T : BaseResultEntity, new()
		{
			request.AddHeader("Accept", "application/json");
			if (!string.IsNullOrEmpty(SessionKey))
			{
				request.AddHeader(SessionHeaderName, SessionKey);
			}

			IRestResponse response = restClient.Execute(request);

			if (response.ResponseStatus != ResponseStatus.Completed)
			{
				string message = string.Format("The server {0} could not be reached ({1}): {2}", BaseUrl, request.Resource, response.ErrorMessage ?? response.ResponseStatus.ToString());
				WebExceptionStatus status = response.ResponseStatus == ResponseStatus.TimedOut ? WebExceptionStatus.Timeout : WebExceptionStatus.ConnectFailure;
				throw new WebException(message, response.ErrorException, status, null);
			}

			int statusCode = (int)response.StatusCode;
			if (statusCode >= 200 && statusCode < 300 && !string.IsNullOrEmpty(response.Content))
			{
				try
				{
					T result = JsonConvert.DeserializeObject<T>(response.Content, JsonSettings);
					if (result != null)
					{
						return result;
					}
				}
				catch (JsonException ex)
				{
					return new T { Result = SaveResult.Error, ErrorMessage = "The server answered with an unexpected content: " + ex.Message };
				}
			}

			if (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden)
			{
				return new T { Result = SaveResult.LoginRequired, ErrorMessage = AuthenticationFailedMessage };
			}

			return new T
			{
				Result = SaveResult.Error,
				ErrorMessage = string.Format("{0} {1}", statusCode, response.StatusDescription).Trim()
			};
		}
	}
}
