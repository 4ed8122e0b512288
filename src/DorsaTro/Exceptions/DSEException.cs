using System;

namespace DorsaTro.Exceptions {
    /// <summary>
    /// This is exception super type for all exceptions that can be thrown by the
    /// program.
    /// </summary>
    [Serializable()]
    public class DSEException : Exception {
        public DSEException() {

        }

        /// <summary>
        /// Initializes a new instance of the DSEException class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public DSEException(string message)
            : base(message) {

        }

        /// <summary>
        /// Initializes a new instance of the DSEException class.
        /// </summary>
        /// <param name="message">A description of this error.</param>
        /// <param name="inner">The exception that caused this error.</param>
        public DSEException(string message, Exception inner)
            : base(message, inner) {

        }

        /// <summary>
        /// The pattern is formatted before the base constructor runs, so a null pattern or
        /// out-of-range placeholder throws FormatException or ArgumentNullException. A lone
        /// Exception argument binds to the (message, inner) overload instead.
        /// </summary>
        public DSEException(string message, params object[] parameters)
            : base(string.Format(message, parameters)) {

        }
    }
}
