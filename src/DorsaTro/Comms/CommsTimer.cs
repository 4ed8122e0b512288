/*
 * Wraps a System.Threading.Timer that, once Enabled is set true, raises ResponseTimerExpired after
 * ResponseTime milliseconds and again every ResponseTime milliseconds, until Enabled is set false
 * or the object is disposed. The event is raised from the timer's callback through
 * EventSource.TriggerSync. ResponseTime is read only when a timer is created, so a changed value
 * applies from the next enable.
 */
using System;

using System.Threading;

using DorsaTro.PELRETOThreading;

namespace DorsaTro.Comms
{
    public class CommsTimer : IDisposable
    {
        System.Threading.Timer timer = null;
        Int32 respTime;
        bool enabled = false;
        EventHandler<EventArgs> responseTimerExpired;


        /// <summary>
        /// Disposes the current timer, if one has been created, which stops further callbacks; used
        /// both when disabling and before a new timer is made.
        /// </summary>
        private void StopTimer()
        {
            if (this.timer != null)
            {
                this.timer.Dispose();
            }
        }

        void TimerTimedOut(Object stateInfo)
        {
            EventSource.TriggerSync<EventArgs>(responseTimerExpired, this, new System.EventArgs());
        }

        void EnableTimer()
        {
            // The running timer is disposed first so that re-enabling never leaves two timers
            // raising the event.
            StopTimer();

            // Create a timer that invokes TimerTimedOut after respTime milliseconds
            // and every respTime milliseconds thereafter.
             timer = new System.Threading.Timer(TimerTimedOut, null, respTime, respTime);
        }

        void SetEnabled(bool value)
        {
            enabled = value;

            // Setting true always builds a new timer, so enabling again restarts the countdown
            // from zero.
            if (this.enabled)
                this.EnableTimer();
            else
             this.StopTimer();
        }

        public CommsTimer(int ResponseTime)
        {
            this.respTime = ResponseTime;
        }

        /// <summary>
        /// Only an explicit Dispose call (disposing true) releases the timer; the finalizer passes
        /// false and does nothing.
        /// </summary>
        public void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.timer != null)
                {
                    this.timer.Dispose();
                }
            }

        }

        ~CommsTimer()
        {
            this.Dispose(false);
        }

        public Int32 ResponseTime
        {
            get { return respTime; }
            set { respTime = value; }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { SetEnabled(value); }
        }

        public event EventHandler<EventArgs> ResponseTimerExpired
        {
            add
            {
                responseTimerExpired += value;
            }
            remove
            {
                responseTimerExpired -= value;
            }
        }
        #region IDisposable Members

        public void Dispose()
        {
            GC.SuppressFinalize(this);
            Dispose(true);
        }

        #endregion
    }
}
