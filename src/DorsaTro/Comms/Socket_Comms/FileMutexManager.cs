/*
 * Keeps a process-wide table of locks, one per device and slave pair, each with an expiry time.
 * GrabMutex takes a lock only if the pair has none. An auto-clearing lock expires five seconds
 * after it was taken or last pinged by CheckAndPingMutex, while a lock without auto-clear holds
 * DateTime.MinValue and lasts until ReleaseMutex. A timer firing just after the lock time removes
 * expired entries and switches itself off once no expiring lock remains. All access to the table
 * and the timer goes through one lock object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Timer = System.Timers.Timer;

namespace DorsaTro.Comms.Socket_Comms
{
    public static class FileMutexManager
    {
        class GencomDeviceFileKey
        {
            private IGencomDevice device;
            private byte slaveID;

            public GencomDeviceFileKey(IGencomDevice device, byte slave)
            {
                this.device = device;
                this.slaveID = slave;
            }

            public override bool Equals(object obj)
            {
                GencomDeviceFileKey key = obj as GencomDeviceFileKey;

                if (key != null)
                {
                    // Equal only for the same device reference and the same slave ID.
                    return ((key.device == this.device) && (key.slaveID == this.slaveID));
                }

                return base.Equals(obj);
            }

            public override int GetHashCode()
            {
                // Hashes the device alone, so all slaves of one device share a bucket; equal keys
                // still hash alike because they share the device.
                return this.device.GetHashCode();
            }
        }
        private static TimeSpan MAX_LOCK_TIME;
        static FileMutexManager()
        {
            MAX_LOCK_TIME = TimeSpan.FromSeconds(5);
            mutexTok = new Dictionary<GencomDeviceFileKey, DateTime>();
            syncLock = new object();
            mutexTimer = new Timer();
            // Fires at 5050 ms, just after a lock that is not pinged has run out.
            mutexTimer.Interval = MAX_LOCK_TIME.TotalMilliseconds + 50;
            mutexTimer.Enabled = false;
            mutexTimer.Elapsed += MutexTimer_Elapsed;
        }

        private static void MutexTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            lock (syncLock)
            {
                bool timerActive = false;
                // Iterates over a copy of the keys so entries can be removed inside the loop.
                foreach (var pair in mutexTok.Keys.ToList())
                {
                    var deviceValue = mutexTok[pair];
                    // DateTime.MinValue marks a lock that never expires, so it is neither removed
                    // nor counted as keeping the timer running.
                    if (deviceValue != DateTime.MinValue && deviceValue < DateTime.Now)
                    {
                        mutexTok.Remove(pair);
                    }
                    else if (deviceValue != DateTime.MinValue)
                    {
                        timerActive = true;
                    }
                }
                // The timer stays on only while some expiring lock remains.
                mutexTimer.Enabled = timerActive;
            }
        }

        private static object syncLock;

        private static Dictionary<GencomDeviceFileKey, DateTime> mutexTok;
        private static Timer mutexTimer;

        public static bool GrabMutex(IGencomDevice device, byte slave, bool autoClear)
        {
            bool grabbed = false;
            lock (syncLock)
            {
                GencomDeviceFileKey key = new GencomDeviceFileKey(device, slave);

                if (!mutexTok.ContainsKey(key))
                {
                    // With autoClear, a grab at 10:00:00 expires at 10:00:05; without it the lock
                    // holds DateTime.MinValue.
                    DateTime time = (autoClear) ? DateTime.Now + MAX_LOCK_TIME : DateTime.MinValue;
                    mutexTok[key] = time;
                    grabbed = true;
                    if (autoClear)
                    {
                        mutexTimer.Enabled = true;
                    }
                }
            }
            return grabbed;
        }

        public static void ReleaseMutex(IGencomDevice device, byte slave)
        {
            lock (syncLock)
            {
                GencomDeviceFileKey key = new GencomDeviceFileKey(device, slave);

                // Releasing a pair that holds no lock does nothing.
                if (mutexTok.ContainsKey(key))
                {
                    mutexTok.Remove(key);
                }
            }

        }

        public static bool CheckAndPingMutex(IGencomDevice device, byte slave)
        {
            bool isValid = false;
            lock (syncLock)
            {
                GencomDeviceFileKey key = new GencomDeviceFileKey(device, slave);

                if (mutexTok.ContainsKey(key))
                {
                    isValid = true;
                    // Pushes expiry to five seconds from now; this also gives an expiry to a lock
                    // taken without auto-clear.
                    mutexTok[key] = DateTime.Now + MAX_LOCK_TIME;
                }
            }
            return isValid;
        }
    }
}
