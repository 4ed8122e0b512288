using DorsaTro.Comms;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.Communications.CustomWrappers
{
	/// <summary>
	/// Handles the execution of a write operation in a <see cref="WordArrayCommHandler"/>.
	/// </summary>
	internal class WriteManager : ModuleTransaction
	{
        /// <summary>
        /// Formats and stores the original request.
        /// </summary>
		private WriteRequest _request;

        /// <summary>
        /// Initializes a new instance of the <see cref="WriteManager"/> class.
        /// </summary>
        /// <param name="module"></param>
        /// <param name="request"></param>
        /// <param name="feedback"></param>
		public WriteManager(GenCommModule module, GenCommWriteRequest request, IGenCommWriteFeedback feedback) : base(module)
		{
			// Each manager carries out exactly one write and then unregisters itself.
			_request = new WriteRequest(request, feedback);
		}

		/// <summary>
		/// Either initiates or restarts the communications.
		/// </summary>
		protected internal override void Start()
		{
			CheckInDeviceThread();
			// Resume calls this too, so after a suspend the whole write is sent again from the
			// start.
			Module.do_writeRegisters(this, _request.Request.StartAddress, new WordArray(_request.Request.Values));
		}

        /// <summary>
        /// Indicates that a write operation has failed.
        /// </summary>
        /// <param name="errorCode"></param>
		protected internal override void WriteFailed(GenCommError errorCode)
		{
			CheckInDeviceThread();
			// The manager unregisters before the callback, so a write failure is never retried.
			onCompleteOperation();
			IGenCommWriteFeedback feedback = _request.Feedback.Target as IGenCommWriteFeedback;

			if (feedback != null && feedback.Active)
			{
				feedback.RequestFailed(Module, _request.Request, errorCode);
			}
		}
		
        /// <summary>
        /// Indicates that a write operation has succeeded.
        /// </summary>
		protected internal override void WriteSuccess()
		{
			CheckInDeviceThread();
			// The manager unregisters before the callback, so a new operation can begin from
			// within it.
			onCompleteOperation();
			IGenCommWriteFeedback feedback = _request.Feedback.Target as IGenCommWriteFeedback;

			if (feedback != null && feedback.Active)
			{
				feedback.RequestCompleted(Module, _request.Request);
			}
		}

        /// <summary>
        /// Invokes <see cref="Start"/> as a pass-through function.
        /// </summary>
		protected internal override void Resume()
		{
			CheckInDeviceThread();
			Start();
		}

        /// <summary>
        /// Does nothing.
        /// </summary>
        /// <param name="errorCode"></param>
		protected internal override void ReadFailed(GenCommError errorCode)
		{
		}

        /// <summary>
        /// Does nothing.
        /// </summary>
        /// <param name="data"></param>
		protected internal override void ReadSuccess(WordArray data)
		{
		}

        /// <summary>
        /// Does nothing.
        /// </summary>
		protected internal override void Suspend()
		{
		}

        /// <summary>
        /// Removes this helper from the module, after which it gets no more callbacks.
        /// </summary>
        private void onCompleteOperation()
        {
            Module.SafelyRemoveOperation(this);
        }
	}
}
