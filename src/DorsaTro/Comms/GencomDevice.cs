/*
 * Sends register read and write requests to a Gencom slave and decides whether a received packet
 * answers the request in flight. The public Read and Write methods hand their arguments to
 * boundThread, which runs the Threaded variants. Those build the payload, wrap it in a GencomPDU
 * with function code 0x03 for a read or 0x10 for a write, put the caller's timeout on the shared
 * responseTimer and call Transmit. channel_DataRxd overrides the base check that pairs a received
 * unit with the transmitted one.
 */
using System;

using DorsaTro.Common.Utils;

using DorsaTro.Exceptions;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.Comms
{
    public class GencomDevice : DeviceBase, IGencomDevice
    {
        string defaultPassword;

        public GencomDevice(ChannelBase Channel)
            : this(Channel, CommsSettings.GetTimeout(Channel.CommsType, CommsSettings.TimerType.GencomPacket, false))
        {
        }

        internal GencomDevice(ChannelBase Channel, int ResponseTimeout)
            : base(Channel, ResponseTimeout)
        {
        }

        /// <summary>
        /// True if received data message data corresponds to requested data message.
        /// </summary>
        protected override bool channel_DataRxd(ProtocolDataUnit txmitPDU, ProtocolDataUnit rxdPDU)
        {
            // Stays false when nothing has been transmitted, so any received unit is then
            // rejected.
            bool correspondingRxPdu = false;

            if (txmitPDU != null)
            {
                // A normal reply matches when it has the same function code and carries as many
                // bytes as the request asked for.
                if ((txmitPDU.FunctionCode == rxdPDU.FunctionCode)
                    && (ProtocolDataUnit.RequestedBytes(txmitPDU) == ProtocolDataUnit.RecievedBytes(rxdPDU)))
                {
                    // things match, so must be a corresponding receive message
                    correspondingRxPdu = true;
                }
                else
                {
                    // There is a possibility that the transmitted message is a request
                    // for items which do not exist.  In this case an error packet will be
                    // received instead of the data packet which is requested and
                    // identified in the transmit PDU's destination address

                    if ((0x80 | txmitPDU.FunctionCode) 
                        == rxdPDU.FunctionCode)
                    {
                        // An exception reply carries the request's function code with bit 0x80
                        // set, so a read 0x03 answered by 0x83 is still accepted as its answer.
                        correspondingRxPdu = true;
                    }
                }
            }

            return (correspondingRxPdu);
        }

        protected void ThreadedReadGenComRegisters(byte SlaveAddr, ushort RegisterAddress, ushort RegisterCount, Int32 Timeout, bool Blocking)
        {
            // While a transfer is already in progress the read is dropped silently, whereas a
            // write in the same state throws.
            if (!this.Busy)
            {
                // The read payload is the start register address followed by the register count,
                // each converted by Word2ByteArray.
                ByteArray DataPayload = ByteArray.Word2ByteArray(RegisterAddress);
                DataPayload += ByteArray.Word2ByteArray(RegisterCount);

                GencomPDU Datagram = new GencomPDU(SlaveAddr, (byte)0x03, DataPayload, Blocking);

                // The per-call timeout goes onto the shared response timer before Transmit,
                // because CommsTimer only reads ResponseTime when it is next enabled.
                responseTimer.ResponseTime = Timeout;
                Transmit(Datagram);
            }
        }

        protected void ThreadedWriteGenComRegisters(byte SlaveAddr, ushort RegisterAddress, WordArray Registers, Int32 Timeout, bool Blocking)
        {
            if (this.Busy)
                throw new DSEException("Attempted simultaneous Write Coils commands");

            ByteArray DataPayload = new ByteArray(ByteArray.Word2ByteArray(RegisterAddress));

            // The register count is written high byte first, then the byte count Registers.Count *
            // 2 masked to one byte; three registers give 0x00 0x03 0x06, followed by six data
            // bytes.
            DataPayload.Add((byte)((Registers.Count >> 0x08) & 0xFF));
            DataPayload.Add((byte)((Registers.Count >> 0x00) & 0xFF));
            DataPayload.Add((byte)((Registers.Count * 2) & 0xFF));


            // Each register value follows in two bytes, high byte first.
            foreach (ushort Register in Registers)
            {
                DataPayload.Add((byte)((Register >> 0x08) & 0xFF));
                DataPayload.Add((byte)((Register >> 0x00) & 0xFF));
            }

            GencomPDU Datagram = new GencomPDU(SlaveAddr, (byte)0x10, DataPayload, Blocking);

            responseTimer.ResponseTime = Timeout;
            Transmit(Datagram);
        }

        /// <summary>
        /// Hands the arguments to boundThread, which runs ThreadedReadGenComRegisters;
        /// WriteGenComRegisters follows the same pattern.
        /// </summary>
        public void ReadGenComRegisters(byte SlaveAddr, ushort RegisterAddress, ushort RegisterCount, Int32 Timeout, bool Blocking)
        {
            boundThread.Start<byte, ushort, ushort, Int32, bool>(ThreadedReadGenComRegisters, SlaveAddr, RegisterAddress, RegisterCount, Timeout, Blocking);
        }

        public void WriteGenComRegisters(byte SlaveAddr, ushort RegisterAddress, WordArray Registers, Int32 Timeout, bool Blocking)
        {
            boundThread.Start<byte, ushort, WordArray, Int32, bool>(ThreadedWriteGenComRegisters, SlaveAddr, RegisterAddress, Registers, Timeout, Blocking);
        }

        public string DefaultPassword
        {
            get { return this.defaultPassword; }
            set { this.defaultPassword = value; }
        }
    }
}
