using Evvevo.POS.Core.Domain.Models;

namespace Evvevo.POS.Core.Extension
{
    /// <summary>
    ///     This value provide to POS which PaymentTypeExtenion Loaded
    /// </summary>
    public abstract class PaymentExtensionBase : ExtensionBase, IPaymentExtension
    {
        /// <exclude/>
        protected PaymentExtensionBase()
        {
        }

        /// <summary>
        ///     Builds the new.
        /// </summary>
        /// <param name="pos">The payment.</param>
        /// <returns>PaymentBase</returns>
        public abstract PaymentBase BuildNew(PaymentWrapper pos);
    }
}
