/*
 * Event data for DigitalInputNamer.Updated: the alarm ID, the page the name belongs to and the
 * resolved description, all fixed at construction.
 */
namespace DorsaTro.DesignEngine.NodeNetwork
{
    using System;

    public class DigitalInputNameUpdateArgs : EventArgs
    {
        public readonly int AlarmID;
        public readonly string Description;
        public readonly byte Page;

        public DigitalInputNameUpdateArgs(int alarmID, byte page, string description)
        {
            this.AlarmID = alarmID;
            this.Page = page;
            this.Description = description;
        }
    }
}
