/*
 * Defines the per-product bill-grid customization item and the extension type that creates it
 * through BuildNew(product). The item keeps the product it was built for, and OnCustomization and
 * OnShowBasedOnProduct each take a product again as an argument. Its virtual members supply
 * default dialog sizes, keyboard behaviour, a focus target and the OK caption, which subclasses
 * can override. Its flags describe when the customization applies: while a product loads, for
 * sales returns, for sales orders, or during a sales-order-to-sale conversion.
 */
using System.Collections;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Properties;

namespace Evvevo.POS.Core.Extension
{
    public abstract class BillGridCustomizationBase : IExtensionItem
    {
        /// <summary>
        /// The product is stored exactly as given, without a null check. ExtensionUID and Product
        /// are get-only, so the constructor is the only place they are set, while Id and Name stay
        /// settable.
        /// </summary>
        protected BillGridCustomizationBase(object product, System.Guid typeUID, string id, string name)
        {
            ExtensionUID = typeUID;
            Id = id;
            Name = name;
            Product = product;
        }

        public string Id { get; set; }

        public string Name { get; set; }

        public System.Guid ExtensionUID { get; }

        public object Product { get; }

        /// <summary>
        /// The defaults give a 380 by 250 dialog, and the touch view is 30 units taller at 280. All
        /// four sizes are virtual, so a subclass can change them by overriding.
        /// </summary>
        public virtual double Height { get; set; } = 250;

        public virtual double Width { get; set; } = 380;

        public virtual double TouchViewHeight { get; set; } = 280;

        public virtual double TouchViewWidth { get; set; } = 380;

        public virtual bool ShowNumericKeyBoard { get; set; } = true;

        public virtual bool HasKeyBoard { get; set; } = true;

        /// <summary>
        /// With a null FocusElementType and an empty FocusPropertyName, this base class names no
        /// element to focus.
        /// </summary>
        public virtual System.Type FocusElementType { get; set; } = null;

        public virtual string FocusPropertyName { get; set; } = string.Empty;

        /// <summary>
        /// The initializer runs once for each instance, so the caption is read from the localized
        /// resources in the culture current when the item is constructed.
        /// </summary>
        public virtual string DialogVirtualOkCaption { get; set; } = Resources.Done;

        public bool IsDisableConfiguration { get; set; }

        public bool IsNotApplicableForProduct { get; set; }

        public abstract bool IsRenderWhileProductLoad { get; set; }

        public abstract bool IsWorkForSalesReturn { get; set; }

        public abstract bool IsWorkForSalesOrder { get; set; }

        public CartType CartType { get; set; }

        public bool IsSOToSalesConversionProcess { get; set; }

        public abstract IEnumerable SaleHistoryList { get; set; }

        public abstract OperationResult<object> OnCustomization(object product);

        public abstract OperationResult<bool> OnShowBasedOnProduct(object product);
        
        public object SyncEngine { get; set; }

        public object Customer { get; set; }

        public abstract IItem Clone(bool newId = false);
        public abstract bool AreParametersOk();

        public abstract OperationResult<string> OnSuccessResultMessage();
    }

    public abstract class BillGridCustomizationExtensionBase : ExtensionBase, IBillGridCustomizationExtension
    {
        /// <summary>
        /// Each call is expected to return a fresh item bound to the given product.
        /// </summary>
        public abstract BillGridCustomizationBase BuildNew(object product);
    }
}
