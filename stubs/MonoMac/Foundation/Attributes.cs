// Stand-in for MonoMac's binding attributes: macOS Cocoa is the host and is not rebuilt.
using System;

namespace MonoMac.Foundation
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
	public class RegisterAttribute : Attribute
	{
		public RegisterAttribute(string name)
		{
			Name = name;
		}

		public RegisterAttribute(string name, bool isWrapper)
		{
			Name = name;
			IsWrapper = isWrapper;
		}

		public string Name { get; private set; }

		public bool IsWrapper { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor)]
	public class ExportAttribute : Attribute
	{
		public ExportAttribute(string selector)
		{
			Selector = selector;
		}

		public string Selector { get; private set; }
	}
}
