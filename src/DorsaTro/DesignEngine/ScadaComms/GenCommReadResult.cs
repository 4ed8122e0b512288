using System.Collections.Generic;

using DorsaTro.Comms;
using DorsaTro.Exceptions;

namespace DorsaTro.DesignEngine.ScadaComms
{
    /// <summary>
    /// Stores the results of a read operation
    /// </summary>
    public class GenCommReadResult : GenCommAddress // Inherits from GenCommAddress so that it remembers what it read previously
    {
        /// <summary>
        /// Stores the values that were the result of the read
        /// </summary>
        private IList<ushort> _data;
        /// <summary>
        /// The read request that this result was built for.
        /// </summary>
        private GenCommReadRequest _request;

        /// <summary>
        /// Gets the copy of the data that was read, starting at 0
        /// </summary>
        /// <remarks>AFAIK, the overhead of substituting a <see cref="WordArray"/> for the returned type is low, and I
        /// would prefer to limit the amount of code that must be changed when neccessary, so I'm returning an IList</remarks>
        public GenCommReadResult(GenCommReadRequest request, IList<ushort> data)
            : base(request.StartAddress, request.RegisterCount)
        {
            _request = request;
            _data = data;
        }

        public IList<ushort> Values { get { return _data; } }

        /// <summary>
        /// The request that produced this result, which may be smaller than the combined read that
        /// fetched it.
        /// </summary>
        public GenCommReadRequest Request { get { return _request; } }
    }
}
