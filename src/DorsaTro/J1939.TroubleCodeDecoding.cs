/*
 * Turns a packed trouble code into text by splitting out the SPN and FMI numbers. It looks each
 * number up in tables filled at construction and wraps any found name with its generic numeric
 * form.
 */
using System;
using DorsaTro.CommonEngine;

namespace DorsaTro
{
    namespace EngineAssemblies
    {
        public partial class J1939 : EngineBase
        {
            #region *** Methods ***

            public override string DecodeTroubleCode(uint troubleCode)
            {
                // FMI is the low five bits (0 to 31) and SPN is bit 8 upward, so bits 5 to 7 feed
                // neither; 0x6E03 gives FMI 3 and SPN 110.
                byte fmi = (byte)(troubleCode & 0x1F);
                uint spn = troubleCode >> 8;

                //Convert spn and fmi into their "literal form" to give meaningful output

                string spnString = string.Empty;
                string fmiString = string.Empty;

                string spnGenericString = string.Format(Base_CommonEngine_Resources.J1939_SPNCode, spn.ToString());
                string fmiGenericString = string.Format(Base_CommonEngine_Resources.J1939_FMICode, fmi.ToString());

                // On a miss, TryGetValue sets the variable to null, but the ternary then keeps
                // only the generic text. The FMI lookup always hits, since every value 0 to 31 has
                // an entry.
                spnString = (_spnCodes.TryGetValue(spn, out spnString) == true) ? string.Format(Base_CommonEngine_Resources.J1939_SuccessfulMessageDecode, spnString, spnGenericString) : spnGenericString;
                fmiString = (_fmiCodes.TryGetValue((uint)fmi, out fmiString) == true) ? string.Format(Base_CommonEngine_Resources.J1939_SuccessfulMessageDecode, fmiString, fmiGenericString) : fmiGenericString;
                
                return string.Format(Base_CommonEngine_Resources.J1939_TroubleCodeFormat, spnString, fmiString);
               
            }

            #endregion

            private string SPN(int resourceIndex)
            {
                string result = string.Empty;

                if (_spnResources.TryGetValue(resourceIndex, out result) == false)
                {
                    // An unknown index comes back as its digits.
                    result = resourceIndex.ToString();
                }

                return result;
            }
        }
    }
}
