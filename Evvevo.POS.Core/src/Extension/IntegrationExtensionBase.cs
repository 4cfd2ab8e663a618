namespace Evvevo.POS.Core.Extension
{
    /// <summary>
    ///  This class is the base of all IEvveVo Service Integration.
    ///  Services Integration that can be Used with any POS Systems.
    /// </summary>
    public abstract class IntegrationExtensionBase : ExtensionBase, IIntegrationExtension
    {
        /// <exclude/>
        protected IntegrationExtensionBase()
        {
        }

        /// <summary>
        ///     this method must be implemented by all child class. It will build in Integration instanse.
        /// </summary>
        public abstract IntegrationBase BuildNew();
    }
}
