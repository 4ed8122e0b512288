using System;
using System.Linq;
using System.Reflection;
using System.IO;

namespace DorsaTro.Common.Utils
{
    /// <summary>
    /// Provides methods to initiate update checks in DorsaTro.
    /// </summary>
    public static class Update_Checker
    {
        /// <summary>
        /// Checks for an update in DorsaTro.
        /// </summary>
        public static void Check()
        {
            InvokeCheck("Check");
        }
        /// <summary>
        /// Checks for an update in DorsaTro, but doesn't show the notification if one isn't available.
        /// </summary>
        public static void SilentCheck()
        {
            InvokeCheck("silentCheck");
        }
        /// <summary>
        /// Launches DorsaTro Net Update but does not check for updates.
        /// </summary>
        public static void LaunchCustomNetUpdate()
        {
            InvokeCheck("LaunchCustomNetUpdate");
        }
        /// <summary>
        /// Clears the last check marker. Do not call this unless you really
        /// know what you are doing.
        /// </summary>
        public static void ClearLastCheckMarker()
        {
            InvokeCheck("ForceClearLastCheckFile");
        }

        /// <summary>
        /// Gets the date stamp of the last check that was performed.
        /// </summary>
        /// <returns>The date of the last check, or null if there isn't one.</returns>
        public static double? LastDateStamp()
        {
            return InvokeCheck<double?>("LastDatestamp");
        }

        /// <summary>
        /// Gets the version of DorsaTro from the last check that was performed.
        /// </summary>
        /// <returns>The version of DorsaTro, or null if there isn't one.</returns>
        public static string LastVersion()
        {
            return InvokeCheck<string>("LastVersion");
        }

        /// <summary>
        /// Gets the last time a check was performed.
        /// </summary>
        /// <returns>The last time a check was performed. If no check was performed, then null is returned.</returns>
        public static DateTime? LastChecked()
        {
            return InvokeCheck<DateTime?>("LastChecked");
        }

        private static void InvokeCheck(string method)
        {
            InvokeCheck<string>(method);
        }
        /// <summary>
        /// Any failure gives default(T): null for the nullable and string results.
        /// </summary>
        private static T InvokeCheck<T>(string method)
        {
            T res = default(T);
            try
            {
                // The path is resolved against the location of this assembly, not against
                // the current working directory.
                string exePath = Path.Combine(Path.GetDirectoryName(typeof(Update_Checker).Assembly.Location), @"DorsaTro_Test\DorsaTro.exe");
                if (File.Exists(exePath))
                {
                    // The assembly is loaded into this process and cannot be unloaded afterwards.
                    Assembly asm = Assembly.LoadFrom(exePath);
                    if (asm != null)
                    {
                        Type type = asm.GetType("DorsaTro.DorsaTro.Update_Checker");
                        if (type != null)
                        {
                            // Only public static methods that take no parameters are found here;
                            // any other signature gives default(T).
                            MethodInfo info = type.GetMethod(method, Type.EmptyTypes);
                            if (info != null)
                            {
                                // The cast throws if the return type does not match T, and the
                                // catch then turns that into default(T).
                                res = (T)info.Invoke(null, null);
                            }
                        }
                    }
                }
            }
            catch { }
            return res;
        }
    }
}
