namespace DorsaTro
{
    /// <summary>
    /// Message texts of the factories and the thread surrogates. Partial, so other parts of the
    /// program can keep their own texts in this class.
    /// </summary>
    public static partial class Strings
    {
        public const string UNREGISTERED_TYPE_ID = "The type {0} has not been registered with the factory.";
        public const string DUPLICATE_CONSTRUCTOR_IDS_INDIRECT = "The friendly name {0} is already registered by a base factory for a different type.";
        public const string DUPLICATE_CONSTRUCTOR_IDS_DIRECT = "The friendly name {0} is already registered with this factory.";
        public const string ITEM_TYPE_USED_MULTIPLE_TIMES = "The type {0} is registered with this factory more than once.";
        public const string CONSTRUCTOR_NOT_REGISTERED_DIRECT_CALL = "No constructor has been registered for the friendly name {0}.";
        public const string CONSTRUCTOR_ATTRIBUTES_NOT_REGISTERED_DIRECT_CALL = "No attributes have been registered for the friendly name {0}.";
        public const string SURROGATE_THREAD_UNERROR = "The target thread has no surrogate control; it must create its own surrogate before others can bind to it.";
    }
}
