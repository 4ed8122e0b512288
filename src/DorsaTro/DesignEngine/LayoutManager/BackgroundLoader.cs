/*
 * Runs queued configuration-node load jobs one at a time and reports progress and completion
 * through static events. Callers add jobs with QueueConfigNode, DequeueTask takes one job and runs
 * it, and IncrementFinishedTask turns the finished count into a percentage. The queue and its
 * counters are shared static state guarded by a lock on the queue itself. Clear takes that lock
 * and then the pause lock, in that order, before resetting everything.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DorsaTro.Common.Persistence;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.NodeNetwork.Core.Utils;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.DesignEngine.LayoutManager
{
    public static partial class BackgroundLoader
    {
        public static event EventHandler ConfigNodesLoaded = null;
        public static event EventHandler ClearedTaskLists = null;
        public static event EventHandler GUINodesLoaded = null;
        public static event EventHandler<NetworkDependencyHandler.LoadPercentArgs> ConfigNodeLoadPercentageChange = null;

        /// <summary>
        /// Pending jobs in FIFO order. This instance is also the lock object for the queue,
        /// totalTasksAdded and tasksFinished.
        /// </summary>
        private static Queue<LoadTask> taskQueue;
        private static Task taskList;
        private static int totalTasksAdded;
        private static int previousPercent;
        private static int tasksFinished;
        /// <summary>
        /// Holds messages from jobs that threw. They are shown together only once the queue drains.
        /// </summary>
        private static NetworkErrorCollection error_list_;
        private static object pause_object_;
        private static int guiNodesFound;

        public static bool FinishedWork
        {
            get { return taskList == null || !AnyTasksLeft; }
        }

        private static bool AnyTasksLeft
        {
            get { lock (taskQueue) { return taskQueue.Count != 0; } }
        }

        static BackgroundLoader()
        {
            taskQueue = new Queue<LoadTask>();
            totalTasksAdded = 0;
            previousPercent = 0;
            tasksFinished = 0;
            error_list_ = new NetworkErrorCollection();
            pause_object_ = new object();

            guiNodesFound = 0;
            guiPreviousPercent = 0;
        }

        /// <summary>
        /// Enqueues and counts the job under the queue lock, so totalTasksAdded always matches what
        /// was queued since the last Clear.
        /// </summary>
        public static void QueueConfigNode(Action AAction)
        {
            LoadTask load = new LoadTask(AAction);

            lock (taskQueue)
            {
                taskQueue.Enqueue(load);
                totalTasksAdded++;
            }
        }

        public static void QueueConfigNode(Network ANetwork, AttributeList AList, LoadTask.SetAttributesDelegate ADelegate)
        {
            LoadTask load = new LoadTask(ANetwork, AList, ADelegate);

            lock (taskQueue)
            {
                taskQueue.Enqueue(load);
                totalTasksAdded++;
            }
        }

        private static void DequeueTask()
        {
            LoadTask task = null;

            bool wasNotEmpty = false;
            lock (taskQueue)
            {
                wasNotEmpty = taskQueue.Count != 0;
                if (wasNotEmpty)
                {
                    // The job is removed inside the lock but run outside it. Other threads can
                    // therefore queue work while a long load is running.
                    task = taskQueue.Dequeue();
                }
            }

            if (task != null)
            {
                try
                {
                    task.Load();
                }
                catch(Exception ex)
                {
                    // A failing job does not stop the loader. Its message is kept, and later jobs
                    // still run.
                    error_list_.Add(new NetworkError(NetworkErrorLevel.Error, ex.Message));
                }
            }

            bool isEmpty = false;
            lock (taskQueue)
            {
                isEmpty = taskQueue.Count == 0;
            }

            // Raises the completion event only when this call consumed the last job. A call that
            // finds the queue already empty does not raise it again.
            if(wasNotEmpty && isEmpty)
            {
                if(error_list_.Count != 0)
                {
                    NetworkErrorDisplay.ShowErrors(error_list_);
                    error_list_.Clear();
                }
                if (ConfigNodesLoaded != null) ConfigNodesLoaded(null, EventArgs.Empty);
            }

            // Unlike ConfigNodesLoaded, this fires on every call that ends with an empty queue,
            // even if there was nothing to run.
            if (isEmpty && ClearedTaskLists != null) ClearedTaskLists(null, EventArgs.Empty);
        }

        private static void IncrementFinishedTask()
        {
            int percent = 0;

            lock (taskQueue)
            {
                tasksFinished++;
                // Uses float division so fractions survive before truncation. For example, 3
                // finished of 8 added gives 0.375 × 100 = 37.
                percent = (int)(((float)tasksFinished / (float)totalTasksAdded) * 100);
            }

            // Only strictly higher percentages raise the event, so many jobs finishing within the
            // same percent report once.
            if(percent > previousPercent)
            {
                // percent changed, trigger event
                EventSource.TriggerSync(ConfigNodeLoadPercentageChange, null, new NetworkDependencyHandler.LoadPercentArgs(percent));
                previousPercent = percent;
            }       
        }

        public static void Clear(bool pause)
        {
            // Pauses before taking the locks. The locks are then nested queue first, pause object
            // second.
            Pause(pause);

            lock (taskQueue)
            {
                lock (pause_object_)
                {
                    taskQueue.Clear();
                    totalTasksAdded = 0;
                    tasksFinished = 0;
                    previousPercent = 0;

                    guiNodesFound = 0;

                    error_list_.Clear();

                    guiPreviousPercent = 0;
                    // Handlers run while both locks are still held.
                    if (GUINodesLoaded != null) GUINodesLoaded(null, EventArgs.Empty);
                }
            }
        }
    }
}
