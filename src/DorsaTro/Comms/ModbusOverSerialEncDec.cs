using DorsaTro.PELRETOThreading;
using DorsaTro.Common.Utils;
using System;

namespace DorsaTro.Comms
{
  /// <summary>
  /// Encoder/decoder for Modbus over serial porta
  /// </summary>
  public partial class ModbusOverSerialEncDec : IEncoderDecoder
  {
    /// <summary>
    /// Default slave address. It is used for encodedSlaveID until Encode sets one.
    /// </summary>
    private byte responseAddress = 10;

    /// <summary>
    /// Buffer
    /// </summary>
    private FrameParser buffer;

    // For encode:
    private byte encodedSlaveID;

    // For extra data
    private ProtocolDataUnit workInProgress;
    private byte briefSlaveIDAndFunctionCode;

    /// <summary>
    /// Event fired whenever a PDU is received
    /// </summary>
    public event EventHandler<PDUEventArgs> PDURxd;

    /// <summary>
    /// Initializes a new instance of the <see cref="ModbusOverSerialEncDec"/> class.
    /// </summary>
    public ModbusOverSerialEncDec()
    {
      buffer = new FrameParser();
      encodedSlaveID = responseAddress;
    }

    /// <summary>
    /// Decodes the specified data.
    /// </summary>
    /// <param name="Data">The data.</param>
    public void Decode(ByteArray Data)
    {
      // Bytes are only buffered in this loop. Parsing starts once all of Data has been appended,
      // and empty Data parses nothing.
      foreach (byte receivedColumn in Data)
      {
        buffer.Append(receivedColumn);
      }

      ProcessAndDecodeData();
    }

    /// <summary>
    /// Processes and decodes data
    /// </summary>
    private void ProcessAndDecodeData()
    {
      // The count is read once before the loop, so the loop runs exactly that many times.
      int numberOfCharsToParse = buffer.NumberOfCharactersToParse;

      //Process as many characters as possible
      for (int x = 0; x < numberOfCharsToParse; x++)
      {
        ParseDataFromBuffer(buffer);
      }

      buffer.SetParsingCompleteStarToEnd();
    }

    /// <summary>
    /// Starts a new PDU for functionCode and records slaveId alongside it.
    /// </summary>
    private ParseState ReceiveCommandResponse(byte functionCode, byte slaveId)
    {
      workInProgress = new ProtocolDataUnit(functionCode);
      briefSlaveIDAndFunctionCode = slaveId;

      return ParseState.Receiving;
    }

    /// <summary>
    /// Encodes the specified PDU.
    /// </summary>
    /// <param name="PDU">The PDU.</param>
    /// <returns></returns>
    public ByteArray Encode(ProtocolDataUnit PDU)
    {
      var theGencom = PDU as GencomPDU;
      if (theGencom != null)
      {
        encodedSlaveID = theGencom.SlaveID;
      }
      // The frame is slave ID, then PDU bytes, then CRC, and the CRC covers the slave ID too. For
      // example, a 3-byte PDU gives 1 + 3 + 2 = 6 bytes.
      var dataToBeCrc = new ByteArray { encodedSlaveID } + PDU.RawData();
      return dataToBeCrc + AppendCRCToData(dataToBeCrc);
    }

    /// <summary>
    /// Flushes
    /// </summary>
    public void Flush()
    {
      // Drops all buffered bytes and returns the parser to Idle.
      buffer.Reset();
    }

    /// <summary>
    /// The CRC maker.
    /// </summary>
    private CRCMaker makeCRC = new CRCMaker();

    private byte LeadChar;

    private static ByteArray AppendCRCToData(ByteArray data)
    {
      ushort crc = CRCMaker.CalcCRC(data);
      // The CRC is sent low byte first, so 0x1234 goes out as 0x34 then 0x12.
      return new ByteArray { (byte)(crc & 0xFF), (byte)((crc >> 8) & 0xFF) };
    }
  }
}
