namespace DorsaTro.Attributes
{
    using System;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    /// <summary>
    /// Provides a drop down checklist for controls that have an enum abstraction of them using the flags.
    /// </summary>
    public class FlaggedEnumEditor : UITypeEditor
    {
        /// <summary>
        /// Edit value implementation.
        /// </summary>
        /// <param name="context">Type descriptor.</param>
        /// <param name="provider">Service provider.</param>
        /// <param name="value">Object being edited.</param>
        /// <returns>Returns the updated value.</returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            Type enumType = null;
            object retValue = value;

            if (context != null && context.Instance != null && context.PropertyDescriptor != null && provider != null)
            {
                enumType = context.PropertyDescriptor.PropertyType;
                if (enumType.IsEnum)
                {
                    // The cast unboxes to int, so it throws if the enum's underlying type is not
                    // int, or if the value is null.
                    var sourceInt = (int)value;
                    var editor = new CheckedListBox { CheckOnClick = true };
                    var editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

                    foreach (var val in Enum.GetNames(enumType))
                    {
                        // An item is ticked if it shares any bit with the value. A zero-valued
                        // member is therefore never ticked, and a combined member is ticked when
                        // only part of it is set.
                        var isChecked = (sourceInt & (int)Enum.Parse(enumType, val)) != 0;
                        editor.Items.Add(val, isChecked);
                    }

                    // This blocks until the drop-down closes. The value is then rebuilt only from
                    // the ticked names, so bits with no name are lost.
                    editorService.DropDownControl(editor);

                    var newValue = 0;
                    foreach (string newItem in editor.CheckedItems)
                    {
                        newValue |= (int)Enum.Parse(enumType, newItem);
                    }
                    // If nothing is ticked, the result is the enum value 0 rather than the
                    // original value.
                    retValue = Enum.ToObject(enumType, newValue);
                }
            }

            return retValue;
        }

        /// <summary>
        /// Determines the editor Edit Style.
        /// </summary>
        /// <param name="context">Type descriptor.</param>
        /// <returns>Edit style.</returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Without an instance, the base style is returned and EditValue will not show the
            // checklist.
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.DropDown;
            }

            return base.GetEditStyle(context);
        }
    }
}
