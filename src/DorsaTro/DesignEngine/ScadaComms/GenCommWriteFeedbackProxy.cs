using DorsaTro.PELRETOThreading;

namespace DorsaTro.DesignEngine.ScadaComms
{
    /// <summary>
    /// This class is created for the purpose of making certain that all calls to the actual IGenCommWriteFeedback interface members 
    /// take place on the same thread as the object that provides it.
    /// </summary>
    [System.ComponentModel.ToolboxItemAttribute(false)]
    public class GenCommWriteFeedbackProxy :
        PELRETOThreading.ThreadBinder,
        IGenCommWriteFeedback
    {


        #region Private Data

        private IGenCommWriteFeedback mReceiver;

        #endregion

        public GenCommWriteFeedbackProxy(IGenCommWriteFeedback recv)
        {
            mReceiver = recv;
        }

        #region IGenCommWriteFeedback Members


        public void RequestCompleted(object sender, GenCommWriteRequest data)
        {
            // As with reads, the call re-enters this method on the bound thread before the
            // receiver is touched.
            if (InvokeRequired)
            {
                EventSource.Trigger<GenCommWriteRequest>(this.RequestCompleted, sender, data);
            }
            else
            {
                // A write that completes after the receiver has gone inactive is silently
                // discarded.
                if (Active)
                {
                    mReceiver.RequestCompleted(sender, data);
                }
            }
        }

        public void RequestFailed(object sender, GenCommWriteRequest data, GenCommError errorState)
        {
            if (InvokeRequired)
            {
                // Failure goes through Start with sender, request and error state passed on as
                // given.
                this.Start<object, GenCommWriteRequest, GenCommError>(this.RequestFailed, sender, data, errorState);
            }
            else
            {
                if (Active)
                {
                    mReceiver.RequestFailed(sender, data, errorState);
                }
            }
        }

        /// <summary>
        /// Reflects the receiver's state on every read, so delivery follows the receiver going
        /// inactive without any state being kept here.
        /// </summary>
        public bool Active
        {
            get
            {
                return mReceiver.Active;
            }
        }
        #endregion
    }
}
