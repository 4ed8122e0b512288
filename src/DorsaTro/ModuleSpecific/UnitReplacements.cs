/*
 * Maps a replaced unit value to the canonical value of the unit that replaces it, together with a
 * multiple; entries are filled from each unit's Replaces text and used to redirect values.
 */
using System.Collections.Generic;
using System.Globalization;

namespace DorsaTro.ModuleSpecific {
    public class UnitReplacements : Dictionary<int, System.Tuple<int, double>> {

        //**********************
        // Public Methods
        //**********************

        public void Add(UnitInfo unit) {
            var canonicalUnitValue = unit.Canonical;

            string replacementsString = unit.Replaces;

            if(!string.IsNullOrEmpty(replacementsString)) {
                var replacementsList = replacementsString.Split(';');

                foreach(var item in replacementsList) {
                    var splitItem = item.Split(',');

                    // Replaces is a semicolon-separated list of value,multiple pairs:
                    // "3,1000;4,0.5" on a unit with canonical 7 maps 3 to (7, 1000) and 4 to (7,
                    // 0.5). A repeated value throws ArgumentException, and the multiple always
                    // uses '.' as its decimal point.
                    var valueInWhichToReplace = int.Parse(splitItem[0]);
                    var multiple = double.Parse(splitItem[1], CultureInfo.InvariantCulture);

                    Add(valueInWhichToReplace, new System.Tuple<int, double>(canonicalUnitValue, multiple));
                }
            }
        }

        public bool TryReplace(ref int originalValue, out double multiple) {
            bool success = false;

            // On a miss, the value stays as given and the multiple is 1.0.
            multiple = 1.0;

            System.Tuple<int, double> result;

            if(TryGetValue(originalValue, out result)) {
                originalValue = result.Item1;
                multiple = result.Item2;

                success = true;
            }

            return success;
        }
    }
}
