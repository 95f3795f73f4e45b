using System;
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;
using MonoMac.AppKit;

namespace NativeBindings {
	[MonoMac.Foundation.RegisterAttribute("SFChooseIdentityPanel", true)]
	public class SFChooseIdentityPanel : MonoMac.AppKit.NSPanel {
		static readonly nint selBeginSheetForWindow_ModalDelegate_DidEndSelector_ContextInfo_Identities_Message_Handle = 
			MonoMac.ObjCRuntime.Selector.GetHandle (selBeginSheetForWindow_ModalDelegate_DidEndSelector_ContextInfo_Identities_Message_);
		const string selBeginSheetForWindow_ModalDelegate_DidEndSelector_ContextInfo_Identities_Message_ =
			"beginSheetForWindow:modalDelegate:didEndSelector:contextInfo:identities:message:";
		static readonly nint selDomainHandle = MonoMac.ObjCRuntime.Selector.GetHandle (selDomain);
		const string selDomain = "domain";
		static readonly nint selHelpAnchorHandle = MonoMac.ObjCRuntime.Selector.GetHandle (selHelpAnchor);
		const string selHelpAnchor = "helpAnchor";
		static readonly nint selIdentityHandle = MonoMac.ObjCRuntime.Selector.GetHandle (selIdentity);
		const string selIdentity = "identity";
		static readonly nint selInformativeTextHandle = MonoMac.ObjCRuntime.Selector.GetHandle (selInformativeText);
		const string selInformativeText = "informativeText";
		static readonly nint selPoliciesHandle = MonoMac.ObjCRuntime.Selector.GetHandle (selPolicies);
		const string selPolicies = "policies";
		static readonly nint selRunModalForIdentities_Message_Handle = MonoMac.ObjCRuntime.Selector.GetHandle (selRunModalForIdentities_Message_);
		const string selRunModalForIdentities_Message_ = "runModalForIdentities:message:";
		static readonly nint selSetAlternateButtonTitle_Handle = MonoMac.ObjCRuntime.Selector.GetHandle (selSetAlternateButtonTitle_);
		const string selSetAlternateButtonTitle_ = "setAlternateButtonTitle:";
		static readonly nint selSetDefaultButtonTitle_Handle = MonoMac.ObjCRuntime.Selector.GetHandle (selSetDefaultButtonTitle_);
		const string selSetDefaultButtonTitle_ = "setDefaultButtonTitle:";
		static readonly nint selSetDomain_Handle = MonoMac.ObjCRuntime.Selector.GetHandle (selSetDomain_);
		const string selSetDomain_ = "setDomain:";
		static readonly nint selSetHelpAnchor_Handle = MonoMac.ObjCRuntime.Selector.GetHandle (selSetHelpAnchor_);
		const string selSetHelpAnchor_ = "setHelpAnchor:";
		static readonly nint selSetInformativeText_Handle = MonoMac.ObjCRuntime.Selector.GetHandle (selSetInformativeText_);
		const string selSetInformativeText_ = "setInformativeText:";
		static readonly nint selSetPolicies_Handle = MonoMac.ObjCRuntime.Selector.GetHandle (selSetPolicies_);
		const string selSetPolicies_ = "setPolicies:";
		static readonly nint selSetShowsHelp_Handle = MonoMac.ObjCRuntime.Selector.GetHandle (selSetShowsHelp_);
		const string selSetShowsHelp_ = "setShowsHelp:";
		static readonly nint selSharedChooseIdentityPanelHandle = MonoMac.ObjCRuntime.Selector.GetHandle (selSharedChooseIdentityPanel);
		const string selSharedChooseIdentityPanel = "sharedChooseIdentityPanel";
		static readonly nint selShowsHelpHandle = MonoMac.ObjCRuntime.Selector.GetHandle (selShowsHelp);
		const string selShowsHelp = "showsHelp";
		static readonly nint class_ptr = MonoMac.ObjCRuntime.Class.GetHandle ("SFChooseIdentityPanel");
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		[MonoMac.Foundation.Export ("init")]
		public SFChooseIdentityPanel () : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (API.Messaging.IntPtr_objc_msgSend (this.Handle, MonoMac.ObjCRuntime.Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, MonoMac.ObjCRuntime.Selector.GetHandle ("init")), "init");
			}
		}

		[MonoMac.ObjCRuntime.DesignatedInitializerAttribute]
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		[MonoMac.Foundation.Export ("initWithCoder:")]
		public SFChooseIdentityPanel (MonoMac.Foundation.NSCoder coder) : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (API.Messaging.IntPtr_objc_msgSend_IntPtr (this.Handle, MonoMac.ObjCRuntime.Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			} else {
				InitializeHandle (API.Messaging.IntPtr_objc_msgSendSuper_IntPtr (this.SuperHandle, MonoMac.ObjCRuntime.Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			}
		}


		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public SFChooseIdentityPanel (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public SFChooseIdentityPanel (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
		}
		
		public override IntPtr ClassHandle { get { return class_ptr; } }
		
		[MonoMac.Foundation.Export ("beginSheetForWindow:modalDelegate:didEndSelector:contextInfo:identities:message:")]
		public virtual void BeginSheet (MonoMac.AppKit.NSWindow docWindow, IntPtr theDelegate, MonoMac.ObjCRuntime.Selector didEndSelector, IntPtr contextInfo, MonoMac.Foundation.NSArray identities, string message)
		{
			if (docWindow == null)
				throw new System.ArgumentNullException ("docWindow");
			if (didEndSelector == null)
				throw new System.ArgumentNullException ("didEndSelector");
			if (identities == null)
				throw new System.ArgumentNullException ("identities");
			if (message == null)
				throw new System.ArgumentNullException ("message");
			IntPtr arg7 = MonoMac.Foundation.NSString.CreateNative (message);
			if (IsDirectBinding) {
				API.Messaging.void_objc_msgSend_IntPtr_IntPtr_IntPtr_IntPtr_IntPtr_IntPtr (this.Handle, selBeginSheetForWindow_ModalDelegate_DidEndSelector_ContextInfo_Identities_Message_Handle, docWindow.Handle, theDelegate, didEndSelector.Handle, contextInfo, identities.Handle, arg7);
			} else {
				API.Messaging.void_objc_msgSendSuper_IntPtr_IntPtr_IntPtr_IntPtr_IntPtr_IntPtr (this.SuperHandle, selBeginSheetForWindow_ModalDelegate_DidEndSelector_ContextInfo_Identities_Message_Handle, docWindow.Handle, theDelegate, didEndSelector.Handle, contextInfo, identities.Handle, arg7);
			}
			MonoMac.Foundation.NSString.ReleaseNative (arg7);
		}
		
		[MonoMac.Foundation.Export ("runModalForIdentities:message:")]
		public virtual int RunModal (MonoMac.Foundation.NSArray identities, string message)
		{
			if (identities == null)
				throw new System.ArgumentNullException ("identities");
			if (message == null)
				throw new System.ArgumentNullException ("message");
			IntPtr arg1 = MonoMac.Foundation.NSString.CreateNative (message);
			int ret;
			if (IsDirectBinding) {
				ret = API.Messaging.int_objc_msgSend_IntPtr_IntPtr (this.Handle, selRunModalForIdentities_Message_Handle, identities.Handle, arg1);
			} else {
				ret = API.Messaging.int_objc_msgSendSuper_IntPtr_IntPtr (this.SuperHandle, selRunModalForIdentities_Message_Handle, identities.Handle, arg1);
			}
			MonoMac.Foundation.NSString.ReleaseNative (arg1);
			return ret;
		}
		
		public virtual string AlternateButtonTitle {
			[MonoMac.Foundation.Export ("setAlternateButtonTitle:")]
			set {
				if (value == null)
					throw new System.ArgumentNullException ("value");
				IntPtr arg0 = MonoMac.Foundation.NSString.CreateNative (value);
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetAlternateButtonTitle_Handle, arg0);
				} else {
					API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetAlternateButtonTitle_Handle, arg0);
				}
				MonoMac.Foundation.NSString.ReleaseNative (arg0);
			}
		}
		
		public virtual string DefaultButtonTitle {
			[MonoMac.Foundation.Export ("setDefaultButtonTitle:")]
			set {
				if (value == null)
					throw new System.ArgumentNullException ("value");
				IntPtr arg0 = MonoMac.Foundation.NSString.CreateNative (value);
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetDefaultButtonTitle_Handle, arg0);
				} else {
					API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetDefaultButtonTitle_Handle, arg0);
				}
				MonoMac.Foundation.NSString.ReleaseNative (arg0);
			}
		}
		
		public virtual string Domain {
			[MonoMac.Foundation.Export ("domain")]
			get {
				if (IsDirectBinding) {
					return MonoMac.Foundation.NSString.FromHandle (API.Messaging.IntPtr_objc_msgSend (this.Handle, selDomainHandle));
				} else {
					return MonoMac.Foundation.NSString.FromHandle (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selDomainHandle));
				}
			}
			[MonoMac.Foundation.Export ("setDomain:")]
			set {
				if (value == null)
					throw new System.ArgumentNullException ("value");
				IntPtr arg0 = MonoMac.Foundation.NSString.CreateNative (value);
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetDomain_Handle, arg0);
				} else {
					API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetDomain_Handle, arg0);
				}
				MonoMac.Foundation.NSString.ReleaseNative (arg0);
			}
		}
		
		public virtual string HelpAnchor {
			[MonoMac.Foundation.Export ("helpAnchor")]
			get {
				if (IsDirectBinding) {
					return MonoMac.Foundation.NSString.FromHandle (API.Messaging.IntPtr_objc_msgSend (this.Handle, selHelpAnchorHandle));
				} else {
					return MonoMac.Foundation.NSString.FromHandle (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selHelpAnchorHandle));
				}
			}
			[MonoMac.Foundation.Export ("setHelpAnchor:")]
			set {
				if (value == null)
					throw new System.ArgumentNullException ("value");
				IntPtr arg0 = MonoMac.Foundation.NSString.CreateNative (value);
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetHelpAnchor_Handle, arg0);
				} else {
					API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetHelpAnchor_Handle, arg0);
				}
				MonoMac.Foundation.NSString.ReleaseNative (arg0);
			}
		}
		
		public virtual System.IntPtr Identity {
			[MonoMac.Foundation.Export ("identity")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.IntPtr_objc_msgSend (this.Handle, selIdentityHandle);
				} else {
					return API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selIdentityHandle);
				}
			}
		}
		
		public virtual string InformativeText {
			[MonoMac.Foundation.Export ("informativeText")]
			get {
				if (IsDirectBinding) {
					return MonoMac.Foundation.NSString.FromHandle (API.Messaging.IntPtr_objc_msgSend (this.Handle, selInformativeTextHandle));
				} else {
					return MonoMac.Foundation.NSString.FromHandle (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selInformativeTextHandle));
				}
			}
			[MonoMac.Foundation.Export ("setInformativeText:")]
			set {
				if (value == null)
					throw new System.ArgumentNullException ("value");
				IntPtr arg0 = MonoMac.Foundation.NSString.CreateNative (value);
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetInformativeText_Handle, arg0);
				} else {
					API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetInformativeText_Handle, arg0);
				}
				MonoMac.Foundation.NSString.ReleaseNative (arg0);
			}
		}
		
		public virtual MonoMac.Foundation.NSObject Policies {
			[MonoMac.Foundation.Export ("policies")]
			get {
				if (IsDirectBinding) {
					return MonoMac.ObjCRuntime.Runtime.GetNSObject (API.Messaging.IntPtr_objc_msgSend (this.Handle, selPoliciesHandle));
				} else {
					return MonoMac.ObjCRuntime.Runtime.GetNSObject (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selPoliciesHandle));
				}
			}
			[MonoMac.Foundation.Export ("setPolicies:")]
			set {
				if (value == null)
					throw new System.ArgumentNullException ("value");
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetPolicies_Handle, value.Handle);
				} else {
					API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetPolicies_Handle, value.Handle);
				}
			}
		}
		
		public static NativeBindings.SFChooseIdentityPanel SharedChooseIdentityPanel {
			[MonoMac.Foundation.Export ("sharedChooseIdentityPanel")]
			get {
				SFChooseIdentityPanel ret = MonoMac.ObjCRuntime.Runtime.GetNSObject<NativeBindings.SFChooseIdentityPanel> (API.Messaging.IntPtr_objc_msgSend (class_ptr, selSharedChooseIdentityPanelHandle));
				return ret;
			}
		}
		
		public virtual bool ShowsHelp {
			[MonoMac.Foundation.Export ("showsHelp")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.bool_objc_msgSend (this.Handle, selShowsHelpHandle);
				} else {
					return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selShowsHelpHandle);
				}
			}
			[MonoMac.Foundation.Export ("setShowsHelp:")]
			set {
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_bool (this.Handle, selSetShowsHelp_Handle, value);
				} else {
					API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetShowsHelp_Handle, value);
				}
			}
		}
	}
}
