/*
 * Wraps command-line arguments in a list that callers consume piece by piece. Each CheckAndRemove
 * call takes out the first matching /flag or /flag=value argument, and RemoveRemainingFlags drops
 * unknown bare flags, so only positional arguments are left for Count and the indexer.
 */
using System;
using System.Collections.Generic;

namespace DorsaTro.Common.Utils
{
    public class CommandLine
    {
        public CommandLine(string[] argv)
        {
            this.argv = new List<string>(argv);
        }

        public bool CheckAndRemoveFlag(string flag)
        {
            // Matching ignores case, and only the first match is removed, so a repeated flag needs
            // another call.
            flag = "/" + flag.ToLower();
            bool retValue = false;
            for (int i = 0; i < argv.Count; ++i)
            {
                if (argv[i].ToLower() == flag)
                {
                    retValue = true;
                    argv.RemoveAt(i);
                    break;
                }
            }

            return retValue;
        }

        public string CheckAndRemoveValue(string flag)
        {
            flag = "/" + flag.ToLower() +"=";
            string retValue = null;
            for (int i = 0; i < argv.Count; ++i)
            {
                if (argv[i].ToLower().StartsWith(flag))
                {
                    // The value keeps its original casing; an absent flag gives null and /name=
                    // gives an empty string.
                    retValue = argv[i].Remove(0, flag.Length);
                    argv.RemoveAt(i);
                    break;
                }
            }

            return retValue;
        }

        public void RemoveRemainingFlags(bool print)
        {
            int i = 0;
            while (i < argv.Count) 
            {
                if (argv[i].StartsWith("/") && !argv[i].Contains("="))
                {
                    if (print)
                    {
                        Console.WriteLine("Warning, invalid Flag {0} detected",argv[i]);
                    }
                    // i is not advanced after a removal because the next argument has shifted into
                    // slot i.
                    argv.RemoveAt(i);
                }
                else ++i;
            }
        }
        public int Count { get { return this.argv.Count; } }
        public string this[int idx] { get { return this.argv[idx]; } }

        List<string> argv;
    }
    
}
