using System;
using System.Collections.Generic;

using DorsaTro.Common.Persistence;

namespace DorsaTro.Common.Factories
{
    /// <summary>
    /// Basically an object factory that matches either the friendly type name or the alias of a type. 
    /// </summary>
    public interface IDynamicObjectFactory<CreatedClass> : IObjectFactory<CreatedClass>
    {
        /// <summary>
        /// Lookup goes by friendly type name together with an alias; the single-argument form takes
        /// the name alone.
        /// </summary>
        CreatedClass FindDynamicInstance(string friendlyType, string alias);
        CreatedClass FindDynamicInstance(string friendlyType);
        IEnumerable<string> TopLevelFriendlyNames();
        IEnumerable<string> AliasNames(string type);
        IEnumerable<string> AliasNames();

        /// <summary>
        /// Raised for new registrations, so listeners can react to types added after startup.
        /// </summary>
        event EventHandler<NewRegistrationEventArgs<CreatedClass>> NewRegistration;

        IEnumerable<CreatedClass> RegisteredTypes { get; }
        /// <summary>
        /// makeDefault marks the instance as the default for its friendly name; the registered
        /// instance is returned.
        /// </summary>
        CreatedClass RegisterDynamicInstance(string friendlyName, CreatedClass infoInstance, bool makeDefault);
    }

    /// <summary>
    /// Interface type that can expose its attributes to be serialized
    /// </summary>
    public interface IDynamicFactoryObject
    {
        AttributeList FetchAttributeList();
        string FriendlyTypeName { get; }
        string Alias { get; }
    }

    public interface IObjectFactory<CreatedClass>
    {
        string FriendlyNameFor(Type ctype);
        string FriendlyNameFor(CreatedClass createdObj);
    }
}
