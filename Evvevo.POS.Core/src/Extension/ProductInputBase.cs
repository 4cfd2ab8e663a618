using System;
using Evvevo.POS.Core.Common;

namespace Evvevo.POS.Core.Extension
{
    /// <summary>
    ///     Follows strategy pattern
    /// </summary>
    public abstract class ProductInputBase : IExtensionItem
    {
        /// <exclude/>
        protected ProductInputBase(object product, Guid typeUID, string id, string name)
        {
            // Product is required, and a null throws ArgumentNullException before the item can
            // exist, so Product is never null afterwards.
            this.ExtensionUID = typeUID;
            this.Id = id;
            this.Name = name;
            this.Product = product ?? throw new ArgumentNullException(nameof(product));
        }

        /// <summary>
        ///     clone
        /// </summary>
        public abstract IItem Clone(bool newId = false);

        /// <summary>
        ///     Able to Stop executing other extention
        /// </summary>
        public abstract bool AreParametersOk();

        /// <summary>
        ///     this will be called when AreParametersOk ,Reference for parenameter validation
        /// </summary>
        public abstract OperationResult<object> OnPerformProductCustomization();


        /// <summary>
        ///     When Success Do The Need Full Things
        /// </summary>
        public virtual OperationResult<bool> OnSuccess()
        {
            // OnPerformProductCustomization runs again on every call, so any side effects it has
            // repeat each time OnSuccess is checked.
            if (OnPerformProductCustomization().Result != null)
            {
                // Success means only that the customization produced a non-null Result; its other
                // fields are not inspected here.
                return new OperationResult<bool> { Result = true };
            }

            return new OperationResult<bool> { Result = false };
        }

        /// <summary>
        ///     display success Message
        /// </summary>
        public abstract OperationResult<string> OnSuccessResultMessage();

        /// <inheritdoc />
        public string Id { get; set; }

        /// <inheritdoc />
        public string Name { get; set; }

        /// <inheritdoc />
        public Guid ExtensionUID { get; }

        /// <summary>
        ///     Select Product
        /// </summary>
        public object Product { get; }
    }
}
