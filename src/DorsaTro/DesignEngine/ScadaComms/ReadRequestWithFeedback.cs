/*
 * Pairs a gencomm read request with a weak reference to its feedback object, so queued requests do
 * not keep the requester alive; PollProcessor.DecodeResults skips pairs whose feedback has been
 * collected or is inactive.
 */
using System;
using DorsaTro.Comms;

namespace DorsaTro.DesignEngine.ScadaComms
{
    /// <summary>
    /// container that stores gencomm read + the feedback object
    /// </summary>
    public class ReadRequestWithFeedback
    {
        private readonly GenCommReadRequest request;
        private readonly WeakReference feedback;

        public ReadRequestWithFeedback(GenCommReadRequest request, IGenCommReadFeedback feedback)
        {
            this.request = request;
            this.feedback = new WeakReference(feedback);
        }

        public GenCommReadRequest Request
        {
            get { return request; }
        }

        public WeakReference Feedback
        {
            get { return feedback; }
        }
    }
}
