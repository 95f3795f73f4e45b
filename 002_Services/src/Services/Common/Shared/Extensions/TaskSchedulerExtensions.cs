using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace App.Connections {
    /// <summary>
    /// Provides a TaskScheduler that provides control over the concurrency level.
    /// </summary>
    public class FixedConcurrencyTaskScheduler : TaskScheduler {
        /// <summary>Per-thread processing sentinel.</summary>
        [ThreadStatic]
        static bool _threadProcessing;
        /// <summary>The desired degree of parallelism.</summary>
        private readonly int _concurrencyLevel;
        /// <summary>The number of threads processing items.</summary>
        private int _delegatesQueuedOrRunning = 0;
        /// <summary>Queue of tasks that are scheduled when concurrency level has been reached.</summary>
        private readonly LinkedList<Task> _queue = new LinkedList<Task>();

        /// <summary>
        /// Creates a new instance of the TaskScheduler class with the provided concurrency level.
        /// </summary>
        /// <param name="_concurrencyLevel">The maximum degree of concurrency allowed for this scheduler.</param>
        public FixedConcurrencyTaskScheduler(int _concurrencyLevel) {
            // Validate arguments
            if (_concurrencyLevel < 1)
                throw new ArgumentOutOfRangeException("concurrencyLevel");

            // Initialize only those fields relevant to our use
            this._concurrencyLevel = _concurrencyLevel;
        }

        /// <summary>
        /// Queues a task to the scheduler.
        /// </summary>
        /// <param name="task">Task to be queued</param>
        protected sealed override void QueueTask(Task task) {
            // Add the task to the list of tasks to be processed.  If there aren't enough
            // delegates currently queued or running to process tasks, schedule another.
            lock (_queue) {
                // Enqueued under the same lock that workers use to check for an empty queue, so a
                // worker quitting now either takes this task or a new worker is started.
                LinkedListNode<Task> t = this._queue.AddLast(task);
                // Caps workers at the concurrency level; e.g. with level 2 and five tasks queued
                // at once, two workers drain all five.
                if (_delegatesQueuedOrRunning < _concurrencyLevel) {
                    ++_delegatesQueuedOrRunning;
                    NotifyThreadPoolOfPendingWork();
                }
            }
        }

        private void NotifyThreadPoolOfPendingWork() {
            // One pool work item per worker; it keeps pulling tasks until the queue is empty.
            bool result = ThreadPool.UnsafeQueueUserWorkItem(_ => {
                // Note that the current thread is now processing work items.
                // This is necessary to enable inlining of tasks into this thread.
                _threadProcessing = true;
                // The finally clears the flag even if the loop exits abnormally; pool threads are
                // reused, and a stale flag would allow inlining into unrelated work.
                try {
                    // Process all available items in the queue.
                    while (true) {
                        // The task is taken under the lock but run after the lock is released, so
                        // running tasks can queue more work without blocking on it.
                        Task item;
                        lock (_queue) {
                            // When there are no more items to be processed,
                            // note that we're done processing, and get out.
                            if (_queue.Count == 0) {
                                // Decremented while the lock is still held, so the count keeps
                                // matching the live workers.
                                --_delegatesQueuedOrRunning;
                                break;
                            }

                            // Get the next item from the queue
                            item = _queue.First.Value;
                            _queue.RemoveFirst();
                        }

                        // Execute the task we pulled out of the queue
                        base.TryExecuteTask(item);
                    }
                }
                // We're done processing items on the current thread
                finally { _threadProcessing = false; }
            }, null);
        }

        /// <summary>
        /// Attempts to execute the task on the current thread.
        /// </summary>
        /// <param name="task">The <see cref="System.Threading.Tasks.Task"/> to be
        /// executed.</param>
        /// <param name="taskWasPreviouslyQueued"><see langword="true"/> if the task was previously queued;
        /// otherwise, <see langword="false"/>.</param>
        /// <returns>A Boolean denoting whether or not task was executed inline.</returns>
        protected sealed override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) {
            // If this thread isn't already processing a task, we don't support inlining            
            if (!_threadProcessing) return false;
            // If the task was previously scheduled, and we can't safely remove it
            // from the queue, we can't inline because we don't support arbitrary
            // removals from the queue (necessary in order to keep our count consistent).
            if (taskWasPreviouslyQueued && !TryDequeue(task)) return false;

            // Otherwise, run the task.
            return base.TryExecuteTask(task);
        }

        /// <summary>
        /// Attempts to remove a previously queued task from the scheduler.
        /// </summary>
        /// <param name="task">The <see cref="System.Threading.Tasks.Task"/> to be
        /// dequeued.</param>
        /// <returns>A Boolean denoting whether the <paramref name="task"/> argument was
        /// successfully dequeued.</returns>
        protected sealed override bool TryDequeue(Task task) {
            lock (_queue) {
                // Returns false when a worker has already taken the task, which keeps that task
                // from also being inlined.
                return _queue.Remove(task);
            }
        }

        /// <summary>Gets the maximum concurrency level supported by this scheduler.</summary>
        public sealed override Int32 MaximumConcurrencyLevel {
            get { return _concurrencyLevel; }
        }

        /// <summary>
        /// Gets an enumerable of the tasks currently scheduled on this scheduler.
        /// </summary>
        /// <returns>An enumerable of the tasks currently scheduled.</returns>
        /// <exception cref="T:System.NotSupportedException">
        /// The scheduler is unable to generate a list of the currently scheduled tasks.
        /// </exception>
        protected sealed override IEnumerable<Task> GetScheduledTasks() {
            bool lockTaken = false;
            try {
                // Does not wait; a busy queue yields NotSupportedException instead of blocking.
                Monitor.TryEnter(_queue, ref lockTaken);
                if (lockTaken) return _queue;
                else throw new NotSupportedException();
            } finally {
                if (lockTaken) Monitor.Exit(_queue);
            }
        }
    }
}
