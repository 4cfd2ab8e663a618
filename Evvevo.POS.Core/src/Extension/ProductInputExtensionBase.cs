namespace Evvevo.POS.Core.Extension
{
    /// <summary>
    ///     This Product Input Base Class Is the Base On ProductSearching Functionality And and After Select Product Need To
    ///     Do Customization Base on User Demand
    /// </summary>
    public abstract class ProductInputExtensionBase : ExtensionBase, IProductInputExtension
    {
        /// <exclude/>
        protected ProductInputExtensionBase()
        {
        }

        /// <summary>
        ///     Must Be Implementable
        /// </summary>
        public abstract ProductInputBase BuildNew(object product);
    }
}
