/*
 * Wraps the macOS keychain through MonoMac.Security. A lookup by name first tries a
 * generic-password item matched on Label, then an internet-password item matched on Server, the
 * application identifier and an empty account. Saving removes any matching internet-password item
 * and then adds or updates the generic-password item, so a saved target ends up only in generic
 * form. Keychain failures come back as false, null or an empty array.
 */
using System;
using System.Collections.Generic;
using MonoMac.Security;
using MonoMac.Foundation;

namespace App.Connections
{
    static class KeyChainHelper
    {
        /// <summary>
        /// Deletes whichever record the two-step lookup finds. Nothing happens if neither form
        /// exists, and the Remove status is ignored.
        /// </summary>
        public static void Delete(string target)
        {
            SecRecord record;

            var credential = GetCredentialRecord(target, out record);
            if (credential != null)
            {
                var result = SecKeyChain.Remove(credential);
            }
        }

        public static IKeyChainItem[] GetItems()
        {
            SecStatusCode err;
            SecRecord query = new SecRecord(SecKind.GenericPassword);

            // Passing int.MaxValue as the limit asks for every generic-password item. Any status
            // other than Success, including no matches, yields an empty array, and only each
            // item's Label is copied out.
            SecRecord[] results = SecKeyChain.QueryAsRecord (query, int.MaxValue, out err);
            if (err != SecStatusCode.Success)
            {
                return new IKeyChainItem[0];
            }
            List<KeyChainItem> list = new List<KeyChainItem>();
            foreach (var result in results)
            {
                list.Add(
                    new KeyChainItem() 
                    { 
                        Name = result.Label, 
                    });
            }

            return list.ToArray();
        }

        /// <summary>
        /// Returns true whenever a record is found, even if the password ends up null. The password
        /// is null when the record holds no data or when UTF-8 decoding throws, in which case the
        /// exception is logged. If no record is found, both outputs are empty strings.
        /// </summary>
        public static bool TryGetCredential(string target, out string username, out string password)
        {
            SecRecord record;
            var credRecord = GetCredentialRecord(target, out record);
            if (credRecord == null)
            {
                username = string.Empty;
                password = string.Empty;
                return false;
            }
            
            username = credRecord.Account;
            
            if (credRecord.ValueData != null)
            {
                try
                {
                    password = NSString.FromData(credRecord.ValueData, NSStringEncoding.UTF8).ToString();
                }
                catch(Exception ex)
                {
                    password = null;
                    AppServices.ErrorLogger.Log(ex);
                }
            }
            else
            {
                password = null;
            }
            return true;
        }

        public static bool Exists(string target)
        {
            SecRecord record;
            return GetCredentialRecord(target, out record) != null;
        }

        public static bool SaveCredential(string target, string username, string password, string comment, CredentialApi.CRED_PERSIST persistence, CredentialApi.CRED_TYPE type)
        {
            // The internet-password form is removed first, and its Remove status is ignored, so
            // only the generic form remains for this target.
            var searchTargetForInternetPassword = CreateSecRecordWeb(target);

            var credentialRecord = GetCredentialRecord(searchTargetForInternetPassword);

            if (credentialRecord != null)
            {
                var err = SecKeyChain.Remove(credentialRecord);
            }

            var searchTargetForGenericPassword2 = CreateSecRecordApplication(target);

            var existing = GetCredentialRecord(searchTargetForGenericPassword2);

            // A new item stores the target as both Label and Service and carries the application
            // identifier. An existing item is matched by Label alone, and only its data and
            // account are updated, so its Comment is kept.
            if (existing == null)
            {
                var temp = new SecRecord(SecKind.GenericPassword)
                {
                    ApplicationLabel = ApplicationHost.Application.ApplicationIdentifier,
                    Label = target,
                    Service = target,
                    Account = username,
                    Comment = comment,
                    ValueData = NSData.FromString (password),
                };

                var err = SecKeyChain.Add(temp);

                return err == SecStatusCode.Success;
            }
            else
            {
                existing.ValueData = NSData.FromString(password);
                existing.Account = username;
                var err = SecKeyChain.Update(searchTargetForGenericPassword2, existing);
                return err == SecStatusCode.Success;
            }
        }

        /// <summary>
        /// Runs a single-record query and returns null for any status other than Success.
        /// </summary>
        static SecRecord GetCredentialRecord(SecRecord target)
        {
            SecStatusCode err;
            var cred = SecKeyChain.QueryAsRecord(target, out err);
            if (err == SecStatusCode.Success)
            {
                return cred;
            }

            return null;
        }
        
        /// <summary>
        /// The out record holds the query that was tried last, so when both lookups miss it is the
        /// internet-password query. For a target "srv1", the first query is GenericPassword with
        /// Label "srv1", and the second is InternetPassword with Server "srv1".
        /// </summary>
        static SecRecord GetCredentialRecord(string target, out SecRecord record)
        {
            record = KeyChainHelper.CreateSecRecordApplication(target);

            var ret = KeyChainHelper.GetCredentialRecord(record);

            if (ret != null)
                return ret;

            record = KeyChainHelper.CreateSecRecordWeb(target);

            return KeyChainHelper.GetCredentialRecord(record);

        }

        static SecRecord CreateSecRecordApplication(string target)
        {
            return new SecRecord (SecKind.GenericPassword) {
                Label = target
            };
        }

        static SecRecord CreateSecRecordWeb(string target)
        {
            return new SecRecord (SecKind.InternetPassword) {
                ApplicationLabel = ApplicationHost.Application.ApplicationIdentifier,
                Server = target,
                Account = string.Empty
            };
        }

        private class KeyChainItem : IKeyChainItem
        {
            public string Name { get; set; }
        }
    }
}
