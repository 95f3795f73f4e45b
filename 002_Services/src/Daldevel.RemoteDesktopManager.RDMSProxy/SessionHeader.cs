using System;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.RDMSProxy
{
	/// <summary>
	/// SOAP header carrying the session key of a server login; sent with every call after the login.
	/// </summary>
	[XmlRoot(Namespace = RDMSServices.ServiceNamespace)]
	[XmlType(Namespace = RDMSServices.ServiceNamespace)]
	public class SessionHeader : SoapHeader
	{
		/// <summary>
		/// The session key.
		/// </summary>
		public string s;
	}
}
