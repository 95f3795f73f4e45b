/*
 * Binds the native Objective-C class iTermViewController as a managed NSViewController that also
 * implements INativeViewController, the interface NativeContainer drives. Its
 * initWithOwner:andSettings: constructor passes an owner and a settings dictionary to the native
 * initializer. Connect forwards connectWithOptions:, and NativeView reads the nativeView property.
 * Each message goes through objc_msgSend on Handle when the object is this exact binding type, or
 * objc_msgSendSuper on SuperHandle when it is a managed subclass. Null managed arguments are
 * passed to native code as nil.
 */
using System;
using System.ComponentModel;

using MonoMac.AppKit;
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;

namespace NativeBindings
{
    [Register("iTermViewController", true)]
    public class iTermViewController : NSViewController, INativeViewController
    {
        /// <summary>
        /// Selector names; the static constructor resolves their handles once so each call can use
        /// them directly.
        /// </summary>
        const string selConnectWithOptions_ = "connectWithOptions:";
        static readonly IntPtr selConnectWithOptions_Handle;
        const string selInitWithOwner_AndSettings_ = "initWithOwner:andSettings:";
        static readonly IntPtr selInitWithOwner_AndSettings_Handle;
        const string selNativeView = "nativeView";
        static readonly IntPtr selNativeViewHandle;
        /// <summary>
        /// Native class handle, which ClassHandle reports to the binding runtime.
        /// </summary>
        static readonly IntPtr class_ptr;

        static iTermViewController()
        {
            selConnectWithOptions_Handle = Selector.GetHandle(selConnectWithOptions_);
            selInitWithOwner_AndSettings_Handle = Selector.GetHandle(selInitWithOwner_AndSettings_);
            selNativeViewHandle = Selector.GetHandle(selNativeView);
            // Must match the Register attribute's name.
            class_ptr = Class.GetHandle("iTermViewController");
        }

        public override IntPtr ClassHandle
        {
            get { return class_ptr; }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Export("init")]
        public iTermViewController()
        : base(NSObjectFlag.Empty)
        {
            // The direct-binding check decides whether init goes to this object or to its native
            // superclass.
            IsDirectBinding = GetType().Assembly == API.Messaging.this_assembly;
            if (IsDirectBinding)
                InitializeHandle(API.Messaging.IntPtr_objc_msgSend(Handle, Selector.GetHandle("init")), "init");
            else
                InitializeHandle(API.Messaging.IntPtr_objc_msgSendSuper(SuperHandle, Selector.GetHandle("init")), "init");
        }

        [DesignatedInitializer]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [Export("initWithCoder:")]
        public iTermViewController(NSCoder coder)
        : base(NSObjectFlag.Empty)
        {
            // Unlike NativeHelper, this forwards decoding to native initWithCoder:. coder must be
            // non-null because its Handle is read.
            IsDirectBinding = GetType().Assembly == API.Messaging.this_assembly;
            if (IsDirectBinding)
                InitializeHandle(API.Messaging.IntPtr_objc_msgSend_IntPtr(Handle, Selector.GetHandle("initWithCoder:"), coder.Handle), "initWithCoder:");
            else
                InitializeHandle(API.Messaging.IntPtr_objc_msgSendSuper_IntPtr(SuperHandle, Selector.GetHandle("initWithCoder:"), coder.Handle), "initWithCoder:");
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public iTermViewController(NSObjectFlag t)
        : base(t)
        {
            // Skips native initialization; only the dispatch mode is recorded.
            IsDirectBinding = GetType().Assembly == API.Messaging.this_assembly;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public iTermViewController(IntPtr handle)
        : base(handle)
        {
            // Wraps an already-initialized native controller without sending any initializer.
            IsDirectBinding = GetType().Assembly == API.Messaging.this_assembly;
        }

        /// <summary>
        /// The parameters are an owner and then settings, the same order as the arguments of the
        /// factory that NativeContainer takes.
        /// </summary>
        [Export("initWithOwner:andSettings:")]
        public iTermViewController(NSObject parent, NSDictionary settings)
        : base(NSObjectFlag.Empty)
        {
            IsDirectBinding = GetType().Assembly == API.Messaging.this_assembly;
            // A null owner or null settings is sent to the native initializer as nil.
            IntPtr parentHandle = parent == null ? IntPtr.Zero : parent.Handle;
            IntPtr settingsHandle = settings == null ? IntPtr.Zero : settings.Handle;
            if (IsDirectBinding)
                InitializeHandle(API.Messaging.IntPtr_objc_msgSend_IntPtr_IntPtr(Handle, selInitWithOwner_AndSettings_Handle, parentHandle, settingsHandle), selInitWithOwner_AndSettings_);
            else
                InitializeHandle(API.Messaging.IntPtr_objc_msgSendSuper_IntPtr_IntPtr(SuperHandle, selInitWithOwner_AndSettings_Handle, parentHandle, settingsHandle), selInitWithOwner_AndSettings_);
        }

        [Export("connectWithOptions:")]
        public virtual void Connect(NSDictionary options)
        {
            // Null options reach the native connectWithOptions: as nil.
            IntPtr optionsHandle = options == null ? IntPtr.Zero : options.Handle;
            if (IsDirectBinding)
                API.Messaging.void_objc_msgSend_IntPtr(Handle, selConnectWithOptions_Handle, optionsHandle);
            else
                API.Messaging.void_objc_msgSendSuper_IntPtr(SuperHandle, selConnectWithOptions_Handle, optionsHandle);
        }

        public virtual NSView NativeView
        {
            [Export("nativeView")]
            get
            {
                // A direct binding asks this object for its view; a subclass asks the superclass's
                // implementation, so a managed override is not re-entered.
                if (IsDirectBinding)
                    return Runtime.GetNSObject<NSView>(API.Messaging.IntPtr_objc_msgSend(Handle, selNativeViewHandle));
                return Runtime.GetNSObject<NSView>(API.Messaging.IntPtr_objc_msgSendSuper(SuperHandle, selNativeViewHandle));
            }
        }
    }
}
