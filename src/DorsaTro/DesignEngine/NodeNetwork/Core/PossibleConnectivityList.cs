/*
 * Holds a set of Connectivity values that a port may accept, built through constructors, with no
 * public member that adds or removes values afterwards. Shared preset instances (Empty, Fixed,
 * Dynamic, Lockable, DynamicOrFixed, Any) are created once in the static constructor and handed
 * out by the static properties. IntersectWith always builds a fresh list rather than changing
 * either input. ThroughPortCheck picks whose other-end connectivity applies when a through port is
 * involved.
 */
using System;
using System.Collections.Generic;
using DorsaTro.Exceptions;
using System.Linq;
using DorsaTro.Common.Persistence;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    public class PossibleConnectivityList
    {
        /// <summary>
        /// HashSet collapses duplicates. The parameterless constructor relies on this initializer,
        /// while the other constructors replace it with a new set.
        /// </summary>
        private HashSet<Connectivity> _connectivities = new HashSet<Connectivity>();

        /// <summary>
        /// These shared instances are built in the static constructor and returned as the same
        /// objects on every access.
        /// </summary>
        private static PossibleConnectivityList _emptySet;
        private static PossibleConnectivityList _fixedSet;
        private static PossibleConnectivityList _dynamicSet;
        private static PossibleConnectivityList _lockableSet;
        private static PossibleConnectivityList _dynamicOrFixedSet;
        private static PossibleConnectivityList _anySet;

        /// <summary>
        /// No connectivity possibilities
        /// </summary>
        public static PossibleConnectivityList Empty
        {
            get
            {
                return _emptySet;
            }
        }

        /// <summary>
        /// Can only connect to fixed
        /// </summary>
        public static PossibleConnectivityList Fixed
        {
            get
            {
                return _fixedSet;
            }
        }

        /// <summary>
        /// Can only connect to dynamic
        /// </summary>
        public static PossibleConnectivityList Dynamic
        {
            get
            {
                return _dynamicSet;
            }
        }

        /// <summary>
        /// Can only connect to lockable
        /// </summary>
        public static PossibleConnectivityList Lockable
        {
            get
            {
                return _lockableSet;
            }
        }

        /// <summary>
        /// Can connect to dynamic or fixed
        /// </summary>
        public static PossibleConnectivityList DynamicOrFixed
        {
            get
            {
                return _dynamicOrFixedSet;
            }
        }

        /// <summary>
        /// Can connect to any connectivity type
        /// </summary>
        public static PossibleConnectivityList Any
        {
            get
            {
                return _anySet;
            }
        }

        /// <summary>
        /// Returns the possible connectivities the "other" port has if thisPort and otherPort are a throughport connection
        /// </summary>
        public static PossibleConnectivityList ThroughPortCheck(DesigntimePort thisPort, DesigntimePort otherPort, DesigntimePort throughPort)
        {
            if(thisPort == null)
                throw new ArgumentNullException("thisPort");
            if(otherPort == null)
                throw new ArgumentNullException("otherPort");
            if(throughPort == null)
                throw new ArgumentNullException("throughPort");
            PossibleConnectivityList possible;
            // Ports are compared with ==. If all three arguments are the same port, this first
            // branch wins and throughPort supplies the result.
            if(thisPort == otherPort)
            {
                possible = throughPort.PossibleConnectivityForOtherEnd();
            }
            else if(thisPort == throughPort)
            {
                possible = otherPort.PossibleConnectivityForOtherEnd();
            }
            else
                possible = PossibleConnectivityList.Empty;
            return possible;
        }

        /// <summary>
        /// Used for Empty and for IntersectWith results, so it starts from the field initializer's
        /// empty set.
        /// </summary>
        private PossibleConnectivityList() { }
        /// <summary>
        /// Values are inserted one by one through Add, so (Fixed, Fixed) ends up holding a single
        /// entry.
        /// </summary>
        private PossibleConnectivityList(params Connectivity[] conns)
        {
            _connectivities = new HashSet<Connectivity>();
            foreach(var con in conns)
            {
                Add(con);
            }
        }

        /// <summary>
        /// Requires at least one value. c is added after the params values, which makes no
        /// difference to the resulting set.
        /// </summary>
        public PossibleConnectivityList(Connectivity c, params Connectivity[] conns) : this(conns)
        {
            Add(c);
        }

        /// <summary>
        /// An empty list gives an empty set. A null list throws when foreach starts iterating it.
        /// </summary>
        public PossibleConnectivityList(IList<Connectivity> conns)
        {
            _connectivities = new HashSet<Connectivity>();
            foreach(var con in conns)
            {
                Add(con);
            }
        }

        /// <summary>
        /// Walks this set and keeps only the values also found in otherSet. For example,
        /// DynamicOrFixed intersected with Lockable gives an empty list, and IsEmpty is then true.
        /// </summary>
        public PossibleConnectivityList IntersectWith(PossibleConnectivityList otherSet)
        {
            PossibleConnectivityList intsect = new PossibleConnectivityList();
            foreach(var c in _connectivities)
            {
                if(otherSet._connectivities.Contains(c))
                {
                    intsect.Add(c);
                }
            }
            return intsect;
        }

        public PossibleConnectivityList IntersectWith(params Connectivity[] conns)
        {
            // The array is wrapped in a temporary list so the set-based overload can do the work.
            var _otherSet = new PossibleConnectivityList(conns);
            return IntersectWith(_otherSet);
        }

        public bool Contains(Connectivity c) { return _connectivities.Contains(c); }
        public bool IsEmpty { get { return _connectivities.Count == 0; } }
        /// <summary>
        /// Exposes the live internal set rather than a copy.
        /// </summary>
        public IEnumerable<Connectivity> ContainedConnectivities { get { return _connectivities; } }

        /// <summary>
        /// Is the connectivity list the same as this connectivity list
        /// </summary>
        public bool IsSameAs(PossibleConnectivityList list)
        {
            // SetEquals ignores order, so a list built from (Lockable, Fixed, Dynamic) is the same
            // as Any.
            return list._connectivities.SetEquals(this._connectivities);
        }

        /// <summary>
        /// This is the only path that inserts values, and it is reachable only from constructors
        /// and IntersectWith.
        /// </summary>
        private void Add(Connectivity c)
        {
            _connectivities.Add(c);
        }

        static PossibleConnectivityList()
        {
            _emptySet = new PossibleConnectivityList();
            _fixedSet = new PossibleConnectivityList(Connectivity.Fixed);
            _dynamicSet = new PossibleConnectivityList(Connectivity.Dynamic);
            _lockableSet = new PossibleConnectivityList(Connectivity.Lockable);
            _dynamicOrFixedSet = new PossibleConnectivityList(Connectivity.Dynamic, Connectivity.Fixed);
            _anySet = new PossibleConnectivityList(Connectivity.Dynamic, Connectivity.Fixed, Connectivity.Lockable);
        }
    }
}
