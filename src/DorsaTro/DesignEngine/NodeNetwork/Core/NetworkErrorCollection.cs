/*
 * Keeps a list of NetworkError entries and lets callers ask whether any entry has a given severity
 * level.
 */
using System.Collections.ObjectModel;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    public class NetworkErrorCollection : Collection<NetworkError>
    {
        public bool ContainsType(NetworkErrorLevel level)
        {
            var containsErrorType = false;

            foreach (var error in this)
            {
                if (error.ErrorLevel == level)
                {
                    containsErrorType = true;
                    // Stops at the first match, since one hit settles the answer; an empty
                    // collection returns false.
                    break;
                }
            }

            return containsErrorType;
        }
    }
}
