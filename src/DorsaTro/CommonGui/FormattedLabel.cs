/*
 * Panel that shows a value and its units as two auto-sized labels, laid out by UpdateLabels.
 * LabelContent picks which labels are visible, HAlignment places them horizontally, and the units
 * label is shifted vertically so both texts share a baseline. The Value, Units, style-set and
 * HAlignment setters re-run the layout. The LabelContent and RightLabelFixedPosition setters do
 * not, so their changes appear only at the next of those setter calls.
 */
#region Using
using System.Windows.Forms;
using System.Drawing;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
using DorsaTro.Common.Utils;
using DorsaTro.Internationalization;
#endregion

namespace DorsaTro.CommonGui
{
    /// <summary>
    /// A simple panel containing two labels, one for the value and one for the units
    /// </summary>
    public class FormattedLabel : UltraPanel
    {
        public enum Content { ValueOnly, UnitsOnly, ValueAndUnits };

        // Allows for the overall text positioning within the given panel.
		public enum HorizontalAlignment { Left, Centre, Right, RightLabelFixedPosition };

        public FormattedLabel()
        {
            labelContent = FormattedLabel.Content.ValueAndUnits;
			// Taken as a percentage of Width when UpdateLabels positions the labels.
			_rightLabelFixedPosition = 50;

            this.Size = new System.Drawing.Size(80, 35);
            this.Appearance.BackColor = System.Drawing.Color.Transparent;

            this.valueLabel = new PELRETOInfragisticsControls.PELRETOUltraLabel();
            this.ClientArea.Controls.Add(this.valueLabel);
			this.valueLabel.Appearance.TextVAlign = Infragistics.Win.VAlign.Middle;
			this.valueLabel.AutoSize = true;
			// These initial texts stay visible until Value and Units are set.
			this.valueLabel.Text = "830m";
			this.valueLabel.Appearance.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;

			this.valueLabel.Location = new System.Drawing.Point(0, 0);
            this.unitsLabel = new PELRETOInfragisticsControls.PELRETOUltraLabel();
            this.ClientArea.Controls.Add(this.unitsLabel);
			this.unitsLabel.Appearance.TextVAlign = Infragistics.Win.VAlign.Middle;
			this.unitsLabel.AutoSize = true;
			this.unitsLabel.Text = "MMcfd";
			this.unitsLabel.Appearance.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
			this.unitsLabel.Location = new System.Drawing.Point(60, 0);

            // First layout, using the initial 80-pixel width.
            UpdateLabels();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                valueLabel.Dispose();
                unitsLabel.Dispose();
            }
        }

        public FormattedLabel.Content LabelContent
        {
            get { return labelContent; }
            // Does not re-run UpdateLabels; set a text or HAlignment afterwards to apply the
            // change.
            set { labelContent = value; }
        }

        public string Value
        {
            get { return valueLabel.Text; }
            set { valueLabel.Text = value; UpdateLabels(); }
        }

        public string Units
        {
            get { return unitsLabel.Text; }
            set { unitsLabel.Text = value; UpdateLabels(); }
        }

        public string ValueStyleSetName
        {
            get { return valueLabel.StyleSetName; }
            set { valueLabel.StyleSetName = value; UpdateLabels(); }
        }

        public string UnitsStyleSetName
        {
            get { return unitsLabel.StyleSetName; }
            set { unitsLabel.StyleSetName = value; UpdateLabels(); }
        }

        public FormattedLabel.HorizontalAlignment HAlignment
        {
            get { return hAlignment; }
            set { hAlignment = value; UpdateLabels(); }
        }

		/// <summary>
		///  Distance from left edge of FormattedLabel where the units part of the label will be forced to the left coord 
		///  Default: 50 (%)
		/// </summary>
		public int RightLabelFixedPosition
		{
			get { return _rightLabelFixedPosition; }
			// Does not re-run UpdateLabels either.
			set { _rightLabelFixedPosition = value; }
		}

    	#region private methods
        private void UpdateLabels()
        {
			// Multiplies before dividing so integer division keeps precision: Width 80 at 50 gives
			// 40, and at 33 gives 26.
			int rightLabelPosition = Width * _rightLabelFixedPosition/ 100;

            // Each case shows only the labels it needs and positions only those.
            switch (labelContent)
            {
                case FormattedLabel.Content.ValueOnly:
                    valueLabel.Visible = true;
                    unitsLabel.Visible = false;
                    switch (hAlignment)
                    {
                        case FormattedLabel.HorizontalAlignment.Left:
                            valueLabel.Left = 0;
                            break;
                        case FormattedLabel.HorizontalAlignment.Centre:
                            // Width 80 with a 30-pixel label gives Left 25; a label wider than the
                            // panel gets a negative Left.
                            valueLabel.Left = (this.Width - valueLabel.Width) / 2;
                            break;
                        case FormattedLabel.HorizontalAlignment.Right:
                            valueLabel.Left = this.Width - valueLabel.Width;
                            break;
						case FormattedLabel.HorizontalAlignment.RightLabelFixedPosition:
							// Here the value label's left edge, not its right, sits at the fixed
							// position.
							valueLabel.Left = rightLabelPosition;
							break;
					  }
                    break;

                case FormattedLabel.Content.UnitsOnly:
                    valueLabel.Visible = false;
                    unitsLabel.Visible = true;
                    switch (hAlignment)
                    {
                        case FormattedLabel.HorizontalAlignment.Left:
                            unitsLabel.Left = 0;
                            break;
                        case FormattedLabel.HorizontalAlignment.Centre:
                            unitsLabel.Left = (this.Width - unitsLabel.Width) / 2;
                            break;
                        case FormattedLabel.HorizontalAlignment.Right:
                            unitsLabel.Left = this.Width - unitsLabel.Width;
                            break;
						case FormattedLabel.HorizontalAlignment.RightLabelFixedPosition:
							unitsLabel.Left = rightLabelPosition;
							break;
					}
					// Only the units label's Top is reset; the hidden value label keeps its
					// position.
					unitsLabel.Top = 0;
                    break;

                case FormattedLabel.Content.ValueAndUnits:
                    valueLabel.Visible = true;
                    unitsLabel.Visible = true;
                    // Both labels are auto-sized, so this is the current width of their combined
                    // text.
                    int labelsWidth = valueLabel.Width + unitsLabel.Width;
                    switch (hAlignment)
                    {
                        case FormattedLabel.HorizontalAlignment.Left:
                            valueLabel.Left = 0;
                            // The units start exactly at the value's right edge, with no gap.
                            unitsLabel.Left = valueLabel.Right;
                            break;
                        case FormattedLabel.HorizontalAlignment.Centre:
                            // Width 80, value 35 and units 25 give labelsWidth 60, so value Left
                            // is 10 and units Left is 45.
                            valueLabel.Left = (this.Width - labelsWidth) / 2;
                            unitsLabel.Left = valueLabel.Right;
                            break;
                        case FormattedLabel.HorizontalAlignment.Right:
                            valueLabel.Left = this.Width - labelsWidth;
                            unitsLabel.Left = valueLabel.Right;
                            break;
						case FormattedLabel.HorizontalAlignment.RightLabelFixedPosition:
							// The value ends at the fixed position and the units start there:
							// Width 80 and 50 percent give 40, so a 30-wide value starts at 10.
							valueLabel.Left = rightLabelPosition - valueLabel.Width;
							unitsLabel.Left = rightLabelPosition;
							break;

					}
					int unitHeightTopToBaseline = InfragisticsUtils.TextHeightToBaseLine(unitsLabel);
					int valueHeightTopToBaseline = InfragisticsUtils.TextHeightToBaseLine(valueLabel);
					// Lines up the baselines. Value Top 0 with a value baseline at 14 and a units
					// baseline at 10 gives units Top 4.
					unitsLabel.Top = valueLabel.Top + valueHeightTopToBaseline - unitHeightTopToBaseline;
					break;
            }
        }
        #endregion

        #region private class fields
        private PELRETOInfragisticsControls.PELRETOUltraLabel valueLabel;
        private PELRETOInfragisticsControls.PELRETOUltraLabel unitsLabel;

        private FormattedLabel.Content labelContent;
        private FormattedLabel.HorizontalAlignment hAlignment;

		/// <summary>
		/// Percentage of Width, used only by the RightLabelFixedPosition alignment.
		/// </summary>
		private int _rightLabelFixedPosition;
		#endregion
	}
}
