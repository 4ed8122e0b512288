namespace DorsaTro.EngineAssemblies
{
    using System.Collections.Generic;
    using DorsaTro.CommonEngine;

    /// <summary>
    /// Base CAN engine that has a simple decode of CAN SPN/FMI pairs.
    /// </summary>
    public abstract class CANEngineWithSimpleDecodeBase : EngineBase
    {
        /// <summary>
        /// The can error looker upper.
        /// </summary>
        protected Dictionary<int, string> canErrorDictionary;

        /// <summary>
        /// String Dictionary.
        /// </summary>
        protected Dictionary<int, string> stringDictionary;

        /// <summary>
        /// Populates the string resources for the V3 display.
        /// </summary>
        protected abstract void PopulateStrings();

        /// <summary>
        /// Populates the error codes.
        /// </summary>
        protected abstract void PopulateErrorCodes();

        /// <summary>
        /// Initializes a new instance of the <see cref="CANEngineWithSimpleDecodeBase"/> class.
        /// </summary>
        /// <param name="engineCodeBytes">Engine Code Bytes.</param>
        protected CANEngineWithSimpleDecodeBase(byte[] engineCodeBytes)
            : base(engineCodeBytes)
        {
            // Both dictionaries must exist before the abstract calls below, because overrides fill
            // them during base construction. That happens before any derived constructor body or
            // derived field initialiser runs.
            this.canErrorDictionary = new Dictionary<int, string>();
            this.stringDictionary = new Dictionary<int, string>();
            // Strings are populated first because error codes are built by looking up
            // stringDictionary. A missing string key then turns into the plain number rather than
            // a message.
            this.PopulateStrings();
            this.PopulateErrorCodes();
        }

        /// <summary>
        /// Get the string from the ID.
        /// </summary>
        /// <param name="dictionary">Error message lookup.</param>
        /// <param name="errorID">Identifier of the error.</param>
        /// <returns>The message corresponding to the error ID.</returns>
        protected string GetStringFromID(Dictionary<int, string> dictionary, int errorID)
        {
            // This formatted default is always overwritten: TryGetValue replaces it, either with
            // the message or, on a miss, with the bare ID text. For a miss on 84099, the result is
            // "84099".
            string messageString = string.Format(Base_CommonEngine_Resources.UnknownError, errorID.ToString());
            if (!dictionary.TryGetValue(errorID, out messageString))
            {
                messageString = errorID.ToString();
            }

            return messageString;
        }

        /// <summary>
        /// Gets string from id if the key exists. An empty string is returned if the key is not found.
        /// </summary>
        /// <param name="dictionary">Error message lookup.</param>
        /// <param name="errorID">Identifier of the error.</param>
        /// <returns>The message corresponding to the error ID if found, otherwise an empty string.</returns>
        protected string GetStringOrEmptyValue(Dictionary<int, string> dictionary, int errorID)
        {
            string messageString = string.Empty;
            // A miss leaves the out value null, so it is reset to empty. Callers can then compare
            // against string.Empty.
            if (!dictionary.TryGetValue(errorID, out messageString))
            {
                messageString = string.Empty;
            }

            return messageString;
        }
    }
}
