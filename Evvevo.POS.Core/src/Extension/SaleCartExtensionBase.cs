namespace Evvevo.POS.Core.Extension
{
    /// <summary>
    ///     This class must be implemented by any SaleCar View Extensions.
    /// </summary>
    public abstract class SaleCartExtensionBase : ExtensionBase, ISaleCartExtension
    {
        /// <exclude/>
        protected SaleCartExtensionBase()
        {
        }

        /// <summary>
        ///     This Method should return a instanse of SaleCartExtensionBase implemanted class
        /// </summary>
        public abstract SaleCartBase BuildNew();
    }
}
