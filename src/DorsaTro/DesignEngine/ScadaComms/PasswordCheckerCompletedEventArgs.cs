using System;

namespace DorsaTro.DesignEngine.ScadaComms
{
    /// <summary>
    /// How a PasswordChecker ended.
    /// </summary>
    public class PasswordCheckerCompletedEventArgs : EventArgs
    {
        private readonly PasswordChecker.State finalState;

        public PasswordCheckerCompletedEventArgs(PasswordChecker.State finalState)
        {
            this.finalState = finalState;
        }

        public PasswordChecker.State FinalState { get { return finalState; } }
    }
}
