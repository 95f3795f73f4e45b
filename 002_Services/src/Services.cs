/*
 * Stores and reads generic passwords in the macOS keychain and finds certificate/private-key pairs
 * by name, caching each certificate found under a lock. It also resolves host names to address
 * strings, holds a passphrase stamp for a shared-password provider, and keeps a passphrase that is
 * written through the provider when its connection security is persisted. The remaining classes
 * are plain state holders for an edited item and for the options of a connection editor.
 */
using System.Collections;
using System.Diagnostics;
using System.Net;
using System.Text;
using MonoMac.Security;
using MonoMac.Foundation;
using NativeBindings;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
	public static class KeychainStore
	{
		
		/// <summary>
		/// Keyed by certificate name and holding only successful lookups. Nothing removes entries,
		/// so a cached certificate stays for the life of the process.
		/// </summary>
		private static readonly Hashtable certificateCache = new Hashtable();

		/// <summary>
		/// Null or empty arguments return false without touching the keychain. Otherwise the
		/// password is stored as UTF-8 bytes, and any status other than Success gives false.
		/// </summary>
		public static bool SavePassword(string service, string account, string password)
		{
			if (string.IsNullOrEmpty(service) || string.IsNullOrEmpty(account) || string.IsNullOrEmpty(password))
			{
				return false;
			}
			SecStatusCode secStatusCode = SecKeyChain.AddGenericPassword(service, account, Encoding.UTF8.GetBytes(password));
			return secStatusCode == SecStatusCode.Success;
		}

		/// <summary>
		/// The lock makes the cache check, the keychain lookup and the insert one step, so
		/// concurrent callers for the same name wait for a single lookup. A null result is not
		/// cached, so a certificate added later is found on a later call.
		/// </summary>
		public static KeychainCertificate GetCertificate(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}

			lock (certificateCache)
			{
				if (certificateCache.ContainsKey(name))
				{
					// The cache is an untyped Hashtable, so the stored value is cast back with as.
					return certificateCache[name] as KeychainCertificate;
				}
				KeychainCertificate certificatePrivateKeyPair = KeychainHelper.GetCertificatePrivateKeyPair(name);
				if (certificatePrivateKeyPair != null)
				{
					certificateCache[name] = certificatePrivateKeyPair;
				}
				return certificatePrivateKeyPair;
			}
		}

		public static bool TryGetPassword(string service, string account, out string password)
		{
			byte[] data;
			// Unlike SavePassword, the arguments are passed on without an empty check.
			SecStatusCode secStatusCode = SecKeyChain.FindGenericPassword(service, account, out data);
			if (secStatusCode == SecStatusCode.Success)
			{
				// Decoded as UTF-8, matching the encoding that SavePassword uses for the bytes it
				// writes.
				password = Encoding.UTF8.GetString(data);
				return true;
			}
			// On any failing status the out value is set to null, so callers always receive a
			// defined value.
			password = null;
			return false;
		}

		public static bool HasPrivateKey(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return false;
			}
			// Goes through GetCertificate, so this check both reads and fills the certificate
			// cache.
			KeychainCertificate keychainCertificate = KeychainStore.GetCertificate(name);
			return keychainCertificate != null && keychainCertificate.PrivateKey != null;
		}

		public static bool HasCertificate(string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				return false;
			}
			return KeychainStore.GetCertificate(name) != null;
		}

		public static bool UpdatePassword(string service, string account, string password)
		{
			// This record only selects the existing item by service and account. The second record
			// carries the replacement data.
			SecRecord sourceResult = new SecRecord(SecKind.GenericPassword)
			{
				Service = service,
				Account = account
			};
			SecRecord newValue = new SecRecord(SecKind.GenericPassword)
			{
				Service = service,
				Account = account,
				ValueData = NSData.FromString(password)
			};

			SecStatusCode error = SecKeyChain.Update(sourceResult, newValue);
			return error == SecStatusCode.Success;
		}

	}
}

namespace App.Connections
{
	public class HostResolver : IHostNameProvider, INamed
	{
		public string HostName
		{
			get
			{
				// The name is read from the string table rather than stored in this class.
				return StringTable.ReadString(576816);
			}
		}

		public string ResolveAddress(string host)
		{
			// Returns an empty string instead of null when no address is found, so callers can
			// test the result with string.IsNullOrEmpty.
			IPAddress iPAddress = HostUtilities.ResolveAddress(host);
			if (iPAddress == null)
			{
				return string.Empty;
			}
			return iPAddress.ToString();
		}
	}
}

namespace Daldevel.RemoteDesktopManager.Business
{
	public class SharedPasswordSecurityProviderConfiguration
	{
		public SharedPasswordSecurityProviderConfiguration()
		{

		}

		public SharedPasswordSecurityProviderConfiguration(string passphraseStamp)
		{
			this.PassphraseStamp = passphraseStamp;

		}
		public string PassphraseStamp { get; set; }

	}
}

namespace App.Connections
{

	public class PassphraseDataSource : ConnectionSecurity
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string passphrase;

		/// <summary>
		/// The passphrase is set once here, because its setter is private.
		/// </summary>
		public PassphraseDataSource(DataSourceNode parent, string passphrase, string name)
			: base(parent, true, name)
		{
			this.Passphrase = passphrase;
		}

		public string Passphrase
		{
			get
			{
				return passphrase;
			}
			private set
			{
				passphrase = value;
			}
		}

		public override void Persist()
		{
			// The passphrase is saved for the data source through the shared-password provider
			// before the base persistence runs.
			SharedPasswordSecurityProvider.SavePassphrase(base.DataSource, this.Passphrase);
			base.Persist();
		}
	}

}

namespace App.Connections
{
	public class EditableItem : EditableBase
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool edited;
		
		public EditableItem()
		{
		}

		public bool Edited
		{
			get
			{
				return edited;
			}
			set
			{
				edited = value;
			}
		}
	}
}

namespace App.Connections
{
	public class ConnectionEditModel : ConnectionEditBase
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool canChangeType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Daldevel.RemoteDesktopManager.Business.Connection connection;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ConnectionEditMode connectionEditMode;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isMyDefaultPrivateKeyMode;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool isNew;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool showGeneralTab;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool showSidebar;
		
		/// <summary>
		/// Defaults: the connection type is locked, the edit mode is Normal, the item is not new,
		/// private-key mode is off, and both the general tab and the sidebar are shown.
		/// </summary>
		public ConnectionEditModel()
		{
			this.CanChangeType = false;
			this.ConnectionEditMode = ConnectionEditMode.Normal;
			this.IsMyDefaultPrivateKeyMode = false;
			this.IsNew = false;
			this.ShowGeneralTab = true;
			this.ShowSidebar = true;
		}

		public bool CanChangeType
		{
			get
			{
				return canChangeType;
			}
			set
			{
				canChangeType = value;
			}
		}

		public Daldevel.RemoteDesktopManager.Business.Connection Connection
		{
			get
			{
				return connection;
			}
			set
			{
				connection = value;
			}
		}

		public ConnectionEditMode ConnectionEditMode
		{
			get
			{
				return connectionEditMode;
			}
			set
			{
				connectionEditMode = value;
			}
		}

		public bool IsMyDefaultPrivateKeyMode
		{
			get
			{
				return isMyDefaultPrivateKeyMode;
			}
			set
			{
				isMyDefaultPrivateKeyMode = value;
			}
		}

		public bool IsNew
		{
			get
			{
				return isNew;
			}
			set
			{
				isNew = value;
			}
		}

		public bool ShowGeneralTab
		{
			get
			{
				return showGeneralTab;
			}
			set
			{
				showGeneralTab = value;
			}
		}

		public bool ShowSidebar
		{
			get
			{
				return showSidebar;
			}
			set
			{
				showSidebar = value;
			}
		}
	}
}
