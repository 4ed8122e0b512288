using DorsaTro.PELRETOThreading;

namespace DorsaTro.DesignEngine.ScadaComms
{
    /// <summary>
    /// This class is created for the purpose of making certain that all calls to the actual IGenCommReadFeedback interface members 
    /// take place on the same thread as the object that provides it.
    /// </summary>
    [System.ComponentModel.ToolboxItemAttribute(false)]
    public class GenCommReadFeedbackProxy :
        PELRETOThreading.ThreadBinder,
        IGenCommReadFeedback
    {


        #region Private Data

        private IGenCommReadFeedback mReceiver;

        #endregion

        /// <summary>
        /// The receiver is not checked for null here; a null receiver only shows up when Active is
        /// first read.
        /// </summary>
        public GenCommReadFeedbackProxy(IGenCommReadFeedback recv)
        {
            mReceiver = recv;
        }

        #region IGenCommReadFeedback Members


        public void RequestCompleted(object sender, GenCommReadResult data)
        {
            // Off the bound thread the call is passed back to this same method, so the Active
            // check and the receiver call below only run on the bound thread.
            if (InvokeRequired)
            {
                EventSource.Trigger<GenCommReadResult>(this.RequestCompleted, sender, data);                
            }
            else
            {
                // Results arriving after the receiver has gone inactive are dropped, not
                // delivered.
                if (Active)
                {
                    mReceiver.RequestCompleted(sender, data);
                }
            }
        }

        public void RequestFailed(object sender, GenCommReadRequest data, GenCommError errorState)
        {
            if (InvokeRequired)
            {
                // Failures are re-dispatched through Start rather than EventSource.Trigger, with
                // all three arguments passed on unchanged.
                this.Start<object, GenCommReadRequest, GenCommError>(this.RequestFailed, sender, data, errorState);
            }
            else
            {
                if (Active)
                {
                    mReceiver.RequestFailed(sender, data, errorState);
                }
            }
        }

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
