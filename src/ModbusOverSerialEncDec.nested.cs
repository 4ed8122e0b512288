using System;
using DorsaTro.Common.Utils;

/// <summary>
/// Defines a buffer which is used for receiving information from the serial port.
/// </summary>
internal partial class FrameParser
{
  /// <summary>
  /// Receive buffer, used to hold information received in before it gets passed into the response processor.
  /// </summary>
  private ByteArray receiveBuffer;

  /// <summary>
  /// Pointer to current position within buffer when passing to response receiver.
  /// </summary>
  private int receiveBufferPos;

  /// <summary>
  /// Used to remember the position of things.
  /// </summary>
  private int rememberPosition;

  private event EventHandler<EventArgs> Changed;

  /// <summary>
  /// Initializes a new instance of the <see cref="FrameParser"/> class.
  /// </summary>
  public FrameParser()
  {
    receiveBuffer = new ByteArray();
    State = ParseState.Idle;
    receiveBufferPos = 0;
    // A value of -1 means no position has been marked.
    rememberPosition = -1;
  }

  /// <summary>
  /// Remember position before passing the message to the message based protocol.
  /// </summary>
  public void MarkPosition()
  {
    // Records the current read position so it can be returned to later.
    rememberPosition = receiveBufferPos;
  }

  /// <summary>
  /// Resets the buffer.
  /// </summary>
  public void Reset()
  {
    // Clears the mark as well, so a remembered position never points into discarded data.
    rememberPosition = -1;
    receiveBufferPos = 0;
    receiveBuffer.Clear();
    State = ParseState.Idle;
  }

  /// <summary>
  /// Gets the state of the buffer.
  /// </summary>
  /// <value>The state.</value>
  public ParseState State { get; private set; }

  /// <summary>
  /// Gets the number of characters to parse.
  /// </summary>
  /// <value>The number of characters to parse.</value>
  public int NumberOfCharactersToParse
  {
    get
    {
      // This is the number of bytes appended but not yet read. For example, 10 buffered with 4
      // read leaves 6.
      return receiveBuffer.Count - receiveBufferPos;
    }
  }

  /// <summary>
  /// Gets the next character.
  /// </summary>
  /// <returns></returns>
  public byte ReadByte()
  {
    // Callers should check NumberOfCharactersToParse first, because reading past the end is not
    // guarded here.
    byte data = receiveBuffer[receiveBufferPos];
    receiveBufferPos++;
    return data;
  }

  /// <summary>
  /// Adds the specified column.
  /// </summary>
  /// <param name="Column">The column.</param>
  public void Append(byte Column)
  {
    // Appending never moves the read position.
    receiveBuffer.Add(Column);
  }

  /// <summary>
  /// Adds a handler for changes of the buffer.
  /// </summary>
  /// <param name="handler">The handler.</param>
  public void AddChangedHandler(EventHandler<EventArgs> handler)
  {
    Changed += handler;
  }

  /// <summary>
  /// Removes a handler for changes of the buffer.
  /// </summary>
  /// <param name="handler">The handler.</param>
  public void RemoveChangedHandler(EventHandler<EventArgs> handler)
  {
    Changed -= handler;
  }
}
