/*
 * Binds the native script class description type as a subclass of NSClassDescription, adding only
 * construction and its own class handle. NSUniqueIDSpecifier requires an instance of it as its
 * container class description.
 */
using System;
using System.ComponentModel;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;
using Messaging = API.Messaging;

namespace NativeBindings {
	[Register("NSScriptClassDescription", true)]
	public class NSScriptClassDescription : NSClassDescription { 
		static readonly IntPtr class_ptr = Class.GetHandle ("NSScriptClassDescription");
		
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public NSScriptClassDescription () : base (NSObjectFlag.Empty)
		{
			// Chaining through NSObjectFlag.Empty means the base constructor sends nothing, so
			// this body performs the single init send.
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
		public NSScriptClassDescription (NSCoder coder) : base (NSObjectFlag.Empty)
		{
			// Always throws, so decoding from an archive is not supported.
			throw new InvalidOperationException ("Type does not conform to NSCoding");
		}
		
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public NSScriptClassDescription (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}
		
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public NSScriptClassDescription (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}
		
		public override IntPtr ClassHandle {
			get {
				// Overrides the base class handle, so this type reports its own native class
				// instead of NSClassDescription's.
				return class_ptr;
			}
		}
	}
}
