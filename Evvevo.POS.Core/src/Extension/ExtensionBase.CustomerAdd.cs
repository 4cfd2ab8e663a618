/*
 * Defines the customer-entry item and the extension type that builds it from customer master data.
 * AddCustomer only pairs a customer object with a Unicode variant, and both are untyped. The item
 * carries state the caller can set (SearchText, IsEdit, CartType, CustomerObject), and
 * OnAddCustomer returns its outcome as an untyped object.
 */
using System;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;

namespace Evvevo.POS.Core.Extension
{
    public class AddCustomer
    {
        public object Customer { get; set; }
        public object UnicodeCustomer { get; set; }
    }

    public abstract class CustomerBase : IExtensionItem
    {
        /// <summary>
        /// The constructor fixes ExtensionUID, because that property has no setter. Id and Name can
        /// still be changed later.
        /// </summary>
        protected CustomerBase(Guid typeUID, string id, string name)
        {
            ExtensionUID = typeUID;
            Id = id;
            Name = name;
        }

        public string Id { get; set; }

        public string Name { get; set; }

        public Guid ExtensionUID { get; }

        public string SearchText { get; set; }
        public bool IsEdit { get; set; }

        public CartType CartType { get; set; }

        public abstract bool AreParametersOk();

        public object SyncEngine { get; set; }

        public abstract IItem Clone(bool newId = false);

        public abstract OperationResult<object> OnAddCustomer();

        public abstract OperationResult<string> OnSuccessResultMessage();

        public object CustomerObject { get; set; }
    }

    public abstract class CustomerExtensionBase : ExtensionBase, ICustomerExtension
    {
        /// <summary>
        /// All five parameters are typed object, so passing them in the wrong order still compiles.
        /// Keep the order of the master-data arguments exactly as declared.
        /// </summary>
        public abstract CustomerBase BuildNew(object gstStateMasters, object customerAttributesVisibility, object customerCategories, object customerRoutes, object customerPriceLevel);
    }
}
