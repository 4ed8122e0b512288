/*
 * Extends the surrogate lookup by replacing Font, ImeMode and RightToLeft entries with
 * process-wide values held in static properties. GetObject first asks the inner manager, then
 * checks the three values in order and returns the first that qualifies, else the looked-up
 * object.
 */
using System;
using System.Resources;
using System.Reflection;
using System.Runtime.InteropServices;

namespace DorsaTro.Internationalization.Resources
{
    [ComVisible(true)]
    public class StandardPropertiesResourceManager : SurrogateResourceManager
    {
        public StandardPropertiesResourceManager(string baseName, Assembly assembly) : base(baseName, assembly) { }
        public StandardPropertiesResourceManager(string baseName)  : base(baseName) {}
        public StandardPropertiesResourceManager(Type resourceSource) : base(resourceSource) {}

        public static System.Drawing.Font Font
        {
            get { return font; }
            set { font = value; }
        }

        public static System.Windows.Forms.ImeMode ImeMode
        {
            get { return imeMode; }
            set { imeMode = value; }
        }

        public static System.Windows.Forms.RightToLeft RightToLeft
        {
            get { return rightToLeft; }
            set { rightToLeft = value; }
        }

        /// <summary>
        /// virtual method for substituting values: can be used in derived classes to adjust substitution pattern!
        /// </summary>
        protected virtual bool SubstituteValue(string entryName, System.Globalization.CultureInfo culture,
            object originalValue, object substituteValue)
        {
            // The original's type must strictly derive from the substitute's; with equal types
            // IsSubclassOf is false, so there is no substitution.
            return 
                originalValue != null && 
                substituteValue != null &&
                originalValue.GetType().IsSubclassOf(substituteValue.GetType());
        }

        /// <summary>
        /// virtual method for substituting values: can be used in derived classes to adjust substitution pattern!
        /// </summary>
        protected virtual bool SubstituteValue(string entryName, System.Globalization.CultureInfo culture,
            object originalValue, object substituteValue,  string entryNameRequirement)
        {
            // A missing entry is replaced only by name, e.g. "button1.Font" with a static font
            // set. A found value is replaced whenever its type is the substitute's type or derives
            // from it, regardless of name.
            if (originalValue == null)
            {
                return
                    entryName.EndsWith("." + entryNameRequirement) && 
                    substituteValue != null;                
            }

            return
                substituteValue != null &&
                substituteValue.GetType().IsAssignableFrom(originalValue.GetType());
        }

        /// <summary>
        /// virtual method for substituting values: can be used in derived classes to adjust substitution pattern!
        /// </summary>
        protected virtual bool SubstituteValue(string entryName, System.Globalization.CultureInfo culture,
            int originalValue, int substituteValue, string entryNameRequirement)
        {
            // The original value plays no part; only the name suffix and a substitute other than
            // -1 count.
            return
                entryName.EndsWith("." + entryNameRequirement) &&
                substituteValue != -1;
        }

        public override object GetObject(string entryName, System.Globalization.CultureInfo culture)
        {
            object o = base.GetObject(entryName, culture);
            // The Font check runs first, so a qualifying Font entry returns before the enum
            // checks.
            if (SubstituteValue(entryName, culture, o, font, "Font"))
                return font;

            // Values of another type become -1 here; the default ImeMode.Inherit is itself -1, so
            // no ImeMode entry is replaced until the property is set.
            if (SubstituteValue(entryName, culture, o is System.Windows.Forms.ImeMode ? (int)o : -1, (int)imeMode, "ImeMode"))
                return imeMode;

            // The default RightToLeft is -1, so substitution starts only once RightToLeft is
            // assigned.
            if (SubstituteValue(entryName, culture, o is System.Windows.Forms.RightToLeft ? (int)o : -1, (int)rightToLeft, "RightToLeft"))
                return rightToLeft;

            return o;
        }

        private static System.Drawing.Font font;
        private static System.Windows.Forms.ImeMode imeMode = System.Windows.Forms.ImeMode.Inherit;
        private static System.Windows.Forms.RightToLeft rightToLeft = (System.Windows.Forms.RightToLeft)(-1);
    }
}
