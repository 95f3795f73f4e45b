/*
 * Picks random free port numbers in a range, drawing each candidate at most once and rejecting
 * those covered by the port rules for the requested protocols, those already used by active
 * connections, and those the caller reserves. GetFreePort is a single-port wrapper around
 * GetFreePorts, which refills the shared used-port list through GetUsedPorts at the start of every
 * call before it draws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace App.Connections
{
  public static partial class Catalog
  {
    /// <summary>
    /// Ports of active connections, replaced at the start of every GetFreePorts call and read only
    /// inside it.
    /// </summary>
    private static List<int> integers;
    private static readonly Random random = new Random();

    // The ports of well-known services: the TCP ones are skipped when a TCP port is asked, the UDP ones when a UDP port is asked.
    private static readonly PortRule[] portRules = new PortRule[]
    {
      new PortRule(0, 1023, true, true, true),
      new PortRule(1433, true, false, true),
      new PortRule(1434, false, true, true),
      new PortRule(3306, true, false, true),
      new PortRule(3389, true, true, true),
      new PortRule(5432, true, false, true),
      new PortRule(5900, 5903, true, false, true),
      new PortRule(8080, true, false, false),
      new PortRule(10000, true, false, false),
      new PortRule(11211, true, true, false),
      new PortRule(27017, true, false, false)
    };
    /// <summary>
    /// Rules flagged TCP, checked when a TCP port is requested; a port matches when it lies in
    /// FromPort..ToPort inclusive.
    /// </summary>
    private static readonly PortRule[] excludedRanges = portRules.Where(rule => rule.TCP).ToArray();
    /// <summary>
    /// Rules flagged UDP, checked when a UDP port is requested, with the same inclusive match.
    /// </summary>
    private static readonly PortRule[] primaryRecords = portRules.Where(rule => rule.UDP).ToArray();

	public class PortRule
	{
		public PortRule(int fromPort, int toPort, bool tcp, bool udp, bool official)
		{
			this.FromPort = fromPort;
			this.ToPort = toPort;
			this.TCP = tcp;
			this.UDP = udp;
			this.Official = official;
		}
		
		/// <summary>
		/// Single-port rule: FromPort and ToPort both take the given port.
		/// </summary>
		public PortRule(int fromAndToPort, bool tcp, bool udp, bool official)
		{
			this.FromPort = fromAndToPort;
			this.ToPort = fromAndToPort;
			this.TCP = tcp;
			this.UDP = udp;
			this.Official = official;
		}

		public int FromPort { get; set; }
		public bool Official { get; set; }
		public bool TCP { get; set; }
		public int ToPort { get; set; }
		public bool UDP { get; set; }
	}

    public static int GetFreePort(int from=10000, int to=ushort.MaxValue, bool tcp=true, bool udp=true, bool officialPorts=true, int[] reservedPorts = null)
    {
      // Requests exactly one port; -1 means every candidate in the range was rejected.
      int[] ports = GetFreePorts(from, to, tcp, udp, officialPorts, reservedPorts, 1);
      if (ports.Count() > 0)
      {
        return ports[0];
      }

      return -1;
    }

    public static int[] GetFreePorts(int from = 0, int to = ushort.MaxValue, bool tcp=true, bool udp=true, bool officialPorts = true, int[] reservedPorts = null, int count = 30)
    {
        // A request for zero ports returns at once without drawing.
        if (count == 0)
        {
            return new int[0];
        }
        if (from < 0)
        {
            from = 0;
        }

        if (to > ushort.MaxValue)
        {
            to = ushort.MaxValue;
        }

        // Reversed bounds are swapped, so from=10, to=5 searches 5..10.
        if (to < from)
        {
            int swap = to;
            to = from;
            from = swap;
        }

        // Random.Next excludes its upper bound, so adding one makes to inclusive; for 5..10 the
        // draws cover 5 to 10 and to - from becomes 6, the number of candidates.
        to = to + 1;

        List<int> reservedPortsByChecks = new List<int>();
        List<int> outPorts = new List<int>();

        // Preload used port by our managed connections
        integers = GetUsedPorts();

        while (true)
        {
            int curPort = random.Next(from, to);

            // A repeated draw is skipped; once every candidate has been drawn, the tried count
            // equals to - from and the ports found so far are returned unsorted, possibly fewer
            // than requested or none.
            if (reservedPortsByChecks.Contains(curPort))
            {
                if (reservedPortsByChecks.Count == to - from)
                {
                    return outPorts.ToArray();
                }

                continue;
            }
            // Recorded before the filters, so a rejected port also counts as tried and is not
            // checked again.
            reservedPortsByChecks.Add(curPort);

            if (tcp)
            {
                if (excludedRanges.Any(range => curPort >= range.FromPort && curPort <= range.ToPort))
                {
                    continue;
                }
            }

            if (udp)
            {
                if (primaryRecords.Any(range => curPort >= range.FromPort && curPort <= range.ToPort))
                {
                    continue;
                }
            }

            // This flag controls the check against ports of active connections, not the Official
            // flag of the rules.
            if (officialPorts)
            {
                if (integers.Contains(curPort))
                {
                    continue;
                }
            }

            if (reservedPorts != null)
            {
                if (reservedPorts.Contains(curPort))
                {
                    continue;
                }
            }

            outPorts.Add(curPort);

            // Only an exact match ends the loop here, so the result is sorted only when the full
            // count was found.
            if (outPorts.Count == count)
            {
                outPorts.Sort();
                return outPorts.ToArray();
            }

        }
    }

    private static List<int> GetUsedPorts()
    {
      List<int> usedPorts = new List<int>();
      foreach (Connection connection in ConnectionHelper.ActiveConnections)
      {
        int port = ConnectionLabels.GetPortOrDefault(connection);

				// Ports of zero or below are left out, and each port is listed once.
				if (port > 0)
				{
					if (!usedPorts.Contains(port))
						usedPorts.Add(ConnectionLabels.GetPortOrDefault(connection));
				}
      }

      return usedPorts;
    }
    
  }
}
