/*
 * Builds a data type factory that is bound to one Network and chained to a parent factory through
 * DynamicFactory. Registering an assembly also calls every method in it that is tagged with
 * DataTypeAssemblyLoadedAttribute, passing this factory's network. Registering a type that carries
 * SingletonDataTypeAttribute invokes its creator at once, so the singleton exists as soon as
 * registration ends. AddDynamicInstance exposes the base class's protected RegisterDynamicInstance
 * to callers.
 */
using System;
using System.Reflection;
using DorsaTro.Attributes;
using DorsaTro.Common.Factories;
using DorsaTro.Common.Persistence;
using DorsaTro.DesignEngine.DataTypes;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
	internal class NetworkDataTypeFactory
		: DynamicFactory<DataType, DataTypeFactoryAttribute, NetworkDataTypeFactory.DataTypeCreator>
	{
		/* Data members */
		private readonly Network network;

		/* Construction & Destruction */
		internal NetworkDataTypeFactory(Network network, NetworkDataTypeFactory parent)
			: base(parent)
		{
			// This network is the one passed to assembly-loaded handlers and to singleton
			// creators.
			this.network = network;
		}

		/* Operations */
		protected override void AssemblyRegistered(Assembly assembly)
		{
			// The base registration runs first, and the tagged load handlers run only after it.
			base.AssemblyRegistered(assembly);
			AttributeFinder<DataTypeAssemblyLoadedAttribute, AssemblyLoadedHandler>.FindTaggedMethods(
				assembly,
				typeof(object),
				new AttributeFinder<DataTypeAssemblyLoadedAttribute, AssemblyLoadedHandler>.MethodToCall(OnAssemblyLoaded));
		}

		protected override void Registered(string alias, Type type, DataTypeCreator creator)
		{
			base.Registered(alias, type, creator);
			// Passing true means the attribute also counts when it is declared on a base class of
			// the type.
			if (type.IsDefined(typeof(SingletonDataTypeAttribute), true))
			{
				// The creator gets an empty alias, no attributes and the singleton flag set, and
				// its result is not kept here.
				creator(network, string.Empty, null, true);
			}
		}

		/// <summary>
		/// The overwrite flag is passed unchanged to the base class, which decides how an alias
		/// that is already registered is handled.
		/// </summary>
		public DataType AddDynamicInstance(string alias, DataType dataType, bool overwrite)
		{
			return base.RegisterDynamicInstance(alias, dataType, overwrite);
		}

		private void OnAssemblyLoaded(Type type, DataTypeAssemblyLoadedAttribute attribute, AssemblyLoadedHandler handler)
		{
			// The type and the attribute are not used; only the handler is called, with this
			// network.
			handler(network);
		}

		/// <summary>
		/// Signature that each registered data type supplies for creating an instance in a network.
		/// </summary>
		public delegate DataType DataTypeCreator(Network network, string alias, AttributeList attributes, bool singleton);

		public delegate void AssemblyLoadedHandler(Network network);
	}
}
