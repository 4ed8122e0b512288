using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using DorsaTro.Comms;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.PELRETOThreading;
using DorsaTro.Exceptions;
using System.Threading;
using DorsaTro.Communications.CustomWrappers;
using DorsaTro.DesignEngine;

namespace DorsaTro.Communications.DeviceUsage
{
	/// <summary>
	/// Helper for the <see cref="WordArrayCommHandler"/> class from the Standard project.  Combines the read requests
	/// that it receives into as few register reads as possible and returns the results to each requester.
	/// </summary>
	internal class DeviceManager : ModuleTransaction
	{
		#region This section contains code that monitors when the module changes between not busy and busy
		/// <summary>
		/// Count of batches started but not yet answered or failed, shared by every DeviceManager
		/// instance. It goes back to zero only when each checkStartOperation increment has been
		/// matched by a checkEndOperation call.
		/// </summary>
		private static int _numDoing = 0;
		private static object _lockObject = new object();
		private static event EventHandler<EventArgs> NotBusyTrigger;

		/// <summary>
		/// Returns true when nothing was outstanding. With doIncrement true the count is raised
		/// only in that case, so a caller that gets false must not call checkEndOperation until it
		/// has counted itself later with doIncrement false.
		/// </summary>
		private static bool checkStartOperation(GenCommModule module, bool doIncrement)
		{
			lock (_lockObject)
			{
				bool wasNotBusy = _numDoing == 0;

				if (wasNotBusy || !doIncrement) _numDoing++;

				return wasNotBusy;
			}
		}

		/// <summary>
		/// When the count drops to zero, NotBusyTrigger fires while the lock is still held, so
		/// every subscribed manager runs its handler inside this lock.
		/// </summary>
		private static void checkEndOperation(GenCommModule module)
		{
			lock (_lockObject)
			{
				_numDoing--;

				if (_numDoing == 0) EventSource.Trigger(NotBusyTrigger, null, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Indicates that all combined reads have been sent and answered
		/// </summary>
		public event EventHandler<EventArgs> ReadComplete;
		#endregion

		#region Store the requests
		/// <summary>
		/// On the device thread, represents the requests and feedbacks that are waiting to be handled
		/// </summary>
		private List<ReadRequest> _requests = new List<ReadRequest>();

		/// <summary>
		/// On the device thread, represents the requests and feedbacks that are being processed now
		/// </summary>
		private List<ReadRequest> _doingRequests = new List<ReadRequest>();

		/// <summary>
		/// Represents the combined addresses that are to be called on next to determine what the values of the quantities
		/// are
		/// </summary>
		/// <remarks>This is written in <see cref="sortAndCombine"/>, but read from <see cref="ReadSuccess"/>
		/// and <see cref="ReadFailed"/></remarks>
		private List<GenCommAddress> _nextRequests = new List<GenCommAddress>();
		/// <summary>
		/// One entry for each successful combined read, added in the same order as _nextRequests.
		/// constructResponse depends on this ascending order.
		/// </summary>
		private List<ArrayReadResult> _responses = new List<ArrayReadResult>();
		/// <summary>
		/// List of events for which to trigger read completion.
		/// </summary>
		private List<EventWaitHandle> _doneEvents = new List<EventWaitHandle>();

		/// <summary>
		/// Indicates whether or not we are currently in the process of looking at the <see cref="_doingRequests"/> to find
		/// out which callbacks should be answered from <see cref="_responses"/>
		/// </summary>
		private bool _isConstructingResponses = false;
		/// <summary>
		/// Set when another batch was already outstanding as this one was combined. While it is
		/// set, checkNextSend does not send, and device_BatchComplete clears it once the shared
		/// count reaches zero.
		/// </summary>
		private bool _doReadAfterCurrent = false;

		/// <summary>
		/// Indicates that the answer to the outstanding read operation must not be matched against <see cref="_nextRequests"/>.
		/// If set, the matching <see cref="GenCommAddress"/> will not be removed from the collection.
		/// </summary>
		private bool _checkConstruction = false;
		private ThreadBinder _threadBinder = new ThreadBinder();
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceManager"/> class.
		/// </summary>
		public DeviceManager(GenCommModule module) : base(module)
		{
			// Both the Dead comms state and a device close lead to device_CommsDied, which fails
			// the batch in progress.
			module.CommsStateChanged += EventSurrogate<ModuleCommsStateArgs>.For(device_CommsStateChanged);
			module.Device.DeviceClosed += EventSurrogate<EventArgs>.For(device_DeviceClosed);
			// This trigger activates when no module is busy any more, so that we can try to issue a new request.
			NotBusyTrigger += EventSurrogate<EventArgs>.For(device_BatchComplete);
		}

		/// <summary>
		/// Must be called on the device thread. The request waits in _requests until the next batch
		/// is combined, so it is never merged into a batch that is already being read.
		/// </summary>
		public void issueRead(GenCommReadRequest request, IGenCommReadFeedback feedback)
		{
			CheckInDeviceThread();

			// We do two things here, first add the request/feedback combination to the list
			_requests.Add(new ReadRequest(request, feedback));

			// Second, call our fast routine to add the next search command in if necessary
			checkNextSend();
		}

		/// <summary>
		/// Adds a <see cref="EventWaitHandle"/> to the list of items to be signaled when a read is done.
		/// </summary>
		/// <param name="item"></param>
		public void addDone(EventWaitHandle item)
		{
			lock (_doneEvents)
			{
				_doneEvents.Add(item);
			}
		}

		/// <summary>Indicates that we have received a successful read of some data on the device thread.</summary>
		/// <param name="data"></param>
		protected internal override void ReadSuccess(WordArray data)
		{
			CheckInDeviceThread();

			// When this is set, the answer belongs to a read that was made before comms died.
			// _nextRequests has already been cleared, so nothing is matched against it and only
			// the flag is reset.
			if (!_checkConstruction)
			{
				// If we are in the "executing on combined requests" phase, then do a batch update.
				GenCommAddress request = _nextRequests[0];

				// Responses are matched to _nextRequests[0] by position alone, so a count mismatch
				// means the order is lost. That is treated as fatal rather than guessed around.
				if (request.RegisterCount != data.Count) throw new DSEException("Internal: Data size for should match the number of requests");

				ArrayReadResult result = new ArrayReadResult(request.StartAddress, data);

				_nextRequests.RemoveAt(0);
				_responses.Add(result);
			}

			_checkConstruction = false;

			checkNextSend();
		}

		/// <summary>Indicates that we have received a failed read from a device</summary>
		/// <param name="errorCode"></param>
		protected internal override void ReadFailed(GenCommError errorCode)
		{
			CheckInDeviceThread();

			if (!_checkConstruction)
			{
				// A failed range is dropped without a response. Every requester that overlaps it
				// then fails in constructResponse, because its registers are never filled.
				_nextRequests.RemoveAt(0);
			}

			_checkConstruction = false;

			checkNextSend();
		}

        /// <summary>
        /// Indicates that the later portions of a comms sequence should be resumed.
        /// </summary>
		protected internal override void Resume()
		{
			CheckInDeviceThread();
			checkNextSend();
        }

        /// <summary>
        /// Starts the comms sequence.
        /// </summary>
		protected internal override void Start()
		{
			CheckInDeviceThread();
			checkNextSend();
		}

		/// <summary>
		/// Suspends the comms sequence.
		/// </summary>
		protected internal override void Suspend()
		{
			CheckInDeviceThread();
		}

		/// <summary>
		/// Does nothing.
		/// </summary>
		/// <param name="errorCode"></param>
		protected internal override void WriteFailed(GenCommError errorCode)
		{
		}

		/// <summary>
		/// Does nothing.
		/// </summary>
		protected internal override void WriteSuccess()
		{
		}
		#region Combination
		/// <summary>
		/// Invoked through the thread binder to combine the waiting requests and send the first of them.
		/// </summary>
		private void startNextBatch()
		{
			// Runs later through the thread binder, so these conditions are checked again. Nothing
			// is combined while a batch is being answered or while the module is busy.
			if (Module.is_active_hook(this) && !Module.IsBusy && !_isConstructingResponses && _requests.Count > 0)
			{
				sortAndCombine();
				checkNextSend();
			}
		}

		/// <summary>
		/// Constructs the <see cref="_nextRequests"/> list from the <see cref="_requests"/> waiting list.
		/// </summary>
		private void sortAndCombine()
		{
			CheckInDeviceThread();
			_nextRequests = new List<GenCommAddress>();
			_responses.Clear();
			_doingRequests.Clear();

			// Combine:  The idea here is to coalesce multiple entities so that we can do just a single request and then
			// re-apply the data to find out which ones came in.
			if (_requests.Count > 0)
			{
				// The waiting list object itself becomes the batch and _requests is given a new
				// list. Requests that arrive from now on go to the next batch.
				_doingRequests = _requests;

				foreach (ReadRequest req in _doingRequests)
				{
					// The format string has only {0} and {1}, so the register count and slave id
					// arguments are not printed.
					CommsLogger.WriteLine("Request {0} dup {1} size", req.Request.StartAddress, AddressFormat.ToHex(req.Request.StartAddress),
						req.Request.RegisterCount, Module.SlaveId);
				}

				// Sorting by start address is what lets combineWithCurrent merge in a single pass,
				// and what makes addNextRequest see ascending addresses.
				_doingRequests.Sort(compare);

				_requests = new List<ReadRequest>();

				GenCommReadRequest currentReadRequest = null;

				foreach (ReadRequest request in _doingRequests)
				{
					currentReadRequest = combineWithCurrent(currentReadRequest, request.Request);
				}

				// The last partly built range is flushed here. A null value, when there are no
				// requests, is ignored by addNextRequest.
				addNextRequest(currentReadRequest);

				// Only the first manager to start a batch while no batch is outstanding sends
				// straight away. The others wait for NotBusyTrigger.
				_doReadAfterCurrent = !checkStartOperation(Module, true);
			}
		}

		/// <summary>
		/// Takes a request, which may be larger than 125, and ensures that each resulting request must be &lt;= 125 registers.
		/// </summary>
		/// <param name="req"></param>
		/// <returns></returns>
		private GenCommReadRequest splitIfNecessary(GenCommReadRequest req)
		{
			// If this is a multi-page read request, fix it by calling ourselves recursively on the components
			ushort pageEnd = (ushort)(req.StartAddress | 255);

			// Enforce the maximum of 125 registers to read
			int endAddress = req.StartAddress + 125 - 1;
			// The read ends at whichever comes first, the end of the 256-register page or 125
			// registers. For example, a start of 0x01F0 gives a page end of 0x01FF, which is 16
			// registers, so the first part is 0x01F0..0x01FF.
			ushort wholePageEnd = (ushort)Math.Min(pageEnd, endAddress);

			if (req.EndAddress > wholePageEnd)
			{
				// A request that is not splittable and is too long, or crosses a page, cannot be
				// broken up, so it is rejected.
				if (!req.Splittable) throw new DSEException("Requests that cross page itself, or do not fit in the 125 byte limit, must be splittable");

				// Add the first part to completion
				addNextRequest(new GenCommReadRequest(req.StartAddress, wholePageEnd - req.StartAddress + 1, false));

				// Add the second by recursively calling ourselves again.
				ushort nextStart = (ushort)(wholePageEnd + 1);
				// The remainder starts on the next page or the next 125-register block. Recursion
				// repeats until the remaining piece fits, and that piece is returned to be
				// combined with what follows.
				return splitIfNecessary(new GenCommReadRequest(nextStart, req.EndAddress - nextStart + 1,
					(byte)(req.EndAddress & 0xFF), true));
			}
			else
			{
				// Otherwise, just return the existing one
				return req;
			}
		}

		/// <summary>
		/// Combines a single request with the current request.  The general idea here is to attempt to coalesce
		/// multiple requests.
		/// </summary>
		/// <param name="currentReadRequest"></param>
		private GenCommReadRequest combineWithCurrent(GenCommReadRequest currentReadRequest, GenCommReadRequest request)
		{
			// Each branch except the last closes the current range and starts a new one from
			// request. Any finished pieces are pushed in ascending order through addNextRequest.
			GenCommReadRequest rv;

			// Check to see if our Range becomes too large.  If it does, we were wrong about the size of the request
			// and have to do a range.
			if (currentReadRequest == null || currentReadRequest.Individual || request.Individual)
			{
				// We are the only request for this read.  Make sure that we do not cross page boundaries.
				addNextRequest(currentReadRequest);

				// Individual requests, and the first request of a batch, are never merged with a
				// neighbour.
				rv = splitIfNecessary(request);
			}
			else if (request.StartPage != currentReadRequest.StartPage)
			{
				// End the current request by adding it to the search
				addNextRequest(currentReadRequest);

				rv = splitIfNecessary(request);
			}
			else if (request.StartAddress > currentReadRequest.MaxReadableEndAddress + 1)
			{
				// End the current request by adding it to the search
				addNextRequest(currentReadRequest);

				// The gap is larger than the current range may read past its end, so a new read is
				// started. Reading across that gap would ask for registers the device may not
				// allow.
				rv = splitIfNecessary(request);
			}
			else if (!request.Splittable && request.EndAddress >= currentReadRequest.StartAddress + 125)
			{
				// End the current request by adding it to the search, because this one is not splittable and 
				// does not fit in the current read
				addNextRequest(currentReadRequest);

				// A request that cannot be split and ends past the 125-register window must start
				// its own read.
				rv = splitIfNecessary(request);
			}
			else
			{
				// The combined range stays within 125 registers of its start. For example, a range
				// starting at 0x0100 may take a request that ends at 0x017C, but not one that ends
				// at 0x017D.
				if (request.EndAddress < currentReadRequest.StartAddress + 125)
				{
					// Combine the end of this with the hangover from the current combined request.
					byte newMaxAddress = (byte)Math.Max(currentReadRequest.MaxReadableEndAddress, (request.MaxReadableEndAddress & 0xFF));

					// The register count is measured from the current start to whichever ends
					// later, the current range or request.
					rv = new GenCommReadRequest(currentReadRequest.StartAddress, Math.Max(request.EndAddress, currentReadRequest.EndAddress) - currentReadRequest.StartAddress + 1,
						newMaxAddress, false);
				}
				else
				{
					// Otherwise, we have to end the current one with a full read
					ushort fullEnd = (ushort)Math.Min(currentReadRequest.StartAddress | 255, currentReadRequest.StartAddress + 125 - 1);
					addNextRequest(new GenCommReadRequest(currentReadRequest.StartAddress, fullEnd - currentReadRequest.StartAddress + 1, false));
					// Get our beginning again

					ushort startAddress = (ushort)(fullEnd + 1);
					// A full read, up to the page end or 125 registers, has been issued for the
					// current range, and the overflow starts directly after it.
					rv = splitIfNecessary(new GenCommReadRequest(startAddress, request.EndAddress - startAddress + 1,
							(byte)(request.MaxReadableEndAddress & 0xFF), request.Splittable));
				}
			}

			return rv;
		}

        /// <summary>
        /// Adds a search address to <see cref="_nextRequests"/>.  This function must be called in increasing order of the address,
        /// because it is not able to do <see cref="GenCommAddress"/> combination and sorting on add.
        /// </summary>
        /// <param name="address"></param>
		private void addNextRequest(GenCommAddress address)
		{
			if (address != null)
			{
				// Only start address and count are stored. The flags for splitting and combining
				// do not carry into the list that is sent.
				_nextRequests.Add(new GenCommAddress(address.StartAddress, address.RegisterCount));

                CommsLogger.WriteLine("Added address range {0} to {1} for read ({2} bytes)", address.StartAddress, address.EndAddress, 
                    address.RegisterCount);
			}
		}

        /// <summary>
        /// Comparison function used to sort the requests by address.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
		private int compare(ReadRequest x, ReadRequest y)
		{
			// The difference of two ushort values always fits in an int, so the subtraction cannot
			// overflow.
			return x.Request.StartAddress - y.Request.StartAddress;
		}

		/// <summary>
		/// Constructs the responses from a successful comms sequence, returns feedback to the requesters, and cleans up.
        /// In other words, constructs a <see cref="GenCommReadResult"/> for each <see cref="ReadRequest"/>, invokes the callback,
        /// and clears the requests.
		/// </summary>
		private void constructResponsesFromCompletedBatch()
		{
			CheckInDeviceThread();

			if (_doingRequests.Count > 0)
			{
				// checkEndOperation comes before the callbacks. Any NotBusyTrigger handlers
				// therefore run before the requesters hear back.
				CommsLogger.WriteLine("Constructing {0} response(s) on slave {1}", _responses.Count, Module.SlaveId);

				// This module is no longer busy
				checkEndOperation(Module);

				foreach (ReadRequest request in _doingRequests)
				{
					// Feedbacks are held by weak references. A requester that has been collected,
					// or is no longer active, is skipped silently.
					IGenCommReadFeedback feedback = request.Feedback.Target as IGenCommReadFeedback;

					if (feedback != null && feedback.Active)
					{
						GenCommReadResult result = constructResponse(request.Request);

						// A null result means some of the registers were never read successfully,
						// so this requester fails with the general error.
						if (result == null)
						{
							feedback.RequestFailed(Module, request.Request, GenCommError.Empty);
						}
						else
						{
							feedback.RequestCompleted(Module, result);
						}
					}
				}

				_nextRequests = new List<GenCommAddress>();
				_responses.Clear();
				_doingRequests.Clear();

				CommsLogger.WriteLine("Exiting constructResponsesFromComplete for read loop on {0}", Module.SlaveId);

				// The handles are copied while the lock is held and set after it is released.
				// Another thread may call addDone at the same time.
				List<EventWaitHandle> todo;

				lock (_doneEvents)
				{
					todo = new List<EventWaitHandle>(_doneEvents);
					_doneEvents.Clear();
				}

				foreach (EventWaitHandle handle in todo)
				{
					handle.Set();
				}
			}
		}

		/// <summary>
		/// Takes a start address and register count, and determines if a <see cref="GenCommReadResult"/> is complete.  If
		/// so, it returns it.  Otherwise, it returns null.
		/// </summary>
		/// <param name="request"></param>
		/// <returns></returns>
		private GenCommReadResult constructResponse(GenCommReadRequest request)
		{
			// Fills the requested registers from the ascending list of responses and stops at the
			// first gap. For example, a request for 0x0105 with a count of 4, against a response
			// covering 0x0100..0x0108, copies Values[5..8].
			int currentAddr = request.StartAddress;
			int registerCount = request.RegisterCount;
			ushort[] data = new ushort[registerCount];

			int numResponses = _responses.Count;
			int response = 0;

			int startDataAddress = 0;

			// Merge responses together.
			while (registerCount > 0 && response < numResponses)
			{
				ArrayReadResult current = _responses[response];
				response++;

				if (current.EndAddress >= currentAddr)
				{
					// A response that starts after the next needed address leaves a hole that
					// later responses cannot fill, so the loop stops.
					if (current.StartAddress > currentAddr) break;  // This can only happen if the page boundaries do not match.

					// An individual request accepts only a response that begins exactly at its own
					// start address.
					if (!request.Individual || current.StartAddress == currentAddr)  // If we are an individual request, don received the wrong one
					{
						// Copy into data
						int startCurrent = currentAddr - current.StartAddress;
						int remainingCopy = Math.Min(current.EndAddress - currentAddr + 1, registerCount);

						for (int j = 0; j < remainingCopy; j++)
						{
							data[startDataAddress + j] = current.Values[startCurrent + j];
						}

						// First, step startDataAddress
						startDataAddress += remainingCopy;

						// Second, step currentAddr
						registerCount -= remainingCopy;
						// Responses that end before currentAddr are skipped by the check at the
						// top of the loop.
						currentAddr += remainingCopy;
					}
				}
			}

			GenCommReadResult rv = null;

			if (registerCount == 0)
			{
				rv = new GenCommReadResult(request, data);
			}

			return rv;
		}


        /// <summary>
        /// Called when the state of a device changes
        /// </summary>
		private void device_CommsStateChanged(object sender, ModuleCommsStateArgs e)
		{
			// Only the Dead state counts. Other state changes leave the batch as it is.
			if (Module.CommsState == ModuleCommsState.Dead) device_CommsDied();
		}

        /// <summary>
        /// Called when the device closes.
        /// </summary>
        private void device_DeviceClosed(object sender, EventArgs e)
		{
			device_CommsDied();
		}

        /// <summary>
        /// Called when the connection to the device dies.
        /// </summary>
        private void device_CommsDied()
        {
            CheckInDeviceThread();
            // The answer to a read that is still outstanding no longer matches the combined requests.
            if (Module.is_pending_hook(this)) _checkConstruction = true;

            // Fail the requests that were waiting.
            onCommsDied();
        }

        /// <summary>
        /// Sends the next combined request if the module is ready for it, and otherwise answers the completed batch
        /// and combines the requests that are waiting.
        /// </summary>
		private void checkNextSend()
		{
			// The first block answers a finished batch, then schedules the next one to be
			// combined. The second block sends the head of _nextRequests, or reports ReadComplete
			// when nothing is left.
			CheckInDeviceThread();

			// We check to see if our communications module is in good enough shape to do something.  If it is, then
			// we proceed to do a read of the next device thing here.  If comms are dead, we do nothing.
			if (Module.is_active_hook(this) && !Module.IsBusy && !_isConstructingResponses && _nextRequests.Count == 0)
			{
				// Answer the batch that has been completed
				if (_doingRequests.Count > 0)
				{
					// The flag blocks checkNextSend from starting again while feedback callbacks
					// are running, and the finally clears it even if a callback throws.
					try
					{
						_isConstructingResponses = true;
						constructResponsesFromCompletedBatch();
					}
					finally
					{
						_isConstructingResponses = false;
					}
				}

				// The batch is started later through the binder and not from here, so a new batch
				// is never combined in the middle of a callback.
				_threadBinder.Start(startNextBatch);
			}

			if (Module.is_active_hook(this) && !Module.IsBusy && !_isConstructingResponses)
			{
				// Start doing the next round of things on this page
				if (_nextRequests.Count > 0)
				{
					// Reads are sent one at a time. The next one goes out from ReadSuccess or
					// ReadFailed after the previous range has been removed.
					if (!_doReadAfterCurrent)
					{
						// Unless we are waiting for another module to finish, send the next combined request.
						GenCommAddress address = _nextRequests[0];
						Module.PerformAsyncReadRegisters(this, address.StartAddress,
							(ushort)address.RegisterCount);
					}
				}
				else
				{
                    // Trigger that we have finished the read.
                    EventSource.Trigger(ReadComplete, this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Called when comms has died.  Clears the request lists and sets them up in preparation for a restart.
		/// </summary>
		private void onCommsDied()
		{
			// Requests still waiting and the batch in progress are told that they failed.
			CheckInDeviceThread();

			// Notify about all waiting requests.
			_nextRequests.Clear();
			_responses.Clear();
			List<ReadRequest> waiting = _requests;
			_requests = new List<ReadRequest>();

			if (_doingRequests.Count > 0)
			{
				// This balances the count taken for this batch, if one was taken, so that the
				// other managers waiting on NotBusyTrigger are not held back.
				if (!_doReadAfterCurrent) checkEndOperation(Module);
				_doReadAfterCurrent = false;

				foreach (ReadRequest request in _doingRequests)
				{
					IGenCommReadFeedback feedback = request.Feedback.Target as IGenCommReadFeedback;

					if (feedback != null && feedback.Active)
					{
						feedback.RequestFailed(Module, request.Request, GenCommError.Empty);
					}
				}

				_doingRequests.Clear();
			}

			foreach (ReadRequest request in waiting)
			{
				IGenCommReadFeedback feedback = request.Feedback.Target as IGenCommReadFeedback;

				if (feedback != null && feedback.Active)
				{
					feedback.RequestFailed(Module, request.Request, GenCommError.Empty);
				}
			}

			List<EventWaitHandle> todo;

			lock (_doneEvents)
			{
				todo = new List<EventWaitHandle>(_doneEvents);
				_doneEvents.Clear();
			}

			foreach (EventWaitHandle handle in todo)
			{
				handle.Set();
			}
		}

        /// <summary>
        /// Called when no module is busy any more.
        /// </summary>
		private void device_BatchComplete(object sender, EventArgs e)
		{
			// Send the read that was held back while another module was busy

			if (_doReadAfterCurrent)
			{
				// The flag is cleared first. The count is then taken on this manager's behalf
				// without its own check, because it was passed over earlier.
				_doReadAfterCurrent = false;
				checkStartOperation(Module, false);
				checkNextSend();
			}
		}
		#endregion Combination

		/// <summary>
		/// Stores the data returned by a single combined register read.
		/// </summary>
		private class ArrayReadResult : GenCommAddress
		{
			/// <summary>
			/// Stores the values that were read
			/// </summary>
			private List<ushort> _values;

			/// <summary>
			/// Gets the values that were read, starting at 0
			/// </summary>
			public IList<ushort> Values { get { return _values; } }
		}
	}
}
