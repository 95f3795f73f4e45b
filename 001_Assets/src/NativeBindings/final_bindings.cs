/*
 * Exposes two Objective-C classes to managed code through the MonoMac runtime. The first is a
 * delegate whose exported methods native code calls back into; the second is an NSBox subclass
 * whose members forward to native messages. Every forwarding member chooses between objc_msgSend
 * on Handle and objc_msgSendSuper on SuperHandle based on IsDirectBinding. Each constructor sets
 * that flag by comparing the runtime type's assembly with API.Messaging.this_assembly. RoundedBox
 * resolves its selectors once into static handles and reuses them on every call. The delegate's
 * methods have no behaviour of their own and throw when the base runs, so a subclass must override
 * each callback it answers.
 */
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Drawing;
namespace NativeBindings
{
	/// <summary>
	/// Register with false means the Objective-C class is produced from this managed type instead
	/// of wrapping an existing native class. Model marks the type as a base whose exported methods
	/// are meant to be overridden.
	/// </summary>
	[Model, Register ("MRDPViewControllerDelegate", false)]
	public class MRDPViewControllerDelegate : NSObject {
		/// <summary>
		/// Sends init to the current handle and stores the returned pointer through
		/// InitializeHandle together with the selector name. The message goes directly or through
		/// the superclass, depending on IsDirectBinding.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Export ("init")]
		public MRDPViewControllerDelegate ()
			: base (NSObjectFlag.Empty)
		{
			// True only when the runtime type is declared in the same assembly as
			// API.Messaging.this_assembly. A subclass compiled elsewhere gets false, so the
			// constructor's message goes through SuperHandle.
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (API.Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				// The super send runs the native init of the superclass, so an init exported by a
				// managed subclass is not re-entered from here.
				InitializeHandle (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}
		
		/// <summary>
		/// Archive decoding is refused: this constructor always throws InvalidOperationException,
		/// so an instance cannot be restored from an NSCoder.
		/// </summary>
		[DesignatedInitializer, EditorBrowsable(EditorBrowsableState.Never), Export ("initWithCoder:")]
		public MRDPViewControllerDelegate (NSCoder coder)
			: base (NSObjectFlag.Empty)
		{
			throw new InvalidOperationException ("Type does not conform to NSCoding");
		}
		
		/// <summary>
		/// Builds the managed object without sending any init message. Only IsDirectBinding is set,
		/// so any native initialization is left to whoever calls this constructor.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public MRDPViewControllerDelegate (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
		}
		
		/// <summary>
		/// Wraps a native object pointer that already exists; no init message is sent, and only the
		/// binding flag is computed.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public MRDPViewControllerDelegate (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
		}
		
		/// <summary>
		/// Every exported callback in this class throws when its base body runs. An override must
		/// therefore not call base, and native code can only get a result from methods a subclass
		/// has overridden.
		/// </summary>
		[Export ("didConnect")]
		public virtual void DidConnect ()
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}
		
		/// <summary>
		/// The code arrives boxed as an NSNumber, so an override reads the number through
		/// NSNumber's accessors.
		/// </summary>
		[Export ("didErrorWithCode:")]
		public virtual void DidError (NSNumber code)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}
		
		/// <summary>
		/// As with DidError, the failure code comes boxed in an NSNumber rather than as a
		/// primitive.
		/// </summary>
		[Export ("didFailToConnectWithError:")]
		public virtual void DidFailToConnect (NSNumber connectErrorCode)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}
		
		[Export ("initializeLogging")]
		public virtual void InilializeLogging ()
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}
		
		/// <summary>
		/// The ref parameter lets an override replace the credential it was handed. The bool result
		/// is returned to the native caller.
		/// </summary>
		[Export ("provideGatewayServerCredentials:")]
		public virtual bool ProvideGatewayServerCredentials (ref ServerCredential credentials)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}
		
		/// <summary>
		/// Same shape as the gateway variant: an override may rewrite the credential through ref
		/// and returns a bool to the native side.
		/// </summary>
		[Export ("provideServerCredentials:")]
		public virtual bool ProvideServerCredentials (ref ServerCredential credentials)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}
		
		/// <summary>
		/// The bool returned by the override is what the native caller receives for this
		/// certificate.
		/// </summary>
		[Export ("validateCertificate:")]
		public virtual bool ValidateCertificate (ServerCertificate certificate)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}
		
		/// <summary>
		/// Mirrors ValidateCertificate but takes an X509Certificate argument; again only the
		/// override's bool reaches native code.
		/// </summary>
		[Export ("validateX509Certificate:")]
		public virtual bool ValidateX509Certificate (X509Certificate certificate)
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}
		
		[Export ("willRestart")]
		public virtual void WillRestart ()
		{
			throw new You_Should_Not_Call_base_In_This_Method ();
		}
	}
}
namespace NativeBindings
{
	/// <summary>
	/// Register with true binds to a native class named RoundedBox that already exists, rather than
	/// generating one from this type.
	/// </summary>
	[Register ("RoundedBox", true)]
	public class RoundedBox : MonoMac.AppKit.NSBox {
		/// <summary>
		/// Looked up once by class name when the type initializes. ClassHandle returns it, so
		/// NSObject machinery targets RoundedBox instead of NSBox.
		/// </summary>
		static readonly IntPtr class_ptr = Class.GetHandle ("RoundedBox");
		
		[EditorBrowsable(EditorBrowsableState.Never), Export ("init")]
		public RoundedBox ()
			: base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (API.Messaging.IntPtr_objc_msgSend (this.Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}
		
		/// <summary>
		/// Unlike the delegate, this type can decode from an archive. It forwards initWithCoder:
		/// with the coder's native handle, directly or via super, following the same rule as the
		/// parameterless constructor.
		/// </summary>
		[DesignatedInitializer, EditorBrowsable(EditorBrowsableState.Never), Export ("initWithCoder:")]
		public RoundedBox (NSCoder coder)
			: base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (API.Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, Selector.GetHandle ("initWithCoder:"), ((NSObject) coder).Handle), "initWithCoder:");
			} else {
				InitializeHandle (API.Messaging.IntPtr_objc_msgSendSuper_IntPtr (this.SuperHandle, Selector.GetHandle ("initWithCoder:"), ((NSObject) coder).Handle), "initWithCoder:");
			}
		}
		
		/// <summary>
		/// Creates the managed side only; no init is sent here.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RoundedBox (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
		}
		
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RoundedBox (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
		}
		
		public override IntPtr ClassHandle { get { return class_ptr; } }

		/// <summary>
		/// Each selector is kept as a constant string plus a handle resolved once at type
		/// initialization, so calls never look selectors up by name.
		/// </summary>
		const string selSetDefaults = "setDefaults";
		static readonly IntPtr selSetDefaultsHandle = Selector.GetHandle (selSetDefaults);
		
		[Export ("setDefaults")]
		public virtual void SetDefaults ()
		{
			// For a RoundedBox subclass declared in another assembly, IsDirectBinding is false.
			// setDefaults then goes to SuperHandle and runs RoundedBox's native implementation
			// instead of dispatching back into a managed override.
			if (IsDirectBinding) {
				API.Messaging.void_objc_msgSend (Handle, selSetDefaultsHandle);
			} else {
				API.Messaging.void_objc_msgSendSuper (SuperHandle, selSetDefaultsHandle);
			}
		}

		const string selTitlePathWithinRect_CornerRadius_TitleRect_ = "titlePathWithinRect:cornerRadius:titleRect:";
		static readonly IntPtr selTitlePathWithinRect_CornerRadius_TitleRect_Handle = Selector.GetHandle (selTitlePathWithinRect_CornerRadius_TitleRect_);
		
		/// <summary>
		/// Passes both rectangles and the radius by value in one native call. For example, rect
		/// 0,0,200,100 with radius 6 and titleRect 0,0,200,20 reach the native method unchanged,
		/// and the path itself is built natively.
		/// </summary>
		[Export ("titlePathWithinRect:cornerRadius:titleRect:")]
		public virtual MonoMac.AppKit.NSBezierPath TitlePathWithinRectcornerRadiustitleRect (RectangleF rect, float radius, RectangleF titleRect)
		{
			if (IsDirectBinding) {
				// GetNSObject turns the returned pointer into a managed NSBezierPath wrapper,
				// reusing one the runtime already tracks for that object.
				return global::MonoMac.ObjCRuntime.Runtime.GetNSObject<MonoMac.AppKit.NSBezierPath> (API.Messaging.IntPtr_objc_msgSend_RectangleF_float_RectangleF (this.Handle, selTitlePathWithinRect_CornerRadius_TitleRect_Handle, rect, radius, titleRect));
			} else {
				return global::MonoMac.ObjCRuntime.Runtime.GetNSObject<MonoMac.AppKit.NSBezierPath> (API.Messaging.IntPtr_objc_msgSendSuper_RectangleF_float_RectangleF (this.SuperHandle, selTitlePathWithinRect_CornerRadius_TitleRect_Handle, rect, radius, titleRect));
			}
		}

		const string selBackgroundColor = "backgroundColor";
		static readonly IntPtr selBackgroundColorHandle = Selector.GetHandle (selBackgroundColor);
		const string selSetBackgroundColor_ = "setBackgroundColor:";
		static readonly IntPtr selSetBackgroundColor_Handle = Selector.GetHandle (selSetBackgroundColor_);
		
		/// <summary>
		/// The colour properties share one pattern: the getter wraps the native NSColor pointer,
		/// and the setter sends the value's native handle. Nothing is cached on the managed side,
		/// so each read asks the native object.
		/// </summary>
		[Export ("backgroundColor")]
		public virtual MonoMac.AppKit.NSColor BackgroundColor {
			get {
				if (IsDirectBinding) {
					return global::MonoMac.ObjCRuntime.Runtime.GetNSObject<MonoMac.AppKit.NSColor> (API.Messaging.IntPtr_objc_msgSend (this.Handle, selBackgroundColorHandle));
				} else {
					return global::MonoMac.ObjCRuntime.Runtime.GetNSObject<MonoMac.AppKit.NSColor> (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selBackgroundColorHandle));
				}
			}
			[Export ("setBackgroundColor:")]
			set {
				// Null is rejected before any message is sent. The same check guards BorderColor,
				// GradientEndColor, GradientStartColor and TitleColor.
				if (value == null)
					throw new ArgumentNullException ("value");
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetBackgroundColor_Handle, ((NSObject) value).Handle);
				} else {
					API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetBackgroundColor_Handle, ((NSObject) value).Handle);
				}
			}
		}

		const string selBorderColor = "borderColor";
		static readonly IntPtr selBorderColorHandle = Selector.GetHandle (selBorderColor);
		const string selSetBorderColor_ = "setBorderColor:";
		static readonly IntPtr selSetBorderColor_Handle = Selector.GetHandle (selSetBorderColor_);
		
		[Export ("borderColor")]
		public virtual MonoMac.AppKit.NSColor BorderColor {
			get {
				if (IsDirectBinding) {
					return global::MonoMac.ObjCRuntime.Runtime.GetNSObject<MonoMac.AppKit.NSColor> (API.Messaging.IntPtr_objc_msgSend (this.Handle, selBorderColorHandle));
				} else {
					return global::MonoMac.ObjCRuntime.Runtime.GetNSObject<MonoMac.AppKit.NSColor> (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selBorderColorHandle));
				}
			}
			[Export ("setBorderColor:")]
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetBorderColor_Handle, ((NSObject) value).Handle);
				} else {
					API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetBorderColor_Handle, ((NSObject) value).Handle);
				}
			}
		}

		const string selDrawsFullTitleBar = "drawsFullTitleBar";
		static readonly IntPtr selDrawsFullTitleBarHandle = Selector.GetHandle (selDrawsFullTitleBar);
		const string selSetDrawsFullTitleBar_ = "setDrawsFullTitleBar:";
		static readonly IntPtr selSetDrawsFullTitleBar_Handle = Selector.GetHandle (selSetDrawsFullTitleBar_);
		
		/// <summary>
		/// Boolean properties pass the value straight through the bool message variants. Unlike the
		/// colour setters, they have no argument check, since a bool cannot be null.
		/// </summary>
		[Export ("drawsFullTitleBar")]
		public virtual bool DrawsFullTitleBar {
			get {
				if (IsDirectBinding) {
					return API.Messaging.bool_objc_msgSend (this.Handle, selDrawsFullTitleBarHandle);
				} else {
					return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selDrawsFullTitleBarHandle);
				}
			}
			[Export ("setDrawsFullTitleBar:")]
			set {
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_bool (this.Handle, selSetDrawsFullTitleBar_Handle, value);
				} else {
					API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetDrawsFullTitleBar_Handle, value);
				}
			}
		}

		const string selDrawsGradientBackground = "drawsGradientBackground";
		static readonly IntPtr selDrawsGradientBackgroundHandle = Selector.GetHandle (selDrawsGradientBackground);
		const string selSetDrawsGradientBackground_ = "setDrawsGradientBackground:";
		static readonly IntPtr selSetDrawsGradientBackground_Handle = Selector.GetHandle (selSetDrawsGradientBackground_);
		
		/// <summary>
		/// This getter and setter only read and write the native flag; any effect on drawing
		/// happens in the native class.
		/// </summary>
		[Export ("drawsGradientBackground")]
		public virtual bool DrawsGradientBackground {
			get {
				if (IsDirectBinding) {
					return API.Messaging.bool_objc_msgSend (this.Handle, selDrawsGradientBackgroundHandle);
				} else {
					return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selDrawsGradientBackgroundHandle);
				}
			}
			[Export ("setDrawsGradientBackground:")]
			set {
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_bool (this.Handle, selSetDrawsGradientBackground_Handle, value);
				} else {
					API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetDrawsGradientBackground_Handle, value);
				}
			}
		}

		const string selGradientEndColor = "gradientEndColor";
		static readonly IntPtr selGradientEndColorHandle = Selector.GetHandle (selGradientEndColor);
		const string selSetGradientEndColor_ = "setGradientEndColor:";
		static readonly IntPtr selSetGradientEndColor_Handle = Selector.GetHandle (selSetGradientEndColor_);
		
		/// <summary>
		/// The start and end colours are separate native properties, so setting one does not change
		/// the other.
		/// </summary>
		[Export ("gradientEndColor")]
		public virtual MonoMac.AppKit.NSColor GradientEndColor {
			get {
				if (IsDirectBinding) {
					return global::MonoMac.ObjCRuntime.Runtime.GetNSObject<MonoMac.AppKit.NSColor> (API.Messaging.IntPtr_objc_msgSend (this.Handle, selGradientEndColorHandle));
				} else {
					return global::MonoMac.ObjCRuntime.Runtime.GetNSObject<MonoMac.AppKit.NSColor> (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selGradientEndColorHandle));
				}
			}
			[Export ("setGradientEndColor:")]
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetGradientEndColor_Handle, ((NSObject) value).Handle);
				} else {
					API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetGradientEndColor_Handle, ((NSObject) value).Handle);
				}
			}
		}

		const string selGradientStartColor = "gradientStartColor";
		static readonly IntPtr selGradientStartColorHandle = Selector.GetHandle (selGradientStartColor);
		const string selSetGradientStartColor_ = "setGradientStartColor:";
		static readonly IntPtr selSetGradientStartColor_Handle = Selector.GetHandle (selSetGradientStartColor_);
		
		[Export ("gradientStartColor")]
		public virtual MonoMac.AppKit.NSColor GradientStartColor {
			// Reads go to the native object on every call, so a colour set natively is seen here
			// without any managed refresh.
			get {
				if (IsDirectBinding) {
					return global::MonoMac.ObjCRuntime.Runtime.GetNSObject<MonoMac.AppKit.NSColor> (API.Messaging.IntPtr_objc_msgSend (this.Handle, selGradientStartColorHandle));
				} else {
					return global::MonoMac.ObjCRuntime.Runtime.GetNSObject<MonoMac.AppKit.NSColor> (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selGradientStartColorHandle));
				}
			}
			[Export ("setGradientStartColor:")]
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetGradientStartColor_Handle, ((NSObject) value).Handle);
				} else {
					API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetGradientStartColor_Handle, ((NSObject) value).Handle);
				}
			}
		}

		const string selSelected = "selected";
		static readonly IntPtr selSelectedHandle = Selector.GetHandle (selSelected);
		const string selSetSelected_ = "setSelected:";
		static readonly IntPtr selSetSelected_Handle = Selector.GetHandle (selSetSelected_);
		
		[Export ("selected")]
		public virtual bool Selected {
			get {
				if (IsDirectBinding) {
					return API.Messaging.bool_objc_msgSend (this.Handle, selSelectedHandle);
				} else {
					return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selSelectedHandle);
				}
			}
			[Export ("setSelected:")]
			set {
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_bool (this.Handle, selSetSelected_Handle, value);
				} else {
					API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetSelected_Handle, value);
				}
			}
		}
		
		const string selTitleColor = "titleColor";
		static readonly IntPtr selTitleColorHandle = Selector.GetHandle (selTitleColor);
		const string selSetTitleColor_ = "setTitleColor:";
		static readonly IntPtr selSetTitleColor_Handle = Selector.GetHandle (selSetTitleColor_);
		
		[Export ("titleColor")]
		public virtual MonoMac.AppKit.NSColor TitleColor {
			get {
				if (IsDirectBinding) {
					return global::MonoMac.ObjCRuntime.Runtime.GetNSObject<MonoMac.AppKit.NSColor> (API.Messaging.IntPtr_objc_msgSend (this.Handle, selTitleColorHandle));
				} else {
					return global::MonoMac.ObjCRuntime.Runtime.GetNSObject<MonoMac.AppKit.NSColor> (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selTitleColorHandle));
				}
			}
			[Export ("setTitleColor:")]
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetTitleColor_Handle, ((NSObject) value).Handle);
				} else {
					API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetTitleColor_Handle, ((NSObject) value).Handle);
				}
			}
		}
	}
}
