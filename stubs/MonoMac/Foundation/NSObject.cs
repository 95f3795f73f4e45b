// Stand-in for MonoMac's Foundation.NSObject: macOS Cocoa is the host and is not rebuilt.
// Each object gets a process-local handle (see ObjCRuntime.Runtime); there is no main run loop,
// so work sent to the main thread runs at once on the calling thread.
using System;
using MonoMac.ObjCRuntime;

namespace MonoMac.Foundation
{
	public class NSObject : IDisposable
	{
		IntPtr handle;
		bool registered;

		public NSObject()
		{
			handle = Runtime.Register(this);
			registered = true;
		}

		public NSObject(NSObjectFlag x)
		{
		}

		public NSObject(IntPtr handle)
		{
			this.handle = handle;
		}

		~NSObject()
		{
			Dispose(false);
		}

		public IntPtr Handle
		{
			get { return handle; }
		}

		public IntPtr SuperHandle
		{
			get { return handle; }
		}

		public virtual IntPtr ClassHandle
		{
			get { return IntPtr.Zero; }
		}

		protected bool IsDirectBinding { get; set; }

		protected void InitializeHandle(IntPtr handle, string initSelector)
		{
			// The messaging stand-in answers every "init" with a null handle: the object takes a handle of its own.
			if (handle != IntPtr.Zero)
			{
				this.handle = handle;
			}
			else if (!registered)
			{
				this.handle = Runtime.Register(this);
				registered = true;
			}
		}

		/// <summary>There is no native class to ask: every object is taken to answer every message (the message is then only noted).</summary>
		public virtual bool RespondsToSelector(Selector sel)
		{
			return true;
		}

		/// <summary>Key-value coding reaches no native object here: the value is not kept.</summary>
		public virtual void SetValueForKey(NSObject value, NSString key)
		{
		}

		/// <summary>
		/// Sends the message to this object as the Objective-C runtime would: it runs the managed method exported
		/// under the selector's name, if any (so a test can play what the native side calls back).
		/// </summary>
		public virtual void PerformSelector(Selector sel, NSObject obj, double delay)
		{
			for (Type type = GetType(); type != null; type = type.BaseType)
			{
				foreach (System.Reflection.MethodInfo method in type.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
				{
					ExportAttribute export = (ExportAttribute)Attribute.GetCustomAttribute(method, typeof(ExportAttribute));
					if (export != null && export.Selector == sel.Name)
					{
						method.Invoke(this, method.GetParameters().Length == 0 ? null : new object[] { obj });
						return;
					}
				}
			}
		}

		public void InvokeOnMainThread(Action action)
		{
			if (action != null)
			{
				action();
			}
		}

		public static NSObject FromObject(object obj)
		{
			if (obj == null)
			{
				return null;
			}

			NSObject nsObject = obj as NSObject;
			if (nsObject != null)
			{
				return nsObject;
			}

			string text = obj as string;
			if (text != null)
			{
				return new NSString(text);
			}

			if (obj is bool || obj is byte || obj is sbyte || obj is short || obj is ushort || obj is int || obj is uint
				|| obj is long || obj is ulong || obj is float || obj is double)
			{
				return new NSNumber(obj);
			}

			throw new ArgumentException("Cannot convert an object of type " + obj.GetType() + " to an NSObject.", "obj");
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (registered)
			{
				Runtime.Unregister(handle);
				registered = false;
			}

			handle = IntPtr.Zero;
		}
	}
}
