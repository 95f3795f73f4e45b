using MonoMac.Foundation;
using MonoMac.ObjCRuntime;
using System;
using System.Security.Cryptography.X509Certificates;
using MonoMac.Security;

namespace NativeBindings {
	[MonoMac.Foundation.RegisterAttribute("KeychainCertificate", true)]
	public class KeychainCertificate : MonoMac.Foundation.NSObject {
		static readonly nint selCertificateHandle = MonoMac.ObjCRuntime.Selector.GetHandle (selCertificate);
		const string selCertificate = "certificate";
		static readonly nint selFromIdentity_Handle = MonoMac.ObjCRuntime.Selector.GetHandle (selFromIdentity_);
		const string selFromIdentity_ = "fromIdentity:";
		static readonly nint selPrivateKeyHandle = MonoMac.ObjCRuntime.Selector.GetHandle (selPrivateKey);
		const string selPrivateKey = "privateKey";
		static readonly nint class_ptr = MonoMac.ObjCRuntime.Class.GetHandle ("KeychainCertificate");
		
		MonoMac.Security.SecCertificate certificate;
		MonoMac.Security.SecKey privateKey;
		X509Certificate2 x509Certificate2;

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		[MonoMac.Foundation.Export ("init")]
		public KeychainCertificate () : base (NSObjectFlag.Empty)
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
		public KeychainCertificate (MonoMac.Foundation.NSCoder coder) : base (NSObjectFlag.Empty)
		{
			throw new System.InvalidOperationException ("Type does not conform to NSCoding");
		}


		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public KeychainCertificate (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
		}
		
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		public KeychainCertificate (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == API.Messaging.this_assembly;
		}
		
		public override IntPtr ClassHandle { get { return class_ptr; } }
		
		[MonoMac.Foundation.Export ("fromIdentity:")]
		public static KeychainCertificate FromIdentity (IntPtr identity)
		{
			return MonoMac.ObjCRuntime.Runtime.GetNSObject<NativeBindings.KeychainCertificate> (API.Messaging.IntPtr_objc_msgSend_IntPtr (class_ptr, selFromIdentity_Handle, identity)); 
		}		

		public virtual IntPtr CertificateHandle {
			[MonoMac.Foundation.Export ("certificate")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.IntPtr_objc_msgSend (this.Handle, selCertificateHandle);
				} else {
					return API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selCertificateHandle);
				}
			}
		}

		public virtual IntPtr PrivateKeyHandle {
			[MonoMac.Foundation.Export ("privateKey")]
			get {
				if (IsDirectBinding) {
					return API.Messaging.IntPtr_objc_msgSend (this.Handle, selPrivateKeyHandle);
				} else {
					return API.Messaging.IntPtr_objc_msgSendSuper (this.SuperHandle, selPrivateKeyHandle);
				}
			}
		}

		public SecCertificate Certificate {
			get {
				if (certificate == null && CertificateHandle != IntPtr.Zero)
					certificate = new SecCertificate (CertificateHandle);

				return certificate;
			}
		}

		public SecKey PrivateKey {
			get {
				if (privateKey == null && PrivateKeyHandle != IntPtr.Zero)
					privateKey = new SecKey (PrivateKeyHandle);

				return privateKey;
			}
		}

		public X509Certificate2 X509Certificate2 {
			get {
				if (x509Certificate2 == null) {
					if (Certificate != null)
						x509Certificate2 = Certificate.ToX509Certificate2 ();
				}

				return x509Certificate2;
			}
		}
	}
}
