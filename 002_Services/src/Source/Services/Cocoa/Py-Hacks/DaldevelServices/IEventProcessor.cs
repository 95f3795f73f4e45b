namespace App.Connections
{
	public interface IEventProcessor
	{
		uint ProcessEvents(EventDataEntry[] events);
	}
}
