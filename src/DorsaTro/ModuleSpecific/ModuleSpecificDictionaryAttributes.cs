using System;

namespace DorsaTro.ModuleSpecific
{
    /// <summary>
    /// Routines marked with these module specific attribute are mapped to
    /// IECDictionaries in module specific configuration
    /// </summary>
    [AttributeUsage(AttributeTargets.Method,
        Inherited = false, AllowMultiple = false)]
    sealed public class ModuleSpecificOutputDictionaryAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ModuleSpecificOutputDictionaryAttribute"/> class.
        /// </summary>
        public ModuleSpecificOutputDictionaryAttribute()
        { }
    }

    /// <summary>
    /// Routines marked with these module specific attribute are mapped to
    /// IECDictionaries in module specific configuration
    /// </summary>
    [AttributeUsage(AttributeTargets.Method,
    Inherited = false, AllowMultiple = false)]
    sealed public class ModuleSpecificAlarmFunctionDictionaryAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ModuleSpecificAlarmFunctionDictionaryAttribute"/> class.
        /// </summary>
        public ModuleSpecificAlarmFunctionDictionaryAttribute()
        { }
    }


    /// <summary>
    /// Routines marked with these module specific attribute are mapped to
    /// IECDictionaries in module specific configuration
    /// </summary>
    [AttributeUsage(AttributeTargets.Method,
        Inherited = false, AllowMultiple = false)]
    sealed public class ModuleSpecificUnitInfoDictionaryAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ModuleSpecificUnitInfoDictionaryAttribute"/> class.
        /// </summary>
        public ModuleSpecificUnitInfoDictionaryAttribute()
        { }
    }

    /// <summary>
    /// Routines marked with these module specific attribute are mapped to
    /// IECDictionaries in module specific configuration
    /// </summary>
    [AttributeUsage(AttributeTargets.Method,
        Inherited = false, AllowMultiple = false)]
    sealed public class ModuleSpecificAlarmResetDictionaryAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ModuleSpecificAlarmResetDictionaryAttribute"/> class.
        /// </summary>
        public ModuleSpecificAlarmResetDictionaryAttribute()
        { }
    }

    /// <summary>
    /// Routines marked with these module specific attribute are mapped to
    /// IECDictionaries in module specific configuration
    /// </summary>
    [AttributeUsage(AttributeTargets.Method,
        Inherited = false, AllowMultiple = false)]
    sealed public class ModuleSpecificModuleButtonsDictionaryAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ModuleSpecificModuleButtonsDictionaryAttribute"/> class.
        /// </summary>
        public ModuleSpecificModuleButtonsDictionaryAttribute()
        { }
    }

    /// <summary>
    /// Routines marked with this module specific attribute are called back
    /// during module specific setup
    /// </summary>
    [AttributeUsage(AttributeTargets.Method,
    Inherited = false, AllowMultiple = false)]
    sealed public class ModuleSpecificSetupCallbackAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="ModuleSpecificSetupCallbackAttribute"/> class.
        /// </summary>
        public ModuleSpecificSetupCallbackAttribute()
        { }
    }
}
