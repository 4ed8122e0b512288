/*
 * Forwards legacy debug output to Diagnostics at Info level, and reports logging as enabled
 * whenever the Diagnostics level is above None.
 */
using System;

namespace DorsaTro.Common.Utils
{
        [Obsolete("Please use Diagnostics class")]
        public static class DebugFlag
        {
                public static void WriteLine(string message)
                {
                        Diagnostics.Log(message, DiagnosticsLevel.Info);
                }
                public static void WriteLine(string message, params object[] args)
                {
                        Diagnostics.Log(message, DiagnosticsLevel.Info, args);
                }
                public static bool Enabled { get { return Diagnostics.DiagnosticsLevel > DiagnosticsLevel.None;} }
        }
}
