using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;

using Daldevel.Utils;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace App.Connections
{
	/// <summary>
	/// Deriving from MarshalByRefObject lets the type be served by reference over remoting. The
	/// listener state in the instance fields belongs to whichever instance called DoKeyExists.
	/// </summary>
	public sealed class Linker : MarshalByRefObject, IHttpBrowserLinkService
	{
		public static string PublicKey;
		public static string PublicKeyFingerprint;
		public static string Realm;
		/// <summary>
		/// Set once by RegisterRemoting. While it is non-null, later registration calls return
		/// immediately.
		/// </summary>
		private static IpcServerChannel ServerChannel;
		/// <summary>
		/// A non-null value marks the listener as already started, so StartListener refuses to
		/// start it twice. TerminateProcess aborts the thread and clears this field.
		/// </summary>
		private Thread ListenerThread;
		private HttpListener Listener;
		/// <summary>
		/// Declared volatile because TerminateProcess writes it while the listener thread and
		/// request callbacks read it. Once it is true, the accept loop exits, pending callbacks
		/// return early and Terminate becomes a no-op.
		/// </summary>
		private volatile bool StopListener = false;
		/// <summary>
		/// Maps a RequestType string to its handler. StartListener fills it and TerminateProcess
		/// clears it. After it is cleared, any request that still reaches ProcessCommand finds no
		/// handler and gets a 400.
		/// </summary>
		private readonly Dictionary<string, RequestHandler> RequestHandlerList = new Dictionary<string, RequestHandler>();

		#region Constructors

		public Linker() {
			// Method intentionally left empty.
		}

		#endregion

		#region Methods

		public static IEnumerable<Connection> GetPrivateVaultConnections(string host)
		{
			return GetConnections(host);
		}

		/// <summary>
		/// If the most recently opened connection still has a remote app open, and it alone
		/// supports the extension and matches host, it is returned and the tracker is told to close
		/// its last connection. In every other case, including zero or several matches, matching
		/// runs over all supported connections instead.
		/// </summary>
		public static IEnumerable<Connection> GetConnections(string host)
		{
			var lastConnection = OpenedConnectionTracker.LastOpenConnection;

			if (lastConnection != null && OpenedConnectionTracker.HasOpenRemoteApp(lastConnection))
			{
				// The inner call keeps the connection only if it has browser-extension support.
				// The outer call then applies the URL matching rules to it.
				var conn = GetConnections(GetConnections(new[] { lastConnection }), host);

				if (conn.Length == 1)
				{
					OpenedConnectionTracker.CloseLastConnection();
					return conn;
				}
			}

			return GetConnections(GetConnections(), host);
		}

		/// <summary>
		/// Does nothing in a terminal-services session or when a channel is already registered.
		/// Failures are logged and not rethrown.
		/// </summary>
		public static void RegisterRemoting(Type t)
		{
			if (ServerChannel != null || SystemUtils.IsRunningInTerminalServices)
			{
				return;
			}

			try
			{
				IDictionary props = new Hashtable();
				props.Add("portName", "RemoteDesktopManager4-HttpBrowserLinkService");
				props.Add("exclusiveAddressUse", "false");
				// A secure channel restricted to the current Windows identity, with impersonation
				// off, limits which local accounts can call the service.
				props.Add("secure", true);
				props["authorizedGroup"] = WindowsIdentity.GetCurrent().Name;
				props["impersonate"] = false;
				props["strictBinding"] = false;

				ServerChannel = new IpcServerChannel(props, null);
				ChannelServices.RegisterChannel(ServerChannel, false);
				// SingleCall mode creates a fresh instance of t to serve each remote call.
				RemotingConfiguration.RegisterWellKnownServiceType(t, "RemoteDesktopManager4-HttpBrowserLinkService", WellKnownObjectMode.SingleCall);
			}
			catch (Exception ex)
			{
				ConnectionLogHelper.LogError(ex, true);
			}
		}

		public void Save(Connection conn)
		{
			ConnectionHelper.SaveConnection(ConnectionHelper.CurrentDataSource, conn, ConnectionDataSourceDestination.Main, true);
		}

		public Connection GetConnectionFromUUID(Guid uuid)
		{
			return ConnectionHelper.FindConnectionById(uuid, null);
		}

		/// <summary>
		/// Returns the user name and password of the single best match for host. Choosing that
		/// match may show a selection dialog. An empty array comes back when nothing matches, the
		/// application is locked or the user cancels.
		/// </summary>
		public string[] GetPublicKeyEntries(string host)
		{
			List<Connection> conns = GetPrivateVaultConnections(host).ToList();
			Connection conn = GetBestConnection(conns);

			if (conn == null)
			{
				return ArrayUtils.Empty;
			}

			return new[] { ConnectionHelper.GetUserName(conn, true), ConnectionHelper.GetPassword(conn, true) };
		}

		/// <summary>
		/// Starts the HTTP listener. It returns false when the listener is already running or
		/// disabled in settings; otherwise it returns whether HttpListener is supported on this OS.
		/// </summary>
		public bool DoKeyExists()
		{
			return this.StartListener();
		}

		/// <summary>
		/// Checking StopListener first means a second call does nothing.
		/// </summary>
		public void Terminate()
		{
			if (this.StopListener)
			{
				return;
			}

			this.TerminateProcess();
		}

		/// <summary>
		/// Pairing handler. Unlike the other handlers, it checks the verifier against cmd.Key, the
		/// key the extension sends itself. Success only shows that the nonce was encrypted with
		/// that key, so the user must also approve the link.
		/// </summary>
		private static void HandlePasswordManagerEntry(Cmd cmd, Response response, Aes aesManaged)
		{
			if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Verbose))
			{
				ConnectionLogHelper.LogMessage("RequestTypeGetEntries");
			}

			if (!CheckRealm(cmd, aesManaged, cmd.Key))
			{
				return;
			}

			bool isUserConfirm = false;
			// isUserConfirm stays false unless the dialog has set it by the time this call
			// returns. A declined prompt ends the request with Success left unset.
			MainThreadDispatcher.RunOnMainThread(
				 () => { isUserConfirm = AppServices.Dialogs.AskQuestion("A browser extension is requesting to be linked with this application. Do you want to allow it?", false); }, false);

			if (!isUserConfirm)
			{
				return;
			}

			// This new id becomes the pairing id. The extension must send it as cmd.Id in every
			// later request so CheckLinkerRealm can look up the stored key.
			Guid id = Guid.NewGuid();

			HttpBrowserLinkerInfo newBrowserLinkInfo = new HttpBrowserLinkerInfo()
			{
				Id = id,
				AesKey = cmd.Key,
				Realm = cmd.Realm
			};

			ConnectionHelper.CurrentDataSource.HttpBrowserLinkerList.Add(newBrowserLinkInfo);

			response.Id = id.ToString();
			response.Success = true;
			response.Version = ProcessProvider.Version;

			// aesManaged already holds the pairing key, set by CheckRealm, so the new nonce's
			// verifier is encrypted with the key the extension supplied.
			InitResponse(response, aesManaged);

			RefreshDataSource();
		}

		/// <summary>
		/// Uses whatever Key and IV aesManaged currently holds, so it only works after CheckRealm
		/// has loaded the pairing key and the request nonce. A wrong key or corrupt data makes
		/// TransformFinalBlock throw.
		/// </summary>
		private static string DecryptStringFromBase64(string cipherText, Aes aesManaged)
		{
			byte[] text = StringUtils.DecodeBase64(cipherText);
			using (var decryptor = aesManaged.CreateDecryptor())
			{
				byte[] result = decryptor.TransformFinalBlock(text, 0, text.Length);
				return System.Text.Encoding.UTF8.GetString(result);
			}
		}

		/// <summary>
		/// Uses the current Key and IV. Once InitResponse has run, the IV is the response nonce,
		/// not the request's.
		/// </summary>
		private static string EncryptStringToBase64(string plainText, Aes aesManaged)
		{
			byte[] toEncrypt = Encoding.UTF8.GetBytes(plainText);
			using (var encryptor = aesManaged.CreateEncryptor())
			{
				byte[] result = encryptor.TransformFinalBlock(toEncrypt, 0, toEncrypt.Length);

				return StringUtils.EncodeBase64(result);
			}
		}

		/// <summary>
		/// Resolves the page URL from the request and returns the matching connections. SubmitUrl
		/// is preferred, with Url as the fallback. If decrypting Url fails, an empty array is
		/// returned.
		/// </summary>
		private static Connection[] GetConnections(Cmd cmd, Aes aesManaged)
		{
			if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Verbose))
			{
				ConnectionLogHelper.LogMessage("GetConnections");
			}

			string realm = null;

			var list = new List<Connection>();

			string url = null;

			// A missing or undecryptable SubmitUrl is ignored, leaving url null so the Url field
			// is tried next.
			try
			{
				url = DecryptStringFromBase64(cmd.SubmitUrl, aesManaged);
			}
			catch
			{
				// ignored
			}

			try
			{
				if (string.IsNullOrEmpty(url))
				{
					url = DecryptStringFromBase64(cmd.Url, aesManaged);
				}

				// The host and port computed here are only used for the verbose log.
				string host = GetHost(url);
				int port = GetPortFromUri(url);

				if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Verbose))
				{
					ConnectionLogHelper.LogMessage(string.Format("Url : {0}\nSubmitUrl : {1}\nPort : {2}", url, host, port));
				}
			}
			catch
			{
				return list.ToArray();
			}

			// This decryption is not guarded, so a corrupt Realm throws up to ProcessCommand,
			// which answers 400.
			if (cmd.Realm != null)
			{
				realm = DecryptStringFromBase64(cmd.Realm, aesManaged);

				if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Verbose))
				{
					ConnectionLogHelper.LogMessage(string.Format("Realm : {0}", realm));
				}
			}

			// The whole decrypted URL is passed on, not just its host, so the matching step can
			// use the scheme, port and path.
			list = GetConnections(url).ToList();

			if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Verbose))
			{
				ConnectionLogHelper.LogMessage(string.Format("Num of matches : {0}", list.Count));
			}

			return list.ToArray();
		}

		private static string GetHost(string url)
		{
			string host = url;
			try
			{
				var uri = new Uri(url);
				host = uri.Host;
			}
			catch
			{
				// ignored
			}

			return host;
		}

		/// <summary>
		/// Matches the lowercased request URL against each connection's URL field. Despite its
		/// name, currentHost holds the full URL, and finalHost and finalPort are taken from it. A
		/// null or empty input, or one with no host, gives an empty result.
		/// </summary>
		private static Connection[] GetConnections(IEnumerable<Connection> conns, string host)
		{
			if (string.IsNullOrEmpty(host))
			{
				return new Connection[0];
			}

			string currentHost = host.ToLower();

			string finalHost = GetHost(currentHost);
			int finalPort = GetPortFromUri(currentHost);

			if (string.IsNullOrEmpty(finalHost))
			{
				return new Connection[0];
			}

			List<Connection> temp = new List<Connection>();
			foreach (Connection conn in conns)
			{
				Connection newConn = VariableExpander.ExpandConnection(true, false, conn, 0);
				temp.Add(newConn);
			}

			var finalConns = conns
				.Select(conn =>
					new
						{
							Connection = conn,
							Url = (string.IsNullOrEmpty(conn.WebBrowserUrl) ? conn.DataEntry.Url : conn.WebBrowserUrl).ToLower()
						})
				.Where(conn => conn.Url.Contains(finalHost) || conn.Connection.DataEntry.WebUrlUseRegularExpression || conn.Connection.DataEntry.UrlUseRegularExpression || conn.Connection.Web.UseRegularExpression)
				.ToList()
				.Select(conn =>
					new
						{
							Connection = conn.Connection,
							Url = conn.Url,
							Split = conn.Url.Split(';').Select(s => s.Trim())
						})
				.Select(item => new
					{
						Connection = item.Connection,
						Urls = item.Split.Where(s => !string.IsNullOrEmpty(s)).Select(s => s.StartsWith("*") || s.StartsWith(".") ? s.Substring(1) : s).ToList(),
						Exact = item.Split.Where(s => s.StartsWith("*")).Select(s => s.Substring(1)).ToList(),
						Ignores = item.Split.Where(s => s.StartsWith(".")).Select(s => s.Substring(1)).ToList(),
						IsRegex = item.Connection.DataEntry.WebUrlUseRegularExpression || item.Connection.DataEntry.UrlUseRegularExpression || item.Connection.Web.UseRegularExpression
					})
				.ToList()
				.Select(item => new
					{
						match = item,
						Urls = item.Urls.Select(s => new
							{
								Host = item.IsRegex ? GetRegexPattern(item.Connection, s) : GetHost(s),
								Port = item.IsRegex ? 0 : GetPortFromUri(s)
							})
					})
				.Where(item => item.Urls.Any(url => item.match.IsRegex ? VerifyMatch(item.match.Connection, url.Host, currentHost, finalHost) : url.Host == finalHost && url.Port == finalPort))
				.Select(item => item.match)
				.ToList()
				.Where(item => item.Exact.Any() ? (item.IsRegex ? item.Exact.Any(i => Regex.IsMatch(currentHost, i)) : item.Exact.Any(currentHost.Contains)) : true)
				.ToList()
				.Where(item => item.IsRegex ? !item.Ignores.Any(i => Regex.IsMatch(currentHost, i)) : !item.Ignores.Any(currentHost.Contains))
				.ToList()
				.Select(item => item.Connection)
				.ToArray();

			return finalConns;
		}

		private static int GetPortFromUri(string url)
		{
			try
			{
				Uri uri = new Uri(url);
				if (!uri.IsDefaultPort)
				{
					return uri.Port;
				}

				return -1;
			}
			catch { }

			return PathUtils.ToInt32(url, -1);
		}

		/// <summary>
		/// For web browser connections every URL entry is replaced by the connection's single
		/// configured expression. Other types use the entry text itself as the pattern.
		/// </summary>
		private static string GetRegexPattern(Connection conn, string value)
		{
			string pattern = conn.ConnectionType == ConnectionType.WebBrowser ? conn.Web.RegularExpression : value;
			return pattern;
		}

		/// <summary>
		/// Null values and values equal to their default are left out of the JSON. For example, a
		/// Count of 0 or a null Error does not appear in the response.
		/// </summary>
		private static Newtonsoft.Json.JsonSerializer GetSerializer()
		{
			var serializer = Newtonsoft.Json.JsonSerializer.Create(new JsonSerializerSettings
			{
				DefaultValueHandling = DefaultValueHandling.Ignore,
				NullValueHandling = NullValueHandling.Ignore
			});

			return serializer;
		}

		private static void RefreshDataSource()
		{
			MainThreadDispatcher.RunOnMainThread(() => AppServices.Dialogs.RefreshConnections(false), false);
		}

		/// <summary>
		/// With the prefix-equal compare type the pattern is tested against the full URL; otherwise
		/// it is tested against the host alone. IsMatch is unanchored, so a pattern such as "site"
		/// matches any text that contains it.
		/// </summary>
		private static bool VerifyMatch(Connection conn, string pattern, string url, string host)
		{
			bool isWebAccount = IsAWebBrowserConnection(conn);

			string regexpHost = isWebAccount ? url : host;

			var match = Regex.IsMatch(regexpHost, pattern);

			return match;
		}

		/// <summary>
		/// Takes the flattened connection list and adds the admin-override connections when they
		/// are loaded and private-vault access is not disabled. It then keeps only entries that
		/// support the browser extension.
		/// </summary>
		private static Connection[] GetConnections()
		{
			var conns = ConnectionHelper.FlattenedConnections.ToList();

			if (!AppConfig.ActionQueueSettings.DisableHttpLinkerPrivateVault && AdminOverrides.IsLoaded)
			{
				conns = conns.Concat(AdminOverrides.ActiveConnections).ToList();
			}

			return GetConnections(conns);
		}

		private static Connection[] GetConnections(IEnumerable<Connection> conns)
		{
			return conns.Where(IsSupportingBrowserExtension).ToArray();
		}

		/// <summary>
		/// Generates a fresh random IV and sends it as the Nonce. The Verifier is that base64 nonce
		/// encrypted with the pairing key under the same IV, mirroring the check CheckRealm applies
		/// to requests. The new IV stays in aesManaged, so every field the handler encrypts
		/// afterwards uses it.
		/// </summary>
		private static void InitResponse(Response response, Aes aesManaged)
		{
			aesManaged.GenerateIV();
			response.Nonce = StringUtils.EncodeBase64(aesManaged.IV);
			response.Verifier = EncryptStringToBase64(response.Nonce, aesManaged);
		}

		/// <summary>
		/// Returns true when the prefix-equal compare type is set: the web setting for web browser
		/// connections, or either the account or web setting for credentials. Other types return
		/// false, which makes VerifyMatch test regexes against the host only.
		/// </summary>
		private static bool IsAWebBrowserConnection(Connection conn)
		{
			if (conn.ConnectionType == ConnectionType.WebBrowser)
			{
				return conn.Web.BrowserExtensionLinkerCompareType == BrowserExtensionLinkerCompareType.PrefixEqual;
			}
			else if (conn.ConnectionType == ConnectionType.Credential)
			{
				return conn.DataEntry.BrowserExtensionLinkerCompareTypeAccount == BrowserExtensionLinkerCompareType.PrefixEqual
					|| conn.DataEntry.BrowserExtensionLinkerCompareTypeWeb == BrowserExtensionLinkerCompareType.PrefixEqual;
			}

			return false;
		}

		/// <summary>
		/// The request proves it holds realmKey when its Verifier, decrypted with that key and the
		/// request's Nonce as IV, equals the Nonce text itself. As a side effect the key and IV
		/// stay loaded in aesManaged, which later field decryption relies on.
		/// </summary>
		private static bool CheckRealm(Cmd cmd, Aes aesManaged, string realmKey)
		{
			if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Verbose))
			{
				ConnectionLogHelper.LogMessage("CheckRealm");
			}

			// An empty key is rejected before aesManaged is changed.
			if (String.IsNullOrEmpty(realmKey))
			{
				return false;
			}

			bool valid = false;

			// Decoding and key or IV assignment happen outside the try block. Failures there
			// propagate to ProcessCommand, which answers 400; only a failed decryption yields
			// false.
			var bytes = StringUtils.DecodeBase64(cmd.Verifier);
			aesManaged.Key = StringUtils.DecodeBase64(realmKey);
			aesManaged.IV = StringUtils.DecodeBase64(cmd.Nonce);

			using (ICryptoTransform transform = aesManaged.CreateDecryptor())
			{
				try
				{
					byte[] b = transform.TransformFinalBlock(bytes, 0, bytes.Length);
					var result = Encoding.UTF8.GetString(b);

					valid = result == cmd.Nonce;
				}
				catch (CryptographicException)
				{
				}
			}
			
			if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Verbose))
			{
				ConnectionLogHelper.LogMessage(string.Format("CrealRealmvalid : {0}", valid));
			}

			return valid;
		}

		/// <summary>
		/// Looks up the stored pairing by cmd.Id and checks the request against its key. An unknown
		/// id returns false, while a null or malformed id makes the Guid constructor throw, which
		/// ends in a 400.
		/// </summary>
		private static bool CheckLinkerRealm(Cmd cmd, Aes aesManaged)
		{
			var linkerInfo = ConnectionHelper.CurrentDataSource.FindHttpBrowserLinkerInfo(new Guid(cmd.Id));

			if (linkerInfo == null)
			{
				return false;
			}

			return CheckRealm(cmd, aesManaged, linkerInfo.AesKey);
		}

		/// <summary>
		/// A credential qualifies when it has a Web connection type with web-extension support
		/// enabled, or a Direct type with extension support enabled. A web browser connection
		/// qualifies when its own extension flag is set; no other type qualifies.
		/// </summary>
		private static bool IsSupportingBrowserExtension(Connection conn)
		{
			if (conn.ConnectionType == ConnectionType.Credential)
			{
				if (conn.DataEntry.ConnectionTypes.Any(c => c.DataEntryConnectionType == DataEntryConnectionType.Web) && conn.DataEntry.WebEnableWebBrowserExtension)
				{
					return true;
				}

				if (conn.DataEntry.ConnectionTypes.Any(c => c.DataEntryConnectionType == DataEntryConnectionType.Direct) && conn.DataEntry.EnableWebBrowserExtension)
				{
					return true;
				}
			}

			return conn.ConnectionType == ConnectionType.WebBrowser && conn.Web.EnableWebBrowserExtension;
		}

		/// <summary>
		/// The handler map is cleared first so requests already in flight find no handler. Setting
		/// StopListener then ends the accept loop and makes new callbacks return early. Aborting
		/// the thread raises ThreadAbortException inside it; ListenerThreadStart catches it, but
		/// the runtime re-raises it at the end of the catch, so the thread still ends. Any error is
		/// logged.
		/// </summary>
		private void TerminateProcess()
		{
			try
			{
				this.RequestHandlerList.Clear();

				this.StopListener = true;
				if (this.Listener != null)
				{
					Listener.Abort();
				}

				if (this.ListenerThread != null)
				{
					this.ListenerThread.Abort();
					this.ListenerThread = null;
				}
			}
			catch (Exception ex)
			{
				ConnectionLogHelper.LogError(ex, true);
			}
		}

		/// <summary>
		/// Runs once per accepted request as the BeginGetContext callback. If the data source is
		/// not ready, it answers an empty 503. A JSON error gives a 400 carrying the exception
		/// text. Otherwise the handler's Response is serialized as the body. A handler that rejects
		/// the request by returning early still produces a serialized Response, just without
		/// Success set.
		/// </summary>
		private void ListnerCallBack(IAsyncResult result)
		{
			if (StopListener)
			{
				return;
			}

			var listener = (HttpListener)result.AsyncState;

			HttpListenerContext context = listener.EndGetContext(result);
			HttpListenerRequest request = context.Request;
			HttpListenerResponse response = context.Response;

			if (ConnectionHelper.IsReady)
			{
				var writer = new System.IO.StringWriter();

				// The writer is still empty here, so any path ending in INFO gets an empty 200
				// text/html response. It can serve as a liveness check that needs no pairing.
				if (request.Url.AbsolutePath.ToUpperInvariant().EndsWith("INFO"))
				{
					response.ContentType = "text/html;charset=utf-8";

					byte[] buf = System.Text.Encoding.UTF8.GetBytes(writer.ToString());

					response.ContentLength64 = (long)buf.Length;
					response.OutputStream.Write(buf, 0, buf.Length);
					response.OutputStream.Close();
					response.Close();

					return;
				}

				var serializer = GetSerializer();

				Cmd cmd = null;

				// Status defaults to 200 before deserializing. A JSON error or ProcessCommand may
				// change it to 400.
				response.StatusCode = 200;

				using (var reader = new JsonTextReader(new StreamReader(request.InputStream)))
				{
					try
					{
						cmd = serializer.Deserialize<Cmd>(reader);
					}
					catch (JsonSerializationException ex)
					{
						byte[] buf = Encoding.UTF8.GetBytes(ex + string.Empty);
						response.StatusCode = 400;
						response.ContentLength64 = (long)buf.Length;

						response.OutputStream.Write(buf, 0, buf.Length);
					}
				}

				Response res = null;
				if (cmd != null)
				{
					res = ProcessCommand(cmd, response);
				}

				response.ContentType = "application/json;charset=utf-8";
				if (res != null)
				{
					serializer.Serialize(writer, res);

					byte[] buf = Encoding.UTF8.GetBytes(writer.ToString());
					response.ContentLength64 = (long)buf.Length;
					response.OutputStream.Write(buf, 0, buf.Length);
				}
			}
			else
			{
				response.StatusCode = 503;
			}

			System.IO.Stream output = response.OutputStream;
			output.Close();
			response.Close();
		}

		/// <summary>
		/// Lists every supported connection without URL matching. It sends names, logins, ids and
		/// HTML element names but no passwords. Where GetCredentialInfo returns an empty blob,
		/// Login is null and is sent as an encrypted empty string.
		/// </summary>
		private void HandleGetAllEntries(Cmd cmd, Response response, Aes aesManaged)
		{
			if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Verbose))
			{
				ConnectionLogHelper.LogMessage(StringTable.ReadString(65248));
			}

			if (!CheckLinkerRealm(cmd, aesManaged))
			{
				return;
			}

			List<Connection> conns = GetConnections().ToList();

			foreach (Connection conn in conns)
			{
				string name = conn.Name;

				PMBlob pmc = GetCredentialInfo(conn);
				string uuid = StringUtils.ToHexString(conn.ID);

				var entry = new Entry
				{
					Name = name,
					Login = pmc.Username,
					Uuid = uuid,
					PasswordHtmlElementName = pmc.PasswordElementName,
					UsernameHtmlElementName = pmc.UsernameElementName,
					SubmitHtmlElementName = pmc.SubmitElementName,
					DomainHtmlElementName = pmc.DomainElementName,
					CustomJavascript = pmc.CustomJavaScript
				};

				response.Entries.Add(entry);
			}

			response.Success = true;
			response.Id = cmd.Id;

			// InitResponse must run before the encryption loop so the fields are encrypted under
			// the response nonce the extension receives.
			InitResponse(response, aesManaged);

			foreach (Entry entry in response.Entries)
			{
				entry.Name = EncryptStringToBase64(entry.Name, aesManaged);
				entry.Login = EncryptStringToBase64(entry.Login ?? string.Empty, aesManaged);
				entry.Uuid = EncryptStringToBase64(entry.Uuid, aesManaged);
			}
		}

		/// <summary>
		/// When GetCommentPlaceholder reports its out flag as set, an empty blob with all values
		/// null is returned. Otherwise the returned string goes to SetWebNote, and the values are
		/// read from a clone of the connection. A credential uses its web fields when any
		/// connection type info is Web, and its direct fields otherwise. A web browser connection
		/// uses its Web settings. Any other type gets an empty blob.
		/// </summary>
		private PMBlob GetCredentialInfo(Connection conn)
		{
			bool isWebAccount;
			string publicKey = ConnectionHelper.GetCommentPlaceholder(conn, out isWebAccount);
			if (isWebAccount)
			{
				return new PMBlob();
			}

			ConnectionRegistry.SetWebNote(conn, publicKey);
			conn = ConnectionHelper.CloneConnection(conn, true, false, false, true, true);

			var pmBlob = new PMBlob();

			switch (conn.ConnectionType)
			{
				case ConnectionType.Credential:
					bool useWeb = conn.DataEntry.ConnectionTypeInfos.Any(c => c.DataEntryConnectionType == DataEntryConnectionType.Web);
					pmBlob.Username = useWeb ? conn.DataEntry.WebUserName : conn.DataEntry.UserName;
					pmBlob.Password = useWeb ? conn.DataEntry.WebPassword : conn.DataEntry.Password;
					pmBlob.Domain = useWeb ? conn.DataEntry.WebDomain : conn.DataEntry.Domain;
					pmBlob.UsernameElementName = useWeb ? conn.DataEntry.WebUsernameHtmlElementName : conn.DataEntry.UsernameHtmlElementName;
					pmBlob.PasswordElementName = useWeb ? conn.DataEntry.WebPasswordHtmlElementName : conn.DataEntry.PasswordHtmlElementName;
					pmBlob.SubmitElementName = useWeb ? conn.DataEntry.WebSubmitHtmlElementName : conn.DataEntry.SubmitHtmlElementName;
					pmBlob.DomainElementName = useWeb ? conn.DataEntry.WebDomainHtmlElementName : conn.DataEntry.DomainHtmlElementName;
					pmBlob.CustomJavaScript = conn.DataEntry.CustomJavaScript;
					break;
				case ConnectionType.WebBrowser:
					pmBlob.Username = conn.Web.UserName;
					pmBlob.Password = conn.Web.Password;
					pmBlob.Domain = conn.Web.Domain;
					pmBlob.UsernameElementName = conn.Web.UserNameControlId;
					pmBlob.PasswordElementName = conn.Web.PasswordControlId;
					pmBlob.SubmitElementName = conn.Web.SubmitControlId;
					pmBlob.DomainElementName = conn.Web.DomainControlId;
					pmBlob.CustomJavaScript = conn.Web.CustomJavaScript;
					break;
			}

			return pmBlob;
		}

		/// <summary>
		/// Reports only how many connections would be offered, 0 or 1, after best-match selection,
		/// which may prompt the user. Success is set before matching, so zero matches is still a
		/// successful reply.
		/// </summary>
		private void HandleGetConnections(Cmd cmd, Response response, Aes aesManaged)
		{
			if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Verbose))
			{
				ConnectionLogHelper.LogMessage(StringTable.ReadString(65287));
			}

			if (!CheckLinkerRealm(cmd, aesManaged))
			{
				return;
			}

			response.Success = true;
			response.Id = cmd.Id;

			var conns = GetConnections(cmd, aesManaged);
			var conn = this.GetBestConnection(conns);

			if (conn == null)
			{
				conns = new Connection[0];
			}
			else
			{
				conns = new[] { conn };
			}

			response.Count = conns?.Length ?? 0;

			InitResponse(response, aesManaged);
		}

		/// <summary>
		/// Returns at most one entry, including its password, for the best match to the requested
		/// URL. When nothing matches, or the user cancels or the application is locked, Success
		/// stays unset and no nonce or verifier is added.
		/// </summary>
		private void HandleGetCredentials(Cmd cmd, Response response, Aes aesManaged)
		{
			if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Verbose))
			{
				ConnectionLogHelper.LogMessage(StringTable.ReadString(65330));
			}

			if (!CheckLinkerRealm(cmd, aesManaged))
			{
				return;
			}

			var conns = GetConnections(cmd, aesManaged);
			var connection = this.GetBestConnection(conns);

			conns = connection == null 
				? new Connection[0]
				: new[] { connection };

			if (conns.Length > 0)
			{
				foreach (Connection conne in conns)
				{
					string name = conne.Name;

					PMBlob pmCredential = GetCredentialInfo(conne);

					string uuid = StringUtils.ToHexString(conne.ID);
					Entry entry = new Entry
					{
						Name = name,
						Login = pmCredential.Username,
						Password = pmCredential.Password,
						Uuid = uuid,
						UsernameHtmlElementName = pmCredential.UsernameElementName,
						SubmitHtmlElementName = pmCredential.SubmitElementName,
						PasswordHtmlElementName = pmCredential.PasswordElementName,
						DomainHtmlElementName = pmCredential.DomainElementName,
						Domain = pmCredential.Domain,
						CustomJavascript = pmCredential.CustomJavaScript
					};

					response.Entries.Add(entry);
				}

				response.Success = true;
				response.Id = cmd.Id;

				InitResponse(response, aesManaged);

				// Only Name, Login, Uuid and Password are encrypted; Domain, the element names and
				// the script are sent as read. Null logins and passwords are encrypted as empty
				// strings.
				foreach (Entry entry in response.Entries)
				{
					entry.Name = EncryptStringToBase64(entry.Name, aesManaged);
					entry.Login = EncryptStringToBase64(entry.Login ?? string.Empty, aesManaged);
					entry.Uuid = EncryptStringToBase64(entry.Uuid, aesManaged);
					entry.Password = EncryptStringToBase64(entry.Password ?? string.Empty, aesManaged);
				}
			}
		}

		/// <summary>
		/// Returns null when the application is locked or the list is empty. A single candidate is
		/// returned without asking. With several, the user picks one in a dialog on the main
		/// thread, and null means nothing was chosen. Every returned connection is logged as sent
		/// to the extension.
		/// </summary>
		private Connection GetBestConnection(IEnumerable<Connection> connections)
		{
			if (LockManager.IsLocked)
			{
				return null;
			}

			var conns = connections.ToList();

			var count = conns.ToArray().Count();

			if (count == 0)
			{
				return null;
			}

			Connection bestConn = null;

			if (count == 1)
			{
				bestConn = conns.First();
				ConnectionLogHelper.LogCredentialsSentToPlugin(bestConn);
				return bestConn;
			}
			else
			{
				MainThreadDispatcher.RunOnMainThread(
					 () => { bestConn = AppServices.Dialogs.SelectConnection(conns.ToArray()); }, false);

				if (bestConn != null)
				{
					ConnectionLogHelper.LogCredentialsSentToPlugin(bestConn);
				}
				return bestConn;
			}
		}

		/// <summary>
		/// Returns every match for the URL without prompting the user. A match whose user name and
		/// password are both empty is skipped. If every match is skipped, the reply still succeeds
		/// with an empty entry list; a lock or zero matches leaves Success unset.
		/// </summary>
		private void HandleGetAllCredentials(Cmd cmd, Response response, Aes aesManaged)
		{
			if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Verbose))
			{
				ConnectionLogHelper.WriteDebugLog(StringTable.ReadString(65363), DebugLevel.Verbose, false);
			}

			if (!CheckLinkerRealm(cmd, aesManaged))
			{
				return;
			}

			if (LockManager.IsLocked)
			{
				return;
			}

			var conns = GetConnections(cmd, aesManaged);

			if (conns.Length > 0)
			{
				foreach (Connection conne in conns)
				{
					string name = conne.Name;

					PMBlob pmCredential = GetCredentialInfo(conne);

					if (string.IsNullOrEmpty(pmCredential.Username) && string.IsNullOrEmpty(pmCredential.Password))
					{
						continue;
					}

					string uuid = StringUtils.ToHexString(conne.ID);
					Entry entry = new Entry
					{
						Name = name,
						Login = pmCredential.Username,
						Password = pmCredential.Password,
						Uuid = uuid,
						UsernameHtmlElementName = pmCredential.UsernameElementName,
						SubmitHtmlElementName = pmCredential.SubmitElementName,
						PasswordHtmlElementName = pmCredential.PasswordElementName,
						DomainHtmlElementName = pmCredential.DomainElementName,
						Domain = pmCredential.Domain,
						CustomJavascript = pmCredential.CustomJavaScript
					};

					response.Entries.Add(entry);
				}

				response.Success = true;
				response.Id = cmd.Id;

				InitResponse(response, aesManaged);

				foreach (Entry entry in response.Entries)
				{
					entry.Name = EncryptStringToBase64(entry.Name, aesManaged);
					entry.Login = EncryptStringToBase64(entry.Login ?? string.Empty, aesManaged);
					entry.Uuid = EncryptStringToBase64(entry.Uuid, aesManaged);
					entry.Password = EncryptStringToBase64(entry.Password ?? string.Empty, aesManaged);
				}
			}
		}

		/// <summary>
		/// Each request gets its own AES instance in CBC mode with PKCS7 padding. Its key and IV
		/// are filled in by the handler's realm check and discarded when this method returns. An
		/// unknown or null request type, or any exception thrown by a handler, sets Error and an
		/// HTTP 400.
		/// </summary>
		private Response ProcessCommand(Cmd cmd, HttpListenerResponse httpResponse)
		{
			var response = new Response(cmd.RequestType);

			using (var aesManaged = new AesManaged())
			{
				aesManaged.Mode = CipherMode.CBC;
				aesManaged.Padding = PaddingMode.PKCS7;

				RequestHandler handler;
				if (cmd.RequestType != null && RequestHandlerList.TryGetValue(cmd.RequestType, out handler) && handler != null)
				{
					try
					{
						handler(cmd, response, aesManaged);
					}
					catch (Exception ex)
					{
						response.Error = ex + string.Empty;
						httpResponse.StatusCode = 400;
					}
				}
				else
				{
					response.Error = StringTable.ReadString(65402) + cmd.RequestType;
					httpResponse.StatusCode = 400;
				}
			}

			return response;
		}

		/// <summary>
		/// HttpListenerException and ThreadAbortException are swallowed because they are raised
		/// when the listener is stopped or its thread aborted. Any other failure is shown to the
		/// user as an error.
		/// </summary>
		private void OnListenerCallBack(IAsyncResult result)
		{
			try
			{
				ListnerCallBack(result);
			}
			catch (HttpListenerException)
			{
			}
			catch (ThreadAbortException)
			{
			}
			catch (Exception ex)
			{
				AppServices.Dialogs.ShowError(ErrorMessages.RequestHandlerFailed + ex, false);
			}
		}

		/// <summary>
		/// Issues one BeginGetContext at a time and waits for it to complete before starting the
		/// next. StopListener is checked between accepts. Listener errors are reported, and the
		/// loop keeps running.
		/// </summary>
		private void ListenerThreadStart()
		{
			while (!StopListener)
			{
				try
				{
					IAsyncResult result = Listener.BeginGetContext(OnListenerCallBack, Listener);
					bool signaled = result.AsyncWaitHandle.WaitOne();
					result.AsyncWaitHandle.Close();
				}
				catch (ThreadInterruptedException)
				{
				}
				catch (ThreadAbortException)
				{
				}
				catch (HttpListenerException e)
				{
					AppServices.Dialogs.ShowError(ErrorMessages.UnableToPprocessRequest + e, false);
				}
			}
		}

		/// <summary>
		/// Requires permission to add entries and a valid pairing. With a Uuid, it updates an
		/// existing entry. Without one, it creates a new credential. Url, Login and Password are
		/// decrypted unguarded, so a missing or corrupt value throws and ends in a 400.
		/// </summary>
		private void HandleSaveCredentials(Cmd cmd, Response response, Aes aesManaged)
		{
			if (!SecurityContext.CanAdd)
			{
				if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Verbose))
				{
					ConnectionLogHelper.WriteDebugLog(StringTable.ReadString(65437), DebugLevel.Verbose, false);
				}

				return;
			}

			if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Verbose))
			{
				ConnectionLogHelper.WriteDebugLog(RequestType.SaveCredentials, DebugLevel.Verbose, false);
			}

			if (!CheckLinkerRealm(cmd, aesManaged))
			{
				return;
			}

			Connection conn = null;
			string credentialConnectionId = null;
			string destinationGroup = null;
			Guid? destination = null;
			string url = GetHost(DecryptStringFromBase64(cmd.Url, aesManaged));
			string submiUrl = null;
			string host = url;

			if (cmd.SubmitUrl != null)
			{
				submiUrl = GetHost(DecryptStringFromBase64(cmd.SubmitUrl, aesManaged));
			}

			string realm = null;

			if (cmd.Realm != null)
			{
				realm = DecryptStringFromBase64(cmd.Realm, aesManaged);
			}

			string login = DecryptStringFromBase64(cmd.Login, aesManaged);
			string password = DecryptStringFromBase64(cmd.Password, aesManaged);

			if (cmd.DestinationGroup != null)
			{
				destinationGroup = DecryptStringFromBase64(cmd.DestinationGroup, aesManaged);
			}
			if (cmd.Uuid != null)
			{
				credentialConnectionId = DecryptStringFromBase64(cmd.Uuid, aesManaged);
				// The Uuid holds the hex text produced by ToHexString(conn.ID) in earlier replies.
				// It must decode to exactly 16 bytes for the Guid constructor.
				var arr = StringUtils.HexStringToByteArray(credentialConnectionId);
				destination = new Guid(arr);
			}

			if (credentialConnectionId != null)
			{
				conn = GetConnectionFromUUID(destination.Value);
				PMBlob pConn = GetCredentialInfo(conn);

				string dbUserName = pConn.Username;
				string dbPassword = pConn.Password;

				// The stored entry changes only when the login or password differs. Entries whose
				// credentials come from another connection are not edited; a warning is shown
				// instead.
				if (dbUserName != login || dbPassword != password)
				{
					if (string.IsNullOrEmpty(conn.DataEntry.CredentialConnectionID))
					{
						bool isUserlConfirm = AppServices.Dialogs.AskQuestion(string.Format(ErrorMessages.DoYouWantToUpdateTheInformationInXY, host, dbUserName), false);

						if (isUserlConfirm)
						{
							conn.HostUserName = login;
							conn.HostPassword = password;

							ConnectionRegistry.SetWebNote(conn, null);
							ConnectionHelper.SaveConnection(ConnectionHelper.CurrentDataSource, conn, ConnectionDataSourceDestination.Main, true);

							RefreshDataSource();
						}
					}
					else
					{
						AppServices.Dialogs.ShowWarning(ErrorMessages.YouCantUpdateThisTypeOfCredentials);
					}
				}
			}
			else
			{
				conn = ConnectionHelper.CreateConnection(ConnectionType.Credential, false);

				var temp = new List<DataEntryConnectionTypeInfo>();
				DataEntryConnectionTypeInfo info = new DataEntryConnectionTypeInfo(DataEntryConnectionType.Direct, string.Empty);
				temp.Add(info);
				conn.DataEntry.ConnectionTypeInfos = temp.ToArray();
				conn.Name = host + " - " + login;
				conn.DataEntry.Url = host;
				conn.DataEntry.UserName = login;
				conn.DataEntry.Password = password;
				conn.Group = destinationGroup;

				if (submiUrl != null && host != submiUrl || realm != null)
				{
					// When a realm is supplied, the stored pairing's realm is updated to match it.
					if (realm != null)
					{
						HttpBrowserLinkerInfo linkInfo = ConnectionHelper.CurrentDataSource.FindHttpBrowserLinkerInfo(new Guid(cmd.Id));
						
						if (linkInfo != null)
						{
							if (linkInfo.Realm != realm)
							{
								linkInfo.Realm = realm;
							}
						}
					}
				}

				Save(conn);

				RefreshDataSource();
			}

			response.Success = true;
			response.Id = cmd.Id;

			InitResponse(response, aesManaged);
		}

		/// <summary>
		/// Refuses a second start and a start disabled in settings. The return value is
		/// HttpListener.IsSupported; a failure inside the try goes to HandleThreadAbort and does
		/// not change it.
		/// </summary>
		private bool StartListener()
		{
			if (ListenerThread != null)
			{
				return false;
			}

			if (AppConfig.ActionQueueSettings.DisableHttpLinker)
			{
				ConnectionLogHelper.LogError(ErrorMessages.TheNETHttpListenerIsDisabledInYourRDMOptions);
				return false;
			}

			bool supported = HttpListener.IsSupported;

			if (supported)
			{
				try
				{
					RequestHandlerList.Add(RequestType.GetInfo, HandleGetInfo);
					RequestHandlerList.Add(RequestType.GetEntries, HandlePasswordManagerEntry);
					RequestHandlerList.Add(RequestType.GetCredentials, HandleGetCredentials);
					RequestHandlerList.Add(RequestType.GetAllCredentials, HandleGetAllCredentials);
					RequestHandlerList.Add(RequestType.GetConnections, HandleGetConnections);
					RequestHandlerList.Add(RequestType.GetAllEntries, HandleGetAllEntries);
					RequestHandlerList.Add(RequestType.SaveCredentials, HandleSaveCredentials);

					Listener = new HttpListener();
					Listener.Prefixes.Add("http://127.0.0.1:" + AppConfig.ActionQueueSettings.BrowserExtensionPort + "/");

					Listener.Start();

					if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Verbose))
					{
						ConnectionLogHelper.LogMessage(string.Format(
							 "Url : {0}",
							 Listener.Prefixes.FirstOrDefault()));
					}

					ListenerThread = new Thread(ListenerThreadStart);
					ListenerThread.Start();

					if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Verbose))
					{
						ConnectionLogHelper.LogMessage("ListenerThreadStarted");
					}
				}
				catch (Exception ex)
				{
					ConnectionLogHelper.HandleThreadAbort(ex);
				}
			}
			else
			{
				ConnectionLogHelper.LogError(ErrorMessages.TheNETHttpListenerIsNotSupportedOnYourOS);
			}

			return supported;
		}

		/// <summary>
		/// A ping that requires a valid pairing and returns the application version with a fresh
		/// nonce and verifier.
		/// </summary>
		private void HandleGetInfo(Cmd cmd, Response response, Aes aesManaged)
		{
			if (!CheckLinkerRealm(cmd, aesManaged))
			{
				if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Verbose))
				{
					ConnectionLogHelper.LogMessage(StringTable.ReadString(65845));
				}

				return;
			}

			if (AppConfig.ActionQueueSettings.IsDebugLevelEnabled(DebugLevel.Verbose))
			{
				ConnectionLogHelper.LogMessage("GetInfo");
			}

			response.Success = true;
			response.Id = cmd.Id;
			response.Version = ProcessProvider.Version;

			InitResponse(response, aesManaged);
		}

		#endregion

		/// <summary>
		/// Holds the credential values and HTML element names copied from one connection. Every
		/// value is null when GetCredentialInfo returns a fresh blob.
		/// </summary>
		private class PMBlob
		{
			public string CustomJavaScript { get; set; }

			public string Domain { get; set; }

			public string DomainElementName { get; set; }

			public string Password { get; set; }

			public string PasswordElementName { get; set; }

			public string SubmitElementName { get; set; }

			public string Username { get; set; }

			public string UsernameElementName { get; set; }
		}
	}
}
