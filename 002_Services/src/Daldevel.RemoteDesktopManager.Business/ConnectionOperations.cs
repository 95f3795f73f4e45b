using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using App.Connections;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Reading and writing entries files (&lt;ArrayOfConnection&gt;, optionally encrypted with a password),
	/// importing entries from text, and reading a Remote Desktop (.rdp) file into an entry.
	/// </summary>
	public static class ConnectionOperations
	{
		#region Constants

		/// <summary>Starts the text of an entries file encrypted with a password.</summary>
		private const string EncryptedMarker = "RDMENCRYPTED1:";
		private const int SaltSize = 16;
		private const int KeyIterations = 10000;

		#endregion

		#region Fields

		private static XmlSerializer serializer;
		private static readonly object serializerLock = new object();

		#endregion

		#region Writing

		/// <summary>Writes entries to a file.</summary>
		/// <param name="fileName">The file.</param>
		/// <param name="connections">The entries.</param>
		/// <param name="includeCredentials">Keep the passwords; false writes the entries without them.</param>
		/// <param name="includePasswordHistory">Keep the former passwords.</param>
		/// <param name="indent">Write the XML indented.</param>
		/// <param name="password">When set, the file is encrypted with it.</param>
		/// <param name="changeIds">Give the entries written new ids.</param>
		public static void SaveToFile(string fileName, Connection[] connections, bool includeCredentials, bool includePasswordHistory, bool indent, SecureString password, bool changeIds)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				throw new ArgumentNullException("fileName");
			}

			string text = ToText(connections, includeCredentials, includePasswordHistory, indent, changeIds);
			string plainPassword = ToPlainText(password);
			if (!string.IsNullOrEmpty(plainPassword))
			{
				text = Encrypt(text, plainPassword);
			}

			string folder = Path.GetDirectoryName(Path.GetFullPath(fileName));
			if (!string.IsNullOrEmpty(folder))
			{
				Directory.CreateDirectory(folder);
			}
			File.WriteAllText(fileName, text, new UTF8Encoding(false));
		}

		/// <summary>Same as <see cref="SaveToFile"/>: exports entries to a file.</summary>
		public static void ExportConnections(string fileName, Connection[] connections, bool includeCredentials, bool includePasswordHistory, bool indent, SecureString password, bool changeIds)
		{
			SaveToFile(fileName, connections, includeCredentials, includePasswordHistory, indent, password, changeIds);
		}

		#endregion

		#region Reading

		/// <summary>Reads entries from the text of an entries file (decrypting it with the password when it is encrypted).</summary>
		/// <param name="source">Where the text comes from, kept in the result.</param>
		/// <param name="text">The text.</param>
		/// <param name="password">The password of an encrypted text.</param>
		public static ConnectionImportResult ImportFromText(string source, string text, SecureString password)
		{
			ConnectionImportResult result = new ConnectionImportResult(source);
			if (string.IsNullOrEmpty(text))
			{
				result.Error = "There is nothing to import.";
				return result;
			}

			text = text.Trim();
			if (text.StartsWith(EncryptedMarker, StringComparison.Ordinal))
			{
				string plainPassword = ToPlainText(password);
				if (string.IsNullOrEmpty(plainPassword))
				{
					result.Error = "The entries are encrypted: a password is needed.";
					return result;
				}
				try
				{
					text = Decrypt(text, plainPassword);
				}
				catch (CryptographicException)
				{
					result.Error = "The password is wrong.";
					return result;
				}
				catch (FormatException)
				{
					result.Error = "The encrypted entries are damaged.";
					return result;
				}
			}

			try
			{
				Connection[] connections;
				using (StringReader reader = new StringReader(text))
				{
					connections = Serializer.Deserialize(reader) as Connection[];
				}

				List<Connection> read = new List<Connection>();
				if (connections != null)
				{
					foreach (Connection connection in connections)
					{
						if (connection != null)
						{
							connection.PrepareForLoad();
							read.Add(connection);
						}
					}
				}
				result.Connections = read.ToArray();
			}
			catch (InvalidOperationException ex)
			{
				result.Error = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
			}
			catch (XmlException ex)
			{
				result.Error = ex.Message;
			}
			return result;
		}

		/// <summary>Readies imported entries to be added to the current data source.</summary>
		/// <param name="result">The entries read.</param>
		/// <param name="mode">Fallback: an entry whose id is already used gets a new id (the links of the other imported entries to it follow).</param>
		public static void ApplyImport(ConnectionImportResult result, ImportMode mode)
		{
			if (result == null || result.Connections == null)
			{
				return;
			}

			Dictionary<string, string> newIds = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (Connection connection in result.Connections)
			{
				if (connection == null)
				{
					continue;
				}
				if (ConnectionHelper.FindConnectionById(connection.ID, null) != null)
				{
					Guid newId = Guid.NewGuid();
					newIds[connection.ID.ToString()] = newId.ToString();
					connection.ID = newId;
				}
			}

			if (newIds.Count == 0)
			{
				return;
			}

			foreach (Connection connection in result.Connections)
			{
				if (connection == null)
				{
					continue;
				}
				string newId;
				if (!string.IsNullOrEmpty(connection.CredentialConnectionID) && newIds.TryGetValue(connection.CredentialConnectionID, out newId))
				{
					connection.CredentialConnectionID = newId;
				}
				if (!string.IsNullOrEmpty(connection.VPN.ExistingSessionID) && newIds.TryGetValue(connection.VPN.ExistingSessionID, out newId))
				{
					connection.VPN.ExistingSessionID = newId;
				}
			}
		}

		/// <summary>Reads a Remote Desktop file (.rdp) into an entry: host, port, user, domain, gateway and RemoteApp.</summary>
		/// <returns>False when the file cannot be read or names no host.</returns>
		public static bool LoadFromFile(Connection connection, string fileName)
		{
			if (connection == null || string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
			{
				return false;
			}

			string[] lines;
			try
			{
				lines = File.ReadAllLines(fileName);
			}
			catch (IOException ex)
			{
				ConnectionLogHelper.LogError(ex, true);
				return false;
			}
			catch (UnauthorizedAccessException ex)
			{
				ConnectionLogHelper.LogError(ex, true);
				return false;
			}

			bool hasHost = false;
			foreach (string line in lines)
			{
				// Each setting is "name:type:value".
				string[] parts = line.Split(new[] { ':' }, 3);
				if (parts.Length < 3)
				{
					continue;
				}

				string name = parts[0].Trim().ToLowerInvariant();
				string value = parts[2].Trim();
				int number;
				bool isNumber = int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number);

				switch (name)
				{
					case "full address":
						connection.HostWithPort = value;
						hasHost = !string.IsNullOrEmpty(connection.Host);
						break;
					case "server port":
						if (isNumber && number > 0)
						{
							connection.HostPort = number;
						}
						break;
					case "username":
						int slash = value.IndexOf('\\');
						if (slash > 0)
						{
							connection.HostDomain = value.Substring(0, slash);
							connection.HostUserName = value.Substring(slash + 1);
						}
						else
						{
							connection.HostUserName = value;
						}
						break;
					case "domain":
						connection.HostDomain = value;
						break;
					case "gatewayhostname":
						connection.RDP.GatewayHostname = value;
						break;
					case "gatewayusagemethod":
						if (isNumber)
						{
							connection.RDP.GatewayUsageMethod = (RDPGatewayUsageMethod)number;
						}
						break;
					case "gatewaycredentialssource":
						if (isNumber)
						{
							connection.RDP.GatewayCredentialsSource = (RDPGatewayCredentialsSource)number;
						}
						break;
					case "gatewayprofileusagemethod":
						if (isNumber)
						{
							connection.RDP.GatewayProfileUsageMethod = (RDPGatewayProfileUsageMethod)number;
						}
						break;
					case "remoteapplicationprogram":
						connection.RDP.RemoteApplicationProgram = value;
						break;
					case "loadbalanceinfo":
						connection.RDP.LoadBalanceInfo = value;
						break;
					case "winposstr":
						connection.RDP.Winposstr = value;
						break;
					case "enablecredsspsupport":
						connection.RDP.NetworkLevelAuthentication = isNumber && number != 0;
						break;
					case "videoplaybackmode":
						if (isNumber)
						{
							connection.RDP.VideoPlaybackMode = (RDPVideoPlaybackMode)number;
						}
						break;
				}
			}

			if (!hasHost)
			{
				return false;
			}

			if (string.IsNullOrEmpty(connection.Name))
			{
				connection.Name = Path.GetFileNameWithoutExtension(fileName);
			}
			return true;
		}

		#endregion

		#region Files of the connection facade

		/// <summary>Writes entries to a file without their passwords: a CSV list (name, folder, type, host) when the format is "csv", else an entries file.</summary>
		public static void ExportConnectionList(Connection[] connections, string fileName, string format)
		{
			if (!string.Equals(format, "csv", StringComparison.OrdinalIgnoreCase))
			{
				SaveToFile(fileName, connections, false, false, true, null, false);
				return;
			}

			StringBuilder builder = new StringBuilder();
			builder.AppendLine("Name,Group,ConnectionType,Host");
			foreach (Connection connection in connections ?? new Connection[0])
			{
				if (connection != null)
				{
					builder.AppendLine(string.Join(",", new[] { connection.Name, connection.Group, connection.ConnectionType.ToString(), connection.Host }.Select(value => TransformText(value, format))));
				}
			}
			File.WriteAllText(fileName, builder.ToString(), new UTF8Encoding(false));
		}

		public static void ExportConnections(IEnumerable<Connection> connections, string fileName, string format)
		{
			ExportConnectionList(connections == null ? null : connections.ToArray(), fileName, format);
		}

		/// <summary>Same as <see cref="ExportConnectionList"/>, the sub connections listed after their entry in a CSV list (an entries file nests them under it).</summary>
		public static void ExportConnectionItems(Connection[] connections, string fileName, string format)
		{
			List<Connection> items = new List<Connection>();
			foreach (Connection connection in connections ?? new Connection[0])
			{
				if (connection != null)
				{
					items.Add(connection);
					if (string.Equals(format, "csv", StringComparison.OrdinalIgnoreCase))
					{
						items.AddRange(connection.Children);
					}
				}
			}
			ExportConnectionList(items.ToArray(), fileName, format);
		}

		/// <summary>A value written in a file of the format: quoted for "csv", escaped for "xml" and "html".</summary>
		public static string TransformText(string text, string format)
		{
			text = text ?? string.Empty;
			switch ((format ?? string.Empty).ToLowerInvariant())
			{
				case "csv":
					return "\"" + text.Replace("\"", "\"\"") + "\"";
				case "xml":
				case "html":
					return SecurityElement.Escape(text);
				default:
					return text;
			}
		}

		/// <summary>Adds a "name: value" line to a description of an entry; an empty value only when asked.</summary>
		public static void AppendConnectionData(StringBuilder builder, string name, string value, bool includeEmpty = false)
		{
			if (includeEmpty || !string.IsNullOrEmpty(value))
			{
				builder.AppendLine(name + ": " + value);
			}
		}

		/// <summary>Writes the entries of a data source to an entries file.</summary>
		public static void SaveFolder(string fileName, DataSource2 dataSource)
		{
			SaveToFile(fileName, dataSource.LoadConnections(), true, false, true, null, false);
		}

		public static void SaveConnections(string fileName, Connection[] connections, bool includeCredentials)
		{
			SaveToFile(fileName, connections, includeCredentials, false, true, null, false);
		}

		/// <summary>The entries of an entries file (not encrypted).</summary>
		public static Connection[] LoadConnections(string fileName)
		{
			ConnectionImportResult result = ImportFromText(fileName, File.ReadAllText(fileName), null);
			if (!string.IsNullOrEmpty(result.Error))
			{
				throw new InvalidDataException(result.Error);
			}
			return result.Connections;
		}

		/// <summary>Reads a Remote Desktop file into the entry and opens it.</summary>
		public static void OpenConnection(Connection connection, string fileName, OpenConnectionMode mode)
		{
			if (LoadFromFile(connection, fileName))
			{
				ConnectionHelper.OpenConnection(connection, mode);
			}
		}

		/// <summary>The full path of a file named relative to a folder.</summary>
		public static string ResolveConnectionPath(string name, string folder)
		{
			return Path.IsPathRooted(name) || string.IsNullOrEmpty(folder) ? name : Path.Combine(folder, name);
		}

		/// <summary>The data sources of an application settings file.</summary>
		public static DataSource2[] GetFolders(string fileName)
		{
			using (StreamReader reader = new StreamReader(fileName))
			{
				return ((ApplicationSettings)new XmlSerializer(typeof(ApplicationSettings)).Deserialize(reader)).DataSources;
			}
		}

		/// <summary>Copies the entries of an entries file to another, as the options say.</summary>
		public static ExportResult ExportToFile(string fileName, string sourceFileName, ExportOptions options = null)
		{
			try
			{
				return ExportToFile(fileName, LoadConnections(sourceFileName), true, options);
			}
			catch (Exception ex)
			{
				return new ExportResult { FileName = fileName, Error = ex.Message };
			}
		}

		/// <summary>Writes entries (with their sub connections when includeAll) to an entries file, as the options say.</summary>
		public static ExportResult ExportToFile(string fileName, Connection[] connections, bool includeAll = true, ExportOptions options = null)
		{
			options = options ?? new ExportOptions();
			Connection[] written = (connections ?? new Connection[0]).Where(connection => connection != null && (includeAll || !connection.IsChild)).ToArray();
			try
			{
				SaveToFile(fileName, written, options.IncludeCredentials, false, true, options.Password, false);
				return new ExportResult { FileName = fileName, Count = written.Length };
			}
			catch (Exception ex)
			{
				return new ExportResult { FileName = fileName, Error = ex.Message };
			}
		}

		/// <summary>Refuses the names that cannot name a file.</summary>
		public static void ValidateNames(IEnumerable<string> names, string fileName, bool? silent)
		{
			foreach (string name in names)
			{
				if (string.IsNullOrEmpty(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
				{
					throw new ArgumentException(string.Format("The name \"{0}\" cannot be written to {1}.", name, fileName));
				}
			}
		}

		/// <summary>The address that opens the entry in this program (rdm://open).</summary>
		public static string BuildConnectionCommand(Connection connection, OpenConnectionMode mode)
		{
			DataSource2 dataSource = ConnectionHelper.CurrentDataSource;
			return string.Format("rdm://open?DataSource={0}&Session={1}", dataSource == null ? string.Empty : dataSource.ID.ToString(), connection.ID);
		}

		#endregion

		#region Private methods

		private static XmlSerializer Serializer
		{
			get
			{
				lock (serializerLock)
				{
					if (serializer == null)
					{
						serializer = new XmlSerializer(typeof(Connection[]));
					}
					return serializer;
				}
			}
		}

		internal static string ToText(Connection[] connections, bool includeCredentials, bool includePasswordHistory, bool indent, bool changeIds)
		{
			List<Connection> copies = new List<Connection>();
			if (connections != null)
			{
				foreach (Connection connection in connections)
				{
					if (connection == null)
					{
						continue;
					}

					Connection copy = connection.Clone(new CloneOptions
					{
						ChangeID = changeIds,
						IncludeSubConnections = true,
						IncludePasswordHistory = includePasswordHistory
					});
					if (!includeCredentials)
					{
						RemoveCredentials(copy);
					}
					copies.Add(copy);
				}
			}

			XmlWriterSettings settings = new XmlWriterSettings
			{
				Indent = indent,
				Encoding = new UTF8Encoding(false)
			};
			// Written as UTF-8 so that the XML declaration matches the file.
			using (MemoryStream stream = new MemoryStream())
			{
				using (XmlWriter xmlWriter = XmlWriter.Create(stream, settings))
				{
					Serializer.Serialize(xmlWriter, copies.ToArray());
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private static void RemoveCredentials(Connection connection)
		{
			connection.HostPassword = string.Empty;
			connection.OldPassword = string.Empty;
			connection.Credentials.Password = string.Empty;
			connection.Credentials.PrivateKeyPassPhrase = string.Empty;
			connection.Credentials.AuthAnvilPasswordServerPassword = string.Empty;
			connection.DataEntry.Password = string.Empty;
			connection.DataEntry.WebPassword = string.Empty;
			connection.DataEntry.EmailPOP3Password = string.Empty;
			connection.DataEntry.EmailIMAPPassword = string.Empty;
			connection.DataEntry.EmailSMTPPassword = string.Empty;
			connection.VPN.Password = string.Empty;
			connection.RDP.GatewayPassword = string.Empty;
			connection.Putty.ProxyPassword = string.Empty;
			connection.MetaInformation.ContactPassword = string.Empty;
			connection.MetaInformation.PasswordHistory = new ConnectionPasswordHistory[0];
			foreach (Connection child in connection.Children)
			{
				if (child != null)
				{
					RemoveCredentials(child);
				}
			}
		}

		private static string ToPlainText(SecureString password)
		{
			if (password == null || password.Length == 0)
			{
				return null;
			}

			IntPtr pointer = IntPtr.Zero;
			try
			{
				pointer = Marshal.SecureStringToGlobalAllocUnicode(password);
				return Marshal.PtrToStringUni(pointer);
			}
			finally
			{
				if (pointer != IntPtr.Zero)
				{
					Marshal.ZeroFreeGlobalAllocUnicode(pointer);
				}
			}
		}

		/// <summary>AES-256 with a key derived from the password (PBKDF2); the text holds the salt, the IV and the cipher text, in base 64.</summary>
		private static string Encrypt(string text, string password)
		{
			byte[] salt = new byte[SaltSize];
			using (RandomNumberGenerator random = RandomNumberGenerator.Create())
			{
				random.GetBytes(salt);
			}

			using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(password, salt, KeyIterations))
			using (Aes aes = Aes.Create())
			{
				aes.Key = derive.GetBytes(32);
				aes.GenerateIV();
				byte[] plain = Encoding.UTF8.GetBytes(text);
				byte[] cipher;
				using (ICryptoTransform encryptor = aes.CreateEncryptor())
				{
					cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
				}

				byte[] all = new byte[salt.Length + aes.IV.Length + cipher.Length];
				Buffer.BlockCopy(salt, 0, all, 0, salt.Length);
				Buffer.BlockCopy(aes.IV, 0, all, salt.Length, aes.IV.Length);
				Buffer.BlockCopy(cipher, 0, all, salt.Length + aes.IV.Length, cipher.Length);
				return EncryptedMarker + Convert.ToBase64String(all);
			}
		}

		private static string Decrypt(string text, string password)
		{
			byte[] all = Convert.FromBase64String(text.Substring(EncryptedMarker.Length).Trim());
			if (all.Length < SaltSize + 16)
			{
				throw new FormatException("The encrypted text is too short.");
			}

			byte[] salt = new byte[SaltSize];
			byte[] iv = new byte[16];
			Buffer.BlockCopy(all, 0, salt, 0, SaltSize);
			Buffer.BlockCopy(all, SaltSize, iv, 0, iv.Length);

			using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(password, salt, KeyIterations))
			using (Aes aes = Aes.Create())
			{
				aes.Key = derive.GetBytes(32);
				aes.IV = iv;
				using (ICryptoTransform decryptor = aes.CreateDecryptor())
				{
					byte[] plain = decryptor.TransformFinalBlock(all, SaltSize + iv.Length, all.Length - SaltSize - iv.Length);
					return Encoding.UTF8.GetString(plain);
				}
			}
		}

		#endregion
	}
}
