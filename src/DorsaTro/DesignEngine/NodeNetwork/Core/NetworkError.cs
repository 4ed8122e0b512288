/*
 * Holds one unchanging message from the node network together with its severity level. Static
 * factories build instances at the Engineer, Warning or Error level. Each overload that takes
 * parameters formats its text with String.Format and then hands it to the matching plain overload.
 */
using System;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    public class NetworkError
    {
        private readonly NetworkErrorLevel m_ErrorLevel;
        private readonly string m_ErrorMessage;

        /// <summary>
        /// Keeps the level and message exactly as passed, and the message is not checked, so a null
        /// message is stored as it is.
        /// </summary>
        public NetworkError(NetworkErrorLevel level, string message)
        {
            m_ErrorLevel = level;
            m_ErrorMessage = message;
        }

        public static NetworkError CreateNetworkEngineerMessage (string message)
        {
            return new NetworkError (NetworkErrorLevel.Engineer, message);
        }

        /// <summary>
        /// Runs the text through String.Format first, so ("Node {0} missing", "A") yields "Node A
        /// missing", while a placeholder index past the supplied parameters throws FormatException.
        /// </summary>
        public static NetworkError CreateNetworkEngineerMessage(string message, params object[] parameters)
        {
            return CreateNetworkEngineerMessage (String.Format (message, parameters));
        }

        public static NetworkError CreateNetworkWarning(string message)
        {
            return new NetworkError(NetworkErrorLevel.Warning, message);
        }

        public static NetworkError CreateNetworkWarning (string message, params object[] parameters)
        {
            return CreateNetworkWarning(String.Format (message, parameters));
        }

        public static NetworkError CreateNetworkError(string message)
        {
            return new NetworkError(NetworkErrorLevel.Error, message);
        }

        public static NetworkError CreateNetworkError (string message, params object[] parameters)
        {
            return CreateNetworkError(String.Format (message, parameters));
        }

        public NetworkErrorLevel ErrorLevel
        {
            get { return m_ErrorLevel; }
        }

        public string ErrorMessage
        {
            get { return m_ErrorMessage; }
        }
    }
}
