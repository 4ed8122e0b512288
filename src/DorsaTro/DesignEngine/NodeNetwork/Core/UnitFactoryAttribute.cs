/*
 * Declares a method-level registration attribute carrying a command name, and a unit factory built
 * on DynamicFactory. The factory can chain to a parent factory. It builds singleton unit types
 * once as soon as they are registered. RegisterCommand passes named unit instances straight to the
 * base registration.
 */
using System;
using DorsaTro.DesignEngine.Units;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.Attributes;
using DorsaTro.Common.Factories;
using DorsaTro.Common.Persistence;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    /// <summary>
    /// Attribute based registrations for DynamicFactory objects
    /// </summary>
    [AttributeUsage(AttributeTargets.Method,Inherited = false, AllowMultiple = false)]
    public sealed class UnitFactoryAttribute : FactoryAttribute
    {
        public UnitFactoryAttribute(string commandName) : base(commandName) { }
    }
}

internal class UnitFactory : DynamicFactory<Unit, UnitFactoryAttribute, UnitFactory.DynamicCommandConstructor>
{    
    private readonly Network _network;
    internal UnitFactory(Network network, UnitFactory parentFactory) : base(parentFactory)
    {
        _network = network;
    }

    /// <summary>
    /// The base registration runs first. For types implementing ISingletonUnit, the constructor is
    /// then invoked once with this factory's network, an empty name, null attributes and the
    /// library flag set. The returned unit is not kept here.
    /// </summary>
    protected override void Registered(string instanceName, Type type, DynamicCommandConstructor cmdConstructor)
    {
        base.Registered(instanceName, type, cmdConstructor);
        if(typeof(ISingletonUnit).IsAssignableFrom(type))
        {                
            cmdConstructor(_network, string.Empty, null, true);
        }
    }

    public Unit RegisterCommand(string name, Unit unit, bool throwError) 
    { 
        return RegisterDynamicInstance(name, unit, throwError); 
    }
    
    /// <summary>
    /// Registered calls this signature with null as att, so implementations must accept a missing
    /// attribute list.
    /// </summary>
    public delegate Unit DynamicCommandConstructor(Network network, string name, AttributeList att, bool islibraryspecific);
}
