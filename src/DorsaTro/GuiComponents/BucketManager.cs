using System.Windows.Forms;

using DorsaTro.DesignEngine.NodeNetwork.Core;

namespace DorsaTro.GuiComponents
{
    /// <summary>
    /// Forms dependencies between pseudo-components based on their bucket names
    /// </summary>
    public class BucketManager
    {
        /// <summary>
        /// Adds BucketAttributes to the specified BucketInfo
        /// </summary>
        /// <param name="containedControl">The control which will (probably) contain the pseudo control.</param>
        /// <param name="info">The bucket info</param>
        public virtual void ResolveBucket(INode containedControl, BucketInfo info)
        {

        }
    }    
}
