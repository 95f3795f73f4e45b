/*
 * Exposes a native drag-assistant class to managed code by sending Objective-C messages through
 * the Messaging helpers. Each instance member picks between a direct send to Handle and a super
 * send to SuperHandle according to IsDirectBinding, which every constructor sets before any
 * message goes out. Selector and class handles are resolved once into static fields and reused on
 * each call. The static SharedDragAssistant accessor messages the class itself. The instance it
 * returns takes an MMTabPasteboardItem in FinishDragOfPasteboardItem and reports MMTabBarView
 * objects through its source and destination properties.
 */
using System;
using System.ComponentModel;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;
using Messaging = API.Messaging;

namespace NativeBindings {
	[Register("MMTabDragAssistant", true)]
	public class MMTabDragAssistant : NSObject { 
		// -(void)finishDragOfPasteboardItem:(MMTabPasteboardItem *)pasteboardItem;
		[Export ("finishDragOfPasteboardItem:")]
		public virtual void FinishDragOfPasteboardItem (MMTabPasteboardItem pasteboardItem)
		{
			// The null check comes first because both branches below read pasteboardItem.Handle,
			// and a null item would otherwise fail there instead of raising a named argument
			// error.
			if (pasteboardItem == null)
				throw new ArgumentNullException ("pasteboardItem");
			// When the runtime type is declared in another assembly, the super send runs the bound
			// native implementation instead of dispatching back into a managed override of this
			// exported selector.
			if (IsDirectBinding) {
				Messaging.void_objc_msgSend_IntPtr (this.Handle, selFinishDragOfPasteboardItem_Handle, pasteboardItem.Handle);
			} else {
				Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selFinishDragOfPasteboardItem_Handle, pasteboardItem.Handle);
			}
		}
		
		/// <summary>
		/// Looked up once when the type initializes; ClassHandle returns it and SharedDragAssistant
		/// sends its class message to it.
		/// </summary>
		static readonly IntPtr class_ptr = Class.GetHandle ("MMTabDragAssistant");
		
		const string selFinishDragOfPasteboardItem_ = "finishDragOfPasteboardItem:";
		static readonly IntPtr selFinishDragOfPasteboardItem_Handle = Selector.GetHandle (selFinishDragOfPasteboardItem_);
		
		// @property (readonly, assign) MMTabBarView *destinationTabBar;
		[Export ("destinationTabBar")]
		public virtual MMTabBarView DestinationTabBar {
			get { 
				MMTabBarView ret;
				if (IsDirectBinding) {
					// Runtime.GetNSObject turns the returned pointer into a managed MMTabBarView
					// wrapper, reusing one already tied to that pointer, and yields null when the
					// native property is nil.
					ret = Runtime.GetNSObject<MMTabBarView> (Messaging.IntPtr_objc_msgSend (this.Handle, selDestinationTabBarHandle));
				} else {
					ret = Runtime.GetNSObject<MMTabBarView> (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selDestinationTabBarHandle));
				}
				return ret;
			}
		}
		
		const string selDestinationTabBar = "destinationTabBar";
		static readonly IntPtr selDestinationTabBarHandle = Selector.GetHandle (selDestinationTabBar);
		
		// @property (assign) BOOL isDragging;
		[Export ("isDragging")]
		public virtual bool IsDragging {
			get {
				if (IsDirectBinding) {
					return Messaging.bool_objc_msgSend (this.Handle, selIsDraggingHandle);
				} else {
					return Messaging.bool_objc_msgSendSuper (this.SuperHandle, selIsDraggingHandle);
				}
			}
			// The setter carries its own export so the native setter selector maps to this managed
			// setter as well as the getter selector to the getter.
			[Export ("setIsDragging:")]
			set {
				if (IsDirectBinding) {
					Messaging.void_objc_msgSend_bool (this.Handle, selSetIsDragging_Handle, value);
				} else {
					Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetIsDragging_Handle, value);
				}
			}
		}
		
		const string selIsDragging = "isDragging";
		static readonly IntPtr selIsDraggingHandle = Selector.GetHandle (selIsDragging);
		const string selSetIsDragging_ = "setIsDragging:";
		static readonly IntPtr selSetIsDragging_Handle = Selector.GetHandle (selSetIsDragging_);
		
		// +(MMTabDragAssistant *)sharedDragAssistant;
		[Export ("sharedDragAssistant")]
		public static MMTabDragAssistant SharedDragAssistant {
			get { 
				// There is no IsDirectBinding choice here, because a class message has no instance
				// and always goes straight to class_ptr.
				var ret = Runtime.GetNSObject<MMTabDragAssistant> (Messaging.IntPtr_objc_msgSend (class_ptr, selSharedDragAssistantHandle));
				return ret;
			}
		}
		
		const string selSharedDragAssistant = "sharedDragAssistant";
		static readonly IntPtr selSharedDragAssistantHandle = Selector.GetHandle (selSharedDragAssistant);
		
		// @property (readonly, assign) MMTabBarView *sourceTabBar;
		[Export ("sourceTabBar")]
		public virtual MMTabBarView SourceTabBar {
			get { 
				MMTabBarView ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject<MMTabBarView> (Messaging.IntPtr_objc_msgSend (this.Handle, selSourceTabBarHandle));
				} else {
					ret = Runtime.GetNSObject<MMTabBarView> (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selSourceTabBarHandle));
				}
				return ret;
			}
		}
		
		const string selSourceTabBar = "sourceTabBar";
		static readonly IntPtr selSourceTabBarHandle = Selector.GetHandle (selSourceTabBar);
		
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public MMTabDragAssistant () : base (NSObjectFlag.Empty)
		{
			// Compares the runtime type's assembly, so a subclass declared outside
			// Messaging.this_assembly gets false and uses the super-send branches.
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
			if (IsDirectBinding) {
				// The base call with NSObjectFlag.Empty leaves initialization to this body: init
				// is sent here and its result is handed to InitializeHandle, with "init" named for
				// error reports.
				InitializeHandle (Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}
		
		[DesignatedInitializer]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("initWithCoder:")]
		public MMTabDragAssistant (NSCoder coder) : base (NSObjectFlag.Empty)
		{
			// Always throws, so this type cannot be created from an archive.
			throw new InvalidOperationException ("Type does not conform to NSCoding");
		}
		
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public MMTabDragAssistant (NSObjectFlag t) : base (t)
		{
			// Used by subclass chains that pass the flag down; only the binding mode is set and no
			// native init is sent.
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}
		
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public MMTabDragAssistant (IntPtr handle) : base (handle)
		{
			// Wraps an existing native object, as Runtime.GetNSObject does for returned pointers;
			// no message is sent.
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}
		
		public override IntPtr ClassHandle {
			get {
				return class_ptr;
			}
		}
	}
}
