using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.RDMOProxy;
using Daldevel.Utils;

namespace App.Connections
{
	/// <summary>
	/// Conversions between the server types: the web API entities (*Entity), the objects the data sources use
	/// (RDMO* / RDMS*), and the result codes of the services.
	/// </summary>
	public static class ResultConverter
	{
		#region Result codes

		public static SaveResult ToSaveResult(RDMOSaveResult result)
		{
			return result == RDMOSaveResult.Success ? SaveResult.Success : SaveResult.Error;
		}

		public static SaveResult ToSaveResult(RDMODeleteResult result)
		{
			return result == RDMODeleteResult.Deleted ? SaveResult.Success : SaveResult.Error;
		}

		public static RDMOSaveResult ConvertSaveResult(SaveResult result)
		{
			switch (result)
			{
				case SaveResult.Success:
					return RDMOSaveResult.Success;
				case SaveResult.LoginRequired:
					return RDMOSaveResult.AccessDenied;
				case SaveResult.AttachmentSizeExceeded:
					return RDMOSaveResult.MaximumReached;
				case SaveResult.DuplicateLoginEmail:
					return RDMOSaveResult.AlreadyExists;
				default:
					return RDMOSaveResult.Error;
			}
		}

		/// <summary>
		/// Same as <see cref="ConvertSaveResult"/>.
		/// </summary>
		public static RDMOSaveResult ToRdmoSaveResult(SaveResult result)
		{
			return ConvertSaveResult(result);
		}

		public static RDMODeleteResult ConvertDeleteResult(SaveResult result)
		{
			return result == SaveResult.Success ? RDMODeleteResult.Deleted : RDMODeleteResult.UnableToDelete;
		}

		/// <summary>
		/// Same as <see cref="ConvertDeleteResult"/>.
		/// </summary>
		public static RDMODeleteResult ToDeleteResult(SaveResult result)
		{
			return ConvertDeleteResult(result);
		}

		#endregion

		#region Entities to RDMO objects

		public static RDMODataSourceInfo ToRdmoObject(DataSourceInfoEntity entity)
		{
			return entity == null ? null : entity.ToRDMODataSourceInfo();
		}

		public static RDMODataSourceSettings ToRdmoObject(DataSourceSettingsEntity entity)
		{
			return entity == null ? null : entity.ToRdmo();
		}

		public static RDMOConnectionInfo[] ToRdmoObjects(ConnectionInfoEntity[] entities)
		{
			return entities == null ? null : entities.Select(ConvertConnectionInfoMetaDataToConnectionInfoData).ToArray();
		}

		public static RDMOGroupInfo[] ToRdmoObjects(GroupInfoEntity[] entities)
		{
			return entities == null ? null : entities.Select(RDMOGroupInfo.FromEntity).ToArray();
		}

		public static RDMORoleInfo[] Convert(RoleInfoEntity[] entities)
		{
			return entities == null ? null : entities.Select(RDMORoleInfo.FromEntity).ToArray();
		}

		public static RDMOUserInfo[] Convert(UserInfoEntity[] entities)
		{
			return entities == null ? null : entities.Select(RDMOUserInfo.FromEntity).ToArray();
		}

		public static RDMOAttachmentItem[] ConvertListFromEntityList(AttachmentItem[] items)
		{
			return items == null ? null : items.Select(RDMOAttachmentItem.FromAttachmentItem).ToArray();
		}

		/// <summary>
		/// An entry as the server sent it (data and meta data) as the data source reads it.
		/// </summary>
		public static RDMOConnectionInfo ConvertConnectionInfoMetaDataToConnectionInfoData(ConnectionInfoEntity entity)
		{
			return entity == null ? null : entity.ToRDMOConnectionInfo();
		}

		public static RDMOLogEntry ToRDMOLogEntry(LogEntryEntity entity)
		{
			return entity == null ? null : entity.ToRdmo();
		}

		public static RDMOAccountInfo ConvertAccountInfo(AccountInfoEntity entity)
		{
			if (entity == null)
			{
				return null;
			}

			RDMOAccountInfo accountInfo = CopyProperties(entity, new RDMOAccountInfo());
			accountInfo.SubscriptionType = CloudAccount.ConvertSubscriptionType(entity.SubscriptionType);
			return accountInfo;
		}

		/// <summary>
		/// The answer of a login on the server web API as the Remote Desktop Manager Server data source reads it.
		/// </summary>
		public static RDMSLoginInfo ToLoginInfo(LoginResultEntity entity)
		{
			if (entity == null)
			{
				return new RDMSLoginInfo(ServerLoginResult.Error);
			}

			ServerLoginResult result;
			if (string.IsNullOrEmpty(entity.Result) || !Enum.TryParse(entity.Result, true, out result))
			{
				result = ServerLoginResult.Error;
			}

			RDMSLoginInfo loginInfo = CopyProperties(entity, new RDMSLoginInfo(result));
			loginInfo.UserInfo = RDMOUserInfo.FromEntity(entity.UserInfo);
			return loginInfo;
		}

		/// <summary>
		/// The user as the login information keeps it.
		/// </summary>
		public static RDMOUserInfo ToUserInfo(UserEntity user)
		{
			if (user == null)
			{
				return null;
			}

			RDMOUserInfo userInfo = RdmoMapper.ToUserInfo(user, ToGuids(user.Groups));
			userInfo.RoleGroupInfos = ToGuids(user.RoleGroups);
			userInfo.UserType = user.UserSecurity.ServerUserType;
			return userInfo;
		}

		#endregion

		#region RDMO objects to entities

		public static ConnectionInfoEntity[] ToConnectionInfoEntities(RDMOConnectionInfo[] connectionInfos)
		{
			return connectionInfos == null ? null : connectionInfos.Select(info => info == null ? null : info.ToConnectionInfoEntity()).ToArray();
		}

		#endregion

		#region Lists

		/// <summary>
		/// The items as objects of type <typeparamref name="T"/>: an item of that type is kept, any other is copied
		/// into a new <typeparamref name="T"/> property by property (same name, assignable type).
		/// </summary>
		public static T[] ToCollection<T>(this IEnumerable items) where T : class, new()
		{
			if (items == null)
			{
				return null;
			}

			var result = new List<T>();
			foreach (object item in items)
			{
				result.Add(ConvertItem<T>(item));
			}

			return result.ToArray();
		}

		/// <summary>
		/// The items as a table, one column per public property.
		/// </summary>
		public static DataTable ConvertListToDataTable<T>(this IEnumerable<T> items)
		{
			return DataSetUtils.ConvertListToDataTable(items ?? new T[0]);
		}

		private static T ConvertItem<T>(object item) where T : class, new()
		{
			if (item == null)
			{
				return null;
			}

			T converted = item as T;
			return converted ?? CopyProperties(item, new T());
		}

		/// <summary>
		/// Copies into <paramref name="target"/> the value of each public property of <paramref name="source"/> that
		/// <typeparamref name="T"/> has under the same name with an assignable type, and returns the target. Converts an
		/// object into another one of the same values (a web API entity into its RDMO object and back).
		/// </summary>
		internal static T CopyProperties<T>(object source, T target)
		{
			foreach (PropertyInfo targetProperty in typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public))
			{
				if (!targetProperty.CanWrite || targetProperty.GetIndexParameters().Length > 0)
				{
					continue;
				}

				PropertyInfo sourceProperty = source.GetType().GetProperty(targetProperty.Name, BindingFlags.Instance | BindingFlags.Public);
				if (sourceProperty == null || !sourceProperty.CanRead || sourceProperty.GetIndexParameters().Length > 0 || !targetProperty.PropertyType.IsAssignableFrom(sourceProperty.PropertyType))
				{
					continue;
				}

				targetProperty.SetValue(target, sourceProperty.GetValue(source, null), null);
			}

			return target;
		}

		private static Guid[] ToGuids(string[] ids)
		{
			if (ids == null)
			{
				return null;
			}

			var result = new List<Guid>();
			foreach (string id in ids)
			{
				Guid guid;
				if (Guid.TryParse(id, out guid))
				{
					result.Add(guid);
				}
			}

			return result.ToArray();
		}

		#endregion
	}
}
