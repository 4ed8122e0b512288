using System;
using DorsaTro.Extensions;
using DorsaTro.Common.Utils;

namespace DorsaTro.Comms
{
    /// <summary>
    /// Base class for comms carried out over USB. It is used for both the encoding and decoding. Encoding and decoding
    /// are implemented in the derriving classes for different types of comms protocols.
    /// </summary>
    public abstract class CommsOverUSBEncDec : IEncoderDecoder
    {
        private ProtocolDataUnit _pda;

        /// <summary>
        /// Specific encoding is implemented in the derrived class.
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public abstract ByteArray Encode(ProtocolDataUnit p);
        public abstract bool FurtherReadsRequired(ProtocolDataUnit p);

        #region IEncoderDecoder Members

        public void Flush()
        {
        }

        public void Decode(ByteArray bytes)
        {
            // Null input and packets under two bytes are ignored, as there is no room for both the
            // flag byte and the size byte. For example {0x01, 0x03, a, b, c} becomes a unit of
            // size 3 holding a, b, c.
            if (null != bytes && bytes.Count > 1)
            {
                if (bytes[0] > 0)   //the "has error" flag. For comms to / from USB stick this should really be 0xff but it is 0x00. Same goes for no "has error" flag which is 0xff not 0x00
                {
                    //bytes[] holds the raw bytes in the packet
                    //"errors" are not really errors ... no comms is technically an "error" (or should it be a warning)
                    //move the size field to the protocol data unit
                    _pda = new ProtocolDataUnit(bytes[1]);
                    //copy the actual and usable bytes (all except byte[0] (has error) and byte[1] (size))
                    for (int n = 2; n < bytes.Count; n++)
                        _pda.AddData(bytes[n]);
                    // A new unit is built for each packet, so a handler never sees data from a
                    // later packet. A packet whose flag byte is 0 raises nothing.
                    this.PDURxd.TriggerSync(this, new PDUEventArgs(_pda));
                }
            }
        }

        public event EventHandler<PDUEventArgs> PDURxd;

        #endregion

        protected const byte MODBUS_PACKET_ID = 0x01;
        protected const byte FIRMWARE_UPDATE_PACKET_ID = 0x02;
    }
}
