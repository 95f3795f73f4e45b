/*
 * Wraps single calls to the remote API as small objects, each nested in DataSaver. The caller
 * fills each object's fields, including Owner, and then calls Execute. Execute passes those
 * values, sometimes converted into entity types, to one client method and returns that method's
 * result unchanged. Every Execute takes no arguments and returns a result, which is the shape of
 * the ApiRequest delegate at the end. Most of them go through Owner.ApiClient. The attachment
 * context uses Gateway instead, and the history context uses Owner.webClient.
 */
using System;
using System.Web.Services.Protocols;
using System.Web.Services.Description;

namespace App.Connections
{
    using Daldevel.RemoteDesktopManager.Business;
    using Daldevel.RemoteDesktopManager.Business.Entities;

    public sealed partial class DataSaver : BusinessBase
    {
        private sealed partial class AttachmentSaveContext
        {
            /// <summary>
            /// Sends AttachmentId, DocumentName and Content as separate arguments, and reaches the
            /// client through Gateway rather than an Owner field.
            /// </summary>
            internal SaveInfoEntity Execute()
            {
                return Gateway.ApiClient.SaveAttachmentDocument(AttachmentId, DocumentName, Content);
            }
        }

        /// <summary>
        /// Fields are plain and unset until the caller assigns them. Owner must be non-null before
        /// Execute, or the Owner.ApiClient access throws NullReferenceException. The same holds for
        /// every Owner-based context below.
        /// </summary>
        private sealed class BackupJobSaveContext
        {
            internal BackupJobEntity BackupJob;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                return Owner.ApiClient.SaveBackupJob(BackupJob);
            }
        }

        private sealed class ConnectionSaveContext
        {
            internal RDMOConnectionInfo Connection;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                // The connection is converted with ToConnectionInfoEntity just before sending, so
                // the call reflects its state at Execute time, not when the context was built.
                return Owner.ApiClient.SaveConnection(Connection.ToConnectionInfoEntity());
            }
        }

        private sealed class ConnectionOverrideSaveContext
        {
            internal RDMOConnectionOverrideInfo ConnectionOverride;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                // Sends the override through an explicit conversion to
                // ConnectionOverrideInfoEntity instead of a To... method.
                return Owner.ApiClient.SaveConnectionOverride((ConnectionOverrideInfoEntity)ConnectionOverride);
            }
        }

        private sealed class ConnectionsSaveContext
        {
            internal RDMOConnectionInfo[] Connections;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                // The whole array is converted in one ResultConverter call and saved as a single
                // request, which yields one SaveInfoEntity for the batch.
                return Owner.ApiClient.SaveConnections(ResultConverter.ToConnectionInfoEntities(Connections));
            }
        }

        private sealed class DataSourceSettingsSaveContext
        {
            internal RDMODataSourceSettings DataSourceSettings;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                return Owner.ApiClient.SaveDataSourceSettings(DataSourceSettings.ToDataSourceSettingsEntity());
            }
        }

        private sealed class GroupSaveContext
        {
            internal string GroupName;
            internal RDMOGroupInfo Group;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                // GroupName is passed as its own argument next to the converted group.
                return Owner.ApiClient.SaveGroupInfo(GroupName, (GroupInfoEntity)Group);
            }
        }

        private sealed class DeleteByIdScope
        {
            internal string UserId;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                // Sends only UserId to SavePersonnalConnections.
                return Owner.ApiClient.SavePersonnalConnections(UserId);
            }
        }

        private sealed class RepositorySaveContext
        {
            internal RepositoryEntity Repository;
            internal DataSaver Owner;

            /// <summary>
            /// Returns a BaseResultEntity rather than the SaveInfoEntity that most contexts return.
            /// RoleSaveContext below does the same.
            /// </summary>
            internal BaseResultEntity Execute()
            {
                return Owner.ApiClient.SaveRepository(Repository);
            }
        }

        private sealed class RoleSaveContext
        {
            internal RoleEntity Role;
            internal DataSaver Owner;

            internal BaseResultEntity Execute()
            {
                return Owner.ApiClient.SaveRole(Role);
            }
        }

        private sealed class RoleInfoSaveContext
        {
            internal RDMORoleInfo RoleInfo;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                // The role info is converted to a RoleInfoEntity just before the call.
                return Owner.ApiClient.SaveRoleInfo(RoleInfo.ToRoleInfoEntity());
            }
        }

        private sealed class SaveSubscriptionsScope
        {
            internal SubscriptionEntity[] Subscriptions;
            internal DataSaver Owner;

            internal InfoMultipleDataEntity<SaveInfoItem> Execute()
            {
                // Sends the subscription entities as they are, and returns an
                // InfoMultipleDataEntity of SaveInfoItem instead of a single SaveInfoEntity.
                return Owner.ApiClient.SaveSubscriptions(Subscriptions);
            }
        }

        private sealed class SaveTodoScope
        {
            internal RDMSTodo Todo;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                return Owner.ApiClient.SaveTodo(Todo.TodoEntity());
            }
        }

        private sealed class SaveTodoUsersScope
        {
            internal RDMSTodoUsers TodoUsers;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                return Owner.ApiClient.SaveTodoUsers(TodoUsers.TodoUsersEntity());
            }
        }

        private sealed class SaveTwoFactorScope
        {
            internal string UserName;
            internal TwoFactorInfo TwoFactor;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                // Passes UserName and the TwoFactorInfo object unconverted.
                return Owner.ApiClient.SaveTwoFactorInfo(UserName, TwoFactor);
            }
        }

        private sealed class SaveUserScope
        {
            internal UserEntity User;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                // The UserEntity is passed as is, with no conversion step.
                return Owner.ApiClient.SaveUser(User);
            }
        }

        private sealed class SaveUserInfoScope
        {
            internal RDMOUserInfo UserInfo;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                // The user info is converted with ToUserInfoEntity before the call.
                return Owner.ApiClient.SaveUserInfo(UserInfo.ToUserInfoEntity());
            }
        }

        private sealed class SaveByKeyScope
        {
            internal string SettingsName;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                // Sends only SettingsName to SaveUserSettings. No settings content is part of this
                // context.
                return Owner.ApiClient.SaveUserSettings(SettingsName);
            }
        }

        private sealed class TwoFactorResetContext
        {
            internal string UserName;
            internal bool IsEnabled;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                // Calls SetResetTwoFactor with the user name and the IsEnabled flag exactly as
                // stored.
                return Owner.ApiClient.SetResetTwoFactor(UserName, IsEnabled);
            }
        }

        private sealed class HistoryTruncateContext
        {
            internal DateTime Before;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                // This is the only context that calls through Owner.webClient, so that member must
                // be set instead of ApiClient. Before is passed as is.
                return Owner.webClient.TruncateHistory(Before);
            }
        }

        private sealed class SaveTagsScope
        {
            internal string[] UserNames;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                // Sends the UserNames array to UnlockUsers in one call.
                return Owner.ApiClient.UnlockUsers(UserNames);
            }
        }

        private sealed class LogEntryUpdateContext
        {
            internal RDMOLogEntry LogEntry;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                // The log entry is converted with ToLogEntryEntity before UpdateLogEntry.
                return Owner.ApiClient.UpdateLogEntry(LogEntry.ToLogEntryEntity());
            }
        }

        private sealed class LogEntryEndContext
        {
            internal ILogEndEvent LogEntryEnd;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                // ToLogEntryEndInfo turns the end event into the argument for UpdateLogEntryEnd.
                return Owner.ApiClient.UpdateLogEntryEnd(LogEntryEnd.ToLogEntryEndInfo());
            }
        }

        private sealed class SaveUserClosure
        {
            internal UserEntity User;
            internal DataSaver Owner;

            internal SaveInfoEntity Execute()
            {
                // Passes the UserEntity to UpdateUserName without conversion.
                return Owner.ApiClient.UpdateUserName(User);
            }
        }

        /// <summary>
        /// This is a parameterless request that returns a result. The out keyword makes it
        /// covariant, so a request typed with a more derived result can be assigned where a base
        /// result type is declared. The constraint limits TResult to BaseResultEntity and its
        /// subtypes.
        /// </summary>
        private delegate TResult ApiRequest<out TResult>() where TResult : BaseResultEntity;
    }
}
