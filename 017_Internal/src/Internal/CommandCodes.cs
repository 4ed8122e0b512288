namespace Internal
{
  /// <summary>
  /// The two response codes must match the bytes tested in ExceptionResponse.
  /// </summary>
  internal static class CommandCodes
  {
    public const byte ModuleListCommand = 0x9;

    public const byte VersionInfoCommand = 0x26;

    public const byte PelretoHardwareCommand = 0x29;

    public const byte ValidResponseCode = 0x64;

    public const byte ErrorResponseCode = 0x65;
  }
}
