/*
 * Drives periodic work from a tick counter. Each call to Tick bumps TickCount, runs queued actions
 * whose fire tick has been reached, then ticks the active play list and the settings. On the tenth
 * tick it also refreshes cloud data sources when that sync setting is on. Actions can be queued
 * with Schedule from any thread and share one list guarded by a lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.Utils;

namespace App.Connections
{
    public static class TickScheduler
    {
        public static int TickCount { get; private set; }

        /// <summary>
        /// Ajouter a la liste des évènement qui seront déclenchés
        /// </summary>
        /// <param name="fireTick">Tick à partir duquel l'action est déclenchée</param>
        /// <param name="action">Action a déclencher</param>
        /// <param name="executeInThread">Exécuter sur un autre thread</param>
        public static void Schedule(int fireTick, Action action, bool executeInThread = true)
        {
            lock (scheduledActions)
            {
                scheduledActions.Add(new ScheduledAction()
                {
                  FireTick = fireTick,
                  Action = action,
                  ExecuteInThread = executeInThread,
                });
            }
        }

        private static readonly List<ScheduledAction> scheduledActions = new List<ScheduledAction>();

        public static void Tick()
        {
            TickCount++;

            ProcessDueActions();
            AppServices.ActivePlayList.Tick();
            AppSettings.Tick();

            // TickCount equals 10 only once, so this refresh runs at most once.
            if (AppConfig.ActionQueueSettings.RDMOSyncDataSources && TickCount == 10)
            {
                CloudAccount.RefreshDataSources();
            }
        }

        private static void ProcessDueActions()
        {
            ScheduledAction[] pending = null;

            // Copies the queue under the lock and runs actions outside it, so an action can call
            // Schedule without changing the list mid-enumeration; actions it adds wait for a later
            // tick.
            lock (scheduledActions)
            {
                if (scheduledActions.Any())
                    pending = scheduledActions.ToArray();
            }

            if (pending != null)
                pending.Where(scheduled => scheduled.FireTick <= TickCount).ForEach(Execute);
        }

        private static void Execute(ScheduledAction scheduled)
        {
            // Removed before running, so each action fires once; thread-pool actions may still be
            // running when Tick returns.
            lock (scheduledActions)
            {
                scheduledActions.Remove(scheduled);
            }

            if (scheduled.ExecuteInThread)
            {
                MainThreadDispatcher.RunOnThreadPool(scheduled.Action);
            }
            else
            {
                scheduled.Action();
            }
        }

        private class ScheduledAction
        {
            public Action Action { get; set; }
            public bool ExecuteInThread { get; set; }
            public int FireTick { get; set; }
        }
    }
}
