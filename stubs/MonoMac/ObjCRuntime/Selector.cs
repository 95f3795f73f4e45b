// Stand-in for MonoMac's ObjCRuntime.Selector: macOS Cocoa is the host and is not rebuilt.
// There is no Objective-C runtime here: each selector name gets a process-local handle, so a message can be told by its name.
using System;
using System.Collections.Generic;

namespace MonoMac.ObjCRuntime
{
	public class Selector
	{
		static readonly Dictionary<string, IntPtr> handles = new Dictionary<string, IntPtr>();
		static readonly Dictionary<IntPtr, string> names = new Dictionary<IntPtr, string>();

		public Selector(string name)
		{
			Name = name;
			Handle = GetHandle(name);
		}

		public string Name { get; private set; }

		public IntPtr Handle { get; private set; }

		public static IntPtr GetHandle(string name)
		{
			lock (handles)
			{
				IntPtr handle;
				if (!handles.TryGetValue(name, out handle))
				{
					handle = Runtime.NewHandle();
					handles[name] = handle;
					names[handle] = name;
				}

				return handle;
			}
		}

		internal static string GetName(IntPtr handle)
		{
			lock (handles)
			{
				string name;
				return names.TryGetValue(handle, out name) ? name : string.Empty;
			}
		}
	}
}
