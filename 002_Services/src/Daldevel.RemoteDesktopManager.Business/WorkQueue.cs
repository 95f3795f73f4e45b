using System.Collections.Generic;
using System.Threading;

namespace Daldevel.RemoteDesktopManager.Business
{
	/// <summary>
	/// A thread-safe first-in first-out queue of work items for a worker thread. Dequeue waits for an item;
	/// once the queue is stopped it no longer waits and returns default(T) when it is empty.
	/// </summary>
	public class WorkQueue<T>
	{
		private readonly Queue<T> items = new Queue<T>();
		private readonly object syncRoot = new object();
		private bool stopped;

		public bool HasItems
		{
			get
			{
				lock (syncRoot)
				{
					return items.Count > 0;
				}
			}
		}

		public bool IsStopped
		{
			get
			{
				lock (syncRoot)
				{
					return stopped;
				}
			}
		}

		public void Enqueue(T item)
		{
			lock (syncRoot)
			{
				items.Enqueue(item);
				Monitor.PulseAll(syncRoot);
			}
		}

		/// <summary>
		/// Takes the oldest item, waiting for one while the queue runs; default(T) when stopped and empty.
		/// </summary>
		public T Dequeue()
		{
			lock (syncRoot)
			{
				while (items.Count == 0 && !stopped)
				{
					Monitor.Wait(syncRoot);
				}

				return items.Count > 0 ? items.Dequeue() : default(T);
			}
		}

		/// <summary>
		/// Stops the queue and wakes the threads waiting in Dequeue.
		/// </summary>
		public void Stop()
		{
			lock (syncRoot)
			{
				stopped = true;
				Monitor.PulseAll(syncRoot);
			}
		}
	}
}
