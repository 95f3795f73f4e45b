using System;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A port forwarding of a terminal entry: from a local (source) port to a destination host and port.
	/// </summary>
	[Serializable]
	public class PortForward
	{
		public string Source { get; set; } = string.Empty;

		public int SourcePort { get; set; }

		public string Destination { get; set; } = string.Empty;

		public int DestinationPort { get; set; }

		/// <summary>The PuTTY form: "[source:]sourcePort:destination:destinationPort", or "destination:destinationPort" without source port.</summary>
		public override string ToString()
		{
			if (SourcePort == 0 && string.IsNullOrEmpty(Source))
			{
				return string.Format("{0}:{1}", Destination, DestinationPort);
			}

			if (string.IsNullOrEmpty(Source))
			{
				return string.Format("{0}:{1}:{2}", SourcePort, Destination, DestinationPort);
			}

			return string.Format("{0}:{1}:{2}:{3}", Source, SourcePort, Destination, DestinationPort);
		}
	}
}
