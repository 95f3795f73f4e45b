/*
 * Binds a native pasteboard-item subclass that carries an integer source index, read and written
 * through Objective-C messages chosen by IsDirectBinding. The drag assistant receives instances of
 * it in FinishDragOfPasteboardItem. Constructors follow one pattern: set the binding mode first,
 * then send init or wrap an existing handle.
 */
using System;
using System.ComponentModel;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;
using Messaging = API.Messaging;

namespace NativeBindings {
	[Register("MMTabPasteboardItem", true)]
	public class MMTabPasteboardItem : NSPasteboardItem { 
		static readonly IntPtr class_ptr = Class.GetHandle ("MMTabPasteboardItem");
		
		// @property (assign) int sourceIndex;
		[Export ("sourceIndex")]
		public virtual int SourceIndex {
			get {
				if (IsDirectBinding) {
					// The value comes back through the int-returning send helper, so the property
					// is a 32-bit int on both sides.
					return Messaging.int_objc_msgSend (this.Handle, selSourceIndexHandle);
				} else {
					return Messaging.int_objc_msgSendSuper (this.SuperHandle, selSourceIndexHandle);
				}
			}
			// Exporting the setter separately maps the native setSourceIndex: selector to this
			// managed setter.
			[Export ("setSourceIndex:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_int (this.Handle, selSetSourceIndex_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_int (this.SuperHandle, selSetSourceIndex_Handle, value);
				}
			}
		}
		
		const string selSourceIndex = "sourceIndex";
		static readonly IntPtr selSourceIndexHandle = Selector.GetHandle (selSourceIndex);
		const string selSetSourceIndex_ = "setSourceIndex:";
		static readonly IntPtr selSetSourceIndex_Handle = Selector.GetHandle (selSetSourceIndex_);
		
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public MMTabPasteboardItem () : base (NSObjectFlag.Empty)
		{
			// Set before the init send because the branch below depends on it.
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
		public MMTabPasteboardItem (NSCoder coder) : base (NSObjectFlag.Empty)
		{
			// Always throws, so archived instances cannot be decoded through this constructor.
			throw new InvalidOperationException ("Type does not conform to NSCoding");
		}
		
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public MMTabPasteboardItem (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}
		
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public MMTabPasteboardItem (IntPtr handle) : base (handle)
		{
			// Used when wrapping a native item that already exists, such as one handed back by a
			// native call; no init is sent.
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}
		
		public override IntPtr ClassHandle {
			get {
				return class_ptr;
			}
		}
	}
}
