
/*
 * Write callbacks: both completion and failure receive the request, and failure also receives an
 * error; Active is read-only.
 */
namespace DorsaTro.DesignEngine.ScadaComms
{
    public interface IGenCommWriteFeedback
    {
        void RequestCompleted(object requester, GenCommWriteRequest request);

        void RequestFailed(object requester, GenCommWriteRequest request, GenCommError error);

        bool Active
        { get; }
    }
}
