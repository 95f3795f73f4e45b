/*
 * Keeps a fixed registry of six notification descriptors and a static pending list of the
 * connection references they report. RebuildPendingList asks every descriptor for its connections,
 * skips any whose descriptor ID is in the configured ignore list, and raises Changed.
 * IgnoreNotification adds an ID to that list and then rebuilds, so the pending list matches the
 * new setting at once. Other helpers resolve a reference to its connection by ID and check or edit
 * it through the session service. All state is static and shared by every caller.
 */
using System;
using System.Collections.Generic;
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.Utils;


namespace App.Connections
{
	public static class NotificationManager
	{
		static NotificationManager()
		{
			// Registration order sets the order of descriptor lookups and of entries in the
			// rebuilt pending list.
			NotificationManager.descriptors.Add(new NotificationDescriptor1());
			NotificationManager.descriptors.Add(new NotificationDescriptor2());
			NotificationManager.descriptors.Add(new NotificationDescriptor3());
			NotificationManager.descriptors.Add(new NotificationDescriptor4());
			NotificationManager.descriptors.Add(new NotificationDescriptor5());
			NotificationManager.descriptors.Add(new NotificationDescriptor6());
		}

		/// <summary>
		/// Raised with a null sender, because the class is static, after each rebuild that reaches
		/// the descriptor loop.
		/// </summary>
		public static event EventHandler Changed;

		public static int PendingCount
		{
			get
			{
				return NotificationManager.pendingConnections.Count;
			}
		}

		/// <summary>
		/// ToArray hands out a snapshot, so callers cannot change the internal list and a later
		/// rebuild does not alter an array they already hold.
		/// </summary>
		public static ConnectionReference[] PendingConnections
		{
			get
			{
				return NotificationManager.pendingConnections.ToArray();
			}
		}

		/// <summary>
		/// A null reference yields false without calling the session service; otherwise the session
		/// service decides for the connection found by ID.
		/// </summary>
		public static bool CanConnect(ConnectionReference reference)
		{
			bool result;
			if (reference == null)
			{
				result = false;
			}
			else
			{
				Connection connection = ConnectionHelper.FindConnectionById(reference.ConnectionID);
				result = AppServices.SessionService.CanConnect(connection);
			}
			return result;
		}

		/// <summary>
		/// Opens the editor in AsNew mode and saves to reference.SourceDestination only when the
		/// dialog returns OK. Any other result, or a reference that fails CanConnect, returns false
		/// and saves nothing.
		/// </summary>
		public static bool EditAndMoveConnection(ConnectionReference reference)
		{
			bool result;
			if (!CanConnect(reference))
			{
				result = false;
			}
			else
			{
				Connection connection = ConnectionHelper.FindConnectionById(reference.ConnectionID);
				Daldevel.RemoteDesktopManager.DialogResult dialogResult = AppServices.SessionService.EditConnection(connection, false, true, ConnectionEditMode.AsNew);
				bool flag = dialogResult != Daldevel.RemoteDesktopManager.DialogResult.OK;
				if (flag)
				{
					result = false;
				}
				else
				{
					ConnectionHelper.SaveConnection(ConnectionHelper.CurrentDataSource, connection, reference.SourceDestination, true);
					result = true;
				}
			}
			return result;
		}

		public static IDescriptor FindDescriptor(ConnectionReference reference)
		{
			bool flag = reference == null;
			IDescriptor result;
			if (flag)
			{
				result = null;
			}
			else
			{
				result = NotificationManager.FindDescriptor(reference.DescriptorID);
			}
			return result;
		}

		/// <summary>
		/// Compares IDs by lower-casing both sides and returns the first match in registration
		/// order, so "ABC" finds a descriptor with ID "abc"; a null or empty ID returns null.
		/// </summary>
		public static IDescriptor FindDescriptor(string descriptorId)
		{
			bool flag = string.IsNullOrEmpty(descriptorId);
			IDescriptor result;
			if (flag)
			{
				result = null;
			}
			else
			{
				foreach (IDescriptor descriptor in NotificationManager.descriptors)
				{
					bool flag2 = descriptor.ID.ToLower() == descriptorId.ToLower();
					if (flag2)
					{
						return descriptor;
					}
				}
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Only a known descriptor that reports IsIgnorable is added to the ignore list. The
		/// rebuild afterwards removes its references from the pending list and raises Changed.
		/// </summary>
		public static void IgnoreNotification(ConnectionReference reference)
		{
			bool flag = reference == null;
			if (!flag)
			{
				IDescriptor descriptor = NotificationManager.FindDescriptor(reference.DescriptorID);
				bool flag2 = descriptor == null || !descriptor.IsIgnorable;
				if (!flag2)
				{
					AppConfig.ActionQueueSettings.IgnoredNotificationList.Add(reference.DescriptorID);
					NotificationManager.RebuildPendingList();
				}
			}
		}

		/// <summary>
		/// Matching is case-insensitive and uses only DescriptorID, so ignoring one reference hides
		/// every reference that carries the same descriptor ID.
		/// </summary>
		public static bool IsNotificationIgnored(ConnectionReference reference)
		{
			bool flag = reference == null;
			bool result;
			if (flag)
			{
				result = false;
			}
			else
			{
				foreach (string text in AppConfig.ActionQueueSettings.IgnoredNotificationList)
				{
					bool flag2 = StringUtils.AreCaseInsensitiveEquals(text, reference.DescriptorID);
					if (flag2)
					{
						return true;
					}
				}
				result = false;
			}
			return result;
		}

		public static void RebuildPendingList()
		{
			// The list is cleared first, so when the data source is unavailable it stays empty and
			// Changed is not raised.
			NotificationManager.pendingConnections.Clear();
			bool flag = !ConnectionHelper.IsAvailable2;
			if (!flag)
			{
				foreach (IDescriptor descriptor in NotificationManager.descriptors)
				{
					ConnectionReference[] array = descriptor.FindConnections();
					// A descriptor returning null or an empty array adds nothing and does not stop
					// the loop.
					bool flag2 = ArrayUtils.IsNullOrEmpty(array);
					if (!flag2)
					{
						foreach (ConnectionReference connectionReference in array)
						{
							bool flag3 = NotificationManager.IsNotificationIgnored(connectionReference);
							if (!flag3)
							{
								NotificationManager.pendingConnections.Add(connectionReference);
							}
						}
					}
				}
				NotificationManager.OnChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Defers to the descriptor's own Supports check; an unknown descriptor ID gives false.
		/// </summary>
		public static bool Supports(ConnectionReference reference)
		{
			IDescriptor descriptor = NotificationManager.FindDescriptor(reference.DescriptorID);
			bool flag = descriptor != null;
			bool result;
			if (flag)
			{
				result = descriptor.Supports(reference);
			}
			else
			{
				result = false;
			}
			return result;
		}

		private static void OnChanged(EventArgs e)
		{
			// Copying the handler to a local first means the null check and the call see the same
			// delegate.
			EventHandler eventHandler = NotificationManager.Changed;
			bool flag = eventHandler != null;
			if (flag)
			{
				eventHandler(null, e);
			}
		}

		private static readonly List<IDescriptor> descriptors = new List<IDescriptor>();

		private static readonly List<ConnectionReference> pendingConnections = new List<ConnectionReference>();
	}
}
