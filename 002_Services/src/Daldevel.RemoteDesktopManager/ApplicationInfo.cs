using System;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Daldevel.RemoteDesktopManager
{
	/// <summary>
	/// Describes the running program, from the attributes of its assembly (product, company, copyright, version)
	/// and the names of its files and folders.
	/// </summary>
	public class ApplicationInfo
	{
		private readonly Assembly assembly;

		public ApplicationInfo()
			: this(typeof(ApplicationInfo).Assembly)
		{
		}

		public ApplicationInfo(Assembly assembly)
		{
			this.assembly = assembly;
		}

		#region Identity

		public string ProductName
		{
			get
			{
				AssemblyProductAttribute attribute = GetAttribute<AssemblyProductAttribute>();
				return attribute == null || string.IsNullOrEmpty(attribute.Product) ? "Remote Desktop Manager" : attribute.Product;
			}
		}

		public string Name
		{
			get { return ProductName; }
		}

		public string Vendor
		{
			get
			{
				AssemblyCompanyAttribute attribute = GetAttribute<AssemblyCompanyAttribute>();
				return attribute == null ? string.Empty : attribute.Company;
			}
		}

		public string Copyright
		{
			get
			{
				AssemblyCopyrightAttribute attribute = GetAttribute<AssemblyCopyrightAttribute>();
				return attribute == null ? string.Empty : attribute.Copyright;
			}
		}

		public string Version
		{
			get
			{
				AssemblyFileVersionAttribute attribute = GetAttribute<AssemblyFileVersionAttribute>();
				return attribute != null && !string.IsNullOrEmpty(attribute.Version) ? attribute.Version : assembly.GetName().Version.ToString();
			}
		}

		/// <summary>
		/// No update feed is reachable: the latest version known is the running one.
		/// </summary>
		public string LatestVersion
		{
			get { return Version; }
		}

		public string MinimumVersion
		{
			get { return Version; }
		}

		/// <summary>
		/// The address of the update feed, from the settings.
		/// </summary>
		public string FeedUrl
		{
			get { return App.Connections.AppConfig.ActionQueueSettings.UpdateFeedUrl; }
		}

		/// <summary>
		/// The update channel the program follows.
		/// </summary>
		public string Channel
		{
			get { return "Release"; }
		}

		/// <summary>
		/// The edition the licence gives.
		/// </summary>
		public string Edition
		{
			get { return App.Connections.Edition.IsFreeEdition ? "Free" : "Enterprise"; }
		}

		public string ProductId
		{
			get { return "RemoteDesktopManager"; }
		}

		public string ApplicationIdentifier
		{
			get { return "com.daldevel.remotedesktopmanager"; }
		}

		public ApplicationProduct CurrentProduct
		{
			get { return ApplicationProduct.RemoteDesktopManager; }
		}

		/// <summary>
		/// The program is the Mac client.
		/// </summary>
		public ApplicationPlatform CurrentPlatform
		{
			get { return ApplicationPlatform.Mac; }
		}

		public ApplicationPlatform Platform
		{
			get { return CurrentPlatform; }
		}

		public bool IsMacApplication
		{
			get { return CurrentPlatform == ApplicationPlatform.Mac; }
		}

		public ApplicationSource Source
		{
			get { return ApplicationSource.Website; }
		}

		/// <summary>
		/// The program has no main window: it runs as a console application.
		/// </summary>
		public ApplicationType CurrentApplicationType
		{
			get { return ApplicationType.Console; }
		}

		public string CurrentCultureName
		{
			get { return CultureInfo.CurrentUICulture.Name; }
		}

		#endregion

		#region Files and folders

		public string ExecutableName
		{
			get
			{
				string location = assembly.Location;
				return string.IsNullOrEmpty(location) ? "RemoteDesktopManager.exe" : Path.GetFileName(location);
			}
		}

		public string InstallPath
		{
			get
			{
				string location = assembly.Location;
				return string.IsNullOrEmpty(location) ? AppDomain.CurrentDomain.BaseDirectory : Path.GetDirectoryName(location);
			}
		}

		public string ApplicationFolderName
		{
			get { return "RemoteDesktopManager"; }
		}

		public string DefaultSettingsFileName
		{
			get { return "RemoteDesktopManager.cfg"; }
		}

		public string DefaultLogFileName
		{
			get { return "RemoteDesktopManager.log"; }
		}

		public string DefaultTemplateFolderName
		{
			get { return "Templates"; }
		}

		public string DefaultUserFolderName
		{
			get { return "User"; }
		}

		public string ApplicationDataFile
		{
			get { return "RemoteDesktopManager.dat"; }
		}

		public string ExportFileFilter
		{
			get { return "Remote Desktop Manager export (*.rdm)|*.rdm"; }
		}

		public string RegistryKeyPath
		{
			get { return @"Software\Daldevel\Remote Desktop Manager"; }
		}

		public string RegistryRoot
		{
			get { return RegistryKeyPath; }
		}

		#endregion

		private T GetAttribute<T>() where T : Attribute
		{
			return (T)Attribute.GetCustomAttribute(assembly, typeof(T));
		}
	}
}
