/*
 * Wraps the macOS SystemConfiguration dynamic store through P/Invoke: the constructor opens a
 * store session, and GetValue passes that session's handle and a key to SCDynamicStoreCopyValue.
 */
using System;
using System.Runtime.InteropServices;
using MonoMac.CoreFoundation;
using MonoMac.Foundation;

namespace App.Connections
{
	[Register ("SCDynamicStore")]
	public class DynamicStore
	{
		internal IntPtr StoreHandle;

		[DllImport ("/System/Library/Frameworks/SystemConfiguration.framework/SystemConfiguration", EntryPoint = "SCDynamicStoreCopyValue")]
		private extern static IntPtr CopyValue (IntPtr store, IntPtr key);

		[DllImportAttribute ("/System/Library/Frameworks/SystemConfiguration.framework/SystemConfiguration", EntryPoint = "SCDynamicStoreCreate")]
		extern static IntPtr CreateStore(IntPtr allocator, IntPtr name, IntPtr callout, IntPtr context);

		public DynamicStore(string name)
		{
			if (name == null)
				throw new ArgumentNullException(StringTable.ReadString(529479));

			// No allocator, callout or context is given, so the default allocator is used and no
			// change callback is registered.
			this.StoreHandle = CreateStore(IntPtr.Zero, new CFString(name).Handle, IntPtr.Zero, IntPtr.Zero);
		}
		
		public IntPtr Handle
		{		
			get 
			{	
				return this.StoreHandle; 
			}
		}

		public IntPtr GetValue(string key)
		{
			if (key == null)
				throw new ArgumentNullException(StringTable.ReadString(560868));

			// Under the Core Foundation Copy rule, the caller owns the returned object.
			return CopyValue (this.Handle, new CFString(key).Handle);
		}
	}
}
