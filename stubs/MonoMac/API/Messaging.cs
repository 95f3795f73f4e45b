// Stand-in for the Objective-C messaging class that MonoMac bindings call (API.Messaging, also reached as
// NativeBindings.API.Messaging and MonoMac.ObjCRuntime.Messaging): macOS Cocoa is the host and is not rebuilt.
// No message reaches a native object: each send is noted for its receiver (selector and arguments, a string
// argument by its text) and answers with the default value.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;

namespace API
{
	public class Messaging
	{
		public static readonly Assembly this_assembly = typeof(Messaging).Assembly;

		static readonly Dictionary<IntPtr, List<string>> sent = new Dictionary<IntPtr, List<string>>();

		protected Messaging()
		{
		}

		/// <summary>The messages sent to <paramref name="receiver"/>, oldest first, each as "selector argument...".</summary>
		public static string[] SentTo(IntPtr receiver)
		{
			lock (sent)
			{
				List<string> messages;
				return sent.TryGetValue(receiver, out messages) ? messages.ToArray() : new string[0];
			}
		}

		static void Note(IntPtr receiver, IntPtr selector, params object[] args)
		{
			List<string> parts = new List<string> { Selector.GetName(selector) };
			foreach (object arg in args)
			{
				NSObject known = arg is IntPtr ? Runtime.GetNSObject((IntPtr)arg) : null;
				parts.Add(known != null ? known.ToString() : Convert.ToString(arg));
			}

			lock (sent)
			{
				List<string> messages;
				if (!sent.TryGetValue(receiver, out messages))
				{
					sent[receiver] = messages = new List<string>();
				}

				messages.Add(string.Join(" ", parts));
			}
		}

		public static IntPtr IntPtr_objc_msgSend(IntPtr receiver, IntPtr selector)
		{
			Note(receiver, selector);
			return IntPtr.Zero;
		}

		public static IntPtr IntPtr_objc_msgSendSuper(IntPtr receiver, IntPtr selector)
		{
			Note(receiver, selector);
			return IntPtr.Zero;
		}

		public static IntPtr IntPtr_objc_msgSendSuper_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1)
		{
			Note(receiver, selector, arg1);
			return IntPtr.Zero;
		}

		public static IntPtr IntPtr_objc_msgSendSuper_IntPtr_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2)
		{
			Note(receiver, selector, arg1, arg2);
			return IntPtr.Zero;
		}

		public static IntPtr IntPtr_objc_msgSendSuper_IntPtr_IntPtr_IntPtr_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, IntPtr arg3, IntPtr arg4)
		{
			Note(receiver, selector, arg1, arg2, arg3, arg4);
			return IntPtr.Zero;
		}

		public static IntPtr IntPtr_objc_msgSendSuper_IntPtr_IntPtr_int(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, int arg3)
		{
			Note(receiver, selector, arg1, arg2, arg3);
			return IntPtr.Zero;
		}

		public static IntPtr IntPtr_objc_msgSendSuper_RectangleF(IntPtr receiver, IntPtr selector, RectangleF arg1)
		{
			Note(receiver, selector, arg1);
			return IntPtr.Zero;
		}

		public static IntPtr IntPtr_objc_msgSendSuper_RectangleF_float_RectangleF(IntPtr receiver, IntPtr selector, RectangleF arg1, float arg2, RectangleF arg3)
		{
			Note(receiver, selector, arg1, arg2, arg3);
			return IntPtr.Zero;
		}

		public static IntPtr IntPtr_objc_msgSendSuper_int(IntPtr receiver, IntPtr selector, int arg1)
		{
			Note(receiver, selector, arg1);
			return IntPtr.Zero;
		}

		public static IntPtr IntPtr_objc_msgSend_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1)
		{
			Note(receiver, selector, arg1);
			return IntPtr.Zero;
		}

		public static IntPtr IntPtr_objc_msgSend_IntPtr_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2)
		{
			Note(receiver, selector, arg1, arg2);
			return IntPtr.Zero;
		}

		public static IntPtr IntPtr_objc_msgSend_IntPtr_IntPtr_IntPtr_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, IntPtr arg3, IntPtr arg4)
		{
			Note(receiver, selector, arg1, arg2, arg3, arg4);
			return IntPtr.Zero;
		}

		public static IntPtr IntPtr_objc_msgSend_IntPtr_IntPtr_int(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, int arg3)
		{
			Note(receiver, selector, arg1, arg2, arg3);
			return IntPtr.Zero;
		}

		public static IntPtr IntPtr_objc_msgSend_IntPtr_ref_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1, ref IntPtr arg2)
		{
			Note(receiver, selector, arg1, arg2);
			return IntPtr.Zero;
		}

		public static IntPtr IntPtr_objc_msgSend_RectangleF(IntPtr receiver, IntPtr selector, RectangleF arg1)
		{
			Note(receiver, selector, arg1);
			return IntPtr.Zero;
		}

		public static IntPtr IntPtr_objc_msgSend_RectangleF_float_RectangleF(IntPtr receiver, IntPtr selector, RectangleF arg1, float arg2, RectangleF arg3)
		{
			Note(receiver, selector, arg1, arg2, arg3);
			return IntPtr.Zero;
		}

		public static IntPtr IntPtr_objc_msgSend_int(IntPtr receiver, IntPtr selector, int arg1)
		{
			Note(receiver, selector, arg1);
			return IntPtr.Zero;
		}

		public static uint UInt32_objc_msgSend(IntPtr receiver, IntPtr selector)
		{
			Note(receiver, selector);
			return 0;
		}

		public static uint UInt32_objc_msgSendSuper(IntPtr receiver, IntPtr selector)
		{
			Note(receiver, selector);
			return 0;
		}

		public static uint UInt32_objc_msgSendSuper_int(IntPtr receiver, IntPtr selector, int arg1)
		{
			Note(receiver, selector, arg1);
			return 0;
		}

		public static uint UInt32_objc_msgSend_int(IntPtr receiver, IntPtr selector, int arg1)
		{
			Note(receiver, selector, arg1);
			return 0;
		}

		public static ulong UInt64_objc_msgSendSuper_int(IntPtr receiver, IntPtr selector, int arg1)
		{
			Note(receiver, selector, arg1);
			return 0;
		}

		public static ulong UInt64_objc_msgSend_int(IntPtr receiver, IntPtr selector, int arg1)
		{
			Note(receiver, selector, arg1);
			return 0;
		}

		public static bool bool_objc_msgSend(IntPtr receiver, IntPtr selector)
		{
			Note(receiver, selector);
			return false;
		}

		public static bool bool_objc_msgSendSuper(IntPtr receiver, IntPtr selector)
		{
			Note(receiver, selector);
			return false;
		}

		public static bool bool_objc_msgSendSuper_int(IntPtr receiver, IntPtr selector, int arg1)
		{
			Note(receiver, selector, arg1);
			return false;
		}

		public static bool bool_objc_msgSend_int(IntPtr receiver, IntPtr selector, int arg1)
		{
			Note(receiver, selector, arg1);
			return false;
		}

		public static float float_objc_msgSend(IntPtr receiver, IntPtr selector)
		{
			Note(receiver, selector);
			return 0f;
		}

		public static float float_objc_msgSendSuper(IntPtr receiver, IntPtr selector)
		{
			Note(receiver, selector);
			return 0f;
		}

		public static int int_objc_msgSend(IntPtr receiver, IntPtr selector)
		{
			Note(receiver, selector);
			return 0;
		}

		public static int int_objc_msgSendSuper(IntPtr receiver, IntPtr selector)
		{
			Note(receiver, selector);
			return 0;
		}

		public static int int_objc_msgSendSuper_IntPtr_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2)
		{
			Note(receiver, selector, arg1, arg2);
			return 0;
		}

		public static int int_objc_msgSendSuper_int(IntPtr receiver, IntPtr selector, int arg1)
		{
			Note(receiver, selector, arg1);
			return 0;
		}

		public static int int_objc_msgSendSuper_int_IntPtr(IntPtr receiver, IntPtr selector, int arg1, IntPtr arg2)
		{
			Note(receiver, selector, arg1, arg2);
			return 0;
		}

		public static int int_objc_msgSendSuper_int_UInt32(IntPtr receiver, IntPtr selector, int arg1, uint arg2)
		{
			Note(receiver, selector, arg1, arg2);
			return 0;
		}

		public static int int_objc_msgSendSuper_int_UInt64(IntPtr receiver, IntPtr selector, int arg1, ulong arg2)
		{
			Note(receiver, selector, arg1, arg2);
			return 0;
		}

		public static int int_objc_msgSendSuper_int_bool(IntPtr receiver, IntPtr selector, int arg1, bool arg2)
		{
			Note(receiver, selector, arg1, arg2);
			return 0;
		}

		public static int int_objc_msgSendSuper_int_int(IntPtr receiver, IntPtr selector, int arg1, int arg2)
		{
			Note(receiver, selector, arg1, arg2);
			return 0;
		}

		public static int int_objc_msgSend_IntPtr_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2)
		{
			Note(receiver, selector, arg1, arg2);
			return 0;
		}

		public static int int_objc_msgSend_int(IntPtr receiver, IntPtr selector, int arg1)
		{
			Note(receiver, selector, arg1);
			return 0;
		}

		public static int int_objc_msgSend_int_IntPtr(IntPtr receiver, IntPtr selector, int arg1, IntPtr arg2)
		{
			Note(receiver, selector, arg1, arg2);
			return 0;
		}

		public static int int_objc_msgSend_int_UInt32(IntPtr receiver, IntPtr selector, int arg1, uint arg2)
		{
			Note(receiver, selector, arg1, arg2);
			return 0;
		}

		public static int int_objc_msgSend_int_UInt64(IntPtr receiver, IntPtr selector, int arg1, ulong arg2)
		{
			Note(receiver, selector, arg1, arg2);
			return 0;
		}

		public static int int_objc_msgSend_int_bool(IntPtr receiver, IntPtr selector, int arg1, bool arg2)
		{
			Note(receiver, selector, arg1, arg2);
			return 0;
		}

		public static int int_objc_msgSend_int_int(IntPtr receiver, IntPtr selector, int arg1, int arg2)
		{
			Note(receiver, selector, arg1, arg2);
			return 0;
		}

		public static void void_objc_msgSend(IntPtr receiver, IntPtr selector)
		{
			Note(receiver, selector);
		}

		public static void void_objc_msgSendSuper(IntPtr receiver, IntPtr selector)
		{
			Note(receiver, selector);
		}

		public static void void_objc_msgSendSuper_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1)
		{
			Note(receiver, selector, arg1);
		}

		public static void void_objc_msgSendSuper_IntPtr_IntPtr_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, IntPtr arg3)
		{
			Note(receiver, selector, arg1, arg2, arg3);
		}

		public static void void_objc_msgSendSuper_IntPtr_IntPtr_IntPtr_IntPtr_IntPtr_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, IntPtr arg3, IntPtr arg4, IntPtr arg5, IntPtr arg6)
		{
			Note(receiver, selector, arg1, arg2, arg3, arg4, arg5, arg6);
		}

		public static void void_objc_msgSendSuper_UInt16(IntPtr receiver, IntPtr selector, ushort arg1)
		{
			Note(receiver, selector, arg1);
		}

		public static void void_objc_msgSendSuper_UInt16_UInt16(IntPtr receiver, IntPtr selector, ushort arg1, ushort arg2)
		{
			Note(receiver, selector, arg1, arg2);
		}

		public static void void_objc_msgSendSuper_UInt16_UInt64_bool(IntPtr receiver, IntPtr selector, ushort arg1, ulong arg2, bool arg3)
		{
			Note(receiver, selector, arg1, arg2, arg3);
		}

		public static void void_objc_msgSendSuper_UInt32(IntPtr receiver, IntPtr selector, uint arg1)
		{
			Note(receiver, selector, arg1);
		}

		public static void void_objc_msgSendSuper_bool(IntPtr receiver, IntPtr selector, bool arg1)
		{
			Note(receiver, selector, arg1);
		}

		public static void void_objc_msgSendSuper_int(IntPtr receiver, IntPtr selector, int arg1)
		{
			Note(receiver, selector, arg1);
		}

		public static void void_objc_msgSendSuper_int_IntPtr_int_IntPtr(IntPtr receiver, IntPtr selector, int arg1, IntPtr arg2, int arg3, IntPtr arg4)
		{
			Note(receiver, selector, arg1, arg2, arg3, arg4);
		}

		public static void void_objc_msgSend_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1)
		{
			Note(receiver, selector, arg1);
		}

		public static void void_objc_msgSend_IntPtr_IntPtr_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, IntPtr arg3)
		{
			Note(receiver, selector, arg1, arg2, arg3);
		}

		public static void void_objc_msgSend_IntPtr_IntPtr_IntPtr_IntPtr_IntPtr_IntPtr(IntPtr receiver, IntPtr selector, IntPtr arg1, IntPtr arg2, IntPtr arg3, IntPtr arg4, IntPtr arg5, IntPtr arg6)
		{
			Note(receiver, selector, arg1, arg2, arg3, arg4, arg5, arg6);
		}

		public static void void_objc_msgSend_UInt16(IntPtr receiver, IntPtr selector, ushort arg1)
		{
			Note(receiver, selector, arg1);
		}

		public static void void_objc_msgSend_UInt16_UInt16(IntPtr receiver, IntPtr selector, ushort arg1, ushort arg2)
		{
			Note(receiver, selector, arg1, arg2);
		}

		public static void void_objc_msgSend_UInt16_UInt64_bool(IntPtr receiver, IntPtr selector, ushort arg1, ulong arg2, bool arg3)
		{
			Note(receiver, selector, arg1, arg2, arg3);
		}

		public static void void_objc_msgSend_UInt32(IntPtr receiver, IntPtr selector, uint arg1)
		{
			Note(receiver, selector, arg1);
		}

		public static void void_objc_msgSend_bool(IntPtr receiver, IntPtr selector, bool arg1)
		{
			Note(receiver, selector, arg1);
		}

		public static void void_objc_msgSend_int(IntPtr receiver, IntPtr selector, int arg1)
		{
			Note(receiver, selector, arg1);
		}

		public static void void_objc_msgSend_int_IntPtr_int_IntPtr(IntPtr receiver, IntPtr selector, int arg1, IntPtr arg2, int arg3, IntPtr arg4)
		{
			Note(receiver, selector, arg1, arg2, arg3, arg4);
		}
	}
}

namespace NativeBindings.API
{
	/// <summary>The same messaging class under the name some bindings use.</summary>
	public class Messaging : global::API.Messaging
	{
	}
}

namespace MonoMac.ObjCRuntime
{
	/// <summary>The same messaging class under MonoMac's own name.</summary>
	public class Messaging : global::API.Messaging
	{
	}
}
