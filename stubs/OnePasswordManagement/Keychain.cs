// Stand-in for OnePasswordManagement.Keychain: the library that reads 1Password data folders can't be had here.
// It reads the items of a 1Password data folder (an .agilekeychain folder: data/default/<uuid>.1password, JSON)
// whose secure contents are in plain form ("secureContents": {"fields": [{"designation": "username"|"password", "value": …}]}),
// as 1Password exports them; it decrypts nothing and takes any master password that is not empty.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace OnePasswordManagement
{
	public class Keychain
	{
		private readonly List<KeychainItem> items = new List<KeychainItem>();

		public Keychain(string path, string password)
		{
			string folder = string.IsNullOrEmpty(path) ? null : Path.Combine(path, "data", "default");
			if (folder == null || !Directory.Exists(folder))
			{
				throw new ArgumentException("The 1Password data folder does not exist: " + path, "Database filename");
			}

			if (string.IsNullOrEmpty(password))
			{
				throw new ArgumentException("The master password is empty.", "Master password");
			}

			foreach (string file in Directory.GetFiles(folder, "*.1password"))
			{
				JObject record = JObject.Parse(File.ReadAllText(file));
				JArray fields = record.SelectToken("secureContents.fields") as JArray ?? new JArray();
				items.Add(new KeychainItem
				{
					Uuid = (string)record["uuid"] ?? Path.GetFileNameWithoutExtension(file),
					Title = (string)record["title"],
					Location = (string)record["location"],
					UserName = FieldValue(fields, "username"),
					Password = FieldValue(fields, "password")
				});
			}
		}

		public KeychainItem[] Items
		{
			get { return items.ToArray(); }
		}

		public bool TryGetItem(string uuid, ref KeychainItem item)
		{
			KeychainItem found = items.FirstOrDefault(i => string.Equals(i.Uuid, uuid, StringComparison.OrdinalIgnoreCase));
			if (found == null)
			{
				return false;
			}

			item = found;
			return true;
		}

		private static string FieldValue(JArray fields, string designation)
		{
			JToken field = fields.FirstOrDefault(f => (string)f["designation"] == designation);
			return field == null ? null : (string)field["value"];
		}
	}
}
