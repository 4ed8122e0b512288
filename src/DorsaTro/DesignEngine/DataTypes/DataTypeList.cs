using System.Collections.Generic;
using DorsaTro.DesignEngine.NodeNetwork.Core;

namespace DorsaTro.DesignEngine.DataTypes
{
    /*!
     * \brief
     * Helper class that allows iteration through data types.
     * 
     * \remarks
     * This is really an intervening layer that, at one point,
     * kept track of different object ID's in such a way that it
     * didn't need to compare objects. It maps each possible
     * DataType to a bool, since a Dictionary is what it uses
     * internally and a Set is unavailable. However, there might be
     * a use for storing of ObjectIDs and fetching vertices rather
     * than searching for them, thus the preservation of the
     * interval layer.
     */
	public class DataTypeList
	{
		/// <summary>
		/// A null start type gives an empty list.
		/// </summary>
		public DataTypeList (DataType start)
		{
			Add (start);
		}
		private DataTypeList ()
		{
		}

		/// <summary>
		/// Keeps every non-null pairwise intersection, taken in both directions, because
		/// Intersection is not symmetric: Any yields the other type, and Numeric yields null for a
		/// non-Numeric. Duplicates collapse through the dictionary keys.
		/// </summary>
		public DataTypeList Intersect (DataTypeList other)
		{
			DataTypeList newList = new DataTypeList ();
            foreach (DataType type in types.Keys)
			{
				foreach (DataType type2 in other.types.Keys)
				{
					newList.Insert (type, type2);
				}
			}
			return newList;
		}

        public DataTypeList Intersect(DataType other)
        {
            DataTypeList newList = new DataTypeList();
            foreach (DataType type in types.Keys)
            {
                    newList.Insert (type, other);
            }
            return newList;
        }

        public DataTypeList Intersect(PossibleTypesList other)
        {
            DataTypeList newList = new DataTypeList();
            foreach (DataType type in types.Keys)
            {
                foreach (DataType type2 in other.DataTypes)
                {
                    newList.Insert(type, type2);
                }
            }
            return newList;
        }

        public IEnumerable<DataType> Types
		{
			get
			{
				foreach (DataType dataType in types.Keys)
				{
					yield return dataType;
				}
			}
		}

        public int Count
        {
            get
            {
                return types.Count;
            }
        }

		#region Set-like operations
		private void Add (DataType type)
		{
			if (type != null && !types.ContainsKey (type))
			{
				types[type] = true;
			}
		}
		/// <summary>
		/// Each side is asked to intersect with the other so that either type's rules can produce a
		/// match. Null results are dropped in Add.
		/// </summary>
		private void Insert (DataType x, DataType y)
		{
			if (x != null)
			{
				Add (x.Intersection (y));
			}
			if (y != null)
			{
				Add (y.Intersection (x));
			}
		}
		#endregion

		#region Instance Data
        Dictionary<DataType, bool> types = new Dictionary<DataType, bool>();
		#endregion
	}
}
