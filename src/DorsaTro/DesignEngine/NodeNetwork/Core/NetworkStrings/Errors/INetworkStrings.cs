/*
 * Message text constants for node, port and connection errors. Entries with {0}-style placeholders
 * are format strings for string.Format, taking as many arguments as they have placeholders.
 */
namespace DorsaTro.DesignEngine.NodeNetwork.Core.NetworkStrings.Errors
{
    public static class NodeError
    {
        public const string AttemptToInitOrphan      = "Attempting to initialised orphan node";
        public const string AlreadyInitialised       = "Initialise when already initialised!";
        /// <summary>
        /// Takes three arguments; the third follows "Node: " in the text.
        /// </summary>
        public const string GeneralInitialisationError = "{0}{1}Node: {2}";

        //network create node from node type
        public const string NodeAlreadyExists = "A node named '{0}' already exists in the network.";

        //network catch error on changing a node name, after it has been created
        public const string OnlyChangeAtDesignTime = "Can only change a node name at design-time.";
    }
    public static class PortError
    {
        public const string NamesMustBeUnique       = "A node's ports must have unique names";
    }

    public static class ConnectionError
    {
        /// <summary>
        /// {0} is the name of the destination node that was not found.
        /// </summary>
        public const string MissingDestNode         = "Failed to make connection on loading. Could not find destination node {0}";
        public const string MissingThisPort         = "Failed to make connection on loading (missing port) from {0}:{1}";
        /// <summary>
        /// Takes four arguments as two node:port pairs; for example, Pump, Out, Tank, In gives
        /// "between Pump:Out and Tank:In".
        /// </summary>
        public const string CouldNotMakeConnection  = "Failed to make connection on loading between {0}:{1} and {2}:{3}";
        public const string GeneralError            = "Connection load error";
    }
}
