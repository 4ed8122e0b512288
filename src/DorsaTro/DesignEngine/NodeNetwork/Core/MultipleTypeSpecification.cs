/*
 * Keeps a registry of type specifications per network, keyed by data type alias, so a subclass T
 * has at most one instance for each alias in a given network. The constructor registers the new
 * instance, and the two FindInstance overloads look it up, either from an alias resolved through
 * the network's data type factory or from a data type directly. Static fields of a generic class
 * exist once per constructed type, so each T gets its own set of per-network dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.DesignEngine.DataValues;
using DorsaTro.Exceptions;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
	[SuppressMessage("Microsoft.Design", "CA1005:AvoidExcessiveParametersOnGenericTypes")]
	public abstract class MultipleTypeSpecification<T, DT, VT>
		: TypeSpecification<DT, VT>
		where T : MultipleTypeSpecification<T, DT, VT>
		where DT : DataType
		where VT : DataValue<VT>
	{
		/// <summary>
		/// Maps an alias to the specification registered for it within one network.
		/// </summary>
		private class TypeDictionary : Dictionary<String, T>
		{
			public TypeDictionary()
			{
			}
		}
		
		// Make one of these for each subclass created.
		private static NetworkDictionary<TypeDictionary> typeDictionaries = new NetworkDictionary<TypeDictionary>();

		protected MultipleTypeSpecification(DT type)
			: base(type)
		{
			// A network's dictionary is created the first time a specification for that network is
			// constructed.
			if (!typeDictionaries.ContainsKey(type.Network))
			{
				typeDictionaries[type.Network] = new TypeDictionary();
			}
			// A second specification for the same alias in the same network throws instead of
			// replacing the first one.
			if (typeDictionaries[type.Network].ContainsKey(type.Alias))
			{
				throw new DSEException("Attempt to create an alias of an already registered type.");
			}
			// The cast goes through object because the compiler cannot convert this directly to T;
			// it works when the subclass passes itself as T.
			typeDictionaries[type.Network][type.Alias] = (T)(object)this;
		}

		[SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
		protected static T FindInstance(Network network, string alias)
		{
			// A registered type of some other DataType class also becomes null through the as
			// cast, so it throws the same error as an unknown alias.
			DT type = network.DataTypeFactory.FindDynamicInstance(alias) as DT;

			if (type == null)
			{
				throw new DSEException(String.Format(@"Type ""{0}"" has not been registered in this network.", alias));
			}
			return FindInstance(type);
		}

		[SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
		protected static T FindInstance(DT type)
		{
			T tSpec = null;
			TypeDictionary dict;

			// Returns null, without throwing, when the network or the alias has no registered
			// specification.
			if (typeDictionaries.TryGetValue(type.Network, out dict))
			{
				dict.TryGetValue(type.Alias, out tSpec);
			}
			return tSpec;
		}
	}
}
