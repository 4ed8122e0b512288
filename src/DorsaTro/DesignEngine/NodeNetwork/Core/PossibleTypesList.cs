/*
 * Holds a set of candidate TypeSpecifications, dropping nulls, and narrows such sets by pairwise
 * intersection. Intersect(list, list) intersects every pair in both directions and keeps each
 * non-null result. The port overloads start from another port's PossibleTypesForOtherEnd and
 * narrow it against the sets of the remaining ports. CalculateLCD folds the whole set into one
 * specification, starting from Any.
 */
using System;
using System.Collections.Generic;
using DorsaTro.DesignEngine.DataTypes;
using System.Linq;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
	public class PossibleTypesList
	{
		private HashSet<TypeSpecification> _posTypes = new HashSet<TypeSpecification>();

		private PossibleTypesList()
		{
		}

		public PossibleTypesList(TypeSpecification type, params TypeSpecification[] also)
			: this((IEnumerable<TypeSpecification>)also)
		{
			Add(type);
		}

		public PossibleTypesList(TypeSpecification[] types)
			: this((IEnumerable<TypeSpecification>)types)
		{
		}

		public PossibleTypesList(IList<TypeSpecification> types)
			: this((IEnumerable<TypeSpecification>)types)
		{
		}

		public PossibleTypesList(IEnumerable<TypeSpecification> types)
		{
			_posTypes = new HashSet<TypeSpecification>();

			foreach (TypeSpecification ts in types)
			{
				Add(ts);
			}
		}

		/// <summary>
		/// Keeps the caller's set as is rather than copying it, so later changes to that set show
		/// up in this list.
		/// </summary>
		public PossibleTypesList(HashSet<TypeSpecification> types)
		{
			_posTypes = types;
		}

		/// <summary>
		/// A single shared instance with no types; Add runs only inside constructors and inside
		/// Intersect on lists it has just created.
		/// </summary>
		private static PossibleTypesList _empty = new PossibleTypesList();

		public static PossibleTypesList Empty
		{
			get { return _empty; }
		}

		private void Add(TypeSpecification type)
		{
			if (type != null)
			{
				_posTypes.Add(type);
			}
		}

		/// <summary>
		/// With first {A, B} and second {C}, the result holds A∩C, C∩A, B∩C and C∩B; null results
		/// are dropped and duplicates merge. If either side is empty, the result is empty.
		/// </summary>
		public static PossibleTypesList Intersect(PossibleTypesList first, PossibleTypesList second)
		{
			PossibleTypesList pl = new PossibleTypesList();

			foreach (TypeSpecification xts in first._posTypes)
			{
				foreach (TypeSpecification yts in second._posTypes)
				{
					pl.Add(xts.Intersection(yts));
					pl.Add(yts.Intersection(xts));
				}
			}

			return pl;
		}

		/// <summary>
		/// Returns Empty unless desPort itself appears in otherPorts. Given desPort P and
		/// otherPorts [P, Q, R], it starts from Q's set and intersects it with R's set. It stops
		/// early once exactly one concrete type remains.
		/// </summary>
		public static PossibleTypesList Intersect(DesigntimePort desPort, params DesigntimePort[] otherPorts)
		{
			PossibleTypesList posTypes = Empty;

			foreach (DesigntimePort otherDp in otherPorts)
			{
				if (desPort == otherDp)
				{
					DesigntimePort actual = ActualPort(desPort, otherPorts);
					if (actual == null)
					{
						break; //with posTypes = Empty
					}
					posTypes = actual.PossibleTypesForOtherEnd();
					foreach (DesigntimePort otherPort in otherPorts)
					{
						if (posTypes.ContainsExactlyOneConcreteType)
						{
							break;
						}
						if (otherPort != desPort && otherPort != actual)
						{
							posTypes = PossibleTypesList.Intersect(posTypes, otherPort.PossibleTypesForOtherEnd());
						}
					}
					break;
				}
			}

			return posTypes;
		}

		/// <summary>
		/// Returns the first entry of otherPorts that differs from port, or null if every entry
		/// equals it.
		/// </summary>
		private static DesigntimePort ActualPort(DesigntimePort port, params DesigntimePort[] otherPorts)
		{
			DesigntimePort ptReturn = null;

			foreach (DesigntimePort dp in otherPorts)
			{
				if (port != dp)
				{
					ptReturn = dp;
					break;
				}
			}

			return ptReturn;
		}

		/// <summary>
		/// If xPort equals yPort, zPort's set is used; if xPort equals zPort, yPort's set is used;
		/// either set is then intersected with zPossibleTypesList. Any other combination gives
		/// Empty.
		/// </summary>
		public static PossibleTypesList Intersect(DesigntimePort xPort, DesigntimePort yPort, DesigntimePort zPort, PossibleTypesList zPossibleTypesList)
		{
			if (xPort == null)
			{
				throw new ArgumentNullException("xPort");
			}
			if (yPort == null)
			{
				throw new ArgumentNullException("yPort");
			}
			if (zPort == null)
			{
				throw new ArgumentNullException("zPort");
			}
			if (zPossibleTypesList == null)
			{
				throw new ArgumentNullException("zPossibleTypesList");
			}

			PossibleTypesList posTypes;

			if (xPort == yPort)
			{
				posTypes = Intersect(zPort.PossibleTypesForOtherEnd(), zPossibleTypesList);
			}
			else if (xPort == zPort)
			{
				posTypes = Intersect(yPort.PossibleTypesForOtherEnd(), zPossibleTypesList);
			}
			else
			{
				posTypes = Empty;
			}

			return posTypes;
		}

		/// <summary>
		/// Checks IntersectsWith in both directions and stops at the first overlapping pair; a null
		/// argument gives false.
		/// </summary>
		internal bool Overlaps(PossibleTypesList other)
		{
			bool overlaps = false;

			if (other != null)
			{
				foreach (TypeSpecification t1 in _posTypes)
				{
					foreach (TypeSpecification t2 in other._posTypes)
					{
						if (t1.IntersectsWith(t2) ||
							t2.IntersectsWith(t1))
						{
							overlaps = true;
							break;
						}
					}
					if (overlaps)
					{
						break;
					}
				}
			}

			return overlaps;
		}

		public TypeSpecification CalculateLCD(Network net)
		{
			// Since the fold starts from Any, an empty set returns Any itself.
			TypeSpecification lcd = DorsaTro.DesignEngine.NodeNetwork.TypeSpecs.Any.Instance(net);

			foreach (TypeSpecification ts in _posTypes)
			{
				lcd = lcd.Intersection(ts);
			}

			return lcd;
		}

		internal IEnumerable<DataType> DataTypes
		{
			get
			{
				foreach (TypeSpecification ts in _posTypes)
				{
					yield return ts.DataType;
				}
			}
		}

		public IEnumerable<TypeSpecification> ContainedTypeSpecs
		{
			get
			{
				foreach (TypeSpecification ts in _posTypes)
				{
					yield return ts;
				}
			}
		}

		public PossibleTypesList IntersectWith(PossibleTypesList otherPossibleTypesList)
		{
			return Intersect(this, otherPossibleTypesList);
		}

		public bool ContainsExactlyOneConcreteType
		{
			get
			{
				return _posTypes.Count == 1 && _posTypes.First().IsConcrete;
			}
		}

		public bool IsEmpty
		{
			get { return _posTypes.Count == 0; }
		}

		public TypeSpecification OneAndOnly
		{
			get
			{ 
				// Returns null unless there is exactly one element, but it does not require that
				// element to be concrete.
				if (_posTypes.Count != 1)
				{
					return null;
				}

				return _posTypes.First(); 
			}
		}

		public bool IsSameAs(PossibleTypesList otherPossibleTypesList)
		{
			return _posTypes.SetEquals(otherPossibleTypesList._posTypes);	
		}
	}
}
