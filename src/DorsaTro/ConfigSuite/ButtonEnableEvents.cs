/*
 * Event data holding two readonly flags that say whether next and back are enabled.
 */
using System;

namespace DorsaTro.ConfigSuite
{
    public class ButtonEnableEvents: EventArgs
    {
        public readonly Boolean NextEnabled;
        public readonly Boolean BackEnabled;

        /// <summary>
        /// Both flags are fixed here and cannot change afterwards.
        /// </summary>
        public ButtonEnableEvents(Boolean nextEnabled, Boolean backEnabled)
        {
            this.NextEnabled = nextEnabled;
            this.BackEnabled = backEnabled;
        }


    }
}
