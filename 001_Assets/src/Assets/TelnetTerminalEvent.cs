/*
 * Declares a managed model for telnet terminal events whose three callbacks are exported to
 * Objective-C under their selectors. The callbacks cover connecting, disconnecting and errors with
 * an integer code. Users subclass it and override the callbacks; each base body throws, so an
 * override must not call base.
 */
using System;
using System.ComponentModel;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;
using Messaging = API.Messaging;

namespace NativeBindings {
	[Register("TelnetTerminalEvent")]
	[Model]
	public class TelnetTerminalEvent : NSObject { 
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public TelnetTerminalEvent () : base (NSObjectFlag.Empty)
		{
			// Sets the binding mode before sending init, as the other bindings do.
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
		public TelnetTerminalEvent (NSCoder coder) : base (NSObjectFlag.Empty)
		{
			throw new InvalidOperationException ("Type does not conform to NSCoding");
		}
		
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public TelnetTerminalEvent (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}
		
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public TelnetTerminalEvent (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == Messaging.this_assembly;
		}
		
		[Export ("connected")]
		public virtual void Connected ()
		{
			// Reached only when a subclass does not override this callback or calls base from its
			// override.
			throw new You_Should_Not_Call_base_In_This_Method ();
		}
		
		[Export ("diconnected")]
		public virtual void Disconnected ()
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}
		
		[Export ("error:")]
		public virtual void Error (int code)
		{
			// Error receives the integer argument of the native error: message; like the other
			// callbacks, it must be overridden to do anything.
			throw new You_Should_Not_Call_base_In_This_Method ();
		}
	}
}
