using System;
using System.Collections.Generic;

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
	}
}
