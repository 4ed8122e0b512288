namespace DorsaTro.Common.Utils
{
    /// <summary>
    /// Features that an installed feature key unlocks.
    /// </summary>
    public static class FeatureKey
    {
        /// <summary>
        /// Each code is known by its name, both in the stored keys and in feature expressions.
        /// </summary>
        public enum FeatureCode
        {
            GenCoreAutoTuneConfiguration
        }
    }
}
