using System;

using DorsaTro.DesignEngine.ScadaComms;

namespace DorsaTro.Communications.CustomWrappers
{
	/// <summary>
	/// Stores a read request in a device independent manner.
	/// </summary>
	internal class ReadRequest
	{
        /// <summary>
        /// Backing store for the public <see cref="Request"/> property.
        /// </summary>
		private readonly GenCommReadRequest _request;
        /// <summary>
        /// <see cref="WeakReference"/> backing store for the public <see cref="Feedback"/> property.
        /// </summary>
		private readonly WeakReference _feedback;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadRequest"/> class with the specified request and
        /// callback.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="feedback"></param>
		public ReadRequest(GenCommReadRequest request, IGenCommReadFeedback feedback)
		{
			// The request is held strongly so that it can always be split up and answered.
			_request = request;
			// The feedback is held weakly, so a queued read does not keep its requester alive. A
			// callback that has been collected is skipped.
			_feedback = new WeakReference(feedback);
		}

        /// <summary>
        /// Gets the specific <see cref="DorsaTro.DesignEngine.ScadaComms.GenCommReadRequest"/> instance associated
        /// with this object.
        /// </summary>
		public GenCommReadRequest Request { get { return _request; } }

        /// <summary>
        /// Gets the weak reference to the callback object that should receive the results of the request.
        /// </summary>
		public WeakReference Feedback { get { return _feedback; } }
	}
}
