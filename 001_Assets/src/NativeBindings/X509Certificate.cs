/*
 * Wraps a native Objective-C class registered as "X509Certificate" so managed code can build one
 * from certificate data, a hostname and a port, then read those three values back as read-only
 * properties. Selector and class handles are looked up once in static fields and reused by the
 * constructors and getters, which send messages through API.Messaging. Each of these calls uses
 * objc_msgSend on Handle when IsDirectBinding is true and objc_msgSendSuper on SuperHandle
 * otherwise. The constructors, apart from the coder one, set IsDirectBinding by comparing the
 * runtime type's assembly with API.Messaging.this_assembly.
 */
using MonoMac.Foundation;

namespace NativeBindings
{
    [MonoMac.Foundation.RegisterAttribute("X509Certificate", true)]
    public class X509Certificate : MonoMac.Foundation.NSObject
    {
        const string selData = @"data";
        /// <summary>
        /// Selector handles are resolved once when the type is initialized, so later calls skip the
        /// string lookup.
        /// </summary>
        static readonly System.IntPtr selDataHandle = MonoMac.ObjCRuntime.Selector.GetHandle (selData);
        const string selHostname = @"hostname";
        static readonly System.IntPtr selHostnameHandle = MonoMac.ObjCRuntime.Selector.GetHandle (selHostname);
        const string selInitWithData_Hostname_AndPort_ = @"initWithData:hostname:andPort:";
        static readonly System.IntPtr selInitWithData_Hostname_AndPort_Handle = MonoMac.ObjCRuntime.Selector.GetHandle (selInitWithData_Hostname_AndPort_);
        const string selPort = @"port";
        static readonly System.IntPtr selPortHandle = MonoMac.ObjCRuntime.Selector.GetHandle (selPort);
        static readonly System.IntPtr class_ptr = MonoMac.ObjCRuntime.Class.GetHandle ("X509Certificate");
        public override System.IntPtr ClassHandle { get { return class_ptr; } }
        
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        [MonoMac.Foundation.Export("init")]
        public X509Certificate() : base(NSObjectFlag.Empty)
        {
            // A subclass declared in another assembly gets false here, so its messages go through
            // objc_msgSendSuper on SuperHandle instead of Handle.
            this.IsDirectBinding = this.GetType().Assembly == API.Messaging.this_assembly;
            if (this.IsDirectBinding) {
                this.InitializeHandle(API.Messaging.IntPtr_objc_msgSend(this.Handle, MonoMac.ObjCRuntime.Selector.GetHandle("init")), "init");
            } else {
                this.InitializeHandle(API.Messaging.IntPtr_objc_msgSendSuper(this.SuperHandle, MonoMac.ObjCRuntime.Selector.GetHandle("init")), "init");
            }
        }
        
        [MonoMac.ObjCRuntime.DesignatedInitializerAttribute]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        [MonoMac.Foundation.ExportAttribute("initWithCoder:")]
        public X509Certificate(NSCoder coder) : base(NSObjectFlag.Empty)
        {
            // Always throws, so instances can never be restored from an archive through this
            // constructor.
            throw new System.InvalidOperationException ("Type does not conform to NSCoding");
        }
        
        /// <summary>
        /// Sends no init message and only sets the binding mode, leaving the native handle to be
        /// set up by whoever calls it.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public X509Certificate(NSObjectFlag t) : base(t)
        {
            this.IsDirectBinding = this.GetType().Assembly == API.Messaging.this_assembly;
        }
        
        /// <summary>
        /// Wraps an already existing native object handle without sending any init message to it.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        public X509Certificate(System.IntPtr handle) : base(handle)
        {
            this.IsDirectBinding = this.GetType().Assembly == API.Messaging.this_assembly;
        }
        
        [MonoMac.Foundation.ExportAttribute("initWithData:hostname:andPort:")]
        public X509Certificate(MonoMac.Foundation.NSData data, string hostname, int port) : base(NSObjectFlag.Empty)
        {
            // Both arguments are checked before the native hostname string is created, so a null
            // argument throws before anything native is allocated.
            if (data == null) {
                throw new System.ArgumentNullException ("data");
            }
            if (hostname == null) {
                throw new System.ArgumentNullException ("hostname");
            }
            // The native string exists only for the init call and is released once that call has
            // returned.
            System.IntPtr native_hostname = MonoMac.Foundation.NSString.CreateNative (hostname);
            this.IsDirectBinding = this.GetType().Assembly == API.Messaging.this_assembly;
            if (this.IsDirectBinding) {
                // Data is passed as its native handle and the port as a plain int, with no range
                // check on the managed side.
                this.InitializeHandle(API.Messaging.IntPtr_objc_msgSend_IntPtr_IntPtr_int(this.Handle, selInitWithData_Hostname_AndPort_Handle, data.Handle, native_hostname, port), selInitWithData_Hostname_AndPort_);
            } else {
                this.InitializeHandle(API.Messaging.IntPtr_objc_msgSendSuper_IntPtr_IntPtr_int(this.SuperHandle, selInitWithData_Hostname_AndPort_Handle, data.Handle, native_hostname, port), selInitWithData_Hostname_AndPort_);
            }
            MonoMac.Foundation.NSString.ReleaseNative (native_hostname);
        }
        public virtual MonoMac.Foundation.NSData Data {
            [MonoMac.Foundation.ExportAttribute("data")]
            get {
                if (this.IsDirectBinding) {
                    // GetNSObject returns the managed NSData wrapper for the returned handle, or
                    // null if the native getter returns nil.
                    return MonoMac.ObjCRuntime.Runtime.GetNSObject<MonoMac.Foundation.NSData>(API.Messaging.IntPtr_objc_msgSend(this.Handle, selDataHandle));
                } else {
                    return MonoMac.ObjCRuntime.Runtime.GetNSObject<MonoMac.Foundation.NSData>(API.Messaging.IntPtr_objc_msgSendSuper(this.SuperHandle, selDataHandle));
                }
            }
            
        }
        
        public virtual string Hostname {
            [MonoMac.Foundation.ExportAttribute("hostname")]
            get {
                if (this.IsDirectBinding) {
                    // NSString.FromHandle turns the native string into a managed one, giving null
                    // for a nil handle.
                    return MonoMac.Foundation.NSString.FromHandle(API.Messaging.IntPtr_objc_msgSend(this.Handle, selHostnameHandle));
                } else {
                    return MonoMac.Foundation.NSString.FromHandle(API.Messaging.IntPtr_objc_msgSendSuper(this.SuperHandle, selHostnameHandle));
                }
            }
        }
        
        public virtual int Port {
            [MonoMac.Foundation.ExportAttribute("port")]
            get {
                if (this.IsDirectBinding) {
                    // The native int is returned as it is, with no conversion or validation.
                    return API.Messaging.int_objc_msgSend(this.Handle, selPortHandle);
                } else {
                    return API.Messaging.int_objc_msgSendSuper(this.SuperHandle, selPortHandle);
                }
            }
        }
    }
}
