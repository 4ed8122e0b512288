/*
 * Extends UnitInfo with a coil index and builds it by copying another UnitInfo.
 */
using DorsaTro.Internationalization.Resources;

namespace DorsaTro.ModuleSpecific {
    /// <summary>
    /// Store the information for AMSC and RES units.
    /// </summary>
    public class AMSCUnitInfo : UnitInfo {
        private int coilIndex = 0;

        //**********************
        // Constructor
        //**********************

        public AMSCUnitInfo(UnitInfo unitInfo) {
            // Only these seven properties come from the source; anything else starts at the new
            // instance's defaults, and CoilIndex stays 0 until it is set.
            this.Canonical = unitInfo.Canonical;
            this.CategoryKey = unitInfo.CategoryKey;
            this.DescriptionKey = unitInfo.DescriptionKey;
            this.Features = unitInfo.Features;
            this.Index = unitInfo.Index;
            this.Tag = unitInfo.Tag;
            this.UnitName = unitInfo.UnitName;
        }

        //**********************
        // Properties
        //**********************

        public int CoilIndex {
            get { return coilIndex; }
            set { coilIndex = value; }
        }

    }
}
