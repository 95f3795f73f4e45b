/*
 * Exposes an Objective-C class registered as "SshTerminalEvent" to managed code as a model whose
 * subclasses receive SSH terminal callbacks. The constructors either create the native object with
 * init or wrap an existing one. IsDirectBinding decides whether init is sent to the object itself
 * or to its superclass. The four callback methods are exported selectors for subclasses to
 * override.
 */
namespace NativeBindings {
	using System;
	using MonoMac.Foundation;
	using MonoMac.ObjCRuntime;
	using MonoMac.CoreGraphics;

	using size_t = global::System.UInt32;
	using CGBitmapFlags = global::MonoMac.CoreGraphics.CGImageAlphaInfo;

	[MonoMac.Foundation.RegisterAttribute("SshTerminalEvent", false)]
	[MonoMac.Foundation.ModelAttribute]
	public class SshTerminalEvent : NSObject {
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		[MonoMac.Foundation.ExportAttribute("init")]
		public SshTerminalEvent() : 
				base(NSObjectFlag.Empty)
		{
			// IsDirectBinding is true only when the runtime type is defined in the assembly held
			// by API.Messaging.this_assembly, so a subclass declared in another assembly gets
			// false.
			IsDirectBinding = (this.GetType().Assembly == API.Messaging.this_assembly);
			if (IsDirectBinding) {
				InitializeHandle(API.Messaging.IntPtr_objc_msgSend(this.Handle, MonoMac.ObjCRuntime.Selector.GetHandle ("init")), "init");
			}
			else {
				// For such a subclass, init is sent through SuperHandle, so the superclass
				// implementation of init runs.
				InitializeHandle(API.Messaging.IntPtr_objc_msgSendSuper(this.SuperHandle, MonoMac.ObjCRuntime.Selector.GetHandle ("init")), "init");
			}
		}
		
		[MonoMac.ObjCRuntime.DesignatedInitializerAttribute()]
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		[MonoMac.Foundation.ExportAttribute("initWithCoder:")]
		public SshTerminalEvent(NSCoder coder) : 
				base(NSObjectFlag.Empty)
		{
			// Decoding from an NSCoder always throws, so this type cannot be restored from an
			// archive.
			throw new System.InvalidOperationException ("Type does not conform to NSCoding");
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		public SshTerminalEvent(NSObjectFlag t) : 
				base(t)
		{
			IsDirectBinding = (this.GetType().Assembly == API.Messaging.this_assembly);
		}
		
		/// <summary>
		/// Wraps an existing native handle without sending init.
		/// </summary>
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		public SshTerminalEvent(IntPtr handle) : 
				base(handle)
		{
			IsDirectBinding = (this.GetType().Assembly == API.Messaging.this_assembly);
		}
		/// <summary>
		/// Each callback must be overridden, because calling the base version throws
		/// You_Should_Not_Call_base_In_This_Method.
		/// </summary>
		[MonoMac.Foundation.ExportAttribute("connected")]
		public virtual void Connected() {
			throw new MonoMac.Foundation.You_Should_Not_Call_base_In_This_Method();
		}
		
		[MonoMac.Foundation.ExportAttribute("diconnected")]
		public virtual void Disconnected() {
			throw new MonoMac.Foundation.You_Should_Not_Call_base_In_This_Method();
		}
		
		[MonoMac.Foundation.ExportAttribute("error:")]
		public virtual void Error(int code) {
			throw new MonoMac.Foundation.You_Should_Not_Call_base_In_This_Method();
		}
		
		[MonoMac.Foundation.ExportAttribute("serverMismatch:")]
		public virtual void ServerMismatch(string fingerPrint) {
			throw new MonoMac.Foundation.You_Should_Not_Call_base_In_This_Method();
		}
	}
}
