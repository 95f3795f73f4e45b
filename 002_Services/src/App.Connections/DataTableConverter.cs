using System;
using System.Data;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;

namespace App.Connections
{
	/// <summary>
	/// Converts entries, groups and users between business objects, online-service (RDMO) objects and data
	/// tables. The mappings themselves are RdmoMapper's; this class is the name the data sources use.
	/// </summary>
	public static class DataTableConverter
	{
		/// <summary>
		/// Copies the entry's searchable fields (type, name, group, description, image...) into the metadata.
		/// </summary>
		public static void GetConnectionMetaData(Connection connection, RDMOConnectionMetaData metaData)
		{
			RdmoMapper.CopyMetaData(connection, metaData);
		}

		/// <summary>
		/// The host of the entry for the database's host column, or DBNull when it has none.
		/// </summary>
		public static object GetHost(Connection connection)
		{
			if (connection == null || string.IsNullOrEmpty(connection.Host))
			{
				return DBNull.Value;
			}

			return connection.Host;
		}

		public static DataTable ToDataTable(RDMOGroupInfo[] groupInfos)
		{
			return RdmoMapper.ToDataTable(groupInfos);
		}

		public static RDMOGroupInfo ToRdmoGroupInfo(ConnectionInfo2 group)
		{
			return RdmoMapper.ToGroupInfo(group);
		}

		public static UserEntity ToUserEntity(RDMOUserInfo userInfo)
		{
			return RdmoMapper.ToUserEntity(userInfo);
		}
	}
}
