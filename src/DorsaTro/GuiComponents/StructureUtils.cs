/*
 * Finds the nearest ancestor container of type T by climbing ParentLink.Parent links, returning
 * null for a null node or when no match exists.
 */
namespace DorsaTro.GuiComponents
{
    public static class StructureUtils
    {
        public static T FindOwnerOfType<T>(INode node) where T : class, IDSEContainerControl
        {
            T retVal = null;

            if (node != null)
            {
                // The node itself is never tested; the climb ends at the first null parent.
                for (IDSEContainerControl control = node.ParentLink.Parent; control != null; control = control.ParentLink.Parent)
                {
                    retVal = control as T;
                    if (retVal != null)
                        break;
                }
            }

            return retVal;
        }
    }
}
