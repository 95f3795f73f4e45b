using System;
using System.Collections.Generic;
using System.Linq;

namespace App.Connections
{
	/// <summary>
	/// The program's shared services by type: each is created on its first request.
	/// </summary>
	public static class Serialization2
	{
		private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

		public static T GetService<T>() where T : class, new()
		{
			lock (services)
			{
				object service;
				if (!services.TryGetValue(typeof(T), out service))
				{
					service = new T();
					services.Add(typeof(T), service);
				}

				return (T)service;
			}
		}

		/// <summary>
		/// The program's implementation of a service interface: the first class of the program that implements it,
		/// created on the first request; null when the program has none.
		/// </summary>
		public static T Resolve<T>() where T : class
		{
			lock (services)
			{
				object service;
				if (!services.TryGetValue(typeof(T), out service))
				{
					Type type = typeof(Serialization2).Assembly.GetTypes().FirstOrDefault(t => !t.IsAbstract && typeof(T).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null);
					service = type == null ? null : Activator.CreateInstance(type);
					services.Add(typeof(T), service);
				}

				return (T)service;
			}
		}
	}
}
