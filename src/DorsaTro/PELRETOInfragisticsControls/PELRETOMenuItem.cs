/*
 * Menu item whose caption passes through the bidirectional correction before it reaches the base
 * MenuItem; no other behaviour is added.
 */
using System;
using System.Windows.Forms;

namespace DorsaTro.PELRETOInfragisticsControls
{
    public class PELRETOMenuItem : MenuItem
    {
        string mStrTemp = string.Empty;
        public PELRETOMenuItem(string strText)
            : base(Utilities.CorrectForBiDirectionalCharacters(strText))
        {
        }

        public PELRETOMenuItem(string strText, EventHandler oEventHandler)
            : base(Utilities.CorrectForBiDirectionalCharacters(strText), oEventHandler)
        {

        }
    }

}
