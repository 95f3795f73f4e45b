/*
 * Wraps the native Objective-C class MMTabBarView as a managed NSView subclass, so managed code
 * can create or adopt an instance and read and change its tab bar settings. Every method and
 * property sends one Objective-C message, using a selector handle resolved once into a static
 * field, and converts the reply into a managed bool, int, uint, float, enum or wrapped object. At
 * construction each instance records in IsDirectBinding whether to message its own handle or its
 * superclass implementation, and every member branches on that flag. The typed Delegate property
 * is a view over WeakDelegate, which holds the native delegate pointer.
 */
using System;
using System.ComponentModel;
using MonoMac.ObjCRuntime;
using MonoMac.Foundation;
using MonoMac.AppKit;

namespace NativeBindings {
	/// <summary>
	/// Register ties this managed class to the native class name. The true argument marks it as a
	/// wrapper of an existing native class rather than a class to be defined at run time.
	/// </summary>
	[Register ("MMTabBarView", true)]
	public class MMTabBarView : NSView {
		/// <summary>
		/// The NSObject machinery reads ClassHandle to find the native class for this type, so
		/// returning class_ptr points it at the native MMTabBarView class instead of NSView.
		/// </summary>
		public override IntPtr ClassHandle { get { return class_ptr; } }

		/// <summary>
		/// Creates a new native tab bar by sending init. Passing NSObjectFlag.Empty to the base
		/// constructor leaves initialization to this body, so init is sent once, here.
		/// InitializeHandle then adopts whatever pointer init returns, which in Objective-C may
		/// differ from the allocated one.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Never)]
		[Export ("init")]
		public MMTabBarView ()
			: base (NSObjectFlag.Empty)
		{
			// True only when the runtime type of this instance comes from the same assembly as
			// API.Messaging.this_assembly. A managed subclass defined elsewhere that overrides an
			// exported member is reachable through objc_msgSend on its own handle, so messaging
			// the handle would call back into that override; such instances take the msgSendSuper
			// path instead.
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;

			// This branch repeats in every member: the flag decides between messaging Handle
			// directly and messaging the superclass implementation through SuperHandle, with the
			// same selector either way.
			if (IsDirectBinding) {
				InitializeHandle (API.Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				// SuperHandle sends init to the native superclass implementation, bypassing any
				// override the managed subclass registers for it.
				InitializeHandle (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		/// <summary>
		/// Builds the view from an archive; the coder's native pointer is the single argument of
		/// initWithCoder:. DesignatedInitializer marks this as the initializer that subclasses
		/// chain to.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Never)]
		[Export ("initWithCoder:")]
		[DesignatedInitializer]
		public MMTabBarView (NSCoder coder)
			: base (NSObjectFlag.Empty)
		{
			// Computed as in every constructor, and it must be set before the branch below reads
			// it.
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;

			if (IsDirectBinding) {
				InitializeHandle (API.Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			} else {
				InitializeHandle (API.Messaging.IntPtr_objc_msgSendSuper_IntPtr (this.SuperHandle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			}
		}

		/// <summary>
		/// For derived types that perform their own native initialization. It only passes the flag
		/// on and records IsDirectBinding, sending no init message.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Never)]
		public MMTabBarView (NSObjectFlag t)
			: base (t)
		{
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
		}

		/// <summary>
		/// Wraps a native MMTabBarView that already exists, given its pointer. No init is sent, so
		/// the object keeps whatever state the native side gave it.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Never)]
		public MMTabBarView (IntPtr handle)
			: base (handle)
		{
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
		}
		//
		// Selectors
		//
		const string selAllowsBackgroundTabClosing = "allowsBackgroundTabClosing";
		/// <summary>
		/// Each selector name below is paired with a handle resolved once, when the class is first
		/// used, so members only pass a cached IntPtr per call. Getters use the plain name; setters
		/// use the set...: form, whose trailing colon stands for their single argument.
		/// Selector.GetHandle only registers the name, so a misspelled selector is not caught here
		/// but only when the message is sent.
		/// </summary>
		static readonly IntPtr selAllowsBackgroundTabClosingHandle = Selector.GetHandle (selAllowsBackgroundTabClosing);

		const string selAllowsScrubbing = "allowsScrubbing";
		static readonly IntPtr selAllowsScrubbingHandle = Selector.GetHandle (selAllowsScrubbing);

		const string selAutomaticallyAnimates = "automaticallyAnimates";
		static readonly IntPtr selAutomaticallyAnimatesHandle = Selector.GetHandle (selAutomaticallyAnimates);

		const string selButtonMaxWidth = "buttonMaxWidth";
		static readonly IntPtr selButtonMaxWidthHandle = Selector.GetHandle (selButtonMaxWidth);

		const string selButtonMinWidth = "buttonMinWidth";
		static readonly IntPtr selButtonMinWidthHandle = Selector.GetHandle (selButtonMinWidth);

		const string selButtonOptimumWidth = "buttonOptimumWidth";
		static readonly IntPtr selButtonOptimumWidthHandle = Selector.GetHandle (selButtonOptimumWidth);

		const string selCanCloseOnlyTab = "canCloseOnlyTab";
		static readonly IntPtr selCanCloseOnlyTabHandle = Selector.GetHandle (selCanCloseOnlyTab);

		const string selDelegate = "delegate";
		static readonly IntPtr selDelegateHandle = Selector.GetHandle (selDelegate);

		const string selDisableTabClose = "disableTabClose";
		static readonly IntPtr selDisableTabCloseHandle = Selector.GetHandle (selDisableTabClose);

		const string selHideForSingleTab = "hideForSingleTab";
		static readonly IntPtr selHideForSingleTabHandle = Selector.GetHandle (selHideForSingleTab);

		const string selLeftMargin = "leftMargin";
		static readonly IntPtr selLeftMarginHandle = Selector.GetHandle (selLeftMargin);

		const string selNumberOfTabViewItems = "numberOfTabViewItems";
		static readonly IntPtr selNumberOfTabViewItemsHandle = Selector.GetHandle (selNumberOfTabViewItems);

		const string selOnlyShowCloseOnHover = "onlyShowCloseOnHover";
		static readonly IntPtr selOnlyShowCloseOnHoverHandle = Selector.GetHandle (selOnlyShowCloseOnHover);

		const string selPartnerView = "partnerView";
		static readonly IntPtr selPartnerViewHandle = Selector.GetHandle (selPartnerView);

		/// <summary>
		/// The colon is part of the selector because removeTabViewItem: takes one argument. The
		/// field name ends in an underscore to mirror it.
		/// </summary>
		const string selRemoveTabViewItem_ = "removeTabViewItem:";
		static readonly IntPtr selRemoveTabViewItem_Handle = Selector.GetHandle (selRemoveTabViewItem_);

		const string selResizeTabsToFitTotalWidth = "resizeTabsToFitTotalWidth";
		static readonly IntPtr selResizeTabsToFitTotalWidthHandle = Selector.GetHandle (selResizeTabsToFitTotalWidth);

		const string selSelectedAttachedButton = "selectedAttachedButton";
		static readonly IntPtr selSelectedAttachedButtonHandle = Selector.GetHandle (selSelectedAttachedButton);

		const string selSelectedTabViewItem = "selectedTabViewItem";
		static readonly IntPtr selSelectedTabViewItemHandle = Selector.GetHandle (selSelectedTabViewItem);

		const string selSelectTabViewItem_ = "selectTabViewItem:";
		static readonly IntPtr selSelectTabViewItem_Handle = Selector.GetHandle (selSelectTabViewItem_);

		const string selSetAllowsBackgroundTabClosing_ = "setAllowsBackgroundTabClosing:";
		static readonly IntPtr selSetAllowsBackgroundTabClosing_Handle = Selector.GetHandle (selSetAllowsBackgroundTabClosing_);

		const string selSetAllowsScrubbing_ = "setAllowsScrubbing:";
		static readonly IntPtr selSetAllowsScrubbing_Handle = Selector.GetHandle (selSetAllowsScrubbing_);

		const string selSetAutomaticallyAnimates_ = "setAutomaticallyAnimates:";
		static readonly IntPtr selSetAutomaticallyAnimates_Handle = Selector.GetHandle (selSetAutomaticallyAnimates_);

		const string selSetButtonMaxWidth_ = "setButtonMaxWidth:";
		static readonly IntPtr selSetButtonMaxWidth_Handle = Selector.GetHandle (selSetButtonMaxWidth_);

		const string selSetButtonMinWidth_ = "setButtonMinWidth:";
		static readonly IntPtr selSetButtonMinWidth_Handle = Selector.GetHandle (selSetButtonMinWidth_);

		const string selSetButtonOptimumWidth_ = "setButtonOptimumWidth:";
		static readonly IntPtr selSetButtonOptimumWidth_Handle = Selector.GetHandle (selSetButtonOptimumWidth_);

		const string selSetCanCloseOnlyTab_ = "setCanCloseOnlyTab:";
		static readonly IntPtr selSetCanCloseOnlyTab_Handle = Selector.GetHandle (selSetCanCloseOnlyTab_);

		const string selSetDelegate_ = "setDelegate:";
		static readonly IntPtr selSetDelegate_Handle = Selector.GetHandle (selSetDelegate_);

		const string selSetDisableTabClose_ = "setDisableTabClose:";
		static readonly IntPtr selSetDisableTabClose_Handle = Selector.GetHandle (selSetDisableTabClose_);

		const string selSetHideForSingleTab_ = "setHideForSingleTab:";
		static readonly IntPtr selSetHideForSingleTab_Handle = Selector.GetHandle (selSetHideForSingleTab_);

		const string selSetOnlyShowCloseOnHover_ = "setOnlyShowCloseOnHover:";
		static readonly IntPtr selSetOnlyShowCloseOnHover_Handle = Selector.GetHandle (selSetOnlyShowCloseOnHover_);

		const string selSetPartnerView_ = "setPartnerView:";
		static readonly IntPtr selSetPartnerView_Handle = Selector.GetHandle (selSetPartnerView_);

		const string selSetResizeTabsToFitTotalWidth_ = "setResizeTabsToFitTotalWidth:";
		static readonly IntPtr selSetResizeTabsToFitTotalWidth_Handle = Selector.GetHandle (selSetResizeTabsToFitTotalWidth_);

		const string selSetShowAddTabButton_ = "setShowAddTabButton:";
		static readonly IntPtr selSetShowAddTabButton_Handle = Selector.GetHandle (selSetShowAddTabButton_);

		const string selSetSizeButtonsToFit_ = "setSizeButtonsToFit:";
		static readonly IntPtr selSetSizeButtonsToFit_Handle = Selector.GetHandle (selSetSizeButtonsToFit_);

		const string selSetStyle_ = "setStyle:";
		static readonly IntPtr selSetStyle_Handle = Selector.GetHandle (selSetStyle_);

		/// <summary>
		/// setStyleNamed: takes a style name string, while setStyle: takes a style object; SetStyle
		/// uses the first and the Style setter the second.
		/// </summary>
		const string selSetStyleNamed_ = "setStyleNamed:";
		static readonly IntPtr selSetStyleNamed_Handle = Selector.GetHandle (selSetStyleNamed_);

		const string selSetTabView_ = "setTabView:";
		static readonly IntPtr selSetTabView_Handle = Selector.GetHandle (selSetTabView_);

		const string selSetTearOffStyle_ = "setTearOffStyle:";
		static readonly IntPtr selSetTearOffStyle_Handle = Selector.GetHandle (selSetTearOffStyle_);

		const string selSetUseOverflowMenu_ = "setUseOverflowMenu:";
		static readonly IntPtr selSetUseOverflowMenu_Handle = Selector.GetHandle (selSetUseOverflowMenu_);

		const string selShowAddTabButton = "showAddTabButton";
		static readonly IntPtr selShowAddTabButtonHandle = Selector.GetHandle (selShowAddTabButton);

		const string selSizeButtonsToFit = "sizeButtonsToFit";
		static readonly IntPtr selSizeButtonsToFitHandle = Selector.GetHandle (selSizeButtonsToFit);

		const string selStyle = "style";
		static readonly IntPtr selStyleHandle = Selector.GetHandle (selStyle);

		const string selTabView = "tabView";
		static readonly IntPtr selTabViewHandle = Selector.GetHandle (selTabView);

		const string selTearOffStyle = "tearOffStyle";
		static readonly IntPtr selTearOffStyleHandle = Selector.GetHandle (selTearOffStyle);

		const string selUseOverflowMenu = "useOverflowMenu";
		static readonly IntPtr selUseOverflowMenuHandle = Selector.GetHandle (selUseOverflowMenu);
		/// <summary>
		/// Native class pointer returned by ClassHandle. It is looked up by name, so it resolves
		/// only if the native class is loaded in the process when this type is first used.
		/// </summary>
		static readonly IntPtr class_ptr = Class.GetHandle ("MMTabBarView");

		//
		// Export Methods
		//
		[Export ("numberOfTabViewItems")]
		public virtual uint NumberOfTabViewItems ()
		{
			// The reply is read as an unsigned 32-bit value, so the count can never come back
			// negative.
			if (IsDirectBinding) {
				return API.Messaging.UInt32_objc_msgSend (this.Handle, selNumberOfTabViewItemsHandle);
			} else {
				return API.Messaging.UInt32_objc_msgSendSuper (this.SuperHandle, selNumberOfTabViewItemsHandle);
			}
		}

		[Export ("removeTabViewItem:")]
		public virtual void RemoveTabViewItem (NSTabViewItem anItem)
		{
			// Checked before any message is sent, because reading Handle from a null item would
			// otherwise throw NullReferenceException. No nil item can be passed through this
			// method.
			if (anItem == null)
				throw new ArgumentNullException ("anItem");
			if (IsDirectBinding) {
				API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selRemoveTabViewItem_Handle, anItem.Handle);
			} else {
				API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selRemoveTabViewItem_Handle, anItem.Handle);
			}
		}

		[Export ("selectedAttachedButton")]
		public virtual NSButton SelectedAttachedButton ()
		{
			// The native pointer in the reply is turned into a managed NSButton by
			// Runtime.GetNSObject<NSButton>.
			if (IsDirectBinding) {
				return Runtime.GetNSObject<NSButton> (API.Messaging.IntPtr_objc_msgSend (this.Handle, selSelectedAttachedButtonHandle));
			} else {
				return Runtime.GetNSObject<NSButton> (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selSelectedAttachedButtonHandle));
			}
		}

		/// <summary>
		/// Reads the current selection back as a managed NSTabViewItem; SelectTabViewItem below is
		/// the method that sets it.
		/// </summary>
		[Export ("selectedTabViewItem")]
		public virtual NSTabViewItem SelectedTabViewItem ()
		{
			if (IsDirectBinding) {
				return Runtime.GetNSObject<NSTabViewItem> (API.Messaging.IntPtr_objc_msgSend (this.Handle, selSelectedTabViewItemHandle));
			} else {
				return Runtime.GetNSObject<NSTabViewItem> (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selSelectedTabViewItemHandle));
			}
		}

		[Export ("selectTabViewItem:")]
		public virtual void SelectTabViewItem (NSTabViewItem anItem)
		{
			// Same guard as in RemoveTabViewItem, so selecting requires a non-null item.
			if (anItem == null)
				throw new ArgumentNullException ("anItem");
			if (IsDirectBinding) {
				API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSelectTabViewItem_Handle, anItem.Handle);
			} else {
				API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSelectTabViewItem_Handle, anItem.Handle);
			}
		}

		/// <summary>
		/// Chooses a style by name rather than by object: it sends setStyleNamed: with the
		/// NSString's native pointer, whereas the Style property sends setStyle: with a style
		/// object. Despite the shared name, the two go through different selectors.
		/// </summary>
		[Export ("setStyleNamed:")]
		public virtual void SetStyle (NSString name)
		{
			if (name == null)
				throw new ArgumentNullException ("name");
			if (IsDirectBinding) {
				API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetStyleNamed_Handle, name.Handle);
			} else {
				API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetStyleNamed_Handle, name.Handle);
			}
		}

		//
		// Properties
		//
		public virtual bool AllowsBackgroundTabClosing {
			// Each bool property follows one pattern: the getter sends the plain selector and
			// reads a bool reply, and the setter sends the set...: selector with the value as its
			// only argument. Nothing is stored on the managed side, so every read asks the native
			// object again and reflects changes made there.
			[Export ("allowsBackgroundTabClosing")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.bool_objc_msgSend (this.Handle, selAllowsBackgroundTabClosingHandle);
				} else {
					return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selAllowsBackgroundTabClosingHandle);
				}
			}
			// The value is passed straight through, so the managed side applies no check or
			// default.
			[Export ("setAllowsBackgroundTabClosing:")]
			set {
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_bool (this.Handle, selSetAllowsBackgroundTabClosing_Handle, value);
				} else {
					API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetAllowsBackgroundTabClosing_Handle, value);
				}
			}
		}

		public virtual bool AllowsScrubbing {
			[Export ("allowsScrubbing")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.bool_objc_msgSend (this.Handle, selAllowsScrubbingHandle);
				} else {
					return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selAllowsScrubbingHandle);
				}
			}
			[Export ("setAllowsScrubbing:")]
			set {
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_bool (this.Handle, selSetAllowsScrubbing_Handle, value);
				} else {
					API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetAllowsScrubbing_Handle, value);
				}
			}
		}

		public virtual bool AutomaticallyAnimates {
			[Export ("automaticallyAnimates")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.bool_objc_msgSend (this.Handle, selAutomaticallyAnimatesHandle);
				} else {
					return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selAutomaticallyAnimatesHandle);
				}
			}
			[Export ("setAutomaticallyAnimates:")]
			set {
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_bool (this.Handle, selSetAutomaticallyAnimates_Handle, value);
				} else {
					API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetAutomaticallyAnimates_Handle, value);
				}
			}
		}

		/// <summary>
		/// The three width properties exchange 32-bit ints with the native object. The managed side
		/// does not check that minimum, optimum and maximum stay in order: setting ButtonMinWidth
		/// to 200 while ButtonMaxWidth is 100 is sent unchanged and left to the native class.
		/// </summary>
		public virtual int ButtonMaxWidth {
			[Export ("buttonMaxWidth")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.int_objc_msgSend (this.Handle, selButtonMaxWidthHandle);
				} else {
					return API.Messaging.int_objc_msgSendSuper (this.SuperHandle, selButtonMaxWidthHandle);
				}
			}
			[Export ("setButtonMaxWidth:")]
			set {
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_int (this.Handle, selSetButtonMaxWidth_Handle, value);
				} else {
					API.Messaging.void_objc_msgSendSuper_int (this.SuperHandle, selSetButtonMaxWidth_Handle, value);
				}
			}
		}

		public virtual int ButtonMinWidth {
			[Export ("buttonMinWidth")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.int_objc_msgSend (this.Handle, selButtonMinWidthHandle);
				} else {
					return API.Messaging.int_objc_msgSendSuper (this.SuperHandle, selButtonMinWidthHandle);
				}
			}
			[Export ("setButtonMinWidth:")]
			set {
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_int (this.Handle, selSetButtonMinWidth_Handle, value);
				} else {
					API.Messaging.void_objc_msgSendSuper_int (this.SuperHandle, selSetButtonMinWidth_Handle, value);
				}
			}
		}

		public virtual int ButtonOptimumWidth {
			[Export ("buttonOptimumWidth")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.int_objc_msgSend (this.Handle, selButtonOptimumWidthHandle);
				} else {
					return API.Messaging.int_objc_msgSendSuper (this.SuperHandle, selButtonOptimumWidthHandle);
				}
			}
			[Export ("setButtonOptimumWidth:")]
			set {
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_int (this.Handle, selSetButtonOptimumWidth_Handle, value);
				} else {
					API.Messaging.void_objc_msgSendSuper_int (this.SuperHandle, selSetButtonOptimumWidth_Handle, value);
				}
			}
		}

		public virtual bool CanCloseOnlyTab {
			[Export ("canCloseOnlyTab")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.bool_objc_msgSend (this.Handle, selCanCloseOnlyTabHandle);
				} else {
					return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selCanCloseOnlyTabHandle);
				}
			}
			[Export ("setCanCloseOnlyTab:")]
			set {
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_bool (this.Handle, selSetCanCloseOnlyTab_Handle, value);
				} else {
					API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetCanCloseOnlyTab_Handle, value);
				}
			}
		}

		/// <summary>
		/// Typed view over WeakDelegate. The getter uses as, so when the native delegate is some
		/// other NSObject, this returns null even though WeakDelegate is not null.
		/// </summary>
		public MMTabBarViewDelegate Delegate {
			get { return WeakDelegate as MMTabBarViewDelegate; }
			// Assigning null here goes through WeakDelegate, which sends nil and clears the native
			// delegate.
			set { WeakDelegate = value; }
		}

		public virtual bool DisableTabClose {
			[Export ("disableTabClose")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.bool_objc_msgSend (this.Handle, selDisableTabCloseHandle);
				} else {
					return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selDisableTabCloseHandle);
				}
			}
			[Export ("setDisableTabClose:")]
			set {
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_bool (this.Handle, selSetDisableTabClose_Handle, value);
				} else {
					API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetDisableTabClose_Handle, value);
				}
			}
		}

		public virtual bool HideForSingleTab {
			[Export ("hideForSingleTab")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.bool_objc_msgSend (this.Handle, selHideForSingleTabHandle);
				} else {
					return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selHideForSingleTabHandle);
				}
			}
			[Export ("setHideForSingleTab:")]
			set {
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_bool (this.Handle, selSetHideForSingleTab_Handle, value);
				} else {
					API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetHideForSingleTab_Handle, value);
				}
			}
		}

		/// <summary>
		/// Read-only, because only the leftMargin getter is bound. Its reply is read as a 32-bit
		/// float.
		/// </summary>
		public virtual float LeftMargin {
			[Export ("leftMargin")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.float_objc_msgSend (this.Handle, selLeftMarginHandle);
				} else {
					return API.Messaging.float_objc_msgSendSuper (this.SuperHandle, selLeftMarginHandle);
				}
			}
		}

		public virtual bool OnlyShowCloseOnHover {
			[Export ("onlyShowCloseOnHover")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.bool_objc_msgSend (this.Handle, selOnlyShowCloseOnHoverHandle);
				} else {
					return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selOnlyShowCloseOnHoverHandle);
				}
			}
			[Export ("setOnlyShowCloseOnHover:")]
			set {
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_bool (this.Handle, selSetOnlyShowCloseOnHover_Handle, value);
				} else {
					API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetOnlyShowCloseOnHover_Handle, value);
				}
			}
		}

		public virtual NSView PartnerView {
			[Export ("partnerView")]
			get {
				// The reply pointer is wrapped as an NSView before being returned.
				NSView ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject<NSView> (API.Messaging.IntPtr_objc_msgSend (this.Handle, selPartnerViewHandle));
				} else {
					ret = Runtime.GetNSObject<NSView> (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selPartnerViewHandle));
				}
				return ret;
			}
			[Export ("setPartnerView:")]
			set {
				// Unlike WeakDelegate, this setter rejects null before messaging, so the partner
				// view cannot be cleared through this property.
				if (value == null)
					throw new ArgumentNullException ("value");
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetPartnerView_Handle, value.Handle);
				} else {
					API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetPartnerView_Handle, value.Handle);
				}
			}
		}

		public virtual bool ResizeTabsToFitTotalWidth {
			[Export ("resizeTabsToFitTotalWidth")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.bool_objc_msgSend (this.Handle, selResizeTabsToFitTotalWidthHandle);
				} else {
					return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selResizeTabsToFitTotalWidthHandle);
				}
			}
			[Export ("setResizeTabsToFitTotalWidth:")]
			set {
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_bool (this.Handle, selSetResizeTabsToFitTotalWidth_Handle, value);
				} else {
					API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetResizeTabsToFitTotalWidth_Handle, value);
				}
			}
		}

		public virtual bool ShowAddTabButton {
			[Export ("showAddTabButton")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.bool_objc_msgSend (this.Handle, selShowAddTabButtonHandle);
				} else {
					return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selShowAddTabButtonHandle);
				}
			}
			[Export ("setShowAddTabButton:")]
			set {
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_bool (this.Handle, selSetShowAddTabButton_Handle, value);
				} else {
					API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetShowAddTabButton_Handle, value);
				}
			}
		}

		public virtual bool SizeButtonsToFit {
			[Export ("sizeButtonsToFit")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.bool_objc_msgSend (this.Handle, selSizeButtonsToFitHandle);
				} else {
					return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selSizeButtonsToFitHandle);
				}
			}
			[Export ("setSizeButtonsToFit:")]
			set {
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_bool (this.Handle, selSetSizeButtonsToFit_Handle, value);
				} else {
					API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetSizeButtonsToFit_Handle, value);
				}
			}
		}

		/// <summary>
		/// Typed only as NSObject, so the getter returns whatever managed wrapper
		/// Runtime.GetNSObject produces for the native style object, and callers cast it
		/// themselves.
		/// </summary>
		public virtual NSObject Style {
			[Export ("style")]
			get {
				NSObject ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject (API.Messaging.IntPtr_objc_msgSend (this.Handle, selStyleHandle));
				} else {
					ret = Runtime.GetNSObject (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selStyleHandle));
				}
				return ret;
			}
			[Export ("setStyle:")]
			set {
				// Null is rejected, as for PartnerView; to switch styles by name, use SetStyle
				// instead.
				if (value == null)
					throw new ArgumentNullException ("value");
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetStyle_Handle, value.Handle);
				} else {
					API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetStyle_Handle, value.Handle);
				}
			}
		}

		public virtual NSTabView TabView {
			[Export ("tabView")]
			get {
				NSTabView ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject<NSTabView> (API.Messaging.IntPtr_objc_msgSend (this.Handle, selTabViewHandle));
				} else {
					ret = Runtime.GetNSObject<NSTabView> (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selTabViewHandle));
				}
				return ret;
			}
			[Export ("setTabView:")]
			set {
				// Null is rejected before messaging, so once a tab view is set it can only be
				// replaced through this property, not cleared.
				if (value == null)
					throw new ArgumentNullException ("value");
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetTabView_Handle, value.Handle);
				} else {
					API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetTabView_Handle, value.Handle);
				}
			}
		}

		public virtual MMTabBarTearOffStyle TearOffStyle {
			[Export ("tearOffStyle")]
			get {
				if (IsDirectBinding) {
					// The native reply is a 32-bit int cast straight to the enum. C# casts do not
					// validate, so an int with no matching member comes through as that raw value
					// rather than failing.
					return (MMTabBarTearOffStyle)API.Messaging.int_objc_msgSend (this.Handle, selTearOffStyleHandle);
				} else {
					return (MMTabBarTearOffStyle)API.Messaging.int_objc_msgSendSuper (this.SuperHandle, selTearOffStyleHandle);
				}
			}
			[Export ("setTearOffStyle:")]
			set {
				if (IsDirectBinding) {
					// The setter casts back to int the same way, so any enum value, defined or
					// not, is sent as its underlying number.
					API.Messaging.void_objc_msgSend_int (this.Handle, selSetTearOffStyle_Handle, (int)value);
				} else {
					API.Messaging.void_objc_msgSendSuper_int (this.SuperHandle, selSetTearOffStyle_Handle, (int)value);
				}
			}
		}

		/// <summary>
		/// Same bool pattern as the properties above; the setting lives only on the native object.
		/// </summary>
		public virtual bool UseOverflowMenu {
			[Export ("useOverflowMenu")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.bool_objc_msgSend (this.Handle, selUseOverflowMenuHandle);
				} else {
					return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selUseOverflowMenuHandle);
				}
			}
			[Export ("setUseOverflowMenu:")]
			set {
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_bool (this.Handle, selSetUseOverflowMenu_Handle, value);
				} else {
					API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetUseOverflowMenu_Handle, value);
				}
			}
		}

		/// <summary>
		/// Untyped holder of the native delegate, read and written by Delegate; any NSObject can be
		/// assigned here.
		/// </summary>
		public virtual NSObject WeakDelegate {
			[Export ("delegate")]
			get {
				NSObject ret;
				if (IsDirectBinding) {
					ret = Runtime.GetNSObject (API.Messaging.IntPtr_objc_msgSend (this.Handle, selDelegateHandle));
				} else {
					ret = Runtime.GetNSObject (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selDelegateHandle));
				}
				return ret;
			}
			[Export ("setDelegate:")]
			set {
				// Null maps to IntPtr.Zero, which the Objective-C runtime receives as nil.
				// Assigning null therefore clears the delegate, where the other object setters
				// throw instead.
				IntPtr valueHandle = value == null ? IntPtr.Zero : value.Handle;
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetDelegate_Handle, valueHandle);
				} else {
					API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetDelegate_Handle, valueHandle);
				}
			}
		}
	}
}
