/*
 * Filters a collection of network errors by level and debug mode into one message, shows it in a
 * dialog or on the console, and reports whether any Error-level entry was present.
 */
using DorsaTro.Common.Utils;
using DorsaTro.CommonGui.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace DorsaTro.DesignEngine.NodeNetwork.Core.Utils
{
    public static class NetworkErrorDisplay
    {
        public static bool ShowErrors(NetworkErrorCollection errorsFound)
        {
            return CheckForErrors(errorsFound, true);
        }

        /// <summary>
        /// Treats errors with the same level and message as duplicates; hashing by level alone is
        /// consistent with that, since equal errors share a level.
        /// </summary>
        class NetworkErrorComparer : IEqualityComparer<NetworkError>
        {
            public bool Equals(NetworkError x, NetworkError y)
            {
                return
                    x.ErrorLevel == y.ErrorLevel &&
                    x.ErrorMessage == y.ErrorMessage;
            }

            public int GetHashCode(NetworkError obj)
            {
                return (int)obj.ErrorLevel;
            }
        }

        public static bool CheckForErrors(NetworkErrorCollection errorsFound, bool
            showMessageBox)
        {
            bool containsErrors = false;
            StringBuilder errorMessages = new StringBuilder();

            // use distinct in case validation run at multiple stages
            foreach (NetworkError error in errorsFound.Distinct(new NetworkErrorComparer()))
            {
                bool printError = false;

                // Engineer and Error entries are printed only when DebugFlag is enabled, Warning
                // entries always, and any other level not at all; only Error entries make the
                // result false.
                switch (error.ErrorLevel)
                {
                    // engineer type litereally means something that should happenten that might break core functionality
                    case NetworkErrorLevel.Engineer:
                        printError = DebugFlag.Enabled;
                        break;
                    case NetworkErrorLevel.Error:
                        printError = DebugFlag.Enabled;
                        containsErrors = true;
                        break;
                    case NetworkErrorLevel.Warning:
                        printError = true;
                        break;
                }

                if (printError)
                {
                    errorMessages.AppendFormat("{0}:{1}\r\n", error.ErrorLevel, error.ErrorMessage);
                }
            }

            // Without debug output the hidden errors are replaced by one general line, so the user
            // still sees something. Example: one Warning and one Error with debug off give the
            // warning line plus this line, an error dialog and a false return.
            if ((containsErrors) && (DebugFlag.Enabled == false))
            {
                errorMessages.AppendLine(Network_CoreNetwork_Resources.ErrorThereAreOtherUnrecoverableErrors);
            }

            string errors = errorMessages.ToString();

            // Nothing is shown when no entry was printed and no errors were found.
            if (errors.Length > 0)
            {
                if (showMessageBox)
                {
                    if (containsErrors)
                    {
                        ConfirmDialogue.Show(errors, Network_CoreNetwork_Resources.Error,
                           MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        ConfirmDialogue.Show(errors, Network_CoreNetwork_Resources.Warning,
                          MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    Console.WriteLine(errors);
                }
            }

            // True means no Error-level entries were present; warnings alone do not fail the
            // check.
            return !containsErrors;
        }
    }
}
