using System;

using DorsaTro.DesignEngine.ScadaComms;

namespace DorsaTro.Communications.CustomWrappers
{
	/// <summary>
	/// Represents the information retained by the write manager for the specified request.
	/// </summary>
	internal class WriteRequest
	{
        /// <summary>
        /// The <see cref="GenCommWriteRequest"/> object that is being written.
        /// </summary>
		private readonly GenCommWriteRequest _request;

        /// <summary>
        /// A <see cref="IGenCommWriteFeedback"/> (by definition) object that should be informed when the object completes its request.
        /// </summary>
		private readonly WeakReference _feedback;

        /// <summary>
        /// Initializes a new instance of the <see cref="WriteRequest"/> class with the specified request and
        /// callback.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="feedback"></param>
		public WriteRequest(GenCommWriteRequest request, IGenCommWriteFeedback feedback)
		{
			// The request is held strongly until the write finishes.
			_request = request;
			// The feedback is held weakly, so a write that is still pending does not keep its
			// requester alive.
			_feedback = new WeakReference(feedback);
		}

        /// <summary>
        /// Gets the specific <see cref="DorsaTro.DesignEngine.ScadaComms.GenCommWriteRequest"/> instance associated
        /// with this object.
        /// </summary>
		public GenCommWriteRequest Request { get { return _request; } }

        /// <summary>
        /// Gets the weak reference to the callback object that should receive the results of the request.
        /// </summary>
		public WeakReference Feedback { get { return _feedback; } }
	}
}
