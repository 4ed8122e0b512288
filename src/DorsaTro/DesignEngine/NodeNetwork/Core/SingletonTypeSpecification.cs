/*
 * Holds one type specification instance of T for each network root, shared by every network under
 * that root. The constructor registers the new instance and throws if the root already has one.
 * MakeInstance ignores the specialised data type and returns the root's existing instance, so
 * MakeConcrete on these specifications always gives back the shared object. Each instance also
 * builds a PossibleTypesList over itself.
 */
using System.Diagnostics.CodeAnalysis;
using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.DesignEngine.DataValues;
using DorsaTro.Exceptions;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
	[SuppressMessage("Microsoft.Design", "CA1005:AvoidExcessiveParametersOnGenericTypes")]
	public abstract class SingletonTypeSpecification<T, DT, VT>
		: TypeSpecification<DT, VT>
		where T : SingletonTypeSpecification<T, DT, VT>
		where DT : DataType
		where VT : DataValue<VT>
	{
		/// <summary>
		/// Static, so it is shared across all networks but separate for each constructed T.
		/// </summary>
		private static NetworkDictionary<T> typeDictionary = new NetworkDictionary<T>();

		private readonly PossibleTypesList possibleSpecialized;

		protected SingletonTypeSpecification(DT type)
			: base(type)
		{
			// Any network under the same root counts, so a second construction anywhere under that
			// root throws.
			if (ExistingNetworkInstance(type.Network) != null)
			{
				throw new DSEException("Attempt to set the singleton for a type tuple in a network that has " +
					"already had the singleton for this type set. It should only happen once.");
			}
			// The key is the network root, not the network, which is why lookups from sub networks
			// find this instance.
			typeDictionary[type.Network.NetworkRoot] = (T)(object)this;
			// The list is built after registration, so the instance is already findable while the
			// list is being constructed.
			possibleSpecialized = new PossibleTypesList(this);
		}

		public PossibleTypesList PossibleTypes
		{
			get { return possibleSpecialized; }
		}

		[SuppressMessage("Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes")]
		protected static T ExistingNetworkInstance(Network Network)
		{
			T tSpec;
			// Returns null when no instance has been registered for the root.
			typeDictionary.TryGetValue(Network.NetworkRoot, out tSpec);
			return tSpec;
		}

		protected override TypeSpecification MakeInstance(DataType subDataType)
		{
			// The subDataType argument is used only to find its network; the result can be null if
			// that root has no instance.
			return ExistingNetworkInstance(subDataType.Network);
		}
	}
}
