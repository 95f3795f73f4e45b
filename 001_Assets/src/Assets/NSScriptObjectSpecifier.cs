/*
 * Binds a native object-specifier type and exposes one read-only property. That property asks the
 * native object to evaluate the specifier and returns the result as a managed NSObject. The type
 * is the base of NSUniqueIDSpecifier, and that initializer also accepts it as an optional
 * container. Message sends choose between Handle and SuperHandle by IsDirectBinding, set in every
 * constructor.
 */
using System;
using System.ComponentModel;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;
using Messaging = API.Messaging;

namespace NativeBindings {
	[Register("NSScriptObjectSpecifier", true)]
	public class NSScriptObjectSpecifier : NSObject { 
		static readonly IntPtr class_ptr = Class.GetHandle ("NSScriptObjectSpecifier");
		
		// @property (readonly) NSObject *objectsByEvaluatingSpecifier;
		[Export ("objectsByEvaluatingSpecifier")]
		public virtual NSObject ObjectsByEvaluatingSpecifier {
			get { 
				NSObject ret;
				if (IsDirectBinding) {
					// The untyped Runtime.GetNSObject is used because the native result is a plain
					// object, so callers must test or cast the managed type themselves; a nil
					// result yields null.
					ret = Runtime.GetNSObject (Messaging.IntPtr_objc_msgSend (this.Handle, selObjectsByEvaluatingSpecifierHandle));
				} else {
					ret = Runtime.GetNSObject (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selObjectsByEvaluatingSpecifierHandle));
				}
				return ret;
			}
		}
		
		const string selObjectsByEvaluatingSpecifier = "objectsByEvaluatingSpecifier";
		/// <summary>
		/// Resolved once at type initialization and reused on every read of the property.
		/// </summary>
		static readonly IntPtr selObjectsByEvaluatingSpecifierHandle = Selector.GetHandle (selObjectsByEvaluatingSpecifier);
		
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public NSScriptObjectSpecifier () : base (NSObjectFlag.Empty)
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
		public NSScriptObjectSpecifier (NSCoder coder) : base (NSObjectFlag.Empty)
		{
			// Always throws instead of reading from the coder.
			throw new InvalidOperationException ("Type does not conform to NSCoding");
		}
		
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public NSScriptObjectSpecifier (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}
		
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public NSScriptObjectSpecifier (IntPtr handle) : base (handle)
		{
			// Wraps an existing native specifier without sending init.
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}
		
		public override IntPtr ClassHandle {
			get {
				return class_ptr;
			}
		}
	}
}
