using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	/// <summary>
	/// Encrypts entry data with a passphrase (the ciphers of SecurityContext) and keeps the user's own data
	/// (XML files per category in the user folder of the application folder) (AppServices.Manager).
	/// </summary>
	public class ManagerService : IManagerService
	{
		public string EncryptString(string value, string key, string salt)
		{
			return SecurityContext.EncryptToBase64String(value, key, salt ?? string.Empty);
		}

		public string DecryptString(string value, string key, string salt)
		{
			return SecurityContext.DecryptBase64String(value, key, salt ?? string.Empty);
		}

		/// <summary>
		/// Deterministic: the same text and key give the same cipher text on every machine (shared passphrase stamps rely on it).
		/// </summary>
		public string EncryptWithKey(string value, string key)
		{
			return SecurityContext.EncryptToBase64String(value, key, Guid.Empty.ToString());
		}

		public string DecryptWithKey(string value, string key)
		{
			return SecurityContext.DecryptBase64String(value, key, Guid.Empty.ToString());
		}

		public bool SaveUserData(string id, string category, object data, string ownerId)
		{
			try
			{
				string path = GetUserDataPath(id, category);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				if (data == null)
				{
					if (File.Exists(path))
					{
						File.Delete(path);
					}

					return true;
				}

				XmlSerializer serializer = new XmlSerializer(data.GetType());
				using (StreamWriter writer = new StreamWriter(path, false, Encoding.UTF8))
				{
					serializer.Serialize(writer, data);
				}

				return true;
			}
			catch (Exception ex)
			{
				ConnectionLogHelper.LogError(ex, false);
				return false;
			}
		}

		public T LoadUserData<T>(string id, string category, string name) where T : class
		{
			string path = GetUserDataPath(id, category);
			if (!File.Exists(path))
			{
				return null;
			}

			XmlSerializer serializer = new XmlSerializer(typeof(T));
			using (StreamReader reader = new StreamReader(path, Encoding.UTF8))
			{
				return (T)serializer.Deserialize(reader);
			}
		}

		private static string GetUserDataPath(string id, string category)
		{
			return Path.Combine(Path.Combine(AppPaths.UserFolderPath, SafeName(category)), SafeName(id) + ".xml");
		}

		private static string SafeName(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return "default";
			}

			foreach (char c in Path.GetInvalidFileNameChars())
			{
				name = name.Replace(c, '_');
			}

			return name;
		}
	}
}
