/*
 * Binds the Objective-C class MMTabBarItem as a model: a managed subclass overrides the virtual
 * properties, and each Export attribute maps a selector such as isEdited or setIcon: to that
 * override. Each base accessor throws ModelNotImplementedException, so a subclass must override
 * every property the native side will read or write. The constructors differ only in how the
 * native object comes to exist.
 */
using System;
using System.ComponentModel;
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;
using MonoMac.AppKit;
namespace NativeBindings {

	// @interface MMTabBarItem : NSObject
	[Register ("MMTabBarItem", false)]
	[Model]
	public class MMTabBarItem : NSObject {
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public MMTabBarItem () : base (NSObjectFlag.Empty)
		{
			// True only when the runtime type is declared in the binding assembly itself, not a
			// subclass from another assembly; it decides whether init is sent straight to the
			// object or to the superclass implementation.
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (API.Messaging.IntPtr_objc_msgSend (Handle, Selector.GetHandle ("init")), "init");
			} else {
				// A subclass defined elsewhere goes through the superclass send, so init runs the
				// native base implementation instead of being dispatched back to the subclass.
				InitializeHandle (API.Messaging.IntPtr_objc_msgSendSuper (SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		[DesignatedInitializer]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("initWithCoder:")]
		public MMTabBarItem (NSCoder coder) : base (NSObjectFlag.Empty)
		{
			// Unarchiving is refused outright, so an instance cannot be created from an NSCoder.
			throw new InvalidOperationException ("Type does not conform to NSCoding");
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public MMTabBarItem (NSObjectFlag t) : base (t)
		{
			// No init message is sent here; only the binding mode is recorded.
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
		}

		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public MMTabBarItem (nint handle) : base (handle)
		{
			// Wraps an already existing native object by its handle, again without sending init.
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
		}

		// @property (assign) BOOL isEdited;
		public virtual bool Edited {
			[Export ("isEdited")]
			get {
				// Reached whenever a subclass leaves Edited unoverridden and the native side reads
				// isEdited.
				throw new ModelNotImplementedException ();
			}
			[Export ("setIsEdited:")]
			set {
				throw new ModelNotImplementedException ();
			}
		}

		// @property (assign) BOOL hasCloseButton;
		public virtual bool HasCloseButton {
			[Export ("hasCloseButton")]
			get {
				throw new ModelNotImplementedException ();
			}
			[Export ("setHasCloseButton:")]
			set {
				throw new ModelNotImplementedException ();
			}
		}

		// @property (retain) NSImage * icon;
		public virtual NSImage Icon {
			[Export ("icon")]
			get {
				throw new ModelNotImplementedException ();
			}
			[Export ("setIcon:")]
			set {
				throw new ModelNotImplementedException ();
			}
		}

		// @property (retain) NSImage * largeImage;
		public virtual NSImage LargeImage {
			[Export ("largeImage")]
			get {
				throw new ModelNotImplementedException ();
			}
			[Export ("setLargeImage:")]
			set {
				throw new ModelNotImplementedException ();
			}
		}

		// @property (assign) NSInteger objectCount;
		public virtual int ObjectCount {
			[Export ("objectCount")]
			get {
				throw new ModelNotImplementedException ();
			}
			[Export ("setObjectCount:")]
			set {
				throw new ModelNotImplementedException ();
			}
		}

		// @property (retain) NSColor * objectCountColor;
		public virtual NSColor ObjectCountColor {
			[Export ("objectCountColor")]
			get {
				throw new ModelNotImplementedException ();
			}
			[Export ("setObjectCountColor:")]
			set {
				throw new ModelNotImplementedException ();
			}
		}

		// @property (assign) BOOL isProcessing;
		public virtual bool Processing {
			[Export ("isProcessing")]
			get {
				throw new ModelNotImplementedException ();
			}
			[Export ("setIsProcessing:")]
			set {
				throw new ModelNotImplementedException ();
			}
		}

		// @property NSString * title;
		public virtual NSString Title {
			[Export ("title", ArgumentSemantic.Retain)]
			get {
				throw new ModelNotImplementedException ();
			}
			// Retain semantics mean the native setter keeps its own reference to the assigned
			// NSString.
			[Export ("setTitle:", ArgumentSemantic.Retain)]
			set {
				throw new ModelNotImplementedException ();
			}
		}
	}
}
