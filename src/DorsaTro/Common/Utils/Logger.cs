/*
 * Routes legacy logging calls through a shared, lazily created instance to Diagnostics,
 * translating each Level into a DiagnosticsLevel.
 */
using System;

namespace DorsaTro.Common.Utils
{
        [Obsolete("Please use Diagnostics class")]
        public class Logger
        {
                private static Logger instance;

                public static Logger Instance
                {
                        // The instance is created on first access, with no locking.
                        get { return instance ?? (instance = new Logger()); }
                }

                public enum Level
                {
                        Comms,
                        Debug,
                        USBTraffic,
                        NetworkInfo,
                        Info,
                        Warning,
                        Error,
                        MsgInfo
                }

                public void Log(Level level, string message, params object[] args)
                {
                        DiagnosticsLevel diagLevel;
                        // Levels map by member name; a Level whose name has no DiagnosticsLevel
                        // counterpart is logged at Info.
                        if (!Enum.TryParse(level.ToString(), out diagLevel))
                        {
                                diagLevel = DiagnosticsLevel.Info;
                        }
                        Diagnostics.Log(message, diagLevel, args);
                }
        }
}
