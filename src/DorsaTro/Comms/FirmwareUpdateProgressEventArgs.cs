/*
 * Event arguments that carry one int, the percent given to the constructor.
 */
namespace DorsaTro.Comms
{
  public class FirmwareUpdateProgressEventArgs : EventArgs<int>
  {
    public FirmwareUpdateProgressEventArgs(int percent) : base(percent) 
    {
    }
  }
}
