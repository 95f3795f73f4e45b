using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// Names the type that provides the member it decorates.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
	public sealed class ProviderAttribute : Attribute
	{
		public ProviderAttribute(Type providerType)
		{
			ProviderType = providerType;
		}

		public Type ProviderType { get; private set; }
	}
}
