using System.Windows.Forms;
using DorsaTro.Common.Dictionary;

namespace DorsaTro.Internationalization.Resources
{
    /// <summary>
    /// Texts shared by many forms are kept once, in the "Common" resource set. A control whose
    /// text is the resource prefix followed by a name, e.g. "$Cancel", shows that resource.
    /// </summary>
    public static class CommonResources
    {
        public const string CommonBaseName = "Common";

        /// <summary>
        /// Replaces the texts of the control and all controls below it that name a common
        /// resource; a name with no resource keeps its text.
        /// </summary>
        public static void ReplaceCommonResources(Control control)
        {
            string text = control.Text;
            if (text != null && text.Length > DSEDictionary.DSEResourcePrefix.Length && text.StartsWith(DSEDictionary.DSEResourcePrefix))
            {
                string translation = PELRETOResources.Translate(CommonBaseName, text.Substring(DSEDictionary.DSEResourcePrefix.Length));
                if (translation != null)
                {
                    control.Text = translation;
                }
            }

            foreach (Control child in control.Controls)
            {
                ReplaceCommonResources(child);
            }
        }
    }
}
