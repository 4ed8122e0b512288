
/*
 * Read callbacks: completion receives the result, while failure receives the request and an error;
 * Active is read-only.
 */
namespace DorsaTro.DesignEngine.ScadaComms
{
    public interface IGenCommReadFeedback
    {
        void RequestCompleted(object requester, GenCommReadResult result);

        void RequestFailed(object requester, GenCommReadRequest request, GenCommError error);

        bool Active
        { get; }
    }
}
