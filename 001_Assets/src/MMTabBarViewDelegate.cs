/*
 * Defines the managed side of a delegate for a native tab bar view, which the native tab bar calls
 * when tabs are added, closed, dragged, dropped, detached, shown in the overflow menu, or need a
 * tooltip, menu or accessibility text. Each method maps one native selector onto a virtual C#
 * method. A subclass overrides the callbacks it handles, and every base body throws. The
 * constructors create or wrap the native object and set IsDirectBinding, which decides whether
 * messages go to Handle or SuperHandle.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;

namespace NativeBindings
{
	[Register("MMTabBarViewDelegate", false)]
	[Model]
	public class MMTabBarViewDelegate : NSObject
	{
		#region Constructors

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Export("init")]
		public MMTabBarViewDelegate()
			: base(NSObjectFlag.Empty)
		{
			// IsDirectBinding is true only when the runtime type is declared in the binding
			// assembly itself; for an application subclass it is false.
			IsDirectBinding = (GetType().Assembly == API.Messaging.this_assembly);
			if (IsDirectBinding) {
				// For the exact binding type, init is sent straight to the native object and
				// InitializeHandle adopts the pointer it returns.
				InitializeHandle(API.Messaging.IntPtr_objc_msgSend(this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				// For a subclass, init is sent to the superclass through SuperHandle, so the
				// native superclass runs its init for the subclass.
				InitializeHandle(API.Messaging.IntPtr_objc_msgSendSuper(this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}

		[DesignatedInitializer]
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[Export("initWithCoder:")]
		public MMTabBarViewDelegate(NSCoder coder)
			: base(NSObjectFlag.Empty)
		{
			// Decoding always fails here, so this type cannot be loaded from an archive or nib
			// through initWithCoder:.
			throw new InvalidOperationException ("Type does not conform to NSCoding");
		}

		/// <summary>
		/// Passing NSObjectFlag to the base skips native allocation, so a derived constructor can
		/// run its own init message afterwards.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public MMTabBarViewDelegate(NSObjectFlag t)
			: base(t)
		{
			IsDirectBinding = (GetType().Assembly == API.Messaging.this_assembly);
		}

		/// <summary>
		/// Wraps a native instance that already exists; no init message is sent.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public MMTabBarViewDelegate(IntPtr handle)
			: base (handle)
		{
			IsDirectBinding = (GetType().Assembly == API.Messaging.this_assembly);
		}

		#endregion

		#region Methods

		[Export("accessibilityStringForTabView:objectCount:")]
		public virtual string AccessibilityStringForTabViewObjectCount(NSTabView aTabView, int objectCount)
		{
			// Every callback base body throws, so an override must supply its own result and must
			// not call base.
			throw new You_Should_Not_Call_base_In_This_Method();
		}

		[Export("addNewTabToTabView:")]
		public virtual void AddNewTabToTabView(NSTabView aTabView)
		{
			throw new You_Should_Not_Call_base_In_This_Method();
		}

		[Export("allowedDraggedTypesForTabView:")]
		public virtual NSArray AllowedDraggedTypesForTabView(NSTabView aTabView)
		{
			throw new You_Should_Not_Call_base_In_This_Method();
		}

		/// <summary>
		/// The name suggests the window closes when its last tab goes; the code only binds the
		/// selector, and any such action is the override's to perform.
		/// </summary>
		[Export("tabView:closeWindowForLastTabViewItem:")]
		public virtual void CloseWindowForLastTabViewItem(NSTabView aTabView, NSTabViewItem tabViewItem)
		{
			throw new You_Should_Not_Call_base_In_This_Method();
		}

		[Export("tabView:didCloseTabViewItem:")]
		public virtual void DidCloseTabViewItem(NSTabView aTabView, NSTabViewItem tabViewItem)
		{
			throw new You_Should_Not_Call_base_In_This_Method();
		}

		[Export("tabView:didDetachTabViewItem:")]
		public virtual void DidDetachTabViewItem(NSTabView aTabView, NSTabViewItem tabViewItem)
		{
			throw new You_Should_Not_Call_base_In_This_Method();
		}

		[Export("tabView:didDropTabViewItem:inTabBarView:")]
		public virtual void DidDropTabViewIteminTabBarView(NSTabView aTabView, NSTabViewItem tabViewItem, MMTabBarView tabBarView)
		{
			throw new You_Should_Not_Call_base_In_This_Method();
		}

		/// <summary>
		/// Returning true is read by the native side for this tab item; the base gives no default
		/// value because it throws.
		/// </summary>
		[Export("tabView:disableTabCloseForTabViewItem:")]
		public virtual bool DisableTabCloseForTabViewItem(NSTabView aTabView, NSTabViewItem tabViewItem)
		{
			throw new You_Should_Not_Call_base_In_This_Method();
		}

		/// <summary>
		/// offset is a SizeF and styleMask a raw uint passed as the native side supplies them; this
		/// method does not check or convert either.
		/// </summary>
		[Export("tabView:imageForTabViewItem:offset:styleMask:")]
		public virtual NSImage ImageForTabViewItemOffsetStyleMask(NSTabView aTabView, NSTabViewItem tabViewItem, SizeF offset, uint styleMask)
		{
			throw new You_Should_Not_Call_base_In_This_Method();
		}

		/// <summary>
		/// inOverflowMenu carries the native flag for this item as a managed bool.
		/// </summary>
		[Export("tabView:tabViewItem:isInOverflowMenu:")]
		public virtual void ItemIsInOverflowMenu(NSTabView aTabView, NSTabViewItem tabViewItem, bool inOverflowMenu)
		{
			throw new You_Should_Not_Call_base_In_This_Method();
		}

		[Export("tabView:menuForTabViewItem:")]
		public virtual NSMenu MenuForTabViewItem(NSTabView aTabView, NSTabViewItem tabViewItem)
		{
			throw new You_Should_Not_Call_base_In_This_Method();
		}

		/// <summary>
		/// The override returns the tab bar view that receives a tab dragged out of its bar at
		/// point; the base cannot return one because it throws.
		/// </summary>
		[Export("tabView:newTabBarViewForDraggedTabViewItem:atPoint:")]
		public virtual MMTabBarView NewTabBarViewForDraggedTabViewItemAtPoint(NSTabView aTabView, NSTabViewItem tabViewItem, PointF point)
		{
			throw new You_Should_Not_Call_base_In_This_Method();
		}

		/// <summary>
		/// The bool result is handed back to the native tab bar for the item in tabBarView.
		/// </summary>
		[Export("tabView:shouldAllowTabViewItem:toLeaveTabBarView:")]
		public virtual bool ShouldAllowTabViewItemtoLeaveTabBarView(NSTabView aTabView, NSTabViewItem tabViewItem, MMTabBarView tabBarView)
		{
			throw new You_Should_Not_Call_base_In_This_Method();
		}

		[Export("tabView:shouldCloseTabViewItem:")]
		public virtual bool ShouldCloseTabViewItem(NSTabView aTabView, NSTabViewItem tabViewItem)
		{
			throw new You_Should_Not_Call_base_In_This_Method();
		}

		[Export("tabView:shouldDragTabViewItem:inTabBarView:")]
		public virtual bool ShouldDragTabViewIteminTabBarView(NSTabView aTabView, NSTabViewItem tabViewItem, MMTabBarView tabBarView)
		{
			throw new You_Should_Not_Call_base_In_This_Method();
		}

		[Export("tabView:tabBarViewDidHide:")]
		public virtual void TabBarDidHide(NSTabView aTabView, MMTabBarView tabBarView)
		{
			throw new You_Should_Not_Call_base_In_This_Method();
		}

		[Export("tabView:tabBarViewDidUnhide:")]
		public virtual void TabBarViewDidShow(NSTabView aTabView, MMTabBarView tabBarView)
		{
			throw new You_Should_Not_Call_base_In_This_Method();
		}

		[Export("tabView:toolTipForTabViewItem:")]
		public virtual string ToolTipForTabViewItem(NSTabView aTabView, NSTabViewItem tabViewItem)
		{
			throw new You_Should_Not_Call_base_In_This_Method();
		}

		[Export("tabView:validateOverflowMenuItem:forTabViewItem:")]
		public virtual bool ValidateOverflowMenuItem(NSTabView aTabView, NSMenuItem menuItem, NSTabViewItem tabViewItem)
		{
			throw new You_Should_Not_Call_base_In_This_Method();
		}

		/// <summary>
		/// proposedIndex is an unsigned native index, and the result is an NSDragOperation value
		/// reported back for the proposed slide.
		/// </summary>
		[Export("tabView:validateSlideOfProposedItem:proposedIndex:inTabBarView:")]
		public virtual NSDragOperation ValidateSlideOfProposedItemProposedIndexInTabBarView(NSTabView aTabView, NSTabViewItem tabViewItem, uint proposedIndex, MMTabBarView tabBarView)
		{
			throw new You_Should_Not_Call_base_In_This_Method();
		}

		/// <summary>
		/// Will and did variants are separate selectors, so each is overridden on its own.
		/// </summary>
		[Export("tabView:willCloseTabViewItem:")]
		public virtual void WillCloseTabViewItem(NSTabView aTabView, NSTabViewItem tabViewItem)
		{
			throw new You_Should_Not_Call_base_In_This_Method();
		}
		#endregion
	}
}
