/*
 * Runs a caller-supplied action once when a set time passes without the timeout being reset or
 * disabled. EnableTimeout arms a single-shot timer, ResetTimeout restarts it and DisableTimeout
 * stops it. Each of these locks on the timer and checks the timerEnabled flag, and the tick
 * handler runs the action only while that flag is set.
 */
using System.Timers;
using DorsaTro.PELRETOThreading;
using System;



namespace DorsaTro.Comms
{
    public class SimpleTimeoutCheck : IDisposable
    {
        /// <summary>
        /// Tracks whether the timer is armed, so a second EnableTimeout call keeps the first
        /// interval.
        /// </summary>
        private bool timerEnabled;

        private Action _personalizedAction;
        private System.Timers.Timer _tmrTimeout;

        public SimpleTimeoutCheck(Action personalizedAction)
        {
            _tmrTimeout = new System.Timers.Timer();
            _personalizedAction = personalizedAction;

            _tmrTimeout.AutoReset = false; /// only 1 event
            _tmrTimeout.Elapsed += TimerEventSurrogate.For(TmrTimeoutTick);
        }

        public void DisableTimeout()
        {
            lock (_tmrTimeout)
            {
                if (timerEnabled)
                {                    
                    _tmrTimeout.Stop();
                    timerEnabled = false;
                }
            }
        }

        public void Dispose()
        {
            /// Remove event.
            _tmrTimeout.Elapsed -= TimerEventSurrogate.For(TmrTimeoutTick);
        }

        public void EnableTimeout(int miliSeconds)
        {
            /// Code to ensure thread safety.
            lock (_tmrTimeout)
            {
                if (!timerEnabled)
                {
                    // Interval is in milliseconds; for example, 500 fires about half a second
                    // after Start.
                    _tmrTimeout.Interval = miliSeconds;
                    _tmrTimeout.Start();
                    timerEnabled = true;
                }
            }
        }

        /// <summary>
        /// Timeout that should be reseted after each received / sent command.
        /// </summary>
        public void ResetTimeout()
        {
            lock (_tmrTimeout)
            {
                if (timerEnabled)
                {
                    // Stopping and then starting restarts the countdown from the full interval.
                    _tmrTimeout.Stop();
                    _tmrTimeout.Start();
                }
            }
        }

        public void TmrTimeoutTick(object sender, EventArgs e)
        {
            // A tick that arrives after DisableTimeout has cleared the flag is ignored.
            if (timerEnabled)
            {
                _personalizedAction();
            }
        }
    }
}
