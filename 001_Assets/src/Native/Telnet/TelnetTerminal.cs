/*
 * Exposes a native Objective-C TelnetTerminal view class to managed code as an NSScrollView
 * subclass. Each property or method maps to one Objective-C message, built from three parts: a
 * selector handle cached in a static field, the object's Handle or SuperHandle as the receiver,
 * and arguments marshalled as int, bool or a temporary native NSString. Every constructor sets the
 * IsDirectBinding flag, and each later call reads it to choose between the plain and the
 * superclass form of the send. Connection settings, credentials and proxy settings are passed to
 * the native object through setters. Connect, Disconnect and Send act on it, and State reads back
 * from it.
 */
using System;
using System.ComponentModel;
using MonoMac.ObjCRuntime;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace NativeBindings {
	/// <summary>
	/// The true flag registers this class as a wrapper around an existing native class called
	/// TelnetTerminal, so the runtime does not create a new native class for it.
	/// </summary>
	[Register ("TelnetTerminal", true)]
	public class TelnetTerminal : NSScrollView, Daldevel.RemoteDesktopManager.Forms.IDaldevelTerminal {
		/// <summary>
		/// Selector handles are looked up once when the type initializes and reused by every call,
		/// so each send costs only the dispatch. Getter selectors have no colon, and each setter
		/// selector ends in one colon for its single argument.
		/// </summary>
		static readonly IntPtr selColumnCountHandle = Selector.GetHandle ("columnCount");

		static readonly IntPtr selConnectHandle = Selector.GetHandle ("connect");

		static readonly IntPtr selDisconnectHandle = Selector.GetHandle ("disconnect");

		static readonly IntPtr selHostNameHandle = Selector.GetHandle ("hostName");

		static readonly IntPtr selInternetProtocolHandle = Selector.GetHandle ("internetProtocol");

		static readonly IntPtr selPortHandle = Selector.GetHandle ("port");

		static readonly IntPtr selProxyConnectCommandHandle = Selector.GetHandle ("proxyConnectCommand");

		static readonly IntPtr selProxyDnsLookupHandle = Selector.GetHandle ("proxyDnsLookup");

		static readonly IntPtr selProxyExclusionHandle = Selector.GetHandle ("proxyExclusion");

		static readonly IntPtr selProxyHostHandle = Selector.GetHandle ("proxyHost");

		static readonly IntPtr selProxyIncludeLocalHandle = Selector.GetHandle ("proxyIncludeLocal");

		static readonly IntPtr selProxyPasswordHandle = Selector.GetHandle ("proxyPassword");

		static readonly IntPtr selProxyPortHandle = Selector.GetHandle ("proxyPort");

		static readonly IntPtr selProxyTypeHandle = Selector.GetHandle ("proxyType");

		static readonly IntPtr selProxyUserHandle = Selector.GetHandle ("proxyUser");

		/// <summary>
		/// Takes one argument, the command string passed by Send.
		/// </summary>
		static readonly IntPtr selSend_Handle = Selector.GetHandle ("send:");

		static readonly IntPtr selSetColumnCount_Handle = Selector.GetHandle ("setColumnCount:");

		/// <summary>
		/// The argument is the native handle of a TelnetTerminalEvent, not a string.
		/// </summary>
		static readonly IntPtr selSetEventDelegate_Handle = Selector.GetHandle ("setEventDelegate:");

		static readonly IntPtr selSetHostName_Handle = Selector.GetHandle ("setHostName:");

		static readonly IntPtr selSetInternetProtocol_Handle = Selector.GetHandle ("setInternetProtocol:");

		static readonly IntPtr selSetPassword_Handle = Selector.GetHandle ("setPassword:");

		static readonly IntPtr selSetPort_Handle = Selector.GetHandle ("setPort:");

		static readonly IntPtr selSetProxyConnectCommand_Handle = Selector
			.GetHandle ("setProxyConnectCommand:");

		static readonly IntPtr selSetProxyDnsLookup_Handle = Selector.GetHandle ("setProxyDnsLookup:");

		static readonly IntPtr selSetProxyExclusion_Handle = Selector.GetHandle ("setProxyExclusion:");

		static readonly IntPtr selSetProxyHost_Handle = Selector.GetHandle ("setProxyHost:");

		static readonly IntPtr selSetProxyIncludeLocal_Handle = Selector
			.GetHandle ("setProxyIncludeLocal:");

		static readonly IntPtr selSetProxyPassword_Handle = Selector.GetHandle ("setProxyPassword:");

		static readonly IntPtr selSetProxyPort_Handle = Selector.GetHandle ("setProxyPort:");

		static readonly IntPtr selSetProxyType_Handle = Selector.GetHandle ("setProxyType:");

		static readonly IntPtr selSetProxyUser_Handle = Selector.GetHandle ("setProxyUser:");

		static readonly IntPtr selSetUserName_Handle = Selector.GetHandle ("setUserName:");

		static readonly IntPtr selStateHandle = Selector.GetHandle ("state");

		static readonly IntPtr selUserNameHandle = Selector.GetHandle ("userName");

		/// <summary>
		/// Overrides the base class's value with the native TelnetTerminal class resolved in
		/// class_ptr.
		/// </summary>
		public override IntPtr ClassHandle { get { return class_ptr; } }

		/// <summary>
		/// Looked up by the same name that Register uses, so both refer to one native class.
		/// </summary>
		static IntPtr class_ptr = Class.GetHandle ("TelnetTerminal");

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public TelnetTerminal () : base (NSObjectFlag.Empty)
		{
			// True when this object's runtime type lives in the assembly held by
			// Messaging.this_assembly. A managed subclass from another assembly gets false, which
			// routes every send through SuperHandle and objc_msgSendSuper. That runs the native
			// superclass implementation, so an override that calls base does not dispatch back
			// into itself.
			IsDirectBinding = GetType ().Assembly == global::NativeBindings.API.Messaging.this_assembly;
			if (IsDirectBinding) {
				// InitializeHandle adopts the pointer that init returns, which in Objective-C may
				// differ from the allocated object.
				InitializeHandle (global::NativeBindings.API.Messaging.IntPtr_objc_msgSend (Handle,
					Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (global::NativeBindings.API.Messaging.IntPtr_objc_msgSendSuper (SuperHandle,
					Selector.GetHandle ("init")), "init");
			}
		}

		/// <summary>
		/// The designated initializer, used when the view is decoded from an archive such as a nib.
		/// </summary>
		[DesignatedInitializer]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("initWithCoder:")]
		public TelnetTerminal (NSCoder coder) : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == global::NativeBindings.API.Messaging.this_assembly;
			if (IsDirectBinding) {
				// coder.Handle is evaluated before any message is sent, so a null coder fails with
				// a NullReferenceException on the managed side.
				InitializeHandle (global::NativeBindings.API.Messaging.IntPtr_objc_msgSend_IntPtr (Handle,
					Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			} else {
				InitializeHandle (global::NativeBindings.API.Messaging.IntPtr_objc_msgSendSuper_IntPtr (SuperHandle,
					Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			}
		}

		/// <summary>
		/// Meant for subclasses that allocate without initializing and run their own native init
		/// afterwards. No message is sent here.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public TelnetTerminal (NSObjectFlag t) : base (t)
		{
			// The flag must still be set here because every member below reads it.
			IsDirectBinding = GetType ().Assembly == global::NativeBindings.API.Messaging.this_assembly;
		}

		/// <summary>
		/// Wraps a native object that already exists at handle. No init is sent, so the object
		/// keeps whatever state native code gave it.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public TelnetTerminal (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == global::NativeBindings.API.Messaging.this_assembly;
		}

		/// <summary>
		/// Read and written as a plain 32-bit int. The managed side checks no range, so zero or
		/// negative values reach native code unchanged.
		/// </summary>
		[Export ("columnCount")]
		public virtual int ColumnCount {
			get {
				if (IsDirectBinding) {
					return global::NativeBindings.API.Messaging.int_objc_msgSend (Handle,
						selColumnCountHandle);
				} else {
					return global::NativeBindings.API.Messaging.int_objc_msgSendSuper (SuperHandle,
						selColumnCountHandle);
				}
			}
			// The setter carries its own Export so that setColumnCount: maps to this managed
			// setter, including in overriding subclasses.
			[Export ("setColumnCount:")]
			set {
				if (IsDirectBinding) {
					global::NativeBindings.API.Messaging.void_objc_msgSend_int (Handle,
						selSetColumnCount_Handle, (int)(value));
				} else {
					global::NativeBindings.API.Messaging.void_objc_msgSendSuper_int (
						SuperHandle, selSetColumnCount_Handle, (int)(value));
				}
			}
		}

		/// <summary>
		/// Returns nothing, so the call itself reports no outcome. State is the only value this
		/// binding offers for reading back afterwards.
		/// </summary>
		[Export ("connect")]
		public virtual void Connect ()
		{
			if (IsDirectBinding) {
				global::NativeBindings.API.Messaging.void_objc_msgSend (Handle, selConnectHandle);
			} else {
				global::NativeBindings.API.Messaging.void_objc_msgSendSuper (SuperHandle,
					selConnectHandle);
			}
		}

		/// <summary>
		/// Same shape as Connect: no arguments and no result.
		/// </summary>
		[Export ("disconnect")]
		public virtual void Disconnect ()
		{
			if (IsDirectBinding) {
				global::NativeBindings.API.Messaging.void_objc_msgSend (Handle, selDisconnectHandle);
			} else {
				global::NativeBindings.API.Messaging.void_objc_msgSendSuper (SuperHandle,
					selDisconnectHandle);
			}
		}

		[Export ("hostName")]
		public virtual string HostName {
			get {
				// NSString.FromHandle converts the native NSString pointer returned by hostName
				// into a managed string.
				if (IsDirectBinding) {
					return NSString.FromHandle (global::NativeBindings.API.Messaging
					.IntPtr_objc_msgSend (Handle, selHostNameHandle));
				} else {
					return NSString.FromHandle (global::NativeBindings.API.Messaging
					.IntPtr_objc_msgSendSuper (SuperHandle, selHostNameHandle));
				}
			}
			[Export ("setHostName:")]
			set {
				// Null is rejected before any native string is created, so nothing is left
				// allocated on this path.
				if (value == null)
					throw new ArgumentNullException ("value");
				// CreateNative makes a native NSString just for this call, and ReleaseNative drops
				// this method's reference after the message is sent. If the native setter keeps
				// the value, it must hold its own reference.
				var nsvalue = NSString.CreateNative (value);
				if (IsDirectBinding) {
					global::NativeBindings.API.Messaging.void_objc_msgSend_IntPtr (
						Handle, selSetHostName_Handle, nsvalue);
				} else {
					global::NativeBindings.API.Messaging.void_objc_msgSendSuper_IntPtr (
						SuperHandle, selSetHostName_Handle, nsvalue);
				}
				NSString.ReleaseNative (nsvalue);
			}
		}

		/// <summary>
		/// Passed through as a raw int with no enum or range check in this binding. What each
		/// number means is up to the native class.
		/// </summary>
		[Export ("internetProtocol")]
		public virtual int InternetProtocol {
			get {
				if (IsDirectBinding) {
					return global::NativeBindings.API.Messaging.int_objc_msgSend (Handle,
						selInternetProtocolHandle);
				} else {
					return global::NativeBindings.API.Messaging.int_objc_msgSendSuper (SuperHandle,
						selInternetProtocolHandle);
				}
			}
			[Export ("setInternetProtocol:")]
			set {
				if (IsDirectBinding) {
					global::NativeBindings.API.Messaging.void_objc_msgSend_int (Handle,
						selSetInternetProtocol_Handle, (int)(value));
				} else {
					global::NativeBindings.API.Messaging.void_objc_msgSendSuper_int (
						SuperHandle, selSetInternetProtocol_Handle, (int)(value));
				}
			}
		}

		/// <summary>
		/// A plain int, so values outside 0 to 65535 are not rejected here.
		/// </summary>
		[Export ("port")]
		public virtual int Port {
			get {
				if (IsDirectBinding) {
					return global::NativeBindings.API.Messaging.int_objc_msgSend (Handle,
						selPortHandle);
				} else {
					return global::NativeBindings.API.Messaging.int_objc_msgSendSuper (SuperHandle,
						selPortHandle);
				}
			}
			[Export ("setPort:")]
			set {
				if (IsDirectBinding) {
					global::NativeBindings.API.Messaging.void_objc_msgSend_int (Handle,
						selSetPort_Handle, (int)(value));
				} else {
					global::NativeBindings.API.Messaging.void_objc_msgSendSuper_int (SuperHandle,
						selSetPort_Handle, (int)(value));
				}
			}
		}

		/// <summary>
		/// Same marshalling as HostName: a null value is rejected, and the temporary NSString is
		/// released after the send.
		/// </summary>
		[Export ("proxyConnectCommand")]
		public virtual string ProxyConnectCommand {
			get {
				if (IsDirectBinding) {
					return NSString.FromHandle (global::NativeBindings.API.Messaging
					.IntPtr_objc_msgSend (Handle, selProxyConnectCommandHandle));
				} else {
					return NSString.FromHandle (global::NativeBindings.API.Messaging
					.IntPtr_objc_msgSendSuper (SuperHandle, selProxyConnectCommandHandle));
				}
			}
			[Export ("setProxyConnectCommand:")]
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				var nsvalue = NSString.CreateNative (value);
				if (IsDirectBinding) {
					global::NativeBindings.API.Messaging.void_objc_msgSend_IntPtr (
						Handle, selSetProxyConnectCommand_Handle, nsvalue);
				} else {
					global::NativeBindings.API.Messaging.void_objc_msgSendSuper_IntPtr (
						SuperHandle, selSetProxyConnectCommand_Handle, nsvalue);
				}
				NSString.ReleaseNative (nsvalue);
			}
		}

		/// <summary>
		/// Exchanged as an int, whereas ProxyIncludeLocal uses bool. Keep the int Messaging
		/// overloads here, because the argument width passed must match what the native selector
		/// takes.
		/// </summary>
		[Export ("proxyDnsLookup")]
		public virtual int ProxyDnsLookup {
			get {
				if (IsDirectBinding) {
					return global::NativeBindings.API.Messaging.int_objc_msgSend (Handle,
						selProxyDnsLookupHandle);
				} else {
					return global::NativeBindings.API.Messaging.int_objc_msgSendSuper (SuperHandle,
						selProxyDnsLookupHandle);
				}
			}
			[Export ("setProxyDnsLookup:")]
			set {
				if (IsDirectBinding) {
					global::NativeBindings.API.Messaging.void_objc_msgSend_int (Handle,
						selSetProxyDnsLookup_Handle, (int)(value));
				} else {
					global::NativeBindings.API.Messaging.void_objc_msgSendSuper_int (
						SuperHandle, selSetProxyDnsLookup_Handle, (int)(value));
				}
			}
		}

		/// <summary>
		/// Same string marshalling as HostName, through the proxyExclusion and setProxyExclusion:
		/// selectors.
		/// </summary>
		[Export ("proxyExclusion")]
		public virtual string ProxyExclusion {
			get {
				if (IsDirectBinding) {
					return NSString.FromHandle (global::NativeBindings.API.Messaging
					.IntPtr_objc_msgSend (Handle, selProxyExclusionHandle));
				} else {
					return NSString.FromHandle (global::NativeBindings.API.Messaging
					.IntPtr_objc_msgSendSuper (SuperHandle, selProxyExclusionHandle));
				}
			}
			[Export ("setProxyExclusion:")]
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				var nsvalue = NSString.CreateNative (value);
				if (IsDirectBinding) {
					global::NativeBindings.API.Messaging.void_objc_msgSend_IntPtr (
						Handle, selSetProxyExclusion_Handle, nsvalue);
				} else {
					global::NativeBindings.API.Messaging.void_objc_msgSendSuper_IntPtr (
						SuperHandle, selSetProxyExclusion_Handle, nsvalue);
				}
				NSString.ReleaseNative (nsvalue);
			}
		}

		/// <summary>
		/// Same string pattern: a null value throws before the native call.
		/// </summary>
		[Export ("proxyHost")]
		public virtual string ProxyHost {
			get {
				if (IsDirectBinding) {
					return NSString.FromHandle (global::NativeBindings.API.Messaging
					.IntPtr_objc_msgSend (Handle, selProxyHostHandle));
				} else {
					return NSString.FromHandle (global::NativeBindings.API.Messaging
					.IntPtr_objc_msgSendSuper (SuperHandle, selProxyHostHandle));
				}
			}
			[Export ("setProxyHost:")]
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				var nsvalue = NSString.CreateNative (value);
				if (IsDirectBinding) {
					global::NativeBindings.API.Messaging.void_objc_msgSend_IntPtr (
						Handle, selSetProxyHost_Handle, nsvalue);
				} else {
					global::NativeBindings.API.Messaging.void_objc_msgSendSuper_IntPtr (
						SuperHandle, selSetProxyHost_Handle, nsvalue);
				}
				NSString.ReleaseNative (nsvalue);
			}
		}

		/// <summary>
		/// The only bool member, so it uses the bool_ and _bool Messaging overloads rather than the
		/// int ones.
		/// </summary>
		[Export ("proxyIncludeLocal")]
		public virtual bool ProxyIncludeLocal {
			get {
				if (IsDirectBinding) {
					return global::NativeBindings.API.Messaging.bool_objc_msgSend (Handle,
						selProxyIncludeLocalHandle);
				} else {
					return global::NativeBindings.API.Messaging.bool_objc_msgSendSuper (
						SuperHandle, selProxyIncludeLocalHandle);
				}
			}
			[Export ("setProxyIncludeLocal:")]
			set {
				if (IsDirectBinding) {
					global::NativeBindings.API.Messaging.void_objc_msgSend_bool (Handle,
						selSetProxyIncludeLocal_Handle, (bool)(value));
				} else {
					global::NativeBindings.API.Messaging.void_objc_msgSendSuper_bool (
						SuperHandle, selSetProxyIncludeLocal_Handle, (bool)(value));
				}
			}
		}

		/// <summary>
		/// Unlike the login password, which has only SetPassword, the proxy password can also be
		/// read back through this getter.
		/// </summary>
		[Export ("proxyPassword")]
		public virtual string ProxyPassword {
			get {
				if (IsDirectBinding) {
					return NSString.FromHandle (global::NativeBindings.API.Messaging
					.IntPtr_objc_msgSend (Handle, selProxyPasswordHandle));
				} else {
					return NSString.FromHandle (global::NativeBindings.API.Messaging
					.IntPtr_objc_msgSendSuper (SuperHandle, selProxyPasswordHandle));
				}
			}
			[Export ("setProxyPassword:")]
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				var nsvalue = NSString.CreateNative (value);
				if (IsDirectBinding) {
					global::NativeBindings.API.Messaging.void_objc_msgSend_IntPtr (
						Handle, selSetProxyPassword_Handle, nsvalue);
				} else {
					global::NativeBindings.API.Messaging.void_objc_msgSendSuper_IntPtr (
						SuperHandle, selSetProxyPassword_Handle, nsvalue);
				}
				NSString.ReleaseNative (nsvalue);
			}
		}

		/// <summary>
		/// Raw int, unchecked, like Port.
		/// </summary>
		[Export ("proxyPort")]
		public virtual int ProxyPort {
			get {
				if (IsDirectBinding) {
					return global::NativeBindings.API.Messaging.int_objc_msgSend (Handle,
						selProxyPortHandle);
				} else {
					return global::NativeBindings.API.Messaging.int_objc_msgSendSuper (SuperHandle,
						selProxyPortHandle);
				}
			}
			[Export ("setProxyPort:")]
			set {
				if (IsDirectBinding) {
					global::NativeBindings.API.Messaging.void_objc_msgSend_int (Handle,
						selSetProxyPort_Handle, (int)(value));
				} else {
					global::NativeBindings.API.Messaging.void_objc_msgSendSuper_int (SuperHandle,
						selSetProxyPort_Handle, (int)(value));
				}
			}
		}

		/// <summary>
		/// Raw int with no mapping to named proxy kinds in this binding.
		/// </summary>
		[Export ("proxyType")]
		public virtual int ProxyType {
			get {
				if (IsDirectBinding) {
					return global::NativeBindings.API.Messaging.int_objc_msgSend (Handle,
						selProxyTypeHandle);
				} else {
					return global::NativeBindings.API.Messaging.int_objc_msgSendSuper (SuperHandle,
						selProxyTypeHandle);
				}
			}
			[Export ("setProxyType:")]
			set {
				if (IsDirectBinding) {
					global::NativeBindings.API.Messaging.void_objc_msgSend_int (Handle,
						selSetProxyType_Handle, (int)(value));
				} else {
					global::NativeBindings.API.Messaging.void_objc_msgSendSuper_int (SuperHandle,
						selSetProxyType_Handle, (int)(value));
				}
			}
		}

		/// <summary>
		/// Same string marshalling as the other string properties.
		/// </summary>
		[Export ("proxyUser")]
		public virtual string ProxyUser {
			get {
				if (IsDirectBinding) {
					return NSString.FromHandle (global::NativeBindings.API.Messaging
					.IntPtr_objc_msgSend (Handle, selProxyUserHandle));
				} else {
					return NSString.FromHandle (global::NativeBindings.API.Messaging
					.IntPtr_objc_msgSendSuper (SuperHandle, selProxyUserHandle));
				}
			}
			[Export ("setProxyUser:")]
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				var nsvalue = NSString.CreateNative (value);
				if (IsDirectBinding) {
					global::NativeBindings.API.Messaging.void_objc_msgSend_IntPtr (
						Handle, selSetProxyUser_Handle, nsvalue);
				} else {
					global::NativeBindings.API.Messaging.void_objc_msgSendSuper_IntPtr (
						SuperHandle, selSetProxyUser_Handle, nsvalue);
				}
				NSString.ReleaseNative (nsvalue);
			}
		}

		/// <summary>
		/// The command is handed to send: as a native NSString. No newline or other terminator is
		/// added here, so callers must include whatever the remote side expects.
		/// </summary>
		[Export ("send:")]
		public virtual void Send (string command)
		{
			// A null command throws before anything is allocated or sent.
			if (command == null)
				throw new ArgumentNullException ("command");
			var nscommand = NSString.CreateNative (command);
			if (IsDirectBinding) {
				global::NativeBindings.API.Messaging.void_objc_msgSend_IntPtr (Handle,
					selSend_Handle, nscommand);
			} else {
				global::NativeBindings.API.Messaging.void_objc_msgSendSuper_IntPtr (SuperHandle,
					selSend_Handle, nscommand);
			}
			NSString.ReleaseNative (nscommand);
		}

		/// <summary>
		/// Only the native handle of terminalEvent crosses to native code, and this method keeps no
		/// managed reference to the object.
		/// </summary>
		[Export ("setEventDelegate:")]
		public virtual void SetEventDelegate (TelnetTerminalEvent terminalEvent)
		{
			// A null delegate is rejected, so this method cannot clear a delegate by passing null.
			if (terminalEvent == null)
				throw new ArgumentNullException ("terminalEvent");
			if (IsDirectBinding) {
				global::NativeBindings.API.Messaging.void_objc_msgSend_IntPtr (Handle,
					selSetEventDelegate_Handle, terminalEvent.Handle);
			} else {
				global::NativeBindings.API.Messaging.void_objc_msgSendSuper_IntPtr (SuperHandle,
					selSetEventDelegate_Handle, terminalEvent.Handle);
			}
		}

		/// <summary>
		/// Write-only: there is no password getter, so the value cannot be read back through this
		/// binding.
		/// </summary>
		[Export ("setPassword:")]
		public virtual void SetPassword (string password)
		{
			if (password == null)
				throw new ArgumentNullException ("password");
			// The temporary NSString is released right after the send, as in the string setters.
			var nspassword = NSString.CreateNative (password);
			if (IsDirectBinding) {
				global::NativeBindings.API.Messaging.void_objc_msgSend_IntPtr (Handle,
					selSetPassword_Handle, nspassword);
			} else {
				global::NativeBindings.API.Messaging.void_objc_msgSendSuper_IntPtr (SuperHandle,
					selSetPassword_Handle, nspassword);
			}
			NSString.ReleaseNative (nspassword);
		}

		/// <summary>
		/// Same string marshalling as HostName: a null value throws, and the native copy is
		/// released after the send.
		/// </summary>
		[Export ("userName")]
		public virtual string UserName {
			get {
				if (IsDirectBinding) {
					return NSString.FromHandle (global::NativeBindings.API.Messaging
					.IntPtr_objc_msgSend (Handle, selUserNameHandle));
				} else {
					return NSString.FromHandle (global::NativeBindings.API.Messaging
					.IntPtr_objc_msgSendSuper (SuperHandle, selUserNameHandle));
				}
			}
			[Export ("setUserName:")]
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				var nsvalue = NSString.CreateNative (value);
				if (IsDirectBinding) {
					global::NativeBindings.API.Messaging.void_objc_msgSend_IntPtr (
						Handle, selSetUserName_Handle, nsvalue);
				} else {
					global::NativeBindings.API.Messaging.void_objc_msgSendSuper_IntPtr (
						SuperHandle, selSetUserName_Handle, nsvalue);
				}
				NSString.ReleaseNative (nsvalue);
			}
		}

		/// <summary>
		/// Read-only, since no setState: selector is cached, so its value only changes on the
		/// native side. The int is returned as is, with no mapping to named states.
		/// </summary>
		[Export ("state")]
		public virtual int State {
			get {
				if (IsDirectBinding) {
					return global::NativeBindings.API.Messaging.int_objc_msgSend (Handle,
						selStateHandle);
				} else {
					return global::NativeBindings.API.Messaging.int_objc_msgSendSuper (SuperHandle,
						selStateHandle);
				}
			}
		}
	}
}
