/*
 * Frames protocol data units in a Modbus TCP MBAP header and unpacks replies to the request most
 * recently encoded. Encode and DecodePdu share the mbap header object and expectedTransactionId:
 * Encode picks a new transaction id and unit id and records them, and DecodePdu accepts a frame
 * only if it carries that transaction id, protocol id 0 and the same unit id. So a reply can only
 * be decoded after its request was encoded by this instance, and encoding a newer request makes
 * any older reply be discarded.
 */
using System;
using DorsaTro.Extensions;
using DorsaTro.Common.Utils;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.Comms
{
    public abstract class BaseModbusOverTcpIpEncDec : IEncoderDecoder
    {
        private MBAP mbap;

        /// <summary>
        /// The header fields sit at offsets 0 to 6 and the PDU starts at 7, so a frame must carry
        /// at least two bytes past the header.
        /// </summary>
        private const int MIN_MESSAGE_LENGTH = 9;
        private const int MBAP_TRANSACTION_ID_RELATIVE_POSN = 0;
        private const int MBAP_PROTOCOL_ID_RELATIVE_POSN = 2;
        private const int MBAP_LENGTH_RELATIVE_POSN = 4;
        private const int MBAP_UNIT_ID_RELATIVE_POSN = 6;
        private const int MBAP_POSN = 0;
        private const int UNIT_ID_POSN = 6;
        private const int PDU_RELATIVE_POSN = 7;
        private const int DATA_POSN = 8;

        #region Encode

        public BaseModbusOverTcpIpEncDec()
        {
            mbap = new MBAP();
            mbap.ProtocolId = 0;
        }

        public ByteArray Encode(ProtocolDataUnit pdu)
        {
            ushort transactionID;

            return Encode(pdu, out transactionID);
        }

        public ByteArray Encode(ProtocolDataUnit pdu, out ushort transactionID)
        {
            // Only GencomPDU values are framed; any other PDU gives an empty result and a
            // transaction id of 0.
            GencomPDU gpdu = pdu as GencomPDU;
            ByteArray res = new ByteArray();
            transactionID = 0;

            if (gpdu != null)
            {
                transactionID = mbap.IncrementTransactionId();
                mbap.ProtocolId = 0;
                // The length field counts the unit id byte plus the PDU bytes, e.g. a 5-byte PDU
                // gives a length of 6.
                mbap.Length = (ushort)(pdu.Length + 1);
                mbap.UnitId = gpdu.SlaveID;

                res += mbap.ToByteArray();

                res += pdu.RawData();

                // Remembered so DecodePdu can drop replies that do not answer this request.
                expectedTransactionId = transactionID;
            }

            return res;
        }

        #endregion

        #region Decode
        public event EventHandler<PDUEventArgs> PDURxd;

        public void Decode(ByteArray bytes)
        {
            ByteArray pdu = DecodePdu(bytes);

            // Rejected frames come back empty, so PDURxd is raised only for accepted ones; the
            // first PDU byte is passed on separately from the remaining bytes.
            if (pdu.Count > 0)
            {
                PDURxd.TriggerSync(this, new PDUEventArgs(new ProtocolDataUnit(pdu[0], new ByteArray(pdu, 1, pdu.Count - 1))));
            }
        }

        private ushort expectedTransactionId = 0;

        public ByteArray DecodePdu(ByteArray bytes)
        {
            ushort transactionID;

            return DecodePdu(bytes, out transactionID);
        }

        public ByteArray DecodePdu(ByteArray bytes, out ushort transactionID)
        {
            ByteArray res;
            ushort protocolId = bytes.GetWord(MBAP_PROTOCOL_ID_RELATIVE_POSN, Endianness.LittleEndian);
            transactionID = bytes.GetWord(MBAP_TRANSACTION_ID_RELATIVE_POSN, Endianness.LittleEndian);

            if (bytes.Count < MIN_MESSAGE_LENGTH)
            {
                res = new ByteArray();
            }
            else if (transactionID != expectedTransactionId)
            {
                res = new ByteArray();
            }
            else if (protocolId != 0)
            {
                res = new ByteArray();
            }
            else if (bytes[MBAP_UNIT_ID_RELATIVE_POSN] != mbap.UnitId)
            {
                res = new ByteArray();
            }
            else
            {
                // Reset on success, so a repeat of the same reply is dropped afterwards unless its
                // transaction id is 0.
                expectedTransactionId = 0;
                // Takes the length field minus the unit id byte from offset 7, e.g. a length of 6
                // yields the 5 PDU bytes.
                res = new ByteArray(bytes, PDU_RELATIVE_POSN, bytes.GetWord(MBAP_LENGTH_RELATIVE_POSN, Endianness.LittleEndian) - 1);
            }

            return res;
        }

        public void Flush()
        {
        }

        #endregion
    }

}
