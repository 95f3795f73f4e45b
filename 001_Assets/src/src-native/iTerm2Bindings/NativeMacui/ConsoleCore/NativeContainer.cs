/*
 * Hosts a native view controller that a caller-supplied factory builds, and drives it by
 * Objective-C messages. The container passes itself as the controller's owner, exposes the
 * controller's view and forwards Connect to it. Other calls send named selectors to the
 * controller, but only after checking that it responds to them. Session status arrives from the
 * native side through the exported sessionStatusChanged: method, which sets SessionStatus and so
 * raises SessionStatusChanged. Disconnect, and Dispose through it, sends the disconnect message
 * only while the status is Connected.
 */
using System;
using MonoMac.AppKit;
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;

namespace NativeBindings {
	public class NativeContainer : NSObject {
		#region Constants
		/// <summary>
		/// Cached once because Disconnect and Dispose reuse it; the other selectors are built on
		/// each call.
		/// </summary>
		private static Selector selDisconnect = new Selector ("disconnect");
		#endregion

		#region Private members
		/// <summary>
		/// Starts as Disconnected, so Disconnect does nothing until native code reports a change
		/// through sessionStatusChanged:.
		/// </summary>
		SessionStatus sessionStatus = SessionStatus.Disconnected;
		INativeViewController nativeViewController;
		#endregion

		#region Constructor
		/// <summary>
		/// Same as the two-argument form with null settings; the factory gets null as its second
		/// argument.
		/// </summary>
		public NativeContainer (Func<NSObject, NSDictionary, INativeViewController> funcCreateNativeViewController) : this(funcCreateNativeViewController, null) { }
		public NativeContainer (Func<NSObject, NSDictionary, INativeViewController> funcCreateNativeViewController, NSDictionary settings) {
			// The factory receives this container as owner, and that owner is the object that
			// exports sessionStatusChanged:.
			nativeViewController = funcCreateNativeViewController (this, settings);
			// All messaging goes through the controller's native Handle, so a controller that is
			// not also an NSObject is rejected here rather than failing later.
			if (NativeObject == null)
				throw new Exception ("Native object could not be cast to NSObject");
		}
		#endregion

		#region Public properties
		public SessionStatus SessionStatus {
			set {
				// The event fires only on a real change; assigning the current value again is a
				// no-op.
				if (sessionStatus != value) {
					sessionStatus = value;
					var handler = SessionStatusChanged;
					if (handler != null)
						SessionStatusChanged (this, EventArgs.Empty);
				}
			}
			get {
				return sessionStatus;
			}
		}
		public NSView SessionView {
			get {
				return nativeViewController.NativeView;
			}
		}
		#endregion

		#region Protected properties
		/// <summary>
		/// The as-cast yields null for a controller that is not an NSObject, which the constructor
		/// refuses.
		/// </summary>
		private NSObject NativeObject {
			get { return nativeViewController as NSObject;  }
		}
		protected INativeViewController NativeViewController {
			get {
				return nativeViewController;
			}
		}
		#endregion

		#region Public methods
		public void Connect (NSDictionary options) {
			nativeViewController.Connect (options);
		}
		public void Disconnect () {
			// Any status other than Connected, including the initial Disconnected, sends nothing.
			if (sessionStatus == SessionStatus.Connected)
				SendMessage (selDisconnect);
		}
		public void Focus () {
			SendMessage (new Selector ("focus"));
		}
		public void SendMessage (string selectorName) {
			Selector selector = new Selector (selectorName);
			SendMessage (selector);
		}
		/// <summary>
		/// A selector the controller does not implement is logged to the console and skipped
		/// instead of being sent.
		/// </summary>
		public void SendMessage (Selector selector) {
			if (!NativeObject.RespondsToSelector (selector))
				Console.WriteLine ("Native object does not implement selector: {0}", selector.Name);
			else
				Messaging.void_objc_msgSend (NativeObject.Handle, selector.Handle);
		}
		public bool SendMessageBool (string selectorName) {
			Selector selector = new Selector (selectorName);
			return SendMessageBool (selector);
		}
		/// <summary>
		/// A missing selector returns false, which callers cannot tell apart from a real false
		/// reply.
		/// </summary>
		public bool SendMessageBool (Selector selector) {
			if (!NativeObject.RespondsToSelector (selector)) {
				Console.WriteLine ("Native object does not implement selector: {0}", selector.Name);
				return false;
			} else
				return Messaging.bool_objc_msgSend (NativeObject.Handle, selector.Handle);
		}
		public T SendMessage<T> (string selectorName) where T : NSObject {
			Selector selector = new Selector (selectorName);
			return SendMessage<T> (selector);
		}
		/// <summary>
		/// A missing selector returns null; otherwise the returned pointer is wrapped as T by the
		/// runtime.
		/// </summary>
		public T SendMessage<T> (Selector selector) where T : NSObject {
			if (!NativeObject.RespondsToSelector (selector)) {
				Console.WriteLine ("Native object does not implement selector: {0}", selector.Name);
				return null;
			} else {
				IntPtr result = Messaging.IntPtr_objc_msgSend (NativeObject.Handle, selector.Handle);
				return Runtime.GetNSObject<T> (result);
			}
		}

		/// <summary>
		/// Disconnect runs before the controller is disposed, so the disconnect message goes to a
		/// live native object.
		/// </summary>
		protected override void Dispose (bool disposing) {
			if (disposing) {
				Disconnect ();
				if (NativeObject != null)
					NativeObject.Dispose ();
			}
			base.Dispose (disposing);
		}
		#endregion

		#region Events
		public event EventHandler SessionStatusChanged;
		#endregion

		#region Private methods & ObjC exports
		/// <summary>
		/// The NSNumber's int is cast straight to SessionStatus, so the native codes must equal the
		/// enum's values.
		/// </summary>
		[Export ("sessionStatusChanged:")]
		void SessionStatusChangedInternal (NSNumber sessionStatus) {
			SessionStatus = (SessionStatus)sessionStatus.IntValue;
		}
		#endregion
	}

}
