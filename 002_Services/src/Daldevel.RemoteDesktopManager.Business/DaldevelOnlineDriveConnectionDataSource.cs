using System;
using System.Net;
using System.Xml.Serialization;
using App.Connections;
using Daldevel.RemoteDesktopManager.RDMOProxy;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A data source whose entries file is kept on Daldevel Online Drive: the login signs in to Remote Desktop Manager
	/// Online with the account's user name and password, asks where the file is, and the entries are read from there.
	/// Used as the private vault of an online data source (<see cref="PrivateVaultMode"/>).
	/// </summary>
	public class DaldevelOnlineDriveConnectionDataSource : DataSource2, ICloudDataSource
	{
		private RDMOWebApiClient client;
		private string fileUrl;

		/// <summary>
		/// Name of the entries file on the drive.
		/// </summary>
		public string FileName { get; set; }

		public string UserName { get; set; }

		[XmlIgnore]
		public new string Password { get; set; }

		/// <summary>
		/// The data source serves as the private vault of another data source.
		/// </summary>
		[XmlIgnore]
		public bool PrivateVaultMode { get; set; }

		public override DataSourceType DataSourceType
		{
			get { return DataSourceType.Online; }
		}

		string ICloudDataSource.Server
		{
			get { return AppConfig.ActionQueueSettings.RDMOUrl; }
		}

		/// <summary>
		/// Signs in to the online service and finds the entries file; <see cref="DataSource2.IsLogged"/> tells whether both worked.
		/// </summary>
		public void Login()
		{
			IsLogged = false;
			fileUrl = null;

			if (string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(FileName))
			{
				return;
			}

			try
			{
				client = new RDMOWebApiClient(this);
				RDMOLoginInfo loginInfo = client.Login(UserName, Password, null);
				if (loginInfo == null || (loginInfo.Result != RDMOLoginResult.Success && loginInfo.Result != RDMOLoginResult.LicenseWillExpired))
				{
					return;
				}

				// The client is signed in: the next call does not log in again.
				IsLogged = true;
				fileUrl = client.GetDriveConnectionsFileUrl(FileName);
				IsLogged = !string.IsNullOrEmpty(fileUrl);
			}
			catch (Exception ex)
			{
				ConnectionLogHelper.LogError(ex, true);
				IsLogged = false;
			}
		}

		void ICloudDataSource.Login()
		{
			// Called by the client before each call: the data source is signed in once by Login().
		}

		void ICloudDataSource.Logoff(bool clearPassword)
		{
			IsLogged = false;
			fileUrl = null;
			if (clearPassword)
			{
				Password = null;
			}
		}

		/// <summary>
		/// The entries of the file on the drive.
		/// </summary>
		public override Connection[] LoadConnections()
		{
			if (!IsLogged || string.IsNullOrEmpty(fileUrl))
			{
				Login();
			}

			if (string.IsNullOrEmpty(fileUrl))
			{
				return new Connection[0];
			}

			using (var web = new WebClient())
			{
				string xml = web.DownloadString(fileUrl);
				return Serializer.Deserialize<Connection[]>(xml, false) ?? new Connection[0];
			}
		}
	}
}
