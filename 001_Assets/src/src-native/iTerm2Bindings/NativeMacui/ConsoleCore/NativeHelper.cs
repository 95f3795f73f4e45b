/*
 * Binds the static methods of a native Objective-C class registered as NativeHelper. The helpers
 * cover string encodings, serial ports, MAC-address lookups, the server host of a mounted volume,
 * window info and syntax-highlighting a script. The static constructor resolves every selector
 * handle and the class handle once. Each static member then sends its message to that class
 * handle, so these are class methods and need no instance. String arguments become temporary
 * native NSStrings that are released after the call, and results are wrapped as managed objects or
 * strings.
 */
using System;
using System.ComponentModel;
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;
using MonoMac.CoreFoundation;
using MonoMac.CoreGraphics;
using MonoMac.AppKit;

namespace NativeBindings
{
	[Register ("NativeHelper", true)]
	public class NativeHelper : NSObject
	{
		#region Selectors
		/// <summary>
		/// Each selector name pairs with a handle that the static constructor fills, so a call
		/// needs no selector lookup.
		/// </summary>
		const string selAvailableStringEncodings = "availableStringEncodings";
		static readonly IntPtr selAvailableStringEncodingsHandle;
		const string selGetMACAddressFromIP_ = "getMACAddressFromIP:";
		static readonly IntPtr selGetMACAddressFromIP_Handle;
		const string selGetMACAddressFromNetworkInterface_ = "getMACAddressFromNetworkInterface:";
		static readonly IntPtr selGetMACAddressFromNetworkInterface_Handle;
		const string selGetServerHostFromMountedVolume_ = "getServerHostFromMountedVolume:";
		static readonly IntPtr selGetServerHostFromMountedVolume_Handle;
		const string selGetWindowInfo = "getWindowInfo";
		static readonly IntPtr selGetWindowInfoHandle;
		const string selSerialPorts = "serialPorts";
		static readonly IntPtr selSerialPortsHandle;
		const string selSyntaxHighlightedStringForScript_WithErrors_ = "syntaxHighlightedStringForScript:withErrors:";
		static readonly IntPtr selSyntaxHighlightedStringForScript_WithErrors_Handle;
		/// <summary>
		/// The class object; every static member below sends its message here, not to an instance.
		/// </summary>
		static readonly IntPtr class_ptr;

		static NativeHelper () {
			selAvailableStringEncodingsHandle = Selector.GetHandle (selAvailableStringEncodings);
			selGetMACAddressFromIP_Handle = Selector.GetHandle (selGetMACAddressFromIP_);
			selGetMACAddressFromNetworkInterface_Handle = Selector.GetHandle (selGetMACAddressFromNetworkInterface_);
			selGetServerHostFromMountedVolume_Handle = Selector.GetHandle (selGetServerHostFromMountedVolume_);
			selGetWindowInfoHandle = Selector.GetHandle (selGetWindowInfo);
			selSerialPortsHandle = Selector.GetHandle (selSerialPorts);
			selSyntaxHighlightedStringForScript_WithErrors_Handle = Selector.GetHandle (selSyntaxHighlightedStringForScript_WithErrors_);
			// Must match the name in the Register attribute, or the static calls go to the wrong
			// class.
			class_ptr = Class.GetHandle ("NativeHelper");
		}

		public override IntPtr ClassHandle {
			get { return class_ptr; }
		}
		#endregion

		#region Constructors
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public NativeHelper () : base (NSObjectFlag.Empty) {
			// True only when the concrete type is this binding itself. A managed subclass takes
			// the objc_msgSendSuper path, so init runs the native superclass's implementation
			// rather than the subclass's registered one.
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
			if (IsDirectBinding)
				InitializeHandle (API.Messaging.IntPtr_objc_msgSend (Handle, Selector.GetHandle ("init")), "init");
			else
				InitializeHandle (API.Messaging.IntPtr_objc_msgSendSuper (SuperHandle, Selector.GetHandle ("init")), "init");
		}

		[DesignatedInitializer]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("initWithCoder:")]
		public NativeHelper (NSCoder coder) : base (NSObjectFlag.Empty) {
			// Decoding is not supported; this constructor always throws.
			throw new InvalidOperationException ("Type does not conform to NSCoding");
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public NativeHelper (NSObjectFlag t) : base (t) {
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public NativeHelper (IntPtr handle) : base (handle) {
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
		}
		#endregion

		#region Static properties
		public static NSNumber[] AvailableStringEncodings {
			[Export ("availableStringEncodings")]
			get {
				// The returned NSArray is turned into an array of boxed NSNumber encoding values.
				return NSArray.ArrayFromHandle<NSNumber> (API.Messaging.IntPtr_objc_msgSend (class_ptr, selAvailableStringEncodingsHandle));
			}
		}

		public static NSDictionary SerialPorts {
			[Export ("serialPorts")]
			get {
				return Runtime.GetNSObject<NSDictionary> (API.Messaging.IntPtr_objc_msgSend (class_ptr, selSerialPortsHandle));
			}
		}
		#endregion

		#region Static methods
		[Export ("getMACAddressFromIP:")]
		public static string GetMACAddressFromIP (string ip) {
			// Null is rejected before anything is created on the native side.
			if (ip == null)
				throw new ArgumentNullException ("ip");
			// retVal is built as a managed string before the temporary argument is released, so
			// the release cannot affect the result.
			IntPtr native_ip = NSString.CreateNative (ip);
			string retVal = NSString.FromHandle (API.Messaging.IntPtr_objc_msgSend_IntPtr (class_ptr, selGetMACAddressFromIP_Handle, native_ip));
			NSString.ReleaseNative (native_ip);
			return retVal;
		}

		[Export ("getMACAddressFromNetworkInterface:")]
		public static string GetMACAddressFromNetworkInterface (string networkInterface) {
			// Follows the same create, send and release sequence as GetMACAddressFromIP, but with
			// a different selector.
			if (networkInterface == null)
				throw new ArgumentNullException ("networkInterface");
			IntPtr native_networkInterface = NSString.CreateNative (networkInterface);
			string retVal = NSString.FromHandle (API.Messaging.IntPtr_objc_msgSend_IntPtr (class_ptr, selGetMACAddressFromNetworkInterface_Handle, native_networkInterface));
			NSString.ReleaseNative (native_networkInterface);
			return retVal;
		}

		[Export ("getServerHostFromMountedVolume:")]
		public static string GetServerHostFromMountedVolume (string volume) {
			// Follows the same marshaling pattern; only the selector and argument differ.
			if (volume == null)
				throw new ArgumentNullException ("volume");
			IntPtr native_volume = NSString.CreateNative (volume);
			string retVal = NSString.FromHandle (API.Messaging.IntPtr_objc_msgSend_IntPtr (class_ptr, selGetServerHostFromMountedVolume_Handle, native_volume));
			NSString.ReleaseNative (native_volume);
			return retVal;
		}

		[Export ("getWindowInfo")]
		public static NSArray GetWindowInfo () {
			return Runtime.GetNSObject<NSArray> (API.Messaging.IntPtr_objc_msgSend (class_ptr, selGetWindowInfoHandle));
		}
		[Export ("syntaxHighlightedStringForScript:withErrors:")]
		public static NSAttributedString SyntaxHighlightScript (string source, ref NSDictionary errorDictionary) {
			if (source == null)
				throw new ArgumentNullException ("source");
			// Starts as nil, so if the native method never writes an error object, the caller gets
			// null.
			IntPtr errors = IntPtr.Zero;
			IntPtr native_source = NSString.CreateNative (source);
			NSAttributedString retVal = Runtime.GetNSObject<NSAttributedString> (API.Messaging.IntPtr_objc_msgSend_IntPtr_ref_IntPtr (class_ptr, selSyntaxHighlightedStringForScript_WithErrors_Handle, native_source, ref errors));
			NSString.ReleaseNative (native_source);
			// A null errorDictionary means no error object came back; otherwise the native pointer
			// is wrapped as an NSDictionary.
			errorDictionary = (errors == IntPtr.Zero) ? null : Runtime.GetNSObject<NSDictionary> (errors);
			return retVal;
		}
		#endregion
	}
}
