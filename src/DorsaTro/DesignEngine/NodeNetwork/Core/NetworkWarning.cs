/*
 * Pairs a message with a NetworkWarningLevel; both stay reassignable after construction, and
 * neither is checked for null.
 */
using System;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    public class NetworkWarning
    {
        private string m_Msg;

        private NetworkWarningLevel m_Level;

        public NetworkWarning(string msg, NetworkWarningLevel level)
        {
            m_Msg = msg;
            m_Level = level;
        }

        public String Message
        {
            get { return m_Msg; }
            set { m_Msg = value; }
        }

        public NetworkWarningLevel Level
        {
            get { return m_Level; }
            set { m_Level = value; }
        }
    }
}
