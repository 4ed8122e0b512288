/*
 * Models an integer range data type with an optional unit, held as a Range with four bounds:
 * minLow, minHigh, maxLow and maxHigh. Concrete types expose fixed MinValue and MaxValue limits,
 * which SetMinMaxUnit sets by pinning each bound pair to one value and then announces through
 * Changed. Abstract ranged types, named Range-N and never registered with the factory, describe
 * intervals for each bound. Intersection narrows two types to a common one, reusing an operand
 * when it can. MakeConcrete turns an abstract result into a hidden concrete type, reusing a
 * registered match found by SearchExisting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorsaTro.CommonGui;
using DorsaTro.CommonGui.Dialogs;
using DorsaTro.Common.Persistence;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.NodeNetwork.Core.Exceptions;
using DorsaTro.DesignEngine.Units;
using DorsaTro.Exceptions;


namespace DorsaTro.DesignEngine.DataTypes
{
    /*!
     * \brief
     * Encapsulates a one-dimensional Range of discrete values.
     * 
     * \remarks
     * The range must be discrete for purposes of hashing; a continuous
     * range cannot be hashed. At a later date, we might separate this
     * intrinsic float-based type from integral types for performance
     * reasons.
     */
    public class Numeric: DataType<Numeric>
	{
	#region Construction
        /// <summary>
        /// Counter behind the generated Range-N aliases; it is static, so every network shares one
        /// sequence that only grows, starting at Range-1.
        /// </summary>
        private static int staticNameToAppend = 1;

		/// <summary>
		/// The isInternal argument becomes isAbstract, so true makes a non-concrete ranged type;
		/// for non-hidden types the base constructor registers the type and throws on an empty
		/// alias or a clash with another registered instance, and hidden types skip registration.
		/// </summary>
		private Numeric (Network network, string alias, bool isInternal, Range theRange, bool hidden, bool canSave, Unit theUnit)
			: base (alias, network, hidden, canSave)
		{
            // Set-up member variables before
            // special checking, as checking
            // might depend on variables being
            // set already.
			theType = theRange;
			isAbstract = isInternal;
			unit = theUnit;

			// Curve values start from minLow and maxLow and later change only through their
			// setters or SetMinMaxUnit.
			curveUnitMinValue = theRange.minLow;
			curveUnitMaxValue = theRange.maxLow;

            PerformSpecialConstructionChecking ();
		}

        public static Numeric ConstructNewType (Network network, string alias, int minHigh, int maxLow, Unit unit, bool canSave)
		{
            return new Numeric (network, alias, false, new Range (
                minHigh, minHigh, maxLow, maxLow), false, canSave, unit);
		}

        /// <summary>
        /// Reuses the type already holding this alias when its limits and unit match, otherwise
        /// builds it; a DSEException from the lookup is treated as no match. For example, an alias
        /// first built as 0..10 and requested again as 0..20 throws.
        /// </summary>
        public static Numeric ConstructNewInternalType (Network network, string alias, int minHigh, int maxLow, Unit unit)
		{
            Numeric existing = null;
			try 
			{
                existing = FindExisting (network, alias);
			} 
			catch (DSEException) 
			{}

			if (existing == null) 
			{
                existing =  new Numeric (network, alias, false, new Range (
                    minHigh, minHigh, maxLow, maxLow), false, true, unit);
			}
			else if (existing.MinValue != minHigh || existing.MaxValue != maxLow || existing.Unit != unit)
			{
                throw new DSEException ("An existing type with alias \"{0}\""+
                    " has different values ... this must have been"+
                    " constructed previously with different limits.", alias);
			}

			return existing;
		}

        /// <summary>
        /// Reuses any registered Numeric with the same min, max and unit; a new one is hidden, so
        /// it is unregistered, gets a generated alias and lives on the network root rather than the
        /// given network.
        /// </summary>
        public static Numeric ConstructNewHiddenType (Network network, int minHigh, int maxLow, Unit unit)
		{
			//Create a unique name to give this new sub-type
            Numeric type = null;
            type = SearchExisting(network, minHigh, maxLow, unit);

            if (type == null)
            {
                string alias = GetNextSubtypeName();
                type = new Numeric(network.NetworkRoot, alias, false, new Range(
                    minHigh, minHigh, maxLow, maxLow), true, true, unit);
            }

            return type;
		}

        /// <summary>
        /// Returns the first registered Numeric whose limits and unit match, with units compared by
        /// ==, or null when none does.
        /// </summary>
        public static Numeric SearchExisting(Network network, int min, int max, Unit unit)
        {
            IEnumerable<Numeric> allRegisterd = network.DataTypeFactory.RegisteredTypes
                .OfType<Numeric>();

            return allRegisterd.FirstOrDefault(type => type.MinValue == min &&
                type.MaxValue == max && type.Unit == unit);
        }

        /// <summary>
        /// Ranged types are abstract, hidden and savable, and each call uses up a new Range-N alias
        /// even when an equal range already exists.
        /// </summary>
        public static Numeric ConstructRangedType(Network network, Range theRange, Unit theUnit)
		{
            var name = GetNextSubtypeName();
			return new Numeric(network, name, true, theRange, true, true, theUnit);
		}
        public static Numeric ConstructRangedType(Network network, int minLow, int maxLow, 
            int minHigh, int maxHigh, Unit theUnit)
        {
            var range = new Range(minLow, maxLow, minHigh, maxHigh);
            return ConstructRangedType(network, range, theUnit);
        }
	#endregion

        private static NetworkDictionary<Numeric> networkNumericTypes = new NetworkDictionary<Numeric>();
        public static Numeric Any(Network network)
        {
            Numeric numericType;

            // Caches one unbounded ranged type per network, so repeated calls return the same
            // instance; its null unit matches any unit in Intersection.
            if (!networkNumericTypes.TryGetValue(network, out numericType))
            {
                numericType = ConstructRangedType(network, 
                    new Range(int.MinValue, int.MaxValue, int.MinValue, int.MaxValue),
                    null);

                networkNumericTypes[network] = numericType;
            }

            return numericType;
        }

        #region Subtyping
        /// <summary>
        /// The first call yields Range-1 and the next Range-2, across all networks.
        /// </summary>
        private static string GetNextSubtypeName ()
		{
            var name = string.Format("Range-{0}", staticNameToAppend);

            staticNameToAppend++;

            return name;
		}
        #endregion

	#region DataType implmentation
        [Attributes.DataTypeFactoryAttribute("Numeric")]
        public static DataType FactoryConstruct (Network network, string alias, AttributeList attributes, bool canSave)
        {
            // Reuses a registered type with this alias, throwing if its attributes differ;
            // otherwise null attributes throw, an empty list opens the range dialog, a cancelled
            // dialog returns null, and a filled list is parsed.
            DataType returnable = FindAndCheckExisting(network, alias, attributes);

            if (returnable == null)
            {
                try
                {
                    if (attributes != null)
                    {
                        int minVal = 0;
                        int maxVal = 0;
                        Unit useUnit = null;

                        if (attributes.Count == 0)
                        {
                            bool goodConstruct = GetUserInput(network, false, ref useUnit, ref minVal, ref maxVal);

                            if (!goodConstruct)
                            {
                                return null;
                            }
                        }
                        else
                        {
                            // A FormatException from these parses is rethrown below as a
                            // DSEException, and a missing Unit attribute falls back to an empty
                            // unit name.
                            minVal = int.Parse(attributes[minAttribute]);
                            maxVal = int.Parse(attributes[maxAttribute]);
                            string unitName = attributes.GetAttributeValueDefault(unitAttribute, string.Empty);
                            useUnit = network.UnitFactory.FindDynamicInstance(unitName);
                        }

                        returnable = Numeric.ConstructNewType(network, alias, minVal, maxVal, useUnit, canSave);
                    }
                    else
                    {
                        throw new DSEException("Attempting to construct a Numeric"+
                            " without supplying any attributes.");
                    }
                }
                catch (FormatException exception)
                {
                    throw new DSEException ("Attempting to construct a Numeric from persistent"+
                        " attributes, attribute format was incorrect. "+exception.Message);
                }
            }

            return returnable;
        }
    #endregion

		#region Properties
		public Unit Unit
		{
			get
			{
				return unit;
			}
		}

		public override bool IsConcrete
		{
			get
			{
				return !isAbstract;
			}
		}

		/// <summary>
		/// An abstract type becomes a hidden concrete type spanning its outermost bounds, minLow to
		/// maxHigh, with ScalarLong used when no unit is set; for example minLow 5 and maxHigh 80
		/// give a concrete 5..80 type.
		/// </summary>
		public override DataType MakeConcrete ()
		{
			Numeric returnable = this;
			if (!IsConcrete)
			{
			    Unit useUnit = unit == null ? ScalarLong.Instance(Network) : unit;
                returnable = ConstructNewHiddenType(Network, theType.minLow, theType.maxHigh, useUnit);
			}
			return returnable;
		}

        /// <summary>
        /// The curve limits are set without any check against MinValue or MaxValue.
        /// </summary>
        public int CurveUnitMinValue
        {
            get 
            {
                return curveUnitMinValue;
            }
            set 
            {
                curveUnitMinValue = value;
            }
        }
        public int CurveUnitMaxValue
        {
            get
            {
                return curveUnitMaxValue;
            }
            set
            {
                curveUnitMaxValue = value;
            }
        }

		/// <summary>
		/// Reading throws for abstract types, and so does setting, because the setter reads
		/// MaxValue first.
		/// </summary>
		public int MinValue 
		{
			get
			{
				if (!IsConcrete)
				{
                    throw new DSEException("Attempting to get the minimum value"+
                        " of a Range that is not concrete. Only concrete ranges have limits.");
				}
				return theType.minLow;
			}
			set 
			{
                SetMinMaxUnit(unit, value, MaxValue);
			}
		}
		public int MaxValue 
		{
			get
			{
				if (!IsConcrete)
				{
                    throw new DSEException("Attempting to get the maximum value"+
                        " of a Range that is not concrete. Only concrete ranges have limits.");
				}
				return theType.maxLow;
			}
			set 
			{
				SetMinMaxUnit(unit, MinValue, value);
			}
		}

        /// <summary>
        /// When the check passes, sets both ends of each bound to the new limits, resets the curve
        /// limits to match and raises Changed synchronously; otherwise throws with the check
        /// message and leaves the type unchanged.
        /// </summary>
        public void SetMinMaxUnit(Unit newUnit, int newMinValue, int newMaxValue)
		{
            string error = CheckMinMaxUnit(newUnit, newMinValue, newMaxValue);

            if (string.IsNullOrEmpty(error))
            {
                unit = newUnit;
                theType.minLow = newMinValue;
                theType.minHigh = newMinValue;
                theType.maxLow = newMaxValue;
                theType.maxHigh = newMaxValue;
                curveUnitMinValue = newMinValue;
                curveUnitMaxValue = newMaxValue;
                OnChanged ();
            }
            else
            {
                throw new DSEException ("Attempting to set a {0} Numeric range, but this is an invalid setting because \"{1}\"", 
                    Name, error);
            }
		}

		public Range Range
		{
			get
			{
				return theType;
			}
		}
		#endregion

		#region DataType Implmentation
        /// <summary>
        /// Only concrete types can be persisted; Min, Max and Unit are the names FactoryConstruct
        /// reads back.
        /// </summary>
        public override AttributeList FetchAttributeList ()
		{
			if (!IsConcrete)
			{
                throw new DSEException ("Attempt to construct persistent parameter attributes from a Numeric,"+
                    " but it is not concrete ... this means these attributes do not make sense.");
			}

            var retVal = new AttributeList ();
            retVal.Add (minAttribute, MinValue.ToString ());
            retVal.Add (maxAttribute, MaxValue.ToString ());
            // A concrete type built without a unit stores an empty unit name, which is what
            // loading uses when the attribute is missing.
            retVal.Add (unitAttribute, Unit == null ? string.Empty : Unit.Name);

            return retVal;
		}
		/// <summary>
		/// Returns null when the other type is not a Numeric, when two concrete types are not the
		/// same type, or when the ranges or units do not overlap.
		/// </summary>
		public override DataType Intersection (DataType toIntersect)
		{
			DataType common = null;

			Numeric otherNumeric = toIntersect as Numeric;
			if (otherNumeric != null)
			{
				if (IsConcrete && otherNumeric.IsConcrete)
				{
					if (this == otherNumeric)
					{
						common = this;
					}
				}
				else
				{
                    // Each combined bound keeps the tighter end: bounds 0/10/50/100 and 5/20/40/80
                    // (minLow/minHigh/maxLow/maxHigh) give 5, 10, 50 and 80, which pass every
                    // check below.
                    int maxOfMinLow = Math.Max(this.theType.minLow, otherNumeric.theType.minLow);
                    int minOfMinHigh = Math.Min(this.theType.minHigh, otherNumeric.theType.minHigh);
                    int maxOfMaxLow = Math.Max(this.theType.maxLow, otherNumeric.theType.maxLow);
                    int minOfMaxHigh = Math.Min(this.theType.maxHigh, otherNumeric.theType.maxHigh);

                    // Neither bound's low end may pass its high end, the minimum may not start
                    // above the maximum's top, and a null unit on either side matches any unit.
                    bool compatibleRange = maxOfMinLow <= minOfMinHigh &&
                                           maxOfMaxLow <= minOfMaxHigh &&
                                           maxOfMinLow <= minOfMaxHigh &&
                                           NullOrEqual(unit, otherNumeric.unit);

                    var intersectionRange = new Range(maxOfMinLow, minOfMinHigh, maxOfMaxLow, minOfMaxHigh);

					if (compatibleRange)
					{
                        // When both ranges are equal this type is kept unless it is abstract;
                        // otherwise an operand whose range equals the intersection is reused, and
                        // only a narrower range creates a new abstract type carrying whichever
                        // unit is non-null.
                        if (IsSupertypeOf(otherNumeric))
                        {
                            common = isAbstract ? otherNumeric : this;
                        }
                        else if (IsSupertypeOf(intersectionRange))
                        {
                            common = this;
                        }
                        else if (otherNumeric.IsSupertypeOf(intersectionRange))
                        {
                            common = otherNumeric;
                        }
                        else
                        {
							common = ConstructRangedType (Network, intersectionRange, unit ?? otherNumeric.unit);
						}
					}
				}
			}

			return common;
		}

        /// <summary>
        /// Throws for abstract types because it reads MinValue; a cancelled dialog leaves the type
        /// unchanged, and IsInternalInstance is passed as the editor's previous-edits flag.
        /// </summary>
        public override void EditAttributes()
        {
            int min = MinValue;
            int max = MaxValue;
            Unit u = unit;

            if (GetUserInput(Network, IsInternalInstance, ref u, ref min, ref max))
            {
                SetMinMaxUnit(u, min, max);
            }
        }
		#endregion



		#region Range Interaction
		/// <summary>
		/// An inclusive test from minLow to maxHigh; with limits 0..10, 10 passes and 11 fails.
		/// </summary>
		public bool IsInRange (int testValue)
		{
			return testValue >= theType.minLow && 
				testValue <= theType.maxHigh;
		}
		public void CheckInRange (int testValue)
		{
			if (!IsInRange (testValue))
			{
                throw new OutOfDataRangeException ("The requested value "+
					"is outside the range of this data store.");
			}
		}
        #endregion
        #region Implementation Details
        /// <summary>
        /// True only when all four bounds are equal, not when this range merely contains the other.
        /// </summary>
        private bool IsSupertypeOf(Range range)
        {
			return theType.minLow == range.minLow &&
                   theType.minHigh == range.minHigh &&
                   theType.maxLow == range.maxLow &&
                   theType.maxHigh == range.maxHigh;
        }

        private bool IsSupertypeOf(Numeric numeric)
        {
            return IsSupertypeOf(numeric.theType);
        }

		private void PerformSpecialConstructionChecking ()
		{
            string message = CheckMinMaxUnit ();

            if (!string.IsNullOrEmpty (message))
            {
                throw new DSEException ("Attempt to construct a Numeric with alias {0}, but {1} ... construction failed.", 
                    Name, message);
            }
		}
		private string CheckMinMaxUnit ()
		{
			return CheckMinMaxUnit (unit, theType.minHigh, theType.minLow);
		}
		/// <summary>
		/// Returns an empty string for every argument, so every caller treats the values as
		/// acceptable.
		/// </summary>
		private static string CheckMinMaxUnit (Unit u, int min, int max)
		{
			return string.Empty;
		}
        /// <summary>
        /// Shows the range editor again until the check message is empty or the user cancels, which
        /// returns false; result indices 0 to 2 follow the order of the attribute array.
        /// </summary>
        private static bool GetUserInput (Network network, bool hasPreviousEdits, ref Unit theUnit, ref int min, ref int max)
        {
            bool success = false;
            bool goOn = false;

            while (!goOn)
            {
                GenericAttributeEditor rangeEditor = new GenericAttributeEditor ("Range Editor");
                var attributes = rangeEditor.Edit (hasPreviousEdits, new AttributeBase[]
                {
                    new IntAttribute ("Minimum", minAttribute, min, int.MinValue, int.MaxValue),
                    new IntAttribute ("Maximum", maxAttribute, max, int.MinValue, int.MaxValue),
                    new UnitTypeAttribute (unitAttribute, unitAttribute, network, theUnit),
                });

                if (attributes == null)
                {
                    return false;
                }
                else
                {
                    min = ((IntAttribute)attributes[0]).IntValue;
                    max = ((IntAttribute)attributes[1]).IntValue;
                    theUnit = ((UnitTypeAttribute)attributes[2]).UnitValue;

                    string message = CheckMinMaxUnit (theUnit, min, max);
                    if (string.IsNullOrEmpty(message))
                    {
                        success = true;
                        goOn = true;
                    }
                    else
                    {
                        ConfirmDialogue.Show (message, "Check range settings");
                    }
                }
            }

            return success;
        }
        /// <summary>
        /// Compares by reference, so a null on either side counts as a match.
        /// </summary>
        private static bool NullOrEqual(object a, object b)
        {
            return a == b || a == null || b == null;
        }
        #endregion

        #region Instance Data
        private const string minAttribute = "Min";
        private const string maxAttribute = "Max";
        private const string unitAttribute = "Unit";

        private Range theType;
        private bool isAbstract;
        private Unit unit;
        private int curveUnitMinValue;
        private int curveUnitMaxValue;
        #endregion
	}
}
