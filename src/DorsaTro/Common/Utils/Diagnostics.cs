/*
 * A static logger that configures itself from the process command line the first time the class is
 * used. Diagnostics stay off unless a -cfg value decrypts to a valid, unexpired unlock code, or
 * the level is already set. When enabled, the remaining flags set the level, open a log file,
 * attach a console, and route Console, Debug and Trace output back through Log. Log checks the
 * current level mask and writes one timestamped line to up to three targets: _stdConsole, a debug
 * listener looked up by name, and _fileLog. The same unlock code format is produced by
 * CreateDiagnosticsUnlockCode and checked by IsValidDiagnosticsLevelUnlockCode.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32.SafeHandles;
using DorsaTro.Common.IO;

namespace DorsaTro.Common.Utils
{
    /// <summary>
    /// Class for easier diagnostics handling
    /// </summary>
    public static class Diagnostics
    {
        /// <summary>
        /// The password must be passed to CreateDiagnosticsUnlockCode before it will issue a code,
        /// and it is also the key given to Encrypt and Decrypt, so codes are only valid for builds
        /// that share this value.
        /// </summary>
        private const string UnlockPassword = "<diagnostics-unlock-password>";

        /// <summary>
        /// Holds the writer that was active before any redirection, so Log never writes through a
        /// ConsoleWriter and never re-enters itself; AttachConsoleWriter may replace it with a
        /// console stream.
        /// </summary>
        private static TextWriter _stdConsole;
        private static DiagnosticsLevel _diagnosticsLevel;
        /// <summary>
        /// Null means no file logging, either because none was requested or because opening failed;
        /// Log skips it through the null-conditional call.
        /// </summary>
        private static StreamWriter _fileLog;
        private static string _filePath;

        #region Constructor

        /// <summary>
        /// Initializes all static elements of the class
        /// </summary>
        static Diagnostics()
        {
            // Captured before InitDiagnostics can call Console.SetOut, so this is the real output
            // and not a ConsoleWriter.
            _stdConsole = Console.Out;
            _diagnosticsLevel = DiagnosticsLevel.None;

            // Runs once, on first use of the class, and must come after the two assignments above
            // because it reads the level and calls Log.
            InitDiagnostics();            
        }
        #endregion


        #region Public Methods

        /// <summary>
        /// Call this method if your application has no console and you want to redirect 
        /// the console and debug elements to be written to a console.
        /// </summary>
        public static void RedirectStandardOutput()
        {
            // Each writer forwards text to Log under its own level, so Console, Debug and Trace
            // output appears only when that level bit is in the current mask.
            Console.SetOut(new ConsoleWriter(DiagnosticsLevel.Console));
            Console.SetError(new ConsoleWriter(DiagnosticsLevel.ConsoleError));
            Debug.Listeners.Add(new TextWriterTraceListener(new ConsoleWriter(DiagnosticsLevel.Debug)));
            Trace.Listeners.Add(new TextWriterTraceListener(new ConsoleWriter(DiagnosticsLevel.Trace)));

            Log("Redirected Standard output. Active diagnostics is: {0}", DiagnosticsLevel.ToString());
        }

        /// <summary>
        /// Tries the parent process's console first and allocates a new one only if that fails,
        /// then writes straight to that console's output buffer.
        /// </summary>
        private static void AttachConsoleWriter()
        {
            const int ATTACH_PARENT_PROCESS = -1;

            // Otherwise attach to the current console or none.
            if (!AttachConsole(ATTACH_PARENT_PROCESS))
            {
                // Trying to alloc a new console
                AllocConsole();
            }
            // The SafeFileHandle owns the native handle (true), so disposing the writer also
            // closes it; AutoFlush makes each log line visible at once.
            _stdConsole = new StreamWriter(new FileStream(new SafeFileHandle(CreateFile(
                                    "CONOUT$",
                                    GENERIC_WRITE,
                                    FILE_SHARE_WRITE,
                                    IntPtr.Zero,
                                    OPEN_EXISTING,
                                    0,
                                    IntPtr.Zero), true), FileAccess.Write))
            {
                AutoFlush = true
            };
        }

        private static MatchCollection FetchArguments()
        {
            // Each match is one flag, whitespace, then a value made of path-like characters or a
            // double-quoted string, whose quotes stay part of the match.
            Regex arguments = new Regex(@"(-lvl|-log|-csl|-csl-cfg|-cfg)\s([\w-:\\/_.=1-9]+|""[^""]+"")+", RegexOptions.IgnoreCase);
            // The raw command line, including the executable path, so flags are read even if the
            // caller never passes args.
            string argumentString = Environment.CommandLine;
            return arguments.Matches(argumentString);
        }

        /// <summary>
        /// Returns the value of the group named by argument from the first match in which that
        /// group succeeded, or null when none did; callers treat null as "flag absent".
        /// </summary>
        private static string ParseArgument(MatchCollection arguments, string argument)
        {
            string value = null;

            foreach (Match a in arguments)
            {
                Group group = a.Groups[argument];

                if ((group != null)
                    && (group.Success))
                {
                    value = group.Value;
                    break;
                }
            }

            return value;
        }

        /// <summary>
        /// Initializes the diagnostics based on the command line arguments
        /// </summary>
        private static void InitDiagnostics()
        {
            // Unlocking comes first: the -lvl, -log, -con and -csl flags are read only when
            // diagnostics are already on or a valid -cfg code turned them on.
            MatchCollection arguments = FetchArguments();
            // Messages are collected here and written once at the end, after -log and -con may
            // have set up the targets they should reach.
            StringBuilder diagnosticsInfoLog = new StringBuilder("Initializing diagnostics..." + Environment.NewLine);

            bool isEnabled = (DiagnosticsLevel > 0);
            if (!isEnabled)
            {
                diagnosticsInfoLog.AppendLine(" | Diagnostics currently disabled");
                string arg = ParseArgument(arguments, "-cfg");
                if (null != arg)
                {
                    diagnosticsInfoLog.AppendLine(" | Found argument -cfg: " + arg);

                    try
                    {
                        // A malformed code (non-hex parts, or a null value) throws here and is
                        // handled by the catch below, which leaves diagnostics disabled.
                        isEnabled = IsValidDiagnosticsLevelUnlockCode(arg);
                        if (isEnabled)
                        {
                            diagnosticsInfoLog.AppendLine(" | Enabled diagnostics by attaching to a Console");
                            // Gives the unlocked default of Info, Warning and Error, which a later
                            // -lvl value can replace.
                            SetDiagnosticsToDefault();
                            diagnosticsInfoLog.AppendLine(" | Enabling diagnostics dialog");
                        }
                        else
                        {
                            // Shows a blocking dialog during type initialization, so the first
                            // call into this class waits until the user closes it.
                            System.Windows.Forms.MessageBox.Show("The diagnostics unlock code does not seem to be valid. Please check with the author of the program in question", "Diagnostics");
                        }
                    }
                    catch (Exception x)
                    {
                        diagnosticsInfoLog.AppendLine(" | Exception when trying to parse the diagnostics code: " + x.Message);
                        System.Windows.Forms.MessageBox.Show("An exception has occurred when trying to read  the diagnostics "
                            + "unlock code - diagnostics is not enabled. Please check with the author of the program in question. "
                            + $"Exception reason: {x.Message}", "Diagnostics");
                    }
                }
                else
                {
                    diagnosticsInfoLog.AppendLine(" | Did not find argument -cfg");
                }
            }
            else
            {
                diagnosticsInfoLog.AppendLine(" | Diagnostics is already enabled");
            }

            if (isEnabled)
            {
                diagnosticsInfoLog.AppendLine(" | Searching command line arguments...");

                // Check if parameter -lvl that will set the diagnostic level
                string arg = ParseArgument(arguments, "-lvl");
                if (null != arg)
                {
                    diagnosticsInfoLog.AppendLine(" | Found argument -lvl: " + arg);

                    int v;
                    // -lvl accepts either a number or an enum name; for example "-lvl 3" is cast
                    // straight to (DiagnosticsLevel)3, and the cast does not check that the value
                    // is a defined combination.
                    if (int.TryParse(arg, out v))
                    {
                        DiagnosticsLevel = (DiagnosticsLevel)v;
                        diagnosticsInfoLog.AppendLine(" | Parsed argument -lvl: " + DiagnosticsLevel.ToString());
                    }
                    else
                    {

                        DiagnosticsLevel value;
                        // Ignores case, so "error" and "Error" both parse.
                        if (Enum.TryParse(arg, true, out value))
                        {
                            DiagnosticsLevel = value;
                            diagnosticsInfoLog.AppendLine(" | Parsed argument -lvl: " + DiagnosticsLevel.ToString());
                        }
                        else
                        {
                            diagnosticsInfoLog.AppendLine(" | Failed parsing command line argument -lvl");
                        }
                    }
                }
                else
                {
                    diagnosticsInfoLog.AppendLine(" | Did not find argument -lvl");
                }
                diagnosticsInfoLog.AppendLine(" | Set diagnostic Level to: " + DiagnosticsLevel.ToString());

                // Check if parameter -log that will point to a logfile
                diagnosticsInfoLog.AppendLine(" | Searching for argument -log");
                arg = ParseArgument(arguments, "-log");
                if (!string.IsNullOrWhiteSpace(arg))
                {
                    // Success is judged by whether the FilePath setter leaves a writer behind,
                    // because the setter swallows open failures.
                    _fileLog = null;
                    FilePath = arg;

                    if (_fileLog != null)
                    {
                        diagnosticsInfoLog.AppendLine(" | Parsed argument -log: " + arg);
                    }
                    else
                    {
                        diagnosticsInfoLog.AppendLine(" | Failed to start logging to file");
                    }
                }
                else
                {
                    diagnosticsInfoLog.AppendLine(" | Failed to find command line argument -log");
                }

                // Check if parameter -con that will attach the process to a console
                diagnosticsInfoLog.AppendLine(" | Searching for argument -con");
                arg = ParseArgument(arguments, "-con");
                if (arg != null)
                {
                    diagnosticsInfoLog.AppendLine(" | Parsed argument -con");
                    // Replaces _stdConsole, so the summary logged at the end of this method goes
                    // to the attached console.
                    AttachConsoleWriter();
                    diagnosticsInfoLog.AppendLine(" | Attached to a console");
                }
                else
                {
                    diagnosticsInfoLog.AppendLine(" | Failed to find argument -con");
                }

                // Check if parameter -csl that will attach a text writer to the console output
                diagnosticsInfoLog.AppendLine(" | Searching for argument -csl");
                arg = ParseArgument(arguments, "-csl");
                if (arg != null)
                {
                    diagnosticsInfoLog.AppendLine(" | Parsed argument -csl");
                    // Handled after -con, so the "Redirected" message that RedirectStandardOutput
                    // logs already reaches the attached console.
                    RedirectStandardOutput();
                    diagnosticsInfoLog.AppendLine(" | Redirected Standard output");
                }
                else
                {
                    diagnosticsInfoLog.AppendLine(" | Failed to find argument -csl: ");
                }
            }
            // Written at level All, so it is shown only when the current mask shares a bit with
            // All.
            Log(diagnosticsInfoLog.ToString(), DiagnosticsLevel.All);
            Log("Diagnostics is initialized", DiagnosticsLevel.All);
        }

        /// <summary>
        /// Sets the diagnostics to default level 
        /// </summary>
        private static void SetDiagnosticsToDefault()
        {
            DiagnosticsLevel = DiagnosticsLevel.Info 
                               | DiagnosticsLevel.Warning 
                               | DiagnosticsLevel.Error;
        }

#endregion

        /// <summary>
        /// The diagnistics level of the assembly
        /// </summary>
        public static DiagnosticsLevel DiagnosticsLevel
        {
            // Read by every Log call; the private setter means the level changes outside this
            // class only through SetDiagnosticsLevel with a valid code.
            get
            {
                return _diagnosticsLevel;
            }
            private set
            {
                _diagnosticsLevel = value;
            }
        }

        /// <summary>
        /// Sets the diagnostics level
        /// </summary>
        /// <param name="level"></param>
        /// <param name="unlockCode"></param>
        /// <returns></returns>
        public static bool SetDiagnosticsLevel(DiagnosticsLevel level, string unlockCode)
        {
            // The code is not caught here, so a malformed or null code throws to the caller
            // instead of returning false.
            bool result = false;
            if (IsValidDiagnosticsLevelUnlockCode(unlockCode))
            {
                DiagnosticsLevel = level;
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Tests, whether a diagnostics level is enabled
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public static bool IsEnabled(DiagnosticsLevel level)
        {
            // True if any bit is shared; for example, with Info|Error enabled,
            // IsEnabled(Warning|Error) returns true.
            return ((DiagnosticsLevel & level) != 0);
        }

        /// <summary>
        /// Writes a message to the debug log
        /// </summary>
        /// <param name="message"></param>
        /// <param name="level"></param>
        /// <param name="args"></param>
        public static void Log(string message, DiagnosticsLevel level = DiagnosticsLevel.Info,  params object[] args)
        {
            if ((DiagnosticsLevel & level) != 0)
            {
                // The message always goes through string.Format, even with no args, so literal
                // braces must be doubled.
                message = string.Format(message, args);
                DateTime now = DateTime.Now;
                // "hh" is a 12-hour clock with no AM/PM marker, so 01:00 and 13:00 both print as
                // 01.
                string ts = now.ToString("hh:mm:ss.fff");
                string log = $"[{level}] {ts} {message}";

                // Write to the standard output
                _stdConsole.WriteLine(log);

                // Write to the debug log that we have installed
                TraceListener l = Debug.Listeners["DorsaTroDiagnosticsListener"];
                // Returns null when no listener has that name, in which case nothing is written to
                // the debug log.
                l?.WriteLine(log, level.ToString());

                // If a filepath has been set, also log to a file
                _fileLog?.WriteLine(log);
            }
        }

        /// <summary>
        /// Writes to the log only if the specific DiagnosticsLevel of the message is part of the
        /// current DiagnosticsLevel
        /// </summary>
        /// <param name="level">The DiagnosticsLevel of the message</param>
        /// <param name="message">The message to write</param>
        /// <param name="args">Potential arguments to the message (string.Format style)</param>
        public static void Log(DiagnosticsLevel level, string message, params object[] args)
        {
            // Same as the level-second overload, with the parameters reordered so the level can be
            // given first.
            Log(message, level, args);
        }

        /// <summary>
        /// Logs at Info.
        /// </summary>
        public static void Log(string message, params object[] args)
        {
            Log(message, DiagnosticsLevel.Info, args);
        }

        /// <summary>
        /// The path where the log is written
        /// </summary>
        public static string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                // Any open log file is closed before the path changes, so at most one writer is
                // open at a time.
                if (_fileLog != null)
                {
                    _fileLog.Close();
                    _fileLog = null;
                }
                _filePath = value;
                // A null or whitespace path turns file logging off, and _filePath still keeps the
                // given value.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    try
                    {
                        // The StreamWriter(string) constructor overwrites an existing file instead
                        // of appending to it.
                        _fileLog = new StreamWriter(_filePath)
                        {
                            AutoFlush = true
                        };
                    }
                    catch
                    {
                        // Any failure to open leaves _fileLog null while FilePath still reports
                        // the requested path.
                        _fileLog = null;
                    }
                }
            } 
        }

        /// <summary>
        /// Creates a diagnostics unlock code
        /// </summary>
        /// <param name="unlockDuration">The duration of the diagnostics enablement</param>
        /// <param name="password">The password, that will create the code</param>
        /// <returns>The unlock code</returns>
        public static string CreateDiagnosticsUnlockCode(TimeSpan unlockDuration, string password)
        {
            // A wrong password returns null instead of throwing.
            string code = null;
            if (password == UnlockPassword)
            {
                // Layout before encryption is 32 bytes: 8 for the marker, 8 for the creation time,
                // 8 for the duration ticks and 8 reserved. IsValidDiagnosticsLevelUnlockCode
                // depends on these offsets.
                List<byte> d = new List<byte>(64);

                // 'DSEB' marker
                d.AddRange(BitConverter.GetBytes('D'));
                // BitConverter.GetBytes(char) yields two bytes per character, so the four marker
                // characters take bytes 0 to 7.
                d.AddRange(BitConverter.GetBytes('S'));
                d.AddRange(BitConverter.GetBytes('E'));
                d.AddRange(BitConverter.GetBytes('B'));

                // Bytes 8 to 15 hold the creation time as UTC, encoded with ToBinary so
                // DateTime.FromBinary restores it, Kind included.
                d.AddRange(BitConverter.GetBytes(DateTime.UtcNow.ToBinary()));
                // Bytes 16 to 23 hold the validity length in ticks.
                d.AddRange(BitConverter.GetBytes(unlockDuration.Ticks));


                // RESERVED Future use bytes
                d.AddRange(new byte[8]); 

                // BitConverter.ToString gives dash-separated hex pairs such as "3F-A0-07", which
                // the validator splits on '-'.
                code = BitConverter.ToString(d.ToArray().Encrypt(UnlockPassword, false));
            }
            return code;
        }

        /// <summary>
        /// Tests an unlock code
        /// </summary>
        /// <param name="diagnosticsUnlockCode"></param>
        /// <returns></returns>
        private static bool IsValidDiagnosticsLevelUnlockCode(string diagnosticsUnlockCode)
        {
            // Reverses the hex text from CreateDiagnosticsUnlockCode; an empty string gives one
            // empty part, and Convert.ToByte throws on it.
            string[] codeStrings = diagnosticsUnlockCode.Split(new char[] { '-' });
            byte[] codeBytes = new byte[codeStrings.Length];
            for (int i = 0; i < codeBytes.Length; i++)
            {
                codeBytes[i] = Convert.ToByte(codeStrings[i], 16);
            }
            byte[] d = codeBytes.Decrypt(UnlockPassword, false);

            bool valid = true;
            // Anything other than the 32-byte layout is rejected before any field is read.
            if (d.Length != 32)
            {
                valid = false;
            }
            else
            {
                // 0x44 0x53 0x45 0x42 = 'DSEB' 
                valid = BitConverter.ToChar(d, 0) == 'D';
                // Each check is ANDed in, so one mismatched marker character keeps valid false
                // even if the time checks pass.
                valid = valid && BitConverter.ToChar(d, 2) == 'S';
                valid = valid && BitConverter.ToChar(d, 4) == 'E';
                valid = valid && BitConverter.ToChar(d, 6) == 'B';

                // Offsets 8 and 16 match the order in which CreateDiagnosticsUnlockCode appended
                // the time and the duration.
                DateTime creationDate = DateTime.FromBinary(BitConverter.ToInt64(d, 8));
                TimeSpan unlockDuration = TimeSpan.FromTicks(BitConverter.ToInt64(d, 16));

                // Rejects codes whose creation time is later than this machine's current UTC time.
                if (creationDate > DateTime.UtcNow)
                {
                    valid = false;
                }
                // For example, a code created at 10:00 UTC with a two-hour duration is accepted
                // until 12:00 UTC; a negative duration makes it expired at once.
                if (creationDate.Add(unlockDuration) < DateTime.UtcNow)
                {
                    valid = false;
                }
            }
            return valid;
        }

#region Inherited types

        /// <summary>
        /// Each Write or WriteLine call becomes one complete log line at a fixed level, so a line
        /// written in pieces appears as several entries.
        /// </summary>
        class ConsoleWriter : TextWriter
        {
            private DiagnosticsLevel _level;

            public ConsoleWriter(DiagnosticsLevel level)
            {
                _level = level;
            }

            /// <summary>
            /// Encoding.Default is returned, though text never reaches bytes here because every
            /// write goes through Log.
            /// </summary>
            public override Encoding Encoding => Encoding.Default;


            /// <summary>
            /// The value is passed as the "{0}" argument and not as the format string, so braces in
            /// console text are not read as format items.
            /// </summary>
            public override void Write(string value) => 
                Log(_level, "{0}", value);

            public override void WriteLine(string value) => 
                Log(_level, "{0}", value);
        }

#endregion

        #region Imports from kernel32.dll

        /// <summary>
        /// Win32 access, share and creation values passed to CreateFile when opening CONOUT$ for
        /// writing.
        /// </summary>
        private const int GENERIC_WRITE = 0x40000000;
        private const int FILE_SHARE_WRITE = 2;
        private const int OPEN_EXISTING = 3;

        /// <summary>
        /// Given -1 (ATTACH_PARENT_PROCESS), this attaches to the parent's console; it returns
        /// false when the parent has none.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll",
            EntryPoint = "AttachConsole")]
        private static extern bool AttachConsole(int dwProcessId);

        /// <summary>
        /// The function allocates a new console for the calling process.
        /// </summary>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("kernel32.dll",
            EntryPoint = "AllocConsole",
            SetLastError = true)]
        private static extern int AllocConsole();

        /// <summary>
        /// The function detaches the calling process from its console.
        /// </summary>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("kernel32.dll",
            EntryPoint = "FreeConsole",
            SetLastError = true)]
        private static extern int FreeConsole();

        /// <summary>
        /// The function retrieves a handle to the specified standard device (standard input, standard output, or standard error).
        /// </summary>
        /// <param name="whichHandle"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("kernel32",
            EntryPoint = "GetStdHandle",
            SetLastError = true)]
        private static extern IntPtr GetStdHandle(int whichHandle);

        /// <summary>
        /// The function sets the handle for the specified standard device (standard input, standard output, or standard error). 
        /// </summary>
        /// <param name="whichHandle"></param>
        /// <param name="consoleOutputHandle"></param>
        /// <returns></returns>
        [System.Runtime.InteropServices.DllImport("kernel32.dll",
            EntryPoint = "SetStdHandle",
            SetLastError = true)]
        private static extern bool SetStdHandle(int whichHandle,
                                        IntPtr consoleOutputHandle);

        /// <summary>
        /// Opening "CONOUT$" gives the active console screen buffer itself, whatever the process's
        /// standard output handle points to.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll",
            EntryPoint = "CreateFile",
            SetLastError = true)]
        private static extern IntPtr CreateFile(
                                       String fileName,
                                       int desiredAccess,
                                       int shareMode,
                                       IntPtr attributes,
                                       int creationDisposition,
                                       int flagsAndAttributes,
                                       IntPtr templateFile);

        #endregion

    }
}
