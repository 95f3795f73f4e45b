/*
 * Runs delegates either on the thread pool or on the Cocoa main thread, and logs any exception
 * they throw instead of letting it escape. RunOnMainThread picks one of three paths: run inline on
 * the main thread, invoke directly on the main thread, or use the nested ThreadActionQueue. The
 * queue is used only when the caller is off the main thread and the action queue setting is on.
 * That queue keeps one child queue and worker thread per calling thread, and the caller blocks
 * until its action has left the queue. ShowLoginDialogAsync uses both halves: it hops to the pool,
 * then back to the main thread to log in.
 */
namespace App.Connections
{
    using Daldevel.RemoteDesktopManager;
    using MonoMac.Foundation;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Threading;

    public static class MainThreadDispatcher
    {
        /// <summary>
        /// Serves only as the receiver for InvokeOnMainThread, both here and in the queue workers.
        /// </summary>
        private static readonly NSObject invoker = new NSObject();
        /// <summary>
        /// Root queue with a zero thread handle; it routes each Enqueue to a child queue keyed by
        /// the caller's thread handle.
        /// </summary>
        private static readonly ThreadActionQueue actionQueue = new ThreadActionQueue();

        public static void RunOnThreadPool(Action action)
        {
            ThreadPool.QueueUserWorkItem(delegate (object state) {
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    ConnectionLogHelper.LogError(exception, true);
                }
            });
        }

        public static void QueueWaitCallback(WaitCallback callback)
        {
            ThreadPool.QueueUserWorkItem(delegate (object state) {
                try
                {
                    callback(state);
                }
                catch (Exception exception)
                {
                    ConnectionLogHelper.LogError(exception, true);
                }
            });
        }

        public static void RunOnMainThread(Action action, bool modal = false)
        {
            if (action == null)
            {
                return;
            }
            // A non-modal action on the main thread runs inline and finishes before this method
            // returns; a modal request on the main thread falls through to the last branch.
            if (NSThread.IsMain && !modal)
            {
                try
                {
                    action();
                }
                catch (Exception exception)
                {
                    AppServices.ErrorLogger.LogError(exception);
                }
            }
            else if (!NSThread.IsMain && AppConfig.ActionQueueSettings.EnableActionQueue)
            {
                actionQueue.Enqueue(action);
                // Blocks the caller, polling every 10 ms, until the worker has run and dequeued
                // the action; ContainsAction searches the root and every child. The lookup uses
                // delegate equality, so an equal delegate still queued from another call also
                // keeps this loop waiting.
                while (actionQueue.ContainsAction(action))
                {
                    Thread.Sleep(10);
                }
            }
            else
            {
                // Reached on the main thread when modal is set, or off it when the action queue is
                // disabled.
                invoker.InvokeOnMainThread(delegate {
                    try
                    {
                        action();
                    }
                    catch (Exception exception2)
                    {
                        AppServices.ErrorLogger.LogError(exception2);
                    }
                });
            }
        }

        public static void ShowLoginDialogAsync(bool modal, RDMOLoginDialogSource source)
        {
            // Returns at once; the login itself runs on the main thread through RunOnMainThread,
            // and its bool result is discarded.
            RunOnThreadPool(delegate {
                ShowLoginDialog(modal, source);
            });
        }

        private static void ShowLoginDialog(bool modal, RDMOLoginDialogSource source)
        {
            RunOnMainThread(delegate {
                bool result = CloudAccount.Login(modal, true, source);
            }, false);
        }

        /// <summary>
        /// Per-thread FIFO of main-thread actions. All instances share the static sync lock, so
        /// changes to parent and child dictionaries and queues are serialized by that one lock.
        /// </summary>
        private class ThreadActionQueue
        {
            private static readonly object sync = new object();
            /// <summary>
            /// Set only for child queues; it removes this queue from the parent's dictionary once
            /// its worker finds the queue empty, and it runs while sync is held.
            /// </summary>
            private readonly Action removeFromParent;
            private Thread workerThread;
            private readonly Dictionary<IntPtr, ThreadActionQueue> childQueues;
            private readonly Queue<Action> actions;
            private readonly IntPtr threadHandle;

            public ThreadActionQueue()
            {
                this.childQueues = new Dictionary<IntPtr, ThreadActionQueue>();
                this.actions = new Queue<Action>();
                this.threadHandle = IntPtr.Zero;
            }

            private ThreadActionQueue(IntPtr handle, ThreadActionQueue parent) : this()
            {
                this.threadHandle = handle;
                this.removeFromParent = delegate {
                    if (parent.childQueues.ContainsKey(this.threadHandle))
                    {
                        parent.childQueues.Remove(this.threadHandle);
                    }
                };
            }

            public bool ContainsAction(Action action)
            {
                // The recursion into children takes the same lock again, which Monitor allows on
                // the same thread.
                lock (sync)
                {
                    if (this.actions.Contains(action))
                    {
                        return true;
                    }
                    foreach (ThreadActionQueue child in this.childQueues.Values)
                    {
                        if (child.ContainsAction(action))
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }

            public void Enqueue(Action action)
            {
                IntPtr handle = NSThread.Current.Handle;
                lock (sync)
                {
                    // The root's handle is IntPtr.Zero, so a caller with a nonzero handle goes to
                    // its own child, whose handle matches and which stores the action. A worker is
                    // started only when none is set, and the check is made under sync, like
                    // ProcessQueue's final block.
                    if (handle == this.threadHandle)
                    {
                        this.actions.Enqueue(action);
                        if (this.workerThread == null)
                        {
                            this.workerThread = new Thread(new ThreadStart(this.WorkerThreadStart));
                            this.workerThread.Start();
                        }
                    }
                    else
                    {
                        if (!this.childQueues.ContainsKey(handle))
                        {
                            // The first action from a thread creates that thread's child queue.
                            this.childQueues.Add(handle, new ThreadActionQueue(handle, this));
                        }
                        this.childQueues[handle].Enqueue(action);
                    }
                }
            }

            private void ProcessQueue()
            {
                while (AppConfig.ActionQueueSettings.EnableActionQueue && (this.threadHandle == IntPtr.Zero) || ((this.actions != null) && (this.actions.Count > 0)))
                {
                    if ((this.actions == null) || (this.actions.Count < 1))
                    {
                        break;
                    }
                    try
                    {
                        Action action;
                        lock (sync)
                        {
                            // Peek rather than Dequeue: the action stays queued while it runs, so
                            // a caller polling ContainsAction keeps waiting until the action has
                            // finished.
                            action = this.actions.Peek();
                        }
                        if (action != null)
                        {
                            // InvokeOnMainThread waits for the delegate to finish, so one thread's
                            // actions run on the main thread one at a time, in queue order.
                            MainThreadDispatcher.invoker.InvokeOnMainThread(delegate {
                                try
                                {
                                    action();
                                }
                                catch (Exception exception)
                                {
                                    AppServices.ErrorLogger.LogError(exception);
                                }
                            });
                        }
                        lock (sync)
                        {
                            // A null entry is dequeued as well, so it cannot stall the loop.
                            this.actions.Dequeue();
                        }
                    }
                    catch
                    {
                    }
                }
                // Taken under the same lock as Enqueue. An action added after the loop saw an
                // empty queue gets a new worker here. Otherwise the child detaches from its parent
                // and clears workerThread, so the next Enqueue from that thread builds a fresh
                // child and worker.
                lock (sync)
                {
                    if (this.actions.Count > 0)
                    {
                        this.workerThread = new Thread(new ThreadStart(this.WorkerThreadStart));
                        this.workerThread.Start();
                        return;
                    }
                    if ((this.threadHandle != IntPtr.Zero) && (this.removeFromParent != null))
                    {
                        this.removeFromParent();
                    }
                    this.workerThread = null;
                }
            }

            private void WorkerThreadStart()
            {
                this.ProcessQueue();
            }
        }
    }
}
