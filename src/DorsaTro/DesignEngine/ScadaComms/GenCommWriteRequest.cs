using System;
using System.Collections.Generic;

using DorsaTro.Comms;

namespace DorsaTro.DesignEngine.ScadaComms
{
    /// <summary>
    /// Stores a request to write registers over serial communications
    /// </summary>
    public class GenCommWriteRequest : GenCommAddress  // Inherits from GenCommAddress so that it remembers what it wrote
    {
        /// <summary>
        /// Stores the values that the user wrote to this request
        /// </summary>
        private IList<ushort> _data;

        /// <summary>
        /// Initializes a new instance of the <see cref="GenCommWriteRequest"/> class with the beginning address at 
        /// <paramref name="startAddress"/>, and the data to write specified in the parameter <paramref name="data"/>.
        /// </summary>
        /// <param name="startAddress"></param>
        /// <param name="data"></param>
        public GenCommWriteRequest(ushort startAddress, IList<ushort> data)
            : base(startAddress, data.Count)
        {
            // The list is kept, not copied, so changes made by the caller before the write is sent
            // will be written.
            _data = data;
        }

        /// <summary>
        /// Indicates that we are trying to issue or unlock a key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        /// <seealso cref="FileKeyRequest(ushort, ushort, ushort)"/>
        public static GenCommWriteRequest FileKeyRequest(ushort key)
        {
            // The two extra arguments default to zero.
            return FileKeyRequest(key, 0, 0);
        }

        /// <summary>
        /// Tries to write the key with the specified extra data.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        /// <returns></returns>
        public static GenCommWriteRequest FileKeyRequest(ushort key, ushort arg1, ushort arg2)
        {
            // The second word is the bitwise complement of the key. For example, a key of 0x1234
            // gives 0xEDCB.
            return new GenCommWriteRequest(0x8008, new ushort[] { key, (ushort)~key, arg1, arg2});
        }

        /// <summary>
        /// Gets the copy of the data that was wrote by the user, starting at 0
        /// </summary>
        /// <remarks>AFAIK, the overhead of substituting a <see cref="WordArray"/> for the returned type is low, and I
        /// would prefer to limit the amount of code that must be changed when neccessary, so I'm returning an IList</remarks>
        public IList<ushort> Values { get { return _data; } }
    }

}
