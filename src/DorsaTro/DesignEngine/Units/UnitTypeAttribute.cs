/*
 * Presents a Unit as an editable attribute through a combo box listing the network's unit alias
 * names. Until the control exists, UnitValue reports the unit passed to the constructor. Once it
 * exists, UnitValue resolves whatever text the box shows through the network's UnitFactory, and
 * AttributeValue reports that unit's name.
 */
using System;
using System.Windows.Forms;
using DorsaTro.CommonGui;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.PELRETOInfragisticsControls;

namespace DorsaTro.DesignEngine.Units
{
    public sealed class UnitTypeAttribute : AttributeBase<PELRETOUltraComboEditor>
    {
        /// <summary>
        /// Sets doesNotRequireConnection to true by default.
        /// </summary>
        public UnitTypeAttribute(string labelName, string mnemonic,
            Network n, Unit value)
            : this(labelName, mnemonic, n, value, true)
        {
        }
        public UnitTypeAttribute(string labelName, string mnemonic,
            Network n, Unit value, bool doesNotRequireConnection)
            : base(labelName, mnemonic, doesNotRequireConnection)
        {
            unitValue = value;
            this.network = n;
        }

        public Unit UnitValue
        {
            get
            {
                Unit retval = unitValue;
                // Once the control has been built, its text takes precedence over the stored
                // value.
                if (Control != null)
                {
                    String controlName = Control.Text;
                    retval = network.UnitFactory.FindDynamicInstance(controlName);
                }
                return retval;
            }
        }

        public override String AttributeValue
        {
            get
            {
                return UnitValue.Name;
            }
        }

        /// <summary>
        /// Lists every alias name, limits entry to those items and preselects the first. That
        /// selection is replaced by the item FindString returns for the stored unit's name when the
        /// index is not -1.
        /// </summary>
        protected override PELRETOUltraComboEditor ConstructControl()
        {
            PELRETOUltraComboEditor uec = new PELRETOUltraComboEditor();
            uec.DropDownStyle = Infragistics.Win.DropDownStyle.DropDown;
            uec.LimitToList = true;
            uec.Width = 200;

            foreach (String alias in network.UnitFactory.AliasNames())
            {
                uec.Items.Add(alias);
            }
            uec.SelectedIndex = 0;
            if (unitValue != null)
            {
                int index = uec.FindString(unitValue.Name);
                if (index != -1)
                {
                    uec.SelectedIndex = index;
                }
            }
            return uec;
        }

        private Network network;
        private Unit unitValue;
    }
}
