using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

using DorsaTro.Common.Utils;
using DorsaTro.Common.Factories;

namespace DorsaTro.PELRETOThreading
{
    /// <summary>
    /// Thread binder that initialises itself when it is constructed.
    /// </summary>
    public class ThreadBinder : ThreadBinderBase
    {
        /// <summary>
        /// Initialise comes from ThreadBinderBase, so constructing a binder is enough to run its
        /// setup on the constructing thread.
        /// </summary>
        public ThreadBinder() : base()
        {
            Initialise();
        }
    }

    public class WrongThreadException : Exception
    {
        public WrongThreadException(string message) : base(message) { }
    }

    /// <summary>
    /// A utility class for checking whether a thread is the expected one or not.
    /// </summary>
    public class ThreadChecker
    {
        System.Threading.Thread _expectedThread;

        /// <summary>
        /// With no argument, the thread that constructs the checker becomes the expected one.
        /// </summary>
        public ThreadChecker()
            : this(System.Threading.Thread.CurrentThread)
        {
        }

        public ThreadChecker(System.Threading.Thread expected)
        {
            _expectedThread = expected;
        }

        public bool OnExpectedThread()
        {
            // Reference comparison, so a checker built with a null thread never matches any
            // running thread.
            return System.Threading.Thread.CurrentThread == _expectedThread;
        }

        /// <summary>
        /// Get the thread object we are expecting.
        /// </summary>
        public System.Threading.Thread ExpectedThread { get { return _expectedThread; } }

        /// <summary>
        /// Checks that we are on the expected thread (this object was created on).
        /// </summary>
        /// <exception cref="WrongThreadException">Thrown if not on the expected thread.</exception>
        public void Check()
        {
            Check(_expectedThread);
        }

        /// <summary>
        /// Checks that we are NOT on the expected thread.
        /// </summary>
        public void CheckNot()
        {
            CheckNot(_expectedThread);
        }

        /// <summary>
        /// Checks that we are on the expected thread (this object was created on).
        /// </summary>
        /// <exception cref="WrongThreadException">Thrown if not on the expected thread.</exception>
        public static void Check(System.Threading.Thread expected)
        {
            System.Threading.Thread current = System.Threading.Thread.CurrentThread;

            // Throws on the first mismatch; the message names both threads so a log shows which
            // call crossed over.
            if (current != expected)
            {
                throw new WrongThreadException(String.Format(ThreadMsgStrings.WRONG_THREAD_EXPECTED_CALL_STRING,
                    ThreadName(expected), ThreadName(current)));
            }
        }

        /// <summary>
        /// Checks that we are NOT on the thread specified.
        /// </summary>
        /// <exception cref="WrongThreadException">Thrown if on the thread.</exception>
        public static void CheckNot(System.Threading.Thread offLimits)
        {
            System.Threading.Thread current = System.Threading.Thread.CurrentThread;

            if (current == offLimits)
            {
                throw new WrongThreadException(String.Format(ThreadMsgStrings.WRONG_THREAD_NOT_EXPECTED,
                    ThreadName(current)));
            }
        }

        static string ThreadName(System.Threading.Thread current)
        {
            // Unnamed threads fall back to a fixed message string rather than an empty name in the
            // error text.
            if (!String.IsNullOrEmpty(current.Name))
                return current.Name;

            return ThreadMsgStrings.ERROR_NAMING_THREAD;
        }
    }


    public static class ThreadUtils
    {
        public delegate void VoidDelegate(); // useful to avoid polluting namespaces with WindowsForms or other dependancies just for the sake of a delegate.

        private delegate void PostDelegate(ISynchronizeInvoke ctl, Delegate d, params object[] args);

        public static List<Thread> OverrideForMainThread = new List<Thread>();

        /// <summary>
        /// Post onto a GUI event queue, without waiting for execution to happen.
        /// </summary>
        public static void PostOntoGUIQueue(ISynchronizeInvoke ctl, Delegate d, params object[] args)
        {
            // The lambda ignores its own parameters and uses the captured ctl, d and args.
            PostDelegate anon = delegate(ISynchronizeInvoke ictl, Delegate id, object[] iargs) { ctl.BeginInvoke(d, args); };
            var asynch = anon.BeginInvoke(ctl, d, args, null, null);
            // EndInvoke blocks the caller until the BeginInvoke onto ctl has been queued, though
            // not until d itself has run.
            anon.EndInvoke(asynch);
        }

        /// <summary>
        /// Post onto a GUI event queue, without waiting for execution to happen.
        /// </summary>
        public static void PostOntoGUIQueue(ISynchronizeInvoke ctl, Delegate d)
        {
            // The null goes in as the whole params array, so d is posted with no arguments.
            PostOntoGUIQueue(ctl, d, null);
        }

        /// <summary>
        /// Invoke a call on a remote thread, giving up if the target thread is no longer alive.
        /// </summary>
        public static object InvokeWithTimeout(Thread t, ISynchronizeInvoke ctl, Delegate d, params object[] args)
        {
            var asynch = ctl.BeginInvoke(d, args);

            bool timedOut = false;
            // A call already completed, for example one run inline on the target thread, skips the
            // wait loop.
            if (asynch.IsCompleted == false)
            {
                timedOut = true;
                while (timedOut)
                {
                    // A null thread means no liveness check, so the loop waits in 500 ms slices
                    // until the call completes.
                    if (t == null || t.IsAlive)
                        timedOut = !asynch.AsyncWaitHandle.WaitOne(500, false);
                    else
                    {
                        Logger.Instance.Log(Logger.Level.Warning, "Aborting invokation as target thread may have died");
                        // Leaving with timedOut still true makes the method return null without
                        // calling EndInvoke.
                        break;
                    }
                }
            }

            object ret = null;

            // Only a completed call is ended, so exceptions thrown by d surface here and nowhere
            // else.
            if(!timedOut)
                ret = ctl.EndInvoke(asynch);

            return ret;
        }

        /// <summary>
        /// Records the current thread as the main thread, if none is set yet.
        /// </summary>
        public static void Initialise()
        {
            // First caller wins; later calls from other threads leave the recorded main thread
            // unchanged.
            if (m_MainThread == null)
                m_MainThread = Thread.CurrentThread;
        }

        static Thread m_MainThread = null;



        /// <summary>
        /// the main thread - the one on which the program started
        /// </summary>
        public static Thread MainThread { get { if (m_MainThread == null) throw new Exception(ThreadMsgStrings.THREAD_BINDER_NULL); return m_MainThread; } }


        /// <summary>
        /// Returns true if we are on one of the threads defined as a main thread in the main thread override list. 
        /// Useful when switching into unit test mode.
        /// </summary>
        public static bool OnOverriddenMainThread { get { return OverrideForMainThread.Contains(Thread.CurrentThread); } }

        /// <summary>
        /// Returns true if we are on the main thread.
        /// </summary>
        public static bool OnMainThread
        {
            get
            {
                // Threads in the override list count as main whether or not Initialise has run.
                if (OnOverriddenMainThread)
                    return true;

                // Before Initialise this compares against null and so is always false.
                return m_MainThread == Thread.CurrentThread;
            }
        }
    }

    public class ThreadAlreadyQuitException : Exception
    {
        public ThreadAlreadyQuitException() { }
    }
}
