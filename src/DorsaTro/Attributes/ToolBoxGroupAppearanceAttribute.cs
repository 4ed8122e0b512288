namespace DorsaTro.Attributes
{
    using System;

    /// <summary>
    /// This attribute defines the appearance in the Scada Suite toolbox
    /// </summary>
    public class ToolBoxGroupAppearanceAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ToolBoxGroupAppearanceAttribute"/> class.
        /// </summary>
        public ToolBoxGroupAppearanceAttribute()
        {            
        }
    }
}
