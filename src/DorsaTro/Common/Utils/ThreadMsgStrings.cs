namespace DorsaTro.Common.Utils
{
    /// <summary>
    /// Message texts of the thread checks.
    /// </summary>
    public static class ThreadMsgStrings
    {
        /// <summary>
        /// {0} is the expected thread, {1} the current one.
        /// </summary>
        public const string WRONG_THREAD_EXPECTED_CALL_STRING = "Call expected on thread '{0}' but made on thread '{1}'.";

        /// <summary>
        /// {0} is the current thread.
        /// </summary>
        public const string WRONG_THREAD_NOT_EXPECTED = "Call must not be made on thread '{0}'.";

        /// <summary>
        /// Stands for the name of a thread that has none.
        /// </summary>
        public const string ERROR_NAMING_THREAD = "<unnamed thread>";

        public const string THREAD_BINDER_NULL = "The main thread is not known yet: no thread binder has been created.";
    }
}
