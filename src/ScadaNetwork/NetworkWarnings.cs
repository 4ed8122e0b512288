/*
 * Three warning-level name strings, and a contract for items that list their warnings as pairs of
 * strings.
 */
using System;
using System.Collections.Generic;

namespace ScadaNetwork
{
    public static class NetworkWarningNames
    {
        public const string WarningName = "Warning";
        public const string CriticalWarningName = "CriticalWarning";
        public const string FatalWarningName = "FatalWarning";
    }

    public interface INetworkWarning
    {
        List<Tuple<string, string>> Warnings();
    }
}
