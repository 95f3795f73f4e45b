namespace App.Connections
{
	public static class EventSourceHelper
	{
		public enum EventSourceStates : int
		{
			kCGEventSourceStatePrivate = -1,
			kCGEventSourceStateCombinedSessionState,
			kCGEventSourceStateHIDSystemState
		}

		public static int CurrentState;
	}
}
