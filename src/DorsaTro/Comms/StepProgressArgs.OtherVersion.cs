/*
 * Event data holding a progress percentage as a double, fixed at construction.
 */
using System;

namespace DorsaTro.Comms
{
    public class StepProgressArgs : EventArgs
    {
        public StepProgressArgs(double percentage)
        {
            Percentage = percentage;
        }
        public double Percentage { get; private set; }
    }
}
