/*
 * Binds a native specifier that identifies an object by a unique ID within a container. It is
 * built from a class description, an optional container specifier, a key string and the ID object.
 * The main constructor checks its arguments, converts the key to a native string for the duration
 * of the init message, and adopts the returned handle. UniqueID reads the stored ID back as an
 * untyped NSObject. The remaining constructors repeat the pattern of the other bindings.
 */
using System;
using System.ComponentModel;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;
using Messaging = API.Messaging;

namespace NativeBindings {
	[Register("NSUniqueIDSpecifier", true)]
	public class NSUniqueIDSpecifier : NSScriptObjectSpecifier { 
		// -(id)initWithContainerClassDescription:(NSScriptClassDescription *)classDescription containerSpecifier:(NSScriptObjectSpecifier *)container key:(NSString *)property uniqueID:(id)uniqueID;
		[Export ("initWithContainerClassDescription:containerSpecifier:key:uniqueID:")]
		public NSUniqueIDSpecifier (NSScriptClassDescription classDescription, NSScriptObjectSpecifier specifier, string property, NSObject uniqueID) : base (NSObjectFlag.Empty)
		{
			// Only the container specifier may be null; the other three are dereferenced or
			// converted below, so they are checked before any native string is created.
			if (classDescription == null)
				throw new ArgumentNullException ("classDescription");
			if (property == null)
				throw new ArgumentNullException ("property");
			if (uniqueID == null)
				throw new ArgumentNullException ("uniqueID");
			// The managed key becomes a native string that this constructor holds until
			// ReleaseNative below.
			var native_property = NSString.CreateNative (property);
			// Must be set before the branch below reads it; the checks above send no messages.
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				// A null specifier is passed as IntPtr.Zero, which the native initializer receives
				// as nil. The handle returned by the init message becomes this object's handle,
				// with the selector name given for error reports.
				InitializeHandle (Messaging.IntPtr_objc_msgSend_IntPtr_IntPtr_IntPtr_IntPtr (this.Handle, selInitWithContainerClassDescription_ContainerSpecifier_Key_UniqueID_Handle, classDescription.Handle, specifier == null ? IntPtr.Zero : specifier.Handle, native_property, uniqueID.Handle), selInitWithContainerClassDescription_ContainerSpecifier_Key_UniqueID_);
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper_IntPtr_IntPtr_IntPtr_IntPtr (this.SuperHandle, selInitWithContainerClassDescription_ContainerSpecifier_Key_UniqueID_Handle, classDescription.Handle, specifier == null ? IntPtr.Zero : specifier.Handle, native_property, uniqueID.Handle), selInitWithContainerClassDescription_ContainerSpecifier_Key_UniqueID_);
			}
			// Released only after the init message returns, because the native initializer must
			// still be able to read the key while it runs.
			NSString.ReleaseNative (native_property);
		}
		
		static readonly IntPtr class_ptr = Class.GetHandle ("NSUniqueIDSpecifier");
		
		const string selInitWithContainerClassDescription_ContainerSpecifier_Key_UniqueID_ = "initWithContainerClassDescription:containerSpecifier:key:uniqueID:";
		static readonly IntPtr selInitWithContainerClassDescription_ContainerSpecifier_Key_UniqueID_Handle = Selector.GetHandle (selInitWithContainerClassDescription_ContainerSpecifier_Key_UniqueID_);
		
		// @property id uniqueID;
		[Export ("uniqueID")]
		public virtual NSObject UniqueID {
			get { 
				NSObject ret;
				if (IsDirectBinding) {
					// Returns the stored ID wrapped as a plain NSObject; a nil ID yields null.
					ret = Runtime.GetNSObject (Messaging.IntPtr_objc_msgSend (this.Handle, selUniqueIDHandle));
				} else {
					ret = Runtime.GetNSObject (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selUniqueIDHandle));
				}
				return ret;
			}
		}
		
		const string selUniqueID = "uniqueID";
		static readonly IntPtr selUniqueIDHandle = Selector.GetHandle (selUniqueID);
		
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public NSUniqueIDSpecifier () : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}
		
		[DesignatedInitializer]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("initWithCoder:")]
		public NSUniqueIDSpecifier (NSCoder coder) : base (NSObjectFlag.Empty)
		{
			// Always throws; instances come from the key-based or plain init constructors or from
			// wrapping a handle.
			throw new InvalidOperationException ("Type does not conform to NSCoding");
		}
		
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public NSUniqueIDSpecifier (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}
		
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public NSUniqueIDSpecifier (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}
		
		public override IntPtr ClassHandle {
			get {
				return class_ptr;
			}
		}
	}
}
