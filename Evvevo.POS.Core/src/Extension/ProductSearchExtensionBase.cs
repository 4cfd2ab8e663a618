using Evvevo.POS.Core.Common;

namespace Evvevo.POS.Core.Extension
{
    /// <summary>
    ///     Abstract Base class about productsearck
    /// </summary>
    public abstract class ProductSearchExtensionBase : ExtensionBase, IProductSearchExtension
    {
        /// <exclude/>
        protected ProductSearchExtensionBase()
        {
        }

        /// <summary>
        ///     Must Be Implementable
        /// </summary>
        public abstract ProductSearchBase BuildNew(POSContainer pos);
    }
}
