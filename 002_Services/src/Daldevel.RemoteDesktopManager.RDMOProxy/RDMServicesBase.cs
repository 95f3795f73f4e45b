using System;
using System.Data;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.RDMOProxy
{
	/// <summary>
	/// The service operations that the Remote Desktop Manager Online (<see cref="RDMServices"/>) and Remote Desktop
	/// Manager Server (<see cref="Daldevel.RemoteDesktopManager.RDMSProxy.RDMSServices"/>) SOAP clients share. The
	/// operations name no namespace: each one is sent in the namespace of the client's <c>WebServiceBinding</c>, with the
	/// action {namespace}/{operation}.
	/// </summary>
	/// <typeparam name="THeader">The client's session header.</typeparam>
	public abstract class RDMServicesBase<THeader> : SoapHttpClientProtocol
		where THeader : SoapHeader
	{
		/// <summary>
		/// Session key of the login, sent with every call that needs a session.
		/// </summary>
		public THeader SessionHeaderValue;

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public byte[] GetAttachmentDocument(string connectionID, string attachmentID)
		{
			object[] results = Invoke("GetAttachmentDocument", new object[] { connectionID, attachmentID });
			return (byte[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOAttachmentItem[] GetAttachments(string connectionID)
		{
			object[] results = Invoke("GetAttachments", new object[] { connectionID });
			return (RDMOAttachmentItem[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string GetConnectionOverridesHash()
		{
			object[] results = Invoke("GetConnectionOverridesHash", new object[0]);
			return (string)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMODataSourceInfo GetDataSourceInfo()
		{
			object[] results = Invoke("GetDataSourceInfo", new object[0]);
			return (RDMODataSourceInfo)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string GetEmbeddedAttachment(string connectionID, string attachmentID)
		{
			object[] results = Invoke("GetEmbeddedAttachment", new object[] { connectionID, attachmentID });
			return (string)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOGroupInfo[] GetGroupInfos()
		{
			object[] results = Invoke("GetGroupInfos", new object[0]);
			return (RDMOGroupInfo[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOGroupInfo[] GetGroupInfosByUserInfoId(Guid userInfoID)
		{
			object[] results = Invoke("GetGroupInfosByUserInfoId", new object[] { userInfoID });
			return (RDMOGroupInfo[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string[] GetGroupNames()
		{
			object[] results = Invoke("GetGroupNames", new object[0]);
			return (string[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public DataTable GetHistory(Guid connectionID)
		{
			object[] results = Invoke("GetHistory", new object[] { connectionID });
			return (DataTable)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string GetHistoryData(Guid connectionID, int historyID)
		{
			object[] results = Invoke("GetHistoryData", new object[] { connectionID, historyID });
			return (string)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public DataTable GetHistoryDeleted()
		{
			object[] results = Invoke("GetHistoryDeleted", new object[0]);
			return (DataTable)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOLogEntries GetLogEntries(RDMOLogFilter filter)
		{
			object[] results = Invoke("GetLogEntries", new object[] { filter });
			return (RDMOLogEntries)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string[] GetMachineNames()
		{
			object[] results = Invoke("GetMachineNames", new object[0]);
			return (string[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public byte[] GetMaxSessionVersion(string dataSourceID)
		{
			object[] results = Invoke("GetMaxSessionVersion", new object[] { dataSourceID });
			return (byte[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public DataTable GetOpenedConnectionInfo(Guid connectionID)
		{
			object[] results = Invoke("GetOpenedConnectionInfo", new object[] { connectionID });
			return (DataTable)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public DataTable GetOpenedConnections()
		{
			object[] results = Invoke("GetOpenedConnections", new object[0]);
			return (DataTable)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public UserEntity GetUser(Guid userInfoID)
		{
			object[] results = Invoke("GetUser", new object[] { userInfoID });
			return (UserEntity)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public Guid[] GetUserGroupInfos(Guid userInfoID)
		{
			object[] results = Invoke("GetUserGroupInfos", new object[] { userInfoID });
			return (Guid[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public string[] GetUserNames()
		{
			object[] results = Invoke("GetUserNames", new object[0]);
			return (string[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public UserEntity[] GetUsers()
		{
			object[] results = Invoke("GetUsers", new object[0]);
			return (UserEntity[])results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public void KeepAlive()
		{
			Invoke("KeepAlive", new object[0]);
		}

		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public bool NoSessionNoAuth()
		{
			object[] results = Invoke("NoSessionNoAuth", new object[0]);
			return (bool)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOSaveInfo SaveConnection(RDMOConnectionInfo connectionInfo)
		{
			object[] results = Invoke("SaveConnection", new object[] { connectionInfo });
			return (RDMOSaveInfo)results[0];
		}

		[SoapHeader("SessionHeaderValue")]
		[SoapDocumentMethod(Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
		public RDMOSaveInfo SaveConnections(RDMOConnectionInfo[] connectionInfos)
		{
			object[] results = Invoke("SaveConnections", new object[] { connectionInfos });
			return (RDMOSaveInfo)results[0];
		}
	}
}
