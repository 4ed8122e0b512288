/*
 * Stands in for a real gencomm link by replaying scripted responses. Callers queue responses per
 * start address with AddReadResponse and AddWriteResponse. Each ReadRegistersImmediate or
 * WriteRegistersImmediate call takes the next queued response for the request's StartAddress in
 * FIFO order, and throws DSEException when none is left. A BackgroundWorker then waits the
 * scripted time and calls RequestCompleted or RequestFailed on the feedback, so results arrive on
 * a worker thread after the call has returned.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using DorsaTro.Exceptions;
using Flash_Tool.Properties;

namespace DorsaTro.DesignEngine.ScadaComms
{
    public class GencommReadWriteSimulate : IReadWriteGencomm
    {
        private ReadResponse curReadResponse;
        private GenCommReadRequest curReadRequest;
        private IGenCommReadFeedback curReadFeedback;

        private WriteResponse curWriteResponse;
        private GenCommWriteRequest curWriteRequest;
        private IGenCommWriteFeedback curWriteFeedback;

        /// <summary>
        /// response from a read or a write
        /// </summary>
        private abstract class Response
        {
            /// <summary>
            /// How long, in milliseconds, the worker sleeps before reporting, and whether it
            /// reports failure instead of success.
            /// </summary>
            private readonly int timeInMs;
            private readonly bool fail;

            public int ResponseTime
            {
                get { return timeInMs; }
            }

            public bool Fail
            {
                get { return fail; }
            }

            public Response(int timeInMs, bool fail)
            {
                this.timeInMs = timeInMs;
                this.fail = fail;
            }
        }

        /// <summary>
        /// response from a read
        /// </summary>
        private class ReadResponse : Response
        {
            private readonly IList<ushort> values;

            public IList<ushort> Values
            {
                get { return values; }
            }

            public ReadResponse(IList<ushort> values, int timeInMs, bool fail)
                : base(timeInMs, fail)
            {
                this.values = values;
            }
        }

        /// <summary>
        /// response from a write
        /// </summary>
        private class WriteResponse : Response
        {
            public WriteResponse(int timeInMs, bool fail)
                : base(timeInMs, fail)
            {
            }
        }

        /// <summary>
        /// Per start address, a FIFO queue of scripted read responses; each read consumes one, so N
        /// responses queued for an address answer exactly N reads there.
        /// </summary>
        private Dictionary<ushort, Queue<ReadResponse>> readResponses = new Dictionary<ushort, Queue<ReadResponse>>();

        private Dictionary<ushort, Queue<WriteResponse>> writeResponses = new Dictionary<ushort, Queue<WriteResponse>>();

        public void AddReadResponse(ushort address, IList<ushort> values, int responseTime, bool fail)
        {
            if (!readResponses.ContainsKey(address))
            {
                readResponses.Add(address, new Queue<ReadResponse>());
            }

            // Responses for one address are used in the order added: a success followed by a
            // failure answers the first read and fails the second.
            readResponses[address].Enqueue(new ReadResponse(values, responseTime, fail));
        }

        public void AddWriteResponse(ushort address, int responseTime, bool fail)
        {
            if (!writeResponses.ContainsKey(address))
            {
                writeResponses.Add(address, new Queue<WriteResponse>());
            }

            writeResponses[address].Enqueue(new WriteResponse(responseTime, fail));
        }

        public void ReadRegistersImmediate(GenCommReadRequest request, IGenCommReadFeedback feedback)
        {
            // The address must still have a queued response; an address that was never scripted
            // and one whose queue is used up both throw.
            if (!readResponses.ContainsKey(request.StartAddress) || 0 == readResponses[request.StartAddress].Count)
            {
                throw new DSEException(string.Format(Resources.Communications_UnhandledGencommRead, request.StartAddress));
            }

            curReadRequest = request;
            curReadFeedback = feedback;
            
            curReadResponse = readResponses[request.StartAddress].Dequeue();
            BackgroundWorker readWorker = new BackgroundWorker();
            readWorker.DoWork += readWorker_DoWork;
            // The request, feedback and response travel in the argument array, so the worker keeps
            // its own values even if a later call overwrites the cur fields before it runs.
            readWorker.RunWorkerAsync(new object[] { request, feedback, curReadResponse });
        }

        public void WriteRegistersImmediate(GenCommWriteRequest request, IGenCommWriteFeedback feedback)
        {
            if (!writeResponses.ContainsKey(request.StartAddress) || 0 == writeResponses[request.StartAddress].Count)
            {
                throw new DSEException(string.Format(Resources.Communications_UnhandledGencommWrite, request.StartAddress));
            }

            curWriteRequest = request;
            curWriteFeedback = feedback;

            curWriteResponse = writeResponses[request.StartAddress].Dequeue();
            BackgroundWorker writeWorker = new BackgroundWorker();
            writeWorker.DoWork += writeWorker_DoWork;
            writeWorker.RunWorkerAsync(new object[] { request, feedback, curWriteResponse });
        }

        private void writeWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] args = (object[])e.Argument;
            GenCommWriteRequest request = (GenCommWriteRequest)args[0];
            IGenCommWriteFeedback feedback = (IGenCommWriteFeedback)args[1];
            WriteResponse response = (WriteResponse)args[2];
            // Blocks the worker thread for the scripted time to imitate link latency.
            Thread.Sleep(response.ResponseTime);
            if (!response.Fail)
            {
                feedback.RequestCompleted(this, request);
            }
            else
            {
                // Failures always report GenCommError.Empty.
                feedback.RequestFailed(this, request, GenCommError.Empty);
            }
        }

        private void readWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] args = (object[])e.Argument;
            GenCommReadRequest request = (GenCommReadRequest)args[0];
            IGenCommReadFeedback feedback = (IGenCommReadFeedback)args[1];
            ReadResponse response = (ReadResponse)args[2];
            Thread.Sleep(response.ResponseTime);
            if (!response.Fail)
            {
                // A successful read wraps the scripted values together with the original request
                // in a GenCommReadResult.
                GenCommReadResult results = new GenCommReadResult(request, response.Values);
                feedback.RequestCompleted(this, results);
            }
            else
            {
                feedback.RequestFailed(this, request, GenCommError.Empty);
            }
        }
    }
}
