namespace Internal
{
  /// <summary>
  /// ExceptionResponse tests replies against the two response codes.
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
