// Stand-in for DropNet.DropNetClient: the Dropbox service is an outside service that can't be reached here.
// A login with a token and a secret is taken as it is (the account is named after the token); the files are
// kept in memory for the life of the process, and a missing one answers 404 Not Found as Dropbox does.
using System;
using System.Collections.Generic;
using System.Net;
using DropNet.Exceptions;
using DropNet.Models;
using RestSharp;

namespace DropNet
{
	public class DropNetClient
	{
		private static readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

		public DropNetClient(string apiKey, string appSecret)
		{
		}

		public UserLogin UserLogin { get; set; }

		public AccountInfo AccountInfo()
		{
			bool signedIn = UserLogin != null && !string.IsNullOrEmpty(UserLogin.Token) && !string.IsNullOrEmpty(UserLogin.Secret);
			return new AccountInfo { email = signedIn ? UserLogin.Token : null };
		}

		public byte[] GetFile(string path)
		{
			lock (files)
			{
				byte[] data;
				if (!files.TryGetValue(Normalize(path), out data))
				{
					throw new DropboxRestException(new RestResponse { StatusCode = HttpStatusCode.NotFound, Content = "{\"error\": \"File not found\"}" });
				}
				return data;
			}
		}

		public MetaData UploadFile(string path, string filename, byte[] fileData, bool overwrite, string parentRevision)
		{
			string fullPath = Normalize(path + "/" + filename);
			lock (files)
			{
				if (!overwrite && files.ContainsKey(fullPath))
				{
					throw new DropboxRestException(new RestResponse { StatusCode = HttpStatusCode.Conflict, Content = "{\"error\": \"File exists\"}" });
				}
				files[fullPath] = fileData;
			}
			return new MetaData { Path = fullPath, Bytes = fileData.Length };
		}

		private static string Normalize(string path)
		{
			return "/" + path.Replace('\\', '/').Trim('/').Replace("//", "/");
		}
	}
}
