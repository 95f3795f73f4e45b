using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using MonoMac.AppKit;
using MonoMac.CoreGraphics;
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;

namespace NativeBindings
{
	[Register ("DevOSAScriptView", true)]
	public class DevOSAScriptView : NSTextView
	{
		#region Constants
		const string selIndentsWrappedLines = "indentsWrappedLines";
		#region Static Constructor
		static DevOSAScriptView ()
		{
			selIndentsWrappedLinesHandle = Selector.GetHandle ("indentsWrappedLines");
			selIndentWidthHandle = Selector.GetHandle ("indentWidth");
			selSetIndentsWrappedLines_Handle = Selector.GetHandle ("setIndentsWrappedLines:");
			selSetIndentWidth_Handle = Selector.GetHandle ("setIndentWidth:");
			selSetSource_Handle = Selector.GetHandle ("setSource:");
			selSetTabWidth_Handle = Selector.GetHandle ("setTabWidth:");
			selSetUsesScriptAssistant_Handle = Selector.GetHandle ("setUsesScriptAssistant:");
			selSetUsesTabs_Handle = Selector.GetHandle ("setUsesTabs:");
			selSetWrapsLines_Handle = Selector.GetHandle ("setWrapsLines:");
			selSourceHandle = Selector.GetHandle ("source");
			selTabWidthHandle = Selector.GetHandle ("tabWidth");
			selUsesScriptAssistantHandle = Selector.GetHandle ("usesScriptAssistant");
			selUsesTabsHandle = Selector.GetHandle ("usesTabs");
			selWrapsLinesHandle = Selector.GetHandle ("wrapsLines");
			class_ptr = Class.GetHandle ("DevOSAScriptView");
		}
		#endregion
		const string selIndentWidth = "indentWidth";
		const string selSetIndentsWrappedLines_ = "setIndentsWrappedLines:";
		const string selSetIndentWidth_ = "setIndentWidth:";
		const string selSetSource_ = "setSource:";
		const string selSetTabWidth_ = "setTabWidth:";
		const string selSetUsesScriptAssistant_ = "setUsesScriptAssistant:";
		const string selSetUsesTabs_ = "setUsesTabs:";
		const string selSetWrapsLines_ = "setWrapsLines:";
		const string selSource = "source";
		const string selTabWidth = "tabWidth";
		const string selUsesScriptAssistant = "usesScriptAssistant";
		const string selUsesTabs = "usesTabs";
		const string selWrapsLines = "wrapsLines";
		static readonly IntPtr selIndentsWrappedLinesHandle;
		static readonly IntPtr selIndentWidthHandle;
		static readonly IntPtr selSetIndentsWrappedLines_Handle;
		static readonly IntPtr selSetIndentWidth_Handle;
		static readonly IntPtr selSetSource_Handle;
		static readonly IntPtr selSetTabWidth_Handle;
		static readonly IntPtr selSetUsesScriptAssistant_Handle;
		static readonly IntPtr selSetUsesTabs_Handle;
		static readonly IntPtr selSetWrapsLines_Handle;
		static readonly IntPtr selSourceHandle;
		static readonly IntPtr selTabWidthHandle;
		static readonly IntPtr selUsesScriptAssistantHandle;
		static readonly IntPtr selUsesTabsHandle;
		static readonly IntPtr selWrapsLinesHandle;
		#endregion

		#region Static Variables
		static readonly IntPtr class_ptr;
		#endregion

		#region Constructors
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public DevOSAScriptView () : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (API.Messaging.IntPtr_objc_msgSend (Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (API.Messaging.IntPtr_objc_msgSendSuper (SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}
		
		[DesignatedInitializer]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("initWithCoder:")]
		public DevOSAScriptView (NSCoder coder) : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (API.Messaging.IntPtr_objc_msgSend_IntPtr (Handle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			} else {
				InitializeHandle (API.Messaging.IntPtr_objc_msgSendSuper_IntPtr (SuperHandle, Selector.GetHandle ("initWithCoder:"), coder.Handle), "initWithCoder:");
			}
		}
		
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public DevOSAScriptView (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
		}
		
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public DevOSAScriptView (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
		}
		#endregion

		#region Properties
		public override IntPtr ClassHandle {
			get { return class_ptr; }
		}
		
		public virtual bool IndentsWrappedLines {
			[Export ("indentsWrappedLines")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.bool_objc_msgSend (this.Handle, selIndentsWrappedLinesHandle);
				} else {
					return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selIndentsWrappedLinesHandle);
				}
			}
			[Export ("setIndentsWrappedLines:")]
			set {
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_bool (this.Handle, selSetIndentsWrappedLines_Handle, value);
				} else {
					API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetIndentsWrappedLines_Handle, value);
				}
			}
		}
		
		public virtual uint IndentWidth {
			[Export ("indentWidth")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.UInt32_objc_msgSend (this.Handle, selIndentWidthHandle);
				} else {
					return API.Messaging.UInt32_objc_msgSendSuper (this.SuperHandle, selIndentWidthHandle);
				}
			}
			[Export ("setIndentWidth:")]
			set {
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_UInt32 (this.Handle, selSetIndentWidth_Handle, value);
				} else {
					API.Messaging.void_objc_msgSendSuper_UInt32 (this.SuperHandle, selSetIndentWidth_Handle, value);
				}
			}
		}
		
		public virtual string Source {
			[Export ("source")]
			get {
				if (IsDirectBinding) {
					return NSString.FromHandle (API.Messaging.IntPtr_objc_msgSend (this.Handle, selSourceHandle));
				} else {
					return NSString.FromHandle (API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selSourceHandle));
				}
			}
			[Export ("setSource:")]
			set {
				if (value == null)
					throw new ArgumentNullException ("value");
				var nsstr = NSString.CreateNative (value);
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSetSource_Handle, nsstr);
				} else {
					API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSetSource_Handle, nsstr);
				}
				NSString.ReleaseNative (nsstr);
			}
		}
		
		public virtual uint TabWidth {
			[Export ("tabWidth")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.UInt32_objc_msgSend (this.Handle, selTabWidthHandle);
				} else {
					return API.Messaging.UInt32_objc_msgSendSuper (this.SuperHandle, selTabWidthHandle);
				}
			}
			[Export ("setTabWidth:")]
			set {
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_UInt32 (this.Handle, selSetTabWidth_Handle, value);
				} else {
					API.Messaging.void_objc_msgSendSuper_UInt32 (this.SuperHandle, selSetTabWidth_Handle, value);
				}
			}
		}
		
		public virtual bool UsesScriptAssistant {
			[Export ("usesScriptAssistant")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.bool_objc_msgSend (this.Handle, selUsesScriptAssistantHandle);
				} else {
					return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selUsesScriptAssistantHandle);
				}
			}
			[Export ("setUsesScriptAssistant:")]
			set {
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_bool (this.Handle, selSetUsesScriptAssistant_Handle, value);
				} else {
					API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetUsesScriptAssistant_Handle, value);
				}
			}
		}
		
		public virtual bool UsesTabs {
			[Export ("usesTabs")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.bool_objc_msgSend (this.Handle, selUsesTabsHandle);
				} else {
					return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selUsesTabsHandle);
				}
			}
			[Export ("setUsesTabs:")]
			set {
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_bool (this.Handle, selSetUsesTabs_Handle, value);
				} else {
					API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetUsesTabs_Handle, value);
				}
			}
		}
		
		public virtual bool WrapsLines {
			[Export ("wrapsLines")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.bool_objc_msgSend (this.Handle, selWrapsLinesHandle);
				} else {
					return API.Messaging.bool_objc_msgSendSuper (this.SuperHandle, selWrapsLinesHandle);
				}
			}
			[Export ("setWrapsLines:")]
			set {
				if (IsDirectBinding) {
					API.Messaging.void_objc_msgSend_bool (this.Handle, selSetWrapsLines_Handle, value);
				} else {
					API.Messaging.void_objc_msgSendSuper_bool (this.SuperHandle, selSetWrapsLines_Handle, value);
				}
			}
		}
		#endregion
	}

	[Register ("TypingHelper", true)]
	public class TypingHelper : NSObject
	{
		#region Constants
		const string selSendKey_Modifiers_IsDown_ = "sendKey:modifiers:isDown:";
		#region Static Constructor
		static TypingHelper ()
		{
			selSendKey_Modifiers_IsDown_Handle = Selector.GetHandle ("sendKey:modifiers:isDown:");
			selSendKeys_Handle = Selector.GetHandle ("sendKeys:");
			class_ptr = Class.GetHandle ("TypingHelper");
		}
		#endregion
		const string selSendKeys_ = "sendKeys:";
		static readonly IntPtr selSendKey_Modifiers_IsDown_Handle;
		static readonly IntPtr selSendKeys_Handle;
		#endregion

		#region Static Variables
		static readonly IntPtr class_ptr;
		#endregion

		#region Constructors
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("init")]
		public TypingHelper () : base (NSObjectFlag.Empty)
		{
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
			if (IsDirectBinding) {
				InitializeHandle (API.Messaging.IntPtr_objc_msgSend (Handle, Selector.GetHandle ("init")), "init");
			} else {
				InitializeHandle (API.Messaging.IntPtr_objc_msgSendSuper (SuperHandle, Selector.GetHandle ("init")), "init");
			}
		}
		
		[DesignatedInitializer]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("initWithCoder:")]
		public TypingHelper (NSCoder coder) : base (NSObjectFlag.Empty)
		{
			throw new InvalidOperationException ("Type does not conform to NSCoding");
		}
		
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public TypingHelper (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
		}
		
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public TypingHelper (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
		}
		#endregion

		#region Properties
		public override IntPtr ClassHandle {
			get { return class_ptr; }
		}
		#endregion

		#region Methods
		[Export ("sendKey:modifiers:isDown:")]
		public virtual void SendKey (ushort character, ulong flags, bool keyDown)
		{
			if (IsDirectBinding) {
				API.Messaging.void_objc_msgSend_UInt16_UInt64_bool (this.Handle, selSendKey_Modifiers_IsDown_Handle, character, flags, keyDown);
			} else {
				API.Messaging.void_objc_msgSendSuper_UInt16_UInt64_bool (this.SuperHandle, selSendKey_Modifiers_IsDown_Handle, character, flags, keyDown);
			}
		}
		
		[Export ("sendKeys:")]
		public virtual void SendKeys (String text)
		{
			if (text == null)
				throw new ArgumentNullException ("text");
			var nsstr = NSString.CreateNative (text);
			if (IsDirectBinding) {
				API.Messaging.void_objc_msgSend_IntPtr (this.Handle, selSendKeys_Handle, nsstr);
			} else {
				API.Messaging.void_objc_msgSendSuper_IntPtr (this.SuperHandle, selSendKeys_Handle, nsstr);
			}
			NSString.ReleaseNative (nsstr);
		}
		#endregion
	}
}
