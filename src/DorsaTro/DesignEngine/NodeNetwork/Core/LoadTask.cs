using System;
using DorsaTro.Common.Persistence;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    /// <summary>
    /// Represents a pending action that must be performed after a load has completed.
    /// </summary>
    public class LoadTask
    {
        public delegate void SetAttributesDelegate(Network network, AttributeList persistedElement);

        #region Construction
        /// <summary>
        /// Wraps an action that takes no network or element, so Load just invokes it.
        /// </summary>
        public LoadTask(Action loadAction)
        {
            _isGlobalAction = true;
            _globalAction = loadAction;
        }

        /// <summary>
        /// Ties deferred attribute loading to one network and one persisted element; the delegate
        /// applies them when Load runs.
        /// </summary>
        public LoadTask(Network network, AttributeList persistedElement, SetAttributesDelegate setAttributesDelegate)
        {
            _network = network;
            _persistedElement = persistedElement;
            _setAttributesDelegate = setAttributesDelegate;
        }
        #endregion

        #region Public Methods
        public void Load()
        {
            // Only the action constructor sets this flag, so the other fields are unset in that
            // mode.
            if (_isGlobalAction)
            {
                _globalAction();
            }
            else
            {
                //  This will force a load of the element's attributes, which will have been deferred at read time
                //  for performance reasons.
                _setAttributesDelegate(_network, _persistedElement);
            }
        }

        public override string ToString()
        {
            if (_isGlobalAction)
            {
                // For a global action, the name of the method behind the delegate identifies the
                // task.
                return _globalAction.Method.Name;
            }
            else
            {
                return _persistedElement.GetAttributeValue("undoinprogress", false);
            }
        }
        #endregion 

        #region Data Members
        private SetAttributesDelegate _setAttributesDelegate;
        private Network _network;
        private AttributeList _persistedElement;
        private Action _globalAction;
        private bool _isGlobalAction = false;
        #endregion 
    }
}
