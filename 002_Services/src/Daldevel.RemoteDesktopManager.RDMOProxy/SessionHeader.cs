using System;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// SOAP header carrying the session key of a Remote Desktop Manager Online login; sent with every call after the login.
	/// </summary>
	[XmlRoot(Namespace = RDMServices.ServiceNamespace)]
	[XmlType(Namespace = RDMServices.ServiceNamespace)]
	public class SessionHeader : SoapHeader
	{
		/// <summary>
		/// The session key.
		/// </summary>
		public string s;
	}
}
