/*
 * Carries the new scope text to handlers of a scope-change event, which read it back through
 * NewScope.
 */
using System;
namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    public class ScopeChangedEventArgs : EventArgs
    {
        private string m_Scope;

        public ScopeChangedEventArgs(string scope)
        {
            m_Scope = scope;
        }

        public string NewScope
        {
            get { return m_Scope; }
        }
    }
}
