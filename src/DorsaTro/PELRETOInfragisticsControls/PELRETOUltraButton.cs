using Infragistics.Win.Misc;
using System.Windows.Forms;
using Infragistics.Win;

namespace DorsaTro.PELRETOInfragisticsControls
{
    /// <summary>
    /// PELRETO's custom Ultra button control 
    /// </summary>
    public class PELRETOUltraButton : UltraButton
    {
        /// <summary>
        /// The same filter instance is kept so that the press handlers can switch its offset.
        /// </summary>
        OffsetTextDrawFilter mButtonOffsetDrawFilter;

        public PELRETOUltraButton()
            : base()
        {
            mButtonOffsetDrawFilter = new OffsetTextDrawFilter(RightToLeft);
            DrawFilter = mButtonOffsetDrawFilter;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // PELRETO v1.1.11 Hebrew Button drawing fix
            mButtonOffsetDrawFilter.Offset = true;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // PELRETO v1.1.11 Hebrew Button drawing fix
            mButtonOffsetDrawFilter.Offset = false;
            base.OnMouseUp(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // PELRETO v1.1.11 Hebrew Button drawing fix
            mButtonOffsetDrawFilter.Offset = true;
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            // PELRETO v1.1.11 Hebrew Button drawing fix
            mButtonOffsetDrawFilter.Offset = false;
            base.OnKeyUp(e);
        }
    }    
}
