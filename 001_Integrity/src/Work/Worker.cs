/*
 * Thread pool of priority workers. Five static queues, one per priority level, are shared by every
 * Worker; each Worker is bound to one level and one processor slot and runs ThreadRun on its
 * thread. Producers enqueue through the static AddToWorkQueue delegates, which also signal that
 * level's wait handle. Before each request a worker yields, spinning until no higher-priority
 * thread on the same slot is busy and no higher-priority queue holds work, so higher levels
 * preempt lower ones cooperatively.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using Integrity.Utils;
using LibNoise.Xna;
using Microsoft.Xna.Framework;

namespace Integrity.Work
{
    public class Worker
    {
        /// <summary>
        /// Entry points for producers: AddHighest is level 0 through AddLowest at level 4, matching
        /// the priority numbers the constructor accepts.
        /// </summary>
        public static AddToWorkQueue AddHighest = AddHighestPriorityRequest;
        public static AddToWorkQueue AddAboveNormal = AddAboveNormalPriorityRequest;
        public static AddToWorkQueue AddNormal = AddNormalPriorityRequest;
        public static AddToWorkQueue AddBelowNormal = AddBelowNormalPriorityRequest;
        public static AddToWorkQueue AddLowest = AddLowestPriorityRequest;

        /// <summary>
        /// Static and shared, so when several threads fail only the last exception stored remains.
        /// </summary>
        public static Exception ThreadException = null;

        private static Queue<WorkEvent> highestPriorityRequests = null;
        private static Queue<WorkEvent> aboveNormalPriorityRequests = null;
        private static Queue<WorkEvent> normalPriorityRequests = null;
        private static Queue<WorkEvent> belowNormalPriorityRequests = null;
        private static Queue<WorkEvent> lowestPriorityRequests = null;

        private static AutoResetEvent highestPriorityWaitHandle = null;
        private static AutoResetEvent aboveNormalPriorityWaitHandle = null;
        private static AutoResetEvent normalPriorityWaitHandle = null;
        private static AutoResetEvent belowNormalPriorityWaitHandle = null;
        private static AutoResetEvent lowestPriorityWaitHandle = null;

        /// <summary>
        /// Indexed by processor slot, so processor must be 0 to 5. These flags are per slot, while
        /// the queue counts checked alongside them in the yield methods are global.
        /// </summary>
        public static bool[] HighPriorityThreadActive = new bool[6];
        private static bool[] AboveNormalPriorityThreadActive = new bool[6];
        private static bool[] NormalPriorityThreadActive = new bool[6];
        private static bool[] BelowNormalPriorityThreadActive = new bool[6];
        private static bool[] LowestPriorityThreadActive = new bool[6];

        private Queue<WorkEvent> workRequestList = null;
        private bool exitFlag;
        private int processor = 0;
        private AutoResetEvent waitHandle = null;
        private bool doneFlag;
        private Yield yield = null;
        private SetThreadActivity setThreadActivity;

        //Requester Accessor
        public bool DoneFlag
        {
            get 
            { 
                return doneFlag; 
            }
        }
        
        //Constructor
        public Worker(int priority, int processor)
        {
            this.processor = processor;

            // The shared queues and handles are created by the first Worker constructed and reused
            // by later ones.
            if (highestPriorityRequests == null)
            {
                highestPriorityRequests = new Queue<WorkEvent>();
                highestPriorityWaitHandle = new AutoResetEvent(false);
            }

            if (aboveNormalPriorityRequests == null)
            {
                aboveNormalPriorityRequests = new Queue<WorkEvent>();
                aboveNormalPriorityWaitHandle = new AutoResetEvent(false);
            }
            
            if (normalPriorityRequests == null)
            {
                normalPriorityRequests = new Queue<WorkEvent>();
                normalPriorityWaitHandle = new AutoResetEvent(false);
            }

            if (belowNormalPriorityRequests == null)
            {
                belowNormalPriorityRequests = new Queue<WorkEvent>();
                belowNormalPriorityWaitHandle = new AutoResetEvent(false);
            }

            if (lowestPriorityRequests == null)
            {
                lowestPriorityRequests = new Queue<WorkEvent>();
                lowestPriorityWaitHandle = new AutoResetEvent(false);
            }

            exitFlag = false;
            doneFlag = false;

            // The priority picks the shared queue and handle plus the matching yield and activity
            // methods; any value other than 0 to 4 leaves all four null.
            switch (priority)
            {
                case 0:
                    workRequestList = highestPriorityRequests;
                    waitHandle = highestPriorityWaitHandle;
                    yield = YieldHigh;
                    setThreadActivity = SetHighestActivity;
                    break;
                case 1:
                    workRequestList = aboveNormalPriorityRequests;
                    waitHandle = aboveNormalPriorityWaitHandle;
                    yield = YieldAboveNormal;
                    setThreadActivity = SetAboveNormalActivity;
                    break;
                case 2:
                    workRequestList = normalPriorityRequests;
                    waitHandle = normalPriorityWaitHandle;
                    yield = YieldNormal;
                    setThreadActivity = SetNormalActivity;
                    break;
                case 3:
                    workRequestList = belowNormalPriorityRequests;
                    waitHandle = belowNormalPriorityWaitHandle;
                    yield = YieldBelowNormal;
                    setThreadActivity = SetBelowNormalActivity;
                    break;
                case 4:
                    workRequestList = lowestPriorityRequests;
                    waitHandle = lowestPriorityWaitHandle;
                    yield = YieldLowest;
                    setThreadActivity = SetLowestActivity;
                    break;
            }

        }

        //Requester Accessor
        public bool ExitFlag
        {
            get 
            { 
                return exitFlag; 
            }
            set 
            { 
                exitFlag = value; 
            }
        }
        
        public void Wakeup()
        {
            // The handle is shared by all workers of this level, and an AutoResetEvent releases a
            // single waiter, so this wakes one of them, not necessarily this one.
            waitHandle.Set();
        }

        public WorkEvent GetNextPriorityRequest(Queue<WorkEvent> requestList)
        {
            // The unlocked count check avoids taking the lock when the queue looks empty; the
            // count is checked again inside the lock because another worker of the same level may
            // have taken the last request in between.
            if (requestList.Count > 0)
            {
                lock (requestList)
                {
                    if (requestList.Count > 0)
                    {
                        WorkEvent behaviorRequest = requestList.Dequeue();
                        behaviorRequest.StateEntity.State = WorkState.PROCESSING_STATE;

                        return behaviorRequest;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Enqueues under the queue's lock, then signals after releasing it. If several requests
        /// arrive before a worker wakes, the signal stays set only once, but nothing is lost
        /// because the worker keeps dequeuing until the queue is empty.
        /// </summary>
        private static void AddHighestPriorityRequest(WorkEvent behaviorRequest)
        {
            lock (highestPriorityRequests)
            {
                highestPriorityRequests.Enqueue(behaviorRequest);
            }

            highestPriorityWaitHandle.Set();
        }
        private static void AddAboveNormalPriorityRequest(WorkEvent behaviorRequest)
        {
            lock (aboveNormalPriorityRequests)
            {
                aboveNormalPriorityRequests.Enqueue(behaviorRequest);
            }

            aboveNormalPriorityWaitHandle.Set();
        }
        private static void AddNormalPriorityRequest(WorkEvent behaviorRequest)
        {
            lock (normalPriorityRequests)
            {
                normalPriorityRequests.Enqueue(behaviorRequest);
            }

            normalPriorityWaitHandle.Set();
        }
        private static void AddBelowNormalPriorityRequest(WorkEvent behaviorRequest)
        {
            lock (belowNormalPriorityRequests)
            {
                belowNormalPriorityRequests.Enqueue(behaviorRequest);
            }

            belowNormalPriorityWaitHandle.Set();
        }
        private static void AddLowestPriorityRequest(WorkEvent behaviorRequest)
        {
            lock (lowestPriorityRequests)
            {
                lowestPriorityRequests.Enqueue(behaviorRequest);
            }

            lowestPriorityWaitHandle.Set();
        }

        /// <summary>
        /// Nothing ranks above the highest level, so there is nothing to wait for.
        /// </summary>
        private void YieldHigh()
        {
        }

        /// <summary>
        /// Example: an above-normal worker on slot 2 spins while HighPriorityThreadActive[2] is
        /// true or any highest-priority request is queued, even one a worker on another slot will
        /// take. Sleep(0) gives up the rest of the time slice while spinning.
        /// </summary>
        private void YieldAboveNormal()
        {
            while (HighPriorityThreadActive[processor] || highestPriorityRequests.Count > 0)
            {
                Thread.Sleep(0);
            }
        }

        /// <summary>
        /// Same as YieldAboveNormal, also waiting on the above-normal level.
        /// </summary>
        private void YieldNormal()
        {
            while (HighPriorityThreadActive[processor] || highestPriorityRequests.Count > 0 || AboveNormalPriorityThreadActive[processor] || aboveNormalPriorityRequests.Count > 0)
            {
                Thread.Sleep(0);
            }
        }

        private void YieldBelowNormal()
        {
            while (HighPriorityThreadActive[processor] || highestPriorityRequests.Count > 0 || AboveNormalPriorityThreadActive[processor] || aboveNormalPriorityRequests.Count > 0 || NormalPriorityThreadActive[processor] || normalPriorityRequests.Count > 0)
            {
                Thread.Sleep(0);
            }
        }

        /// <summary>
        /// Waits on all four higher levels.
        /// </summary>
        private void YieldLowest()
        {
            while (HighPriorityThreadActive[processor] || highestPriorityRequests.Count > 0 || AboveNormalPriorityThreadActive[processor] || aboveNormalPriorityRequests.Count > 0 || NormalPriorityThreadActive[processor] || normalPriorityRequests.Count > 0 || BelowNormalPriorityThreadActive[processor] || belowNormalPriorityRequests.Count > 0)
            {
                Thread.Sleep(0);
            }
        }

        /// <summary>
        /// The activity setters record whether this level is busy on this worker's processor slot;
        /// lower levels on that slot read it while yielding.
        /// </summary>
        private void SetHighestActivity(bool a)
        {
            HighPriorityThreadActive[processor] = a;
        }

        private void SetAboveNormalActivity(bool a)
        {
            AboveNormalPriorityThreadActive[processor] = a;
        }

        private void SetNormalActivity(bool a)
        {
            NormalPriorityThreadActive[processor] = a;
        }

        private void SetBelowNormalActivity(bool a)
        {
            BelowNormalPriorityThreadActive[processor] = a;
        }

        private void SetLowestActivity(bool a)
        {
            LowestPriorityThreadActive[processor] = a;
        }

        /// <summary>
        /// The main loop of a worker thread. An exception ends the thread and is saved in
        /// ThreadException; the thread is marked idle and the request being run is marked complete
        /// so waiters are not held forever.
        /// </summary>
        public void ThreadRun()
        {
            // Declared outside the try so the catch block can mark the failing request complete.
            WorkEvent behaviorRequest = null;

            try
            {

                while (!exitFlag)
                {
                    behaviorRequest = GetNextPriorityRequest(workRequestList);

                    //If empty, wait for more work
                    if (behaviorRequest == null)
                    {
                        // Marked idle before blocking, so lower levels on this slot stop waiting
                        // on it while the queue is empty.
                        setThreadActivity(false);
                        waitHandle.WaitOne();
                    }
                    else
                    {
                        // Marked busy before yielding, so lower levels on this slot hold back
                        // while this request waits for higher levels and runs.
                        setThreadActivity(true);
                        // Waits for higher levels before starting. The same delegate is passed
                        // into Execute, so the request can wait again while it runs, and Complete
                        // follows only if Execute returns normally.
                        yield();

                        //Process Work Event
                        behaviorRequest.Execute(yield);
                        behaviorRequest.Complete();
                    }
                }

                // Reached only when exitFlag is set. An exit takes effect after the current
                // request finishes or, for a waiting worker, after Wakeup or a new request signals
                // the handle.
                setThreadActivity(false);

                //Flag finished, and clear queue
                lock (workRequestList)
                {
                    // Clears the queue shared by every worker of this level, so all pending
                    // requests of that level are dropped, not just this worker's.
                    workRequestList.Clear();
                }

                // DoneFlag stays false if the loop ends through an exception.
                doneFlag = true;
            }
            catch (Exception e)
            {
                ThreadException = e;
                // Marked idle, or lower levels on this processor would wait for it for ever.
                setThreadActivity(false);
                if (behaviorRequest != null) { behaviorRequest.StateEntity.State = Integrity.Work.WorkState.COMPLETE_STATE; }
            }
        }
    }

    
}
