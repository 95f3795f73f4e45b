/*
 * Binds a native clip view class that keeps its document view centered. The managed wrapper
 * forwards centerView and the init, initWithCoder: and initWithFrame: initializers to the native
 * class. Selector and class handles are looked up once in static fields and then reused. Each
 * forwarding call checks IsDirectBinding to choose between the object's own Handle and SuperHandle
 * for a managed subclass.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using MonoMac.ObjCRuntime;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace NativeBindings 	
{
	/// <summary>
	/// The constructors below make this view creatable from a xib as well as from managed code.
	/// </summary>
	[Register("MRDPCenteringClipView", true)]
	public class MRDPCenteringClipView : NSClipView
	{
		#region Constructors
		
		// The IntPtr and initWithCoder constructors are required for items that need 
		// to be able to be created from a xib rather than from managed code
		
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Export("init")]
		public MRDPCenteringClipView() : base(NSObjectFlag.Empty)
		{
			// True only when the runtime type comes from the binding assembly, not from a managed
			// subclass.
			IsDirectBinding = (this.GetType ().Assembly == API.Messaging.this_assembly);
			if (IsDirectBinding) {
				this.InitializeHandle(API.Messaging.IntPtr_objc_msgSend(this.Handle, Selector.GetHandle("init")), "init");
			} else {
				this.InitializeHandle(API.Messaging.IntPtr_objc_msgSendSuper(this.SuperHandle, Selector.GetHandle("init")), "init");
			}
		}
		
		[DesignatedInitializer]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Export("initWithCoder:")]
		public MRDPCenteringClipView(NSCoder coder) : base(NSObjectFlag.Empty)
		{
			IsDirectBinding = (this.GetType ().Assembly == API.Messaging.this_assembly);
			if (IsDirectBinding) {
				// The coder's native handle is passed through, so the native class decodes itself
				// from the xib archive.
				this.InitializeHandle(API.Messaging.IntPtr_objc_msgSend_IntPtr(this.Handle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			} else {
				this.InitializeHandle(API.Messaging.IntPtr_objc_msgSendSuper_IntPtr(this.SuperHandle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			}
		}
		
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public MRDPCenteringClipView(NSObjectFlag t) : base(t)
		{
			// The base does not allocate a native object, so the derived constructor must
			// initialize the handle itself.
			IsDirectBinding = (this.GetType ().Assembly == API.Messaging.this_assembly);
		}
		
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public MRDPCenteringClipView(IntPtr handle) : base(handle)
		{
			// Wraps a native view that already exists, such as one the xib loader created.
			IsDirectBinding = (this.GetType ().Assembly == API.Messaging.this_assembly);
		}
		
		#endregion
		
		#region MonoMac Classes
		/// <summary>
		/// Returns the native class handle cached below, so the runtime treats instances as this
		/// native class.
		/// </summary>
		public override IntPtr ClassHandle { get { return class_ptr; } }
		static readonly IntPtr class_ptr =  Class.GetHandle ("MRDPCenteringClipView"); 
		#endregion
		
		#region Selectors static reference
		private const string selCenterView = "centerView"; 
		/// <summary>
		/// The selector handle is resolved once and reused on every CenterView call.
		/// </summary>
		private static readonly IntPtr selCenterViewHandle = Selector.GetHandle (selCenterView); 
		private const string selInitWithFrame_ = "initWithFrame:"; 
		private static readonly IntPtr selInitWithFrame_Handle = Selector.GetHandle (selInitWithFrame_); 
		#endregion
		#region Methods
		
		[Export("centerView")]
		public virtual void CenterView ()
		{
			// The direct path sends to the object itself; a subclass sends to the superclass,
			// which reaches the native implementation even if the subclass overrides CenterView.
			if (IsDirectBinding) {
				API.Messaging.void_objc_msgSend (Handle, selCenterViewHandle);
			} else {
				API.Messaging.void_objc_msgSendSuper (SuperHandle, selCenterViewHandle);
			}
		}
		#endregion
		[Export("initWithFrame:")]
		public MRDPCenteringClipView(RectangleF frame) : base(NSObjectFlag.Empty)
		{
			IsDirectBinding = (this.GetType ().Assembly == API.Messaging.this_assembly);
			if (IsDirectBinding) {
				// The frame RectangleF is passed by value as the initWithFrame: argument, and the
				// returned pointer becomes this wrapper's handle.
				this.InitializeHandle(API.Messaging.IntPtr_objc_msgSend_RectangleF(this.Handle, selInitWithFrame_Handle, frame), selInitWithFrame_);
			} else {
				this.InitializeHandle(API.Messaging.IntPtr_objc_msgSendSuper_RectangleF(this.SuperHandle, selInitWithFrame_Handle, frame), selInitWithFrame_);
			}
		}
		
	}
}
