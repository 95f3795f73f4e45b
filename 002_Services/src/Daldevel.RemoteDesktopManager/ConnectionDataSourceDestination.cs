using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Security;
using System.Text;
using App.Connections;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.RDMOProxy;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager
{
	public enum ConnectionDataSourceDestination
	{
		Alternate,
		Automatic,
		Default,
		Local_RDP4_Online,
		None,
		Remote,
		Undefined
	}
}
