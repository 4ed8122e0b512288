/*
 * Channel with a dial number and an auto-answer flag, which connects or hangs up either separately
 * or through one boolean call.
 */
namespace DorsaTro.Comms.Modem
{
    public interface IModemChannel : ICommsChannel
    {
        string NumberToDial { get; set; }

        bool AutoAnswer { get; set; }

        void Hangup ();

        void Connect ();

        void ConnectOrHangup (bool connect);
    }
}
