using System;
using DorsaTro.Comms;
using DorsaTro.Exceptions;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.DesignEngine.ScadaComms
{
    /// <summary>
    /// Makes sure a module is open at an access level before it is written to, asking for a PIN
    /// when it is not.
    /// </summary>
    /// <remarks>
    /// <para><b>Registers</b> (one slave)</para>
    /// <list type="table">
    /// <item><term>0x8004 ACCESS LEVEL (read, 1 register)</term>
    /// <description>The highest level open now: 0 none, 1 level 1, 2 level 2 (control setpoints),
    /// 3 administrator. A module without a PIN reports 3. Opening a level opens those below it.</description></item>
    /// <item><term>0x8008-0x800B KEY (write, 4 registers)</term>
    /// <description>The PIN key (<see cref="GenCommWriteRequest.FileKeyRequest(ushort, ushort, ushort)"/>):
    /// 0x5000 plus the level wanted ('P', then the level), its complement, the PIN's high word,
    /// the PIN's low word. The module acknowledges every well formed PIN key, right PIN or wrong;
    /// a right PIN opens the level, a wrong one leaves ACCESS LEVEL as it was.</description></item>
    /// </list>
    /// <para><b>Sequence</b>: read ACCESS LEVEL; at or above the level wanted the check ends
    /// Unlocked. Otherwise PasswordRequired is raised and the checker waits for SendPassword, writes
    /// the PIN key, and reads ACCESS LEVEL again. After as many wrong PINs as the retries given it
    /// ends Locked. Each exchange waits the PINChecker time. A module that does not answer the
    /// first read, or refuses it (one without these registers), raises TimedOut (Completed with
    /// State.Timeout when nobody listens to TimedOut); one that stops answering later ends
    /// Completed with State.Timeout. Each check ends with exactly one of these events.</para>
    /// </remarks>
    public class PasswordChecker : IDisposable
    {
        /// <summary>
        /// The access level wanted; the values are those of the ACCESS LEVEL register.
        /// </summary>
        public enum PasswordStatus : ushort
        {
            LEVEL2 = 2,
            AdministratorLogin = 3
        }

        public enum State
        {
            Idle,
            Checking,
            WaitingForPassword,
            Unlocked,
            Locked,
            Timeout
        }

        private const ushort AccessLevelAddress = 0x8004;
        private const ushort PinKey = 0x5000;
        private const int DefaultRetries = 3;

        private readonly WorkerThread thread;
        private readonly BlockingModule blocker;
        private readonly PasswordStatus level;
        private readonly int retries;
        private readonly object stateLock = new object();
        private State state = State.Idle;
        private int attempts;
        private bool quit;
        private bool disposed;

        public event EventHandler<PasswordCheckerEventArgs> PasswordRequired;

        public event EventHandler<PasswordCheckerCompletedEventArgs> Completed;

        public event EventHandler<PasswordCheckerCompletedEventArgs> TimedOut;

        #region Constructor

        public PasswordChecker(GenCommModule module, PasswordStatus level)
            : this(module, level, DefaultRetries)
        {
        }

        /// <param name="retries">How many PINs may be tried before the check ends Locked.</param>
        public PasswordChecker(GenCommModule module, PasswordStatus level, int retries)
        {
            this.level = level;
            this.retries = retries;
            int timeout = CommsSettings.GetTimeout(module.CommsType, CommsSettings.TimerType.PINChecker, module.PELRETONetHybridComms);
            blocker = new BlockingModule(module, TimeSpan.FromMilliseconds(timeout));
            thread = new WorkerThread("Password Checker", true);
        }

        #endregion

        #region Public Methods

        public void Start()
        {
            lock (stateLock)
            {
                if (state != State.Idle)
                    throw new DSEException("A password check can only be started once.");
                state = State.Checking;
            }
            thread.Start(CheckAccessLevel);
        }

        /// <summary>
        /// Answers PasswordRequired with the PIN entered. Ignored when no PIN is awaited.
        /// </summary>
        public void SendPassword(int pin)
        {
            lock (stateLock)
            {
                if (state != State.WaitingForPassword || disposed)
                    return;
                state = State.Checking;
            }
            thread.Start<int>(WritePin, pin);
        }

        public void Dispose()
        {
            disposed = true;
            blocker.Dispose();
            Quit();
            thread.Dispose();
        }

        #endregion

        #region Thread Methods

        private void CheckAccessLevel()
        {
            GenCommReadResult result = blocker.ReadRegistersImmediate(new GenCommReadRequest(AccessLevelAddress, 1, false));
            if (result == null || result.Values.Count < 1)
            {
                End(State.Timeout);
            }
            else if (result.Values[0] >= (ushort)level)
            {
                End(State.Unlocked);
            }
            else if (attempts >= retries)
            {
                End(State.Locked);
            }
            else
            {
                lock (stateLock)
                {
                    state = State.WaitingForPassword;
                }
                if (!disposed)
                    EventSource.Trigger(PasswordRequired, this, new PasswordCheckerEventArgs());
            }
        }

        private void WritePin(int pin)
        {
            ++attempts;
            if (blocker.WriteRegistersImmediate(GenCommWriteRequest.FileKeyRequest((ushort)(PinKey | (ushort)level), (ushort)(pin >> 16), (ushort)pin)))
                CheckAccessLevel();
            else
                End(State.Timeout);
        }

        private void End(State final)
        {
            lock (stateLock)
            {
                state = final;
            }
            if (!disposed)
            {
                PasswordCheckerCompletedEventArgs args = new PasswordCheckerCompletedEventArgs(final);
                if (final == State.Timeout && attempts == 0 && TimedOut != null)
                    EventSource.Trigger(TimedOut, this, args);
                else
                    EventSource.Trigger(Completed, this, args);
            }
            Quit();
        }

        private void Quit()
        {
            lock (stateLock)
            {
                if (quit)
                    return;
                quit = true;
            }
            thread.Quit();
        }

        #endregion
    }
}
