// Stand-in for MonoMac's Security.SecKeyChain: macOS Cocoa is the host and is not rebuilt.
// The keychain keeps its items in memory for the life of the process.
using System.Collections.Generic;
using System.Linq;
using MonoMac.Foundation;

namespace MonoMac.Security
{
	public static class SecKeyChain
	{
		static readonly object sync = new object();
		static readonly List<SecRecord> items = new List<SecRecord>();

		public static SecStatusCode Add(SecRecord record)
		{
			if (record == null)
			{
				return SecStatusCode.Param;
			}

			lock (sync)
			{
				SecRecord key = PrimaryKey(record);
				if (items.Any(item => item.Matches(key)))
				{
					return SecStatusCode.DuplicateItem;
				}

				items.Add(record.Copy());
				return SecStatusCode.Success;
			}
		}

		public static SecStatusCode Update(SecRecord query, SecRecord newAttributes)
		{
			if (query == null || newAttributes == null)
			{
				return SecStatusCode.Param;
			}

			lock (sync)
			{
				List<SecRecord> found = items.Where(item => item.Matches(query)).ToList();
				if (found.Count == 0)
				{
					return SecStatusCode.ItemNotFound;
				}

				foreach (SecRecord item in found)
				{
					item.Apply(newAttributes);
				}

				return SecStatusCode.Success;
			}
		}

		public static SecStatusCode Remove(SecRecord query)
		{
			if (query == null)
			{
				return SecStatusCode.Param;
			}

			lock (sync)
			{
				return items.RemoveAll(item => item.Matches(query)) > 0 ? SecStatusCode.Success : SecStatusCode.ItemNotFound;
			}
		}

		public static SecRecord QueryAsRecord(SecRecord query, out SecStatusCode result)
		{
			SecRecord[] records = QueryAsRecord(query, 1, out result);
			return records == null ? null : records[0];
		}

		public static SecRecord[] QueryAsRecord(SecRecord query, int max, out SecStatusCode result)
		{
			if (query == null || max < 1)
			{
				result = SecStatusCode.Param;
				return null;
			}

			lock (sync)
			{
				SecRecord[] found = items.Where(item => item.Matches(query)).Take(max).Select(item => item.Copy()).ToArray();
				result = found.Length > 0 ? SecStatusCode.Success : SecStatusCode.ItemNotFound;
				return found.Length > 0 ? found : null;
			}
		}

		public static SecStatusCode AddGenericPassword(string serviceName, string accountName, byte[] password)
		{
			SecRecord record = new SecRecord(SecKind.GenericPassword)
			{
				Service = serviceName ?? string.Empty,
				Account = accountName ?? string.Empty,
				ValueData = new NSData(password)
			};

			return Add(record);
		}

		public static SecStatusCode FindGenericPassword(string serviceName, string accountName, out byte[] password)
		{
			SecRecord query = new SecRecord(SecKind.GenericPassword)
			{
				Service = serviceName ?? string.Empty,
				Account = accountName ?? string.Empty
			};

			SecStatusCode result;
			SecRecord found = QueryAsRecord(query, out result);
			password = found != null && found.ValueData != null ? (byte[])found.ValueData.Bytes.Clone() : null;
			return result;
		}

		/// <summary>The attributes that make an item unique: service and account for a password of an application, server and account for one of a web site.</summary>
		static SecRecord PrimaryKey(SecRecord record)
		{
			SecRecord key = new SecRecord(record.Kind)
			{
				Account = record.Account ?? string.Empty
			};

			if (record.Kind == SecKind.InternetPassword)
			{
				key.Server = record.Server ?? string.Empty;
			}
			else
			{
				key.Service = record.Service ?? string.Empty;
			}

			return key;
		}
	}
}
