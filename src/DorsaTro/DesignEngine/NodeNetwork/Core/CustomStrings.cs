/*
 * Keeps strings in a two-level lookup, keyed first by an Enumeration and then by an integer index.
 * SetCustomString stores a value, creating the inner table for an enumeration the first time it is
 * used. It then raises StringChanged with the old and new values, followed by the general Changed
 * event. GetCustomString returns an empty string when either key is missing and never creates
 * entries.
 */
using System;
using System.Collections.Generic;
using DorsaTro.DesignEngine.DataTypes;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    /// <summary>
    /// Manages custom strings that can be displayed in some networks elements, e.g. log, alerts, etc.
    /// </summary>
    public class CustomStrings
    {
        /// <summary>
        /// Inner dictionaries are created by SetCustomString on first use for an enumeration and
        /// are never removed.
        /// </summary>
        private readonly Dictionary<Enumeration, Dictionary<Int32, String>> m_CustomStrings = new Dictionary<Enumeration, Dictionary<int, string>>();

        public void SetCustomString(Enumeration pEnumeration, Int32 pIndex, String pNewString)
        {
            // An index of -1 is ignored entirely, so nothing is stored and neither event fires.
            if (pIndex != -1)
            {
                Dictionary<Int32, String> lStrings = null;
                // On a first assignment the event reports an empty string as the old value, not
                // null.
                String lOldString = "";
                if (m_CustomStrings.ContainsKey(pEnumeration))
                {
                    lStrings = m_CustomStrings[pEnumeration];
                    if (lStrings.ContainsKey(pIndex))
                        lOldString = lStrings[pIndex];
                }
                else
                {
                    lStrings = new Dictionary<int, string>();
                    m_CustomStrings[pEnumeration] = lStrings;
                }

                // Overwrites any previous entry, and the events below fire even when the new
                // string equals the old one.
                lStrings[pIndex] = pNewString;

                // Both events fire after the store, so handlers calling GetCustomString already
                // see the new value, and StringChanged always precedes Changed.
                if (StringChanged != null)
                    StringChanged.Invoke(this, new StringChangedEventArgs(pEnumeration, pIndex, lOldString, pNewString));

                if (Changed != null)
                    Changed.Invoke(this, EventArgs.Empty);
            }
        }

        public String GetCustomString(Enumeration pEnumeration, Int32 pIndex)
        {
            String lResult = "";
            if (m_CustomStrings.ContainsKey(pEnumeration))
            {
                Dictionary<Int32, String> lStrings = m_CustomStrings[pEnumeration];
                if (lStrings.ContainsKey(pIndex))
                    lResult = lStrings[pIndex];
            }
            return lResult;
        }

        public event EventHandler Changed;

        public event EventHandler<StringChangedEventArgs> StringChanged;
    }

    /// <summary>
    /// Carries the enumeration, index, previous and new string of one change, fixed at construction
    /// because the setters are private.
    /// </summary>
    public class StringChangedEventArgs : EventArgs
    {
        private Enumeration m_ThisEnumeration;
        public Enumeration ThisEnumeration
        {
            get { return m_ThisEnumeration; }
            private set { m_ThisEnumeration = value; }
        }

        private Int32 m_Index;
        public Int32 Index
        {
            get { return m_Index; }
            private set { m_Index = value; }
        }

        private String m_OldString;
        public String OldString
        {
            get { return m_OldString; }
            private set { m_OldString = value; }
        }

        private String m_NewString;
        public String NewString
        {
            get { return m_NewString; }
            private set { m_NewString = value; }
        }

        public StringChangedEventArgs(Enumeration pEnumeration, Int32 pIndex, String pOldString, String pNewString)
            : base()
        {
            ThisEnumeration = pEnumeration;
            Index = pIndex;
            OldString = pOldString;
            NewString = pNewString;
        }
    }
}
