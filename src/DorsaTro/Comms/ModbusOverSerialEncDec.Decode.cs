using DorsaTro.Common.Utils;
using DorsaTro.Extensions;

/// <summary>
/// Where the parser is within a Modbus RTU frame.
/// </summary>
internal enum ParseState
{
  Idle,
  FunctionCode,
  Receiving,
  Crc
}

internal partial class FrameParser
{
  /// <summary>
  /// Moves the parser on to the next part of the frame.
  /// </summary>
  public void SetState(ParseState state)
  {
    State = state;
  }

  /// <summary>
  /// Drops the bytes already parsed, so that the buffer holds only what is still to be read.
  /// </summary>
  public void SetParsingCompleteStarToEnd()
  {
    receiveBuffer.RemoveRange(0, receiveBufferPos);
    receiveBufferPos = 0;
    rememberPosition = -1;
  }
}

namespace DorsaTro.Comms
{
  public partial class ModbusOverSerialEncDec
  {
    // The frame so far (slave ID, function code, data) that the CRC covers, the data bytes still
    // expected, and the CRC bytes read.
    private ByteArray frame = new ByteArray();
    private int dataRemaining;
    private ByteArray crcBytes = new ByteArray();

    /// <summary>
    /// Reads one byte of a reply frame: slave ID, function code, data (its length known from the
    /// function code or the byte count), then the CRC. A frame with a good CRC from the slave last
    /// addressed is raised as a PDU; any other is dropped.
    /// </summary>
    private void ParseDataFromBuffer(FrameParser parser)
    {
      byte b = parser.ReadByte();
      switch (parser.State)
      {
        case ParseState.Idle:
          parser.MarkPosition();
          LeadChar = b;
          frame = new ByteArray { b };
          parser.SetState(ParseState.FunctionCode);
          break;

        case ParseState.FunctionCode:
          frame.Add(b);
          // Exception replies carry one code byte; write replies echo address and count; read
          // replies start with their byte count, read as the first data byte.
          dataRemaining = (b & 0x80) != 0 ? 1 : (b == 0x03 || b == 0x04) ? -1 : 4;
          parser.SetState(ReceiveCommandResponse(b, LeadChar));
          break;

        case ParseState.Receiving:
          frame.Add(b);
          workInProgress.AddData(b);
          if (dataRemaining < 0)
            dataRemaining = b;
          else
            dataRemaining--;
          if (dataRemaining == 0)
          {
            crcBytes = new ByteArray();
            parser.SetState(ParseState.Crc);
          }
          break;

        case ParseState.Crc:
          crcBytes.Add(b);
          if (crcBytes.Count == 2)
          {
            parser.SetState(ParseState.Idle);
            ushort crc = CRCMaker.CalcCRC(frame);
            if (crcBytes[0] == (byte)(crc & 0xFF) && crcBytes[1] == (byte)(crc >> 8) && briefSlaveIDAndFunctionCode == encodedSlaveID)
            {
              PDURxd.TriggerSync(this, new PDUEventArgs(workInProgress));
            }
          }
          break;
      }
    }
  }
}
