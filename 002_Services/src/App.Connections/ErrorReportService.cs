using System;
using Daldevel.RemoteDesktopManager;

namespace App.Connections
{
	/// <summary>
	/// What the error reports and the console say about the program, and the hand-over of a second start's
	/// command line to the running instance (AppServices.ErrorReporter).
	/// </summary>
	public class ErrorReportService
	{
		public string ProductName
		{
			get { return ApplicationHost.ProductName; }
		}

		public string ProductTitle
		{
			get { return ApplicationHost.ProductName; }
		}

		/// <summary>
		/// The page where the product is bought (the link opener builds its address).
		/// </summary>
		public string PurchaseUrl
		{
			get { return LinkOpener.LocalizedText09; }
		}

		/// <summary>
		/// The product line written above the copyright: name and version.
		/// </summary>
		public string DataSourceManagerCopyright
		{
			get { return ApplicationHost.ProductName + " " + ApplicationHost.Application.Version; }
		}

		public bool IsAppTypeOne
		{
			get { return ApplicationHost.IsAppTypeOne; }
		}

		/// <summary>
		/// The program is the Mac client of Remote Desktop Manager.
		/// </summary>
		public bool IsMac
		{
			get { return ApplicationHost.Application.CurrentPlatform == ApplicationPlatform.Mac && !IsMacPVM; }
		}

		/// <summary>
		/// The Mac client of Password Vault Manager (not this program).
		/// </summary>
		public bool IsMacPVM
		{
			get { return ApplicationHost.Application.CurrentProduct == ApplicationProduct.PasswordVaultManager; }
		}

		/// <summary>
		/// Every kind of entry is available (this is not the restricted Password Vault Manager product).
		/// </summary>
		public bool IsUnrestricted
		{
			get { return !IsMacPVM; }
		}

		/// <summary>
		/// Only some kinds of entry are available (the Password Vault Manager product).
		/// </summary>
		public bool IsRestricted
		{
			get { return IsMacPVM; }
		}

		/// <summary>
		/// The features of the full product are on (the same as <see cref="IsUnrestricted"/>).
		/// </summary>
		public bool IsEnabled
		{
			get { return IsUnrestricted; }
		}

		public string LastErrorMessage
		{
			get { return AppServices.Dialogs.LastErrorMessage; }
		}

		/// <summary>
		/// Hands the command line to the running instance over the IPC channel.
		/// </summary>
		public bool SendArguments(string[] args)
		{
			try
			{
				ConnectionLogHelper.WriteDebugLog("Sending the command line to the running instance: " + ChannelSettings.Url, DebugLevel.Debug, false);
				ChannelSettings.CreateProxy().Open(args ?? new string[0]);
				return true;
			}
			catch (Exception ex)
			{
				ConnectionLogHelper.LogError(ex, false);
				AppServices.Dialogs.ShowError("Unable to reach the running instance: " + ex.Message, false);
				return false;
			}
		}
	}
}
