using System;
using DorsaTro.Comms;
using DorsaTro.Common.Utils;
using DorsaTro.PELRETOThreading;

internal class MbapEncoderDecoder : IEncoderDecoder {

    #region Private/Protected Data Members

    private MBAP mbap;

    #endregion

    #region Construction

    /// <summary>
    /// Constructor
    /// </summary>
    public MbapEncoderDecoder() {
        mbap=new MBAP();
        mbap.ProtocolId=0x0000;
    }

    #endregion

    #region Implementation of IEncoderDecoder

    /// <summary>
    /// Encodes the Gencom PDU in the MBAP format
    /// </summary>
    public ByteArray Encode(ProtocolDataUnit pdu) {
        GencomPDU gpdu=pdu as GencomPDU;
        ByteArray working=new ByteArray();

        if(gpdu!=null) {
            // Populate the MBAP header...
            mbap.IncrementTransactionId();
            mbap.ProtocolId=0x0000;
            mbap.Length=(ushort)(pdu.Length+0x01);
            mbap.UnitId=gpdu.SlaveID;
            working+=mbap.ToByteArray();
            working+=pdu.RawData();
        }

        return working;
    }

    /// <summary>
    /// Decodes an MBAP frame and raises PDURxd for the contained PDU.
    /// </summary>
    public void Decode(ByteArray data) {
        ushort usProtocolId=data.GetWord(2,Endianness.LittleEndian);

        // only continue if the transaction id matches, the protocol id is zero and the unit id matches...
        if(data.GetWord(0,Endianness.LittleEndian)==mbap.TransactionId
            &&
                usProtocolId==0x0000
            &&
                data[6]==mbap.UnitId) {
            // Get pdu...
            ByteArray mesg=new ByteArray(data,8,data.GetWord(4,Endianness.LittleEndian)-0x02);

            // Raise event...
            EventSource.TriggerSync(PDURxd,this,new PDUEventArgs(new ProtocolDataUnit(data[7],mesg)));
        }
    }

    /// <summary>
    /// Flushes the decoder.
    /// </summary>
    public void Flush() {
        // Nothing to do...
    }

    /// <summary>
    /// Handler for when a PDU has been received.
    /// </summary>
    public event EventHandler<PDUEventArgs> PDURxd;
    #endregion
}
