// Stand-in for MonoMac's ObjCRuntime.Runtime: macOS Cocoa is the host and is not rebuilt.
// There is no Objective-C runtime here: every NSObject gets a process-local handle, and this
// class maps such handles back to their managed objects.
using System;
using System.Collections.Generic;
using MonoMac.Foundation;

namespace MonoMac.ObjCRuntime
{
	public static class Runtime
	{
		static readonly object sync = new object();
		static readonly Dictionary<IntPtr, WeakReference> objects = new Dictionary<IntPtr, WeakReference>();
		static long lastHandle;

		public static T GetNSObject<T>(IntPtr handle) where T : NSObject
		{
			return GetNSObject(handle) as T;
		}

		public static NSObject GetNSObject(IntPtr handle)
		{
			if (handle == IntPtr.Zero)
			{
				return null;
			}

			lock (sync)
			{
				WeakReference reference;
				if (objects.TryGetValue(handle, out reference))
				{
					return reference.Target as NSObject;
				}
			}

			return null;
		}

		/// <summary>Gives out a new process-local handle (never zero).</summary>
		internal static IntPtr NewHandle()
		{
			lock (sync)
			{
				lastHandle++;
				return new IntPtr(lastHandle);
			}
		}

		/// <summary>Gives out a new handle and records the object under it.</summary>
		internal static IntPtr Register(NSObject obj)
		{
			lock (sync)
			{
				lastHandle++;
				IntPtr handle = new IntPtr(lastHandle);
				objects[handle] = new WeakReference(obj);
				return handle;
			}
		}

		internal static void Unregister(IntPtr handle)
		{
			lock (sync)
			{
				objects.Remove(handle);
			}
		}
	}
}
