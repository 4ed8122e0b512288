/*
 * Finds a running Visual Studio automation object whose open solution lies closest to the
 * executing assembly on disk. It walks the COM running object table and keeps each object whose
 * moniker display name starts with "!VisualStudio.DTE". It scores each one by how many leading
 * characters its solution path shares with the assembly path, ignoring case. The highest score
 * wins. With no matching instance the result is null.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using EnvDTE;
using EnvDTE80;

internal class DteFinder
{
    public static DTE2 FindBestMatchingDte()
    {
        // Get an instance of currently running Visual Studio IDE.
        IRunningObjectTable runningObject;
        GetRunningObjectTable(0, out runningObject);

        IEnumMoniker monikerEnumerator;
        runningObject.EnumRunning(out monikerEnumerator);

        monikerEnumerator.Reset();
        var numberFetched = IntPtr.Zero;
        var monikers = new IMoniker[1];

        var result = new List<DTE2>();

        // Next returns 0 while it still fetches a moniker, so the loop ends when the table is
        // exhausted.
        while (monikerEnumerator.Next(1, monikers, numberFetched) == 0)
        {
            IBindCtx ctx;
            CreateBindCtx(0, out ctx);

            string runningObjectName;
            monikers[0].GetDisplayName(ctx, null, out runningObjectName);

            if (runningObjectName.StartsWith("!VisualStudio.DTE"))
            {
                object envDteObject;
                runningObject.GetObject(monikers[0], out envDteObject);
                result.Add((DTE2)envDteObject);
            }
        }

        var exePath = Assembly.GetExecutingAssembly().Location;

        // A starting score of -1 lets the first instance win even when it shares no characters. On
        // a tie the earlier instance is kept.
        var r = new KeyValuePair<DTE2, int>(null, -1);
        foreach (var resultVar in result)
        {
            // Example: for C:\src\App\bin\App.exe and C:\src\App\App.sln, the shared prefix
            // "c:\src\app\" scores 11.
            var match = StringSimilarity(exePath, resultVar.Solution.FullName);

            if (match > r.Value)
            {
                r = new KeyValuePair<DTE2, int>(resultVar, match);
            }
        }

        return r.Key;
    }

    /// <summary>
    /// Returns a value indicating how many letters at the begining of the two strings match.
    /// </summary>
    private static int StringSimilarity(string aString1, string aString2)
    {
        // A null path counts as empty and scores 0.
        aString1 = (aString1 ?? string.Empty).ToLower();
        aString2 = (aString2 ?? string.Empty).ToLower();

        int result = 0;
        for (int i = 0; i < Math.Min(aString1.Length, aString2.Length); i++)
        {
            if (!aString1[i].Equals(aString2[i]))
            {
                break;
            }

            result++;
        }

        return result;
    }

    [DllImport("ole32.dll")]
    private static extern void GetRunningObjectTable(int reserved, out IRunningObjectTable prot);

    [DllImport("ole32.dll")]
    private static extern void CreateBindCtx(int reserved, out IBindCtx ppbc);
}
