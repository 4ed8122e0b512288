/*
 * Radio button that shows the bidi-corrected text on screen while its Text getter returns the
 * string as assigned.
 */
using System.Windows.Forms;

namespace DorsaTro.PELRETOInfragisticsControls
{
    public class PELRETORadioButton : RadioButton
    {
        public PELRETORadioButton() : base()
        {
        }

        string strText = string.Empty;
        public override string Text
        {
            get
            {
                return strText;
            }
            set
            {
                base.Text = Utilities.CorrectForBiDirectionalCharacters(value);
                // Kept uncorrected so callers read back exactly what they set.
                strText = value;
            }
        }
    }
}
