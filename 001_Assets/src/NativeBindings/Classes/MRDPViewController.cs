/*
 * Exposes the native MRDPViewController Objective-C class to managed code as an NSObject subclass
 * whose methods and properties forward to native selectors. Each selector name is turned into a
 * handle once, in a static field, and reused by every call to that member. At call time the code
 * either sends to this.Handle with objc_msgSend (direct binding) or to this.SuperHandle with
 * objc_msgSendSuper (a managed subclass from another assembly). Outgoing strings become native
 * NSString handles created just before the send and released right after it. Returned object
 * pointers are wrapped with NSString.FromHandle or Runtime.GetNSObject.
 */
using System;
using System.ComponentModel;

using MonoMac.Foundation;
using MonoMac.ObjCRuntime;
using MonoMac.AppKit;

namespace NativeBindings
{
	/// <summary>
	/// Passing true registers the managed type under the native name "MRDPViewController" as a
	/// wrapper of an existing Objective-C class, so no new native class is created for it.
	/// </summary>
	[Register("MRDPViewController", true)]
	public class MRDPViewController : NSObject {
		/// <summary>
		/// Resolved once when the type is initialised; ClassHandle returns it so NSObject machinery
		/// works with the native MRDPViewController class rather than plain NSObject.
		/// </summary>
		static readonly IntPtr class_ptr = Class.GetHandle ("MRDPViewController");

		#region Constructors

		/// <summary>
		/// The type's own assembly counts as a direct binding; a subclass compiled elsewhere does
		/// not. In that case init goes to the superclass implementation, so an exported init
		/// override on the subclass is not re-entered from here. InitializeHandle stores the
		/// pointer the native init returns.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced), Export ("init")]
		public MRDPViewController () : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == global::API.Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (global::API.Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (global::API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		/// <summary>
		/// The base call with NSObjectFlag.Empty runs first and the body then always throws
		/// InvalidOperationException, so an instance can never be built from an NSCoder.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced), Export ("initWithCoder:")]
		[DesignatedInitializer]
		public MRDPViewController (NSCoder coder) : base (NSObjectFlag.Empty)
		{
			throw new System.InvalidOperationException ("Type does not conform to NSCoding");
		}

		/// <summary>
		/// Only sets IsDirectBinding and sends no init, so a subclass using this path has to run a
		/// native initializer itself.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public MRDPViewController (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == global::API.Messaging.this_assembly;
		}

		/// <summary>
		/// Wraps a native object that already exists; the handle is taken as given and only the
		/// direct-binding flag is worked out here.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public MRDPViewController (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == global::API.Messaging.this_assembly;
		}

		#endregion

		public override IntPtr ClassHandle { get { return class_ptr; }}

		#region Exported methods

		/// <summary>
		/// The constant must match the Export name below, because the handle is looked up from this
		/// string and not from the attribute.
		/// </summary>
		const string selAddServerDrive_ = "addServerDrive:";
		static readonly IntPtr selAddServerDrive_Handle = Selector.GetHandle (selAddServerDrive_);
		[Export ("addServerDrive:")]
		public virtual void AddServerDrive (ServerDrive drive)
		{
			// Checked before drive.Handle is read, so a null argument raises ArgumentNullException
			// and not a NullReferenceException. Only drive's native handle is passed; this wrapper
			// keeps no managed reference to it.
			if (drive == null)
				throw new ArgumentNullException ("drive");
			// The same two-way choice appears in every member. Sending to SuperHandle for a
			// foreign subclass reaches this class's native implementation, so a managed override
			// exported under the same selector is not called back in a loop.
			if (IsDirectBinding) {
				global::API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selAddServerDrive_Handle, drive.Handle);
			} else {
				global::API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selAddServerDrive_Handle, drive.Handle);
			}
		}

		const string selConfigure = "configure";
		static readonly IntPtr selConfigureHandle = Selector.GetHandle (selConfigure);
		/// <summary>
		/// The native BOOL result is returned as is; what true or false means is decided on the
		/// native side.
		/// </summary>
		[Export ("configure")]
		public virtual bool Configure ()
		{
			if (IsDirectBinding) {
				return global::API.Messaging.bool_objc_msgSend (this.Handle, selConfigureHandle);
			} else {
				return global::API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selConfigureHandle);
			}
		}

		const string selGetBooleanSettingForIdentifier_ = "getBooleanSettingForIdentifier:";
		static readonly IntPtr selGetBooleanSettingForIdentifier_Handle = Selector.GetHandle (selGetBooleanSettingForIdentifier_);
		/// <summary>
		/// The identifier goes through as a plain int with no range check, so an unknown number is
		/// handled, or not, by the native code.
		/// </summary>
		[Export ("getBooleanSettingForIdentifier:")]
		public virtual bool GetBooleanSetting (int identifier)
		{
			if (IsDirectBinding) {
				return global::API.Messaging.bool_objc_msgSend_int (this.Handle, selGetBooleanSettingForIdentifier_Handle, identifier);
			} else {
				return global::API.Messaging.bool_objc_msgSendSuper_int (this.SuperHandle, selGetBooleanSettingForIdentifier_Handle, identifier);
			}
		}

		const string selGetErrorInfoString_ = "getErrorInfoString:";
		static readonly IntPtr selGetErrorInfoString_Handle = Selector.GetHandle (selGetErrorInfoString_);
		/// <summary>
		/// NSString.FromHandle turns a zero pointer into null, so a code with no text comes back as
		/// null and not as an empty string.
		/// </summary>
		[Export ("getErrorInfoString:")]
		public virtual string GetErrorInfo (int code)
		{
			if (IsDirectBinding) {
				return NSString.FromHandle (global::API.Messaging.IntPtr_objc_msgSend_int (this.Handle, selGetErrorInfoString_Handle, code));
			} else {
				return NSString.FromHandle (global::API.Messaging.IntPtr_objc_msgSendSuper_int (this.SuperHandle, selGetErrorInfoString_Handle, code));
			}
		}

		const string selGetInt32SettingForIdentifier_ = "getInt32SettingForIdentifier:";
		static readonly IntPtr selGetInt32SettingForIdentifier_Handle = Selector.GetHandle (selGetInt32SettingForIdentifier_);
		/// <summary>
		/// The result is read as an unsigned 32-bit value. A native bit pattern of 0xFFFFFFFF
		/// therefore arrives as 4294967295, not -1.
		/// </summary>
		[Export ("getInt32SettingForIdentifier:")]
		public virtual uint GetInt32Setting (int identifier)
		{
			if (IsDirectBinding) {
				return global::API.Messaging.UInt32_objc_msgSend_int (this.Handle, selGetInt32SettingForIdentifier_Handle, identifier);
			} else {
				return global::API.Messaging.UInt32_objc_msgSendSuper_int (this.SuperHandle, selGetInt32SettingForIdentifier_Handle, identifier);
			}
		}

		const string selGetInt64SettingForIdentifier_ = "getInt64SettingForIdentifier:";
		static readonly IntPtr selGetInt64SettingForIdentifier_Handle = Selector.GetHandle (selGetInt64SettingForIdentifier_);
		/// <summary>
		/// Read as unsigned 64-bit, so a native all-ones value arrives as 18446744073709551615
		/// rather than -1.
		/// </summary>
		[Export ("getInt64SettingForIdentifier:")]
		public virtual ulong GetInt64Setting (int identifier)
		{
			if (IsDirectBinding) {
				return global::API.Messaging.UInt64_objc_msgSend_int (this.Handle, selGetInt64SettingForIdentifier_Handle, identifier);
			} else {
				return global::API.Messaging.UInt64_objc_msgSendSuper_int (this.SuperHandle, selGetInt64SettingForIdentifier_Handle, identifier);
			}
		}

		const string selGetIntegerSettingForIdentifier_ = "getIntegerSettingForIdentifier:";
		static readonly IntPtr selGetIntegerSettingForIdentifier_Handle = Selector.GetHandle (selGetIntegerSettingForIdentifier_);
		/// <summary>
		/// Unlike the Int32 getter, this one returns a signed int, so negative native values keep
		/// their sign.
		/// </summary>
		[Export ("getIntegerSettingForIdentifier:")]
		public virtual int GetIntegerSetting (int identifier)
		{
			if (IsDirectBinding) {
				return global::API.Messaging.int_objc_msgSend_int (this.Handle, selGetIntegerSettingForIdentifier_Handle, identifier);
			} else {
				return global::API.Messaging.int_objc_msgSendSuper_int (this.SuperHandle, selGetIntegerSettingForIdentifier_Handle, identifier);
			}
		}

		const string selGetStringSettingForIdentifier_ = "getStringSettingForIdentifier:";
		static readonly IntPtr selGetStringSettingForIdentifier_Handle = Selector.GetHandle (selGetStringSettingForIdentifier_);
		/// <summary>
		/// The native string pointer is copied into a managed string by FromHandle; a zero pointer
		/// gives null.
		/// </summary>
		[Export ("getStringSettingForIdentifier:")]
		public virtual string GetStringSetting (int identifier)
		{
			if (IsDirectBinding) {
				return NSString.FromHandle (global::API.Messaging.IntPtr_objc_msgSend_int (this.Handle, selGetStringSettingForIdentifier_Handle, identifier));
			} else {
				return NSString.FromHandle (global::API.Messaging.IntPtr_objc_msgSendSuper_int (this.SuperHandle, selGetStringSettingForIdentifier_Handle, identifier));
			}
		}

		const string selInitLoggingWithFilter_FilePath_FileName_ = "initLoggingWithFilter:filePath:fileName:";
		static readonly IntPtr selInitLoggingWithFilter_FilePath_FileName_Handle = Selector.GetHandle (selInitLoggingWithFilter_FilePath_FileName_);
		/// <summary>
		/// All three arguments are checked before any native string exists, so a null throws
		/// without creating or leaking an NSString.
		/// </summary>
		[Export ("initLoggingWithFilter:filePath:fileName:")]
		public virtual void InitLogging (string filter, string filePath, string fileName)
		{
			if (filter == null)
				throw new ArgumentNullException ("filter");
			if (filePath == null)
				throw new ArgumentNullException ("filePath");
			if (fileName == null)
				throw new ArgumentNullException ("fileName");
			// Created in argument order and passed to the selector in that same order: filter,
			// path, name.
			var nsfilter = NSString.CreateNative (filter);
			var nsfilePath = NSString.CreateNative (filePath);
			var nsfileName = NSString.CreateNative (fileName);
			if (IsDirectBinding) {
				global::API.Messaging.void_objc_msgSend_IntPtr_IntPtr_IntPtr (this.Handle, selInitLoggingWithFilter_FilePath_FileName_Handle, nsfilter, nsfilePath, nsfileName);
			} else {
				global::API.Messaging.void_objc_msgSendSuper_IntPtr_IntPtr_IntPtr (this.SuperHandle, selInitLoggingWithFilter_FilePath_FileName_Handle, nsfilter, nsfilePath, nsfileName);
			}
			// Released after the send returns, so the native side sees these strings only for the
			// length of the call unless it retains them itself.
			NSString.ReleaseNative (nsfilter); 
			NSString.ReleaseNative (nsfilePath); 
			NSString.ReleaseNative (nsfileName); 
		}

		const string selRestart = "restart";
		static readonly IntPtr selRestartHandle = Selector.GetHandle (selRestart);
		[Export ("restart")]
		public virtual void Restart ()
		{
			if (IsDirectBinding) {
				global::API.Messaging.void_objc_msgSend (this.Handle, selRestartHandle);
			} else {
				global::API.Messaging.void_objc_msgSendSuper (this.SuperHandle, selRestartHandle);
			}
		}

		/// <summary>
		/// Takes no arguments and returns nothing; any result of the native action is not reported
		/// back here.
		/// </summary>
		const string selSendAppSwitch = "sendAppSwitch";
		static readonly IntPtr selSendAppSwitchHandle = Selector.GetHandle (selSendAppSwitch);
		[Export ("sendAppSwitch")]
		public virtual void SendAppSwitch ()
		{
			if (IsDirectBinding) {
				global::API.Messaging.void_objc_msgSend (this.Handle, selSendAppSwitchHandle);
			} else {
				global::API.Messaging.void_objc_msgSendSuper (this.SuperHandle, selSendAppSwitchHandle);
			}
		}

		const string selSendCtrlAltDelete = "sendCtrlAltDelete";
		static readonly IntPtr selSendCtrlAltDeleteHandle = Selector.GetHandle (selSendCtrlAltDelete);
		[Export ("sendCtrlAltDelete")]
		public virtual void SendCtrlAltDelete ()
		{
			if (IsDirectBinding) {
				global::API.Messaging.void_objc_msgSend (this.Handle, selSendCtrlAltDeleteHandle);
			} else {
				global::API.Messaging.void_objc_msgSendSuper (this.SuperHandle, selSendCtrlAltDeleteHandle);
			}
		}

		const string selSendKey_ = "sendKey:";
		static readonly IntPtr selSendKey_Handle = Selector.GetHandle (selSendKey_);
		/// <summary>
		/// The key code is a 16-bit unsigned value and is passed unchanged; no modifier is sent.
		/// </summary>
		[Export ("sendKey:")]
		public virtual void SendKey (ushort key)
		{
			if (IsDirectBinding) {
				global::API.Messaging.void_objc_msgSend_UInt16 (this.Handle, selSendKey_Handle, key);
			} else {
				global::API.Messaging.void_objc_msgSendSuper_UInt16 (this.SuperHandle, selSendKey_Handle, key);
			}
		}

		const string selSendKey_WithModifier_ = "sendKey:withModifier:";
		static readonly IntPtr selSendKey_WithModifier_Handle = Selector.GetHandle (selSendKey_WithModifier_);
		/// <summary>
		/// This overload is bound to a separate selector, sendKey:withModifier:, so both 16-bit
		/// values reach the native side as two arguments.
		/// </summary>
		[Export ("sendKey:withModifier:")]
		public virtual void SendKey (ushort key, ushort modifier)
		{
			if (IsDirectBinding) {
				global::API.Messaging.void_objc_msgSend_UInt16_UInt16 (this.Handle, selSendKey_WithModifier_Handle, key, modifier);
			} else {
				global::API.Messaging.void_objc_msgSendSuper_UInt16_UInt16 (this.SuperHandle, selSendKey_WithModifier_Handle, key, modifier);
			}
		}

		const string selSendKeystrokes_ = "sendKeystrokes:";
		static readonly IntPtr selSendKeystrokes_Handle = Selector.GetHandle (selSendKeystrokes_);
		/// <summary>
		/// The managed string is converted to one NSString, sent in a single message and then
		/// released.
		/// </summary>
		[Export ("sendKeystrokes:")]
		public virtual void SendKeystrokes (string keys)
		{
			if (keys == null)
				throw new ArgumentNullException ("keys");
			var nskeys = NSString.CreateNative (keys);
			if (IsDirectBinding) {
				global::API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSendKeystrokes_Handle, nskeys);
			} else {
				global::API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSendKeystrokes_Handle, nskeys);
			}
			NSString.ReleaseNative (nskeys); 
		}

		const string selSendStart = "sendStart";
		static readonly IntPtr selSendStartHandle = Selector.GetHandle (selSendStart);
		[Export ("sendStart")]
		public virtual void SendStart ()
		{
			if (IsDirectBinding) {
				global::API.Messaging.void_objc_msgSend (this.Handle, selSendStartHandle);
			} else {
				global::API.Messaging.void_objc_msgSendSuper (this.SuperHandle, selSendStartHandle);
			}
		}

		const string selSetBooleanSettingForIdentifier_WithValue_ = "setBooleanSettingForIdentifier:withValue:";
		static readonly IntPtr selSetBooleanSettingForIdentifier_WithValue_Handle = Selector.GetHandle (selSetBooleanSettingForIdentifier_WithValue_);
		/// <summary>
		/// Returns the native int result of the setter unchanged; its meaning is defined by the
		/// native code.
		/// </summary>
		[Export ("setBooleanSettingForIdentifier:withValue:")]
		public virtual int SetBooleanSetting (int identifier, bool value)
		{
			if (IsDirectBinding) {
				return global::API.Messaging.int_objc_msgSend_int_bool (this.Handle, selSetBooleanSettingForIdentifier_WithValue_Handle, identifier, value);
			} else {
				return global::API.Messaging.int_objc_msgSendSuper_int_bool (this.SuperHandle, selSetBooleanSettingForIdentifier_WithValue_Handle, identifier, value);
			}
		}

		const string selSetInt32SettingForIdentifier_WithValue_ = "setInt32SettingForIdentifier:withValue:";
		static readonly IntPtr selSetInt32SettingForIdentifier_WithValue_Handle = Selector.GetHandle (selSetInt32SettingForIdentifier_WithValue_);
		/// <summary>
		/// The value is passed as an unsigned 32-bit number, matching the unsigned return of
		/// GetInt32Setting for the same kind of setting.
		/// </summary>
		[Export ("setInt32SettingForIdentifier:withValue:")]
		public virtual int SetInt32Setting (int identifier, uint value)
		{
			if (IsDirectBinding) {
				return global::API.Messaging.int_objc_msgSend_int_UInt32 (this.Handle, selSetInt32SettingForIdentifier_WithValue_Handle, identifier, value);
			} else {
				return global::API.Messaging.int_objc_msgSendSuper_int_UInt32 (this.SuperHandle, selSetInt32SettingForIdentifier_WithValue_Handle, identifier, value);
			}
		}

		const string selSetInt64SettingForIdentifier_WithValue_ = "setInt64SettingForIdentifier:withValue:";
		static readonly IntPtr selSetInt64SettingForIdentifier_WithValue_Handle = Selector.GetHandle (selSetInt64SettingForIdentifier_WithValue_);
		/// <summary>
		/// Passes a 64-bit unsigned value, pairing with GetInt64Setting, which also reads unsigned.
		/// </summary>
		[Export ("setInt64SettingForIdentifier:withValue:")]
		public virtual int SetInt64Setting (int identifier, ulong value)
		{
			if (IsDirectBinding) {
				return global::API.Messaging.int_objc_msgSend_int_UInt64 (this.Handle, selSetInt64SettingForIdentifier_WithValue_Handle, identifier, value);
			} else {
				return global::API.Messaging.int_objc_msgSendSuper_int_UInt64 (this.SuperHandle, selSetInt64SettingForIdentifier_WithValue_Handle, identifier, value);
			}
		}

		const string selSetIntegerSettingForIdentifier_WithValue_ = "setIntegerSettingForIdentifier:withValue:";
		static readonly IntPtr selSetIntegerSettingForIdentifier_WithValue_Handle = Selector.GetHandle (selSetIntegerSettingForIdentifier_WithValue_);
		[Export ("setIntegerSettingForIdentifier:withValue:")]
		public virtual int SetIntegerSetting (int identifier, int value)
		{
			if (IsDirectBinding) {
				return global::API.Messaging.int_objc_msgSend_int_int (this.Handle, selSetIntegerSettingForIdentifier_WithValue_Handle, identifier, value);
			} else {
				return global::API.Messaging.int_objc_msgSendSuper_int_int (this.SuperHandle, selSetIntegerSettingForIdentifier_WithValue_Handle, identifier, value);
			}
		}

		const string selSetIsReadOnly_ = "setIsReadOnly:";
		static readonly IntPtr selSetIsReadOnly_Handle = Selector.GetHandle (selSetIsReadOnly_);
		/// <summary>
		/// Write-only from managed code: no matching getter is bound, so the current state cannot
		/// be read back through this class.
		/// </summary>
		[Export ("setIsReadOnly:")]
		public virtual void SetIsReadOnly (bool isReadOnly)
		{
			if (IsDirectBinding) {
				global::API.Messaging.void_objc_msgSend_bool (this.Handle, selSetIsReadOnly_Handle, isReadOnly);
			} else {
				global::API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetIsReadOnly_Handle, isReadOnly);
			}
		}

		const string selSetStringSettingForIdentifier_WithValue_ = "setStringSettingForIdentifier:withValue:";
		static readonly IntPtr selSetStringSettingForIdentifier_WithValue_Handle = Selector.GetHandle (selSetStringSettingForIdentifier_WithValue_);
		[Export ("setStringSettingForIdentifier:withValue:")]
		public virtual int SetStringSetting (int identifier, string value)
		{
			// Only the string is checked; the int identifier cannot be null.
			if (value == null)
				throw new ArgumentNullException ("value");
			var nsvalue = NSString.CreateNative (value);
			// The result is kept in a local so the NSString can be released after the send and
			// before returning.
			var result = IsDirectBinding ? global::API.Messaging.int_objc_msgSend_int_IntPtr (this.Handle, selSetStringSettingForIdentifier_WithValue_Handle, identifier, nsvalue) : global::API.Messaging.int_objc_msgSendSuper_int_IntPtr (this.SuperHandle, selSetStringSettingForIdentifier_WithValue_Handle, identifier, nsvalue);
			NSString.ReleaseNative (nsvalue); 
			return result;
		}

		const string selStart = "start";
		static readonly IntPtr selStartHandle = Selector.GetHandle (selStart);
		[Export ("start")]
		public virtual void Start ()
		{
			if (IsDirectBinding) {
				global::API.Messaging.void_objc_msgSend (this.Handle, selStartHandle);
			} else {
				global::API.Messaging.void_objc_msgSendSuper (this.SuperHandle, selStartHandle);
			}
		}

		const string selStop = "stop";
		static readonly IntPtr selStopHandle = Selector.GetHandle (selStop);
		[Export ("stop")]
		public virtual void Stop ()
		{
			if (IsDirectBinding) {
				global::API.Messaging.void_objc_msgSend (this.Handle, selStopHandle);
			} else {
				global::API.Messaging.void_objc_msgSendSuper (this.SuperHandle, selStopHandle);
			}
		}

		const string selContext = "context";
		static readonly IntPtr selContextHandle = Selector.GetHandle (selContext);
		const string selSetContext_ = "setContext:";
		static readonly IntPtr selSetContext_Handle = Selector.GetHandle (selSetContext_);
		/// <summary>
		/// A raw pointer passed through in both directions with no wrapping, copying or retaining;
		/// whatever it points to must be kept valid by its owner.
		/// </summary>
		[Export ("context")]
		public virtual IntPtr Context {
			get {
				if (IsDirectBinding) {
					return global::API.Messaging.IntPtr_objc_msgSend (this.Handle, selContextHandle);
				} else {
					return global::API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selContextHandle);
				}
			}
			[Export ("setContext:")]
			set {
				if (IsDirectBinding) {
					global::API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetContext_Handle, value);
				} else {
					global::API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetContext_Handle, value);
				}
			}
		}

		const string selDelegate = "delegate";
		static readonly IntPtr selDelegateHandle = Selector.GetHandle (selDelegate);
		const string selSetDelegate_ = "setDelegate:";
		static readonly IntPtr selSetDelegate_Handle = Selector.GetHandle (selSetDelegate_);
		/// <summary>
		/// Typed view over WeakDelegate. The as cast yields null when the native delegate is some
		/// NSObject that is not an MRDPViewControllerDelegate.
		/// </summary>
		public MRDPViewControllerDelegate Delegate {
			get { return WeakDelegate as MRDPViewControllerDelegate; }
			set { WeakDelegate = value; }
		}

		/// <summary>
		/// Assign semantics mean the native side holds the delegate without retaining it, so the
		/// caller needs its own reference to keep the delegate object alive.
		/// </summary>
		[Export ("delegate", ArgumentSemantic.Assign)]
		public virtual NSObject WeakDelegate {
			get {
				if (IsDirectBinding) {
					// Runtime.GetNSObject returns the managed object for the pointer, or null when
					// the native delegate is nil.
					return global::MonoMac.ObjCRuntime.Runtime.GetNSObject (global::API.Messaging.IntPtr_objc_msgSend (this.Handle, selDelegateHandle));
				} else {
					return global::MonoMac.ObjCRuntime.Runtime.GetNSObject (global::API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selDelegateHandle));
				}
			}
			[Export ("setDelegate:", ArgumentSemantic.Assign)]
			set {
				// A null value is sent as IntPtr.Zero, which sets the native delegate to nil.
				IntPtr valueHandle = IntPtr.Zero;
				if (value != null)
					valueHandle = value.Handle;
				if (IsDirectBinding) {
					global::API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetDelegate_Handle, valueHandle);
				} else {
					global::API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetDelegate_Handle, valueHandle);
				}
			}
		}

		const string selInvertHungarianCharacter = "invertHungarianCharacter";
		static readonly IntPtr selInvertHungarianCharacterHandle = Selector.GetHandle (selInvertHungarianCharacter);
		const string selSetInvertHungarianCharacter_ = "setInvertHungarianCharacter:";
		static readonly IntPtr selSetInvertHungarianCharacter_Handle = Selector.GetHandle (selSetInvertHungarianCharacter_);
		/// <summary>
		/// Getter and setter use two separate selectors, and each makes the same direct-binding
		/// choice on its own.
		/// </summary>
		[Export ("invertHungarianCharacter")]
		public virtual bool InvertHungarianCharacter {
			get {
				if (IsDirectBinding) {
					return global::API.Messaging.bool_objc_msgSend (this.Handle, selInvertHungarianCharacterHandle);
				} else {
					return global::API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selInvertHungarianCharacterHandle);
				}
			}
			[Export ("setInvertHungarianCharacter:")]
			set {
				if (IsDirectBinding) {
					global::API.Messaging.void_objc_msgSend_bool (this.Handle, selSetInvertHungarianCharacter_Handle, value);
				} else {
					global::API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetInvertHungarianCharacter_Handle, value);
				}
			}
		}

		const string selIsConnected = "isConnected";
		static readonly IntPtr selIsConnectedHandle = Selector.GetHandle (selIsConnected);
		/// <summary>
		/// Read-only; the value is fetched from the native object on every access and is not
		/// cached.
		/// </summary>
		[Export ("isConnected")]
		public virtual bool IsConnected {
			get {
				if (IsDirectBinding) {
					return global::API.Messaging.bool_objc_msgSend (this.Handle, selIsConnectedHandle);
				} else {
					return global::API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selIsConnectedHandle);
				}
			}
		}

		const string selRdpView = "rdpView";
		static readonly IntPtr selRdpViewHandle = Selector.GetHandle (selRdpView);
		[Export ("rdpView")]
		public virtual NSView RDPView {
			get {
				// The ternary picks the pointer from the direct or super send; GetNSObject<NSView>
				// then wraps it, giving null when the native view is nil.
				return Runtime.GetNSObject<NSView> (IsDirectBinding ? global::API.Messaging.IntPtr_objc_msgSend (this.Handle, selRdpViewHandle) : global::API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selRdpViewHandle));
			}
		}
		#endregion
	}
}
