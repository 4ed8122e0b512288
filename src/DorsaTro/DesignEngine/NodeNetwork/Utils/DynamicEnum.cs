/*
 * Keeps named, integer-keyed enumerations per root network, built up at run time from immutable
 * entries. FindOrCreate resolves a network to its root and returns the single DynamicEnum for that
 * root and name, creating it on first use, so networks under one root share it. Add, Remove,
 * Update and Clear raise CollectionChanged synchronously through EventSource.TriggerSync. A type
 * converter shows an entry as its description.
 */
using System;
using System.Collections.Generic;

using DorsaTro.Exceptions;
using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.PELRETOThreading;
using DorsaTro.ModuleSpecific;

namespace DorsaTro.DesignEngine.NodeNetwork.Utils
{
	/// <summary>
	/// Property displays use DynamicEnumTypeConverter, so an entry shows as its Description.
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(DynamicEnumTypeConverter))]
	public class DynamicEnumEntry : IEnumeratedListMember
	{
		private readonly int value;
		private readonly string category;
		private readonly string description;
		private readonly bool enabled;

		public int ID
		{
			get { return value; }
		}

		public string Category
		{
			get { return category; }
		}

		public string Description
		{
			get { return description; }
		}

		public bool Enabled
		{
			get { return enabled; }
		}

		/// <summary>
		/// The id becomes the entry's key in DynamicEnum, so it must be unique within one enum.
		/// </summary>
		public DynamicEnumEntry(int id, string description, string category, bool enabled)
		{
			this.value = id;
			this.category = category;
			this.description = description;
			this.enabled = enabled;
		}
	}

	public class DynamicEnum
	{
		private readonly Network ownerNetwork;
		private readonly string name;

		public event EventHandler<EventArgs> CollectionChanged;

		public Network Owner
		{
			get { return ownerNetwork; }
		}

		public string Name
		{
			get { return name; }
		}

		public static DynamicEnum FindOrCreate(Network network, string enumName)
		{
			DynamicEnum result = null;

			// Normalizing to the root here means every network under the same root reaches the
			// same registry.
			network = network.NetworkRoot;

			if (!DynamicEnum.owner.ContainsKey(network))
			{
				DynamicEnum.owner.Set(network, new Dictionary<string, DynamicEnum>());
			}

			if (!DynamicEnum.owner[network].TryGetValue(enumName, out result))
			{
				result = new DynamicEnum(network, enumName);
				DynamicEnum.owner[network][enumName] = result;
			}

			return result;
		}

		/// <summary>
		/// Throws KeyNotFoundException for an unknown id; check Contains first.
		/// </summary>
		public IEnumeratedListMember this[int id]
		{
			get { return this.data[id]; }
		}

		private Dictionary<int, IEnumeratedListMember> data = new Dictionary<int, IEnumeratedListMember>();

		DynamicEnum(Network network, string enumName)
		{
			ownerNetwork = network;
			name = enumName;
		}

		/// <summary>
		/// A duplicate ID throws before anything changes and before any event fires.
		/// </summary>
		public void Add(DynamicEnumEntry entry)
		{
			if (this.data.ContainsKey(entry.ID))
			{
				throw new DSEException("Cannot add enum value as requested ID is already in use."); 
			}

			this.data.Add(entry.ID, entry);
			
			EventSource.TriggerSync<EventArgs>(CollectionChanged, this, EventArgs.Empty);
		}
		
		public bool Contains(int id)
		{
			return this.data.ContainsKey(id);
		}

		public void Remove(int id)
		{
            if (!this.data.ContainsKey(id))
            {
                throw new DSEException("Cannot remove enum value as requested ID does not exist in collection.");
            }

            this.data.Remove(id);

            EventSource.TriggerSync<EventArgs>(CollectionChanged, this, EventArgs.Empty);
		}

		/// <summary>
		/// An absent id throws in Remove and nothing changes. Otherwise CollectionChanged fires
		/// three times: after the removal, after the add, and again here. If entry.ID belongs to
		/// another existing entry, Add throws after id has already been removed.
		/// </summary>
		public void Update(int id, DynamicEnumEntry entry)
		{
			this.Remove(id);
			this.Add(entry);

			EventSource.TriggerSync<EventArgs>(CollectionChanged, this, EventArgs.Empty);
		}

		public void Clear()
		{
			this.data.Clear();

			EventSource.TriggerSync<EventArgs>(CollectionChanged, this, EventArgs.Empty);
		}

		public IEnumerable<IEnumeratedListMember> Items
		{
			get { return this.data.Values; }
		}

		/// <summary>
		/// Static registry keyed first by root network, then by enum name, and shared by every
		/// FindOrCreate call.
		/// </summary>
		private static NetworkDictionary<Dictionary<string, DynamicEnum>> owner = new NetworkDictionary<Dictionary<string, DynamicEnum>>();
    }

    public class DynamicEnumTypeConverter : System.ComponentModel.TypeConverter
    {
        public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Type destinationType)
        {
            return typeof(string) == destinationType;
        }

        /// <summary>
        /// Falls back to the None resource text when the value is not a DynamicEnumEntry, including
        /// when it is null.
        /// </summary>
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
        {
            string result = DorsaTro.CommonGui.Properties.Network_CommonGUI_Resources.None;

            if (typeof(string) == destinationType)
            {
                DynamicEnumEntry t = value as DynamicEnumEntry;

                if (t != null)
                {
                    result = t.Description;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// A static field, so one setting is shared by all callers; it starts as false.
    /// </summary>
    public static class Validation
    {
        /// <summary>
        /// Controls whether permissions checks are included in input/output edges.
        /// </summary>
        public static bool CheckForInvalidPermissions;
    }
}
