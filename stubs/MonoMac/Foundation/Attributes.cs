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

		public ExportAttribute(string selector, ArgumentSemantic semantic)
		{
			Selector = selector;
		}

		public string Selector { get; private set; }
	}
}

namespace MonoMac.Foundation
{
	public enum ArgumentSemantic
	{
		None = -1,
		Assign = 0,
		Copy = 1,
		Retain = 2
	}

	/// <summary>Marks a class that stands for an Objective-C protocol whose members the user overrides.</summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
	public class ModelAttribute : Attribute
	{
	}

	/// <summary>Thrown by a model member that the user did not override.</summary>
	public class ModelNotImplementedException : Exception
	{
	}

	/// <summary>Thrown by a base member of a model that a subclass should not call.</summary>
	public class You_Should_Not_Call_base_In_This_Method : Exception
	{
	}
}
