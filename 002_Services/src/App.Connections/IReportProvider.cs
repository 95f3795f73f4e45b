using System;

namespace App.Connections
{
	/// <summary>
	/// An entry report the user can run (ProviderRegistry).
	/// </summary>
	public interface IReportProvider
	{
		Guid Id { get; }

		string Name { get; }

		bool IsEnabled { get; }

		void Run();
	}
}
