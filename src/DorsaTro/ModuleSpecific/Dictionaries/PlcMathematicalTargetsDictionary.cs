using System.Xml.Linq;


namespace DorsaTro.ModuleSpecific.Dictionaries
{
    /// <summary>
    /// Unit info dictionary for PLC mathematical targets, passing true and an empty default
    /// category to the base.
    /// </summary>
    public class PlcMathematicalTargetsDictionary : UnitInfoDictionary
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="PlcMathematicalTargetsDictionary"/> class.
        /// </summary>
        /// <param name="element">The element.</param>
        public PlcMathematicalTargetsDictionary(XElement element)
            : base(element, true, string.Empty)
        {
        }
    }
}
