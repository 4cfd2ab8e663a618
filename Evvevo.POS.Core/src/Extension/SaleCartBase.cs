using System;
using System.Collections;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;

namespace Evvevo.POS.Core.Extension
{
    /// <summary>
    ///     Any Customization On View While You are Actions On ProductGrid . This Class is the Base class for Customizate the
    ///     View
    /// </summary>
    public abstract class SaleCartBase : IExtensionItem
    {
        
        /// <exclude/>
        protected SaleCartBase(Guid typeUID, string id, string name)
        {
            // CurrentView starts from the configured view, read from ConfigFileResolver when the
            // instance is created, not when the constructor body runs.
            this.ExtensionUID = typeUID;
            this.Id = id;
            this.Name = name;
        }

        /// <summary>
        /// Current POS View
        /// </summary>
        public View CurrentView { get; set; } = ConfigFileResolver.ConfigInfo.View;

        /// <summary>
        /// Current Cart Type
        /// </summary>
        public CartType CurrentCartType { get; set; }
        
        /// <summary>
        ///     clone
        /// </summary>
        public abstract IItem Clone(bool newId = false);

        /// <summary>
        ///     Are Parameter OK(Not Empty ,,,.)
        /// </summary>
        public abstract bool AreParametersOk();

        /// <summary>
        ///     Special Case Occure for Every Actions On POS Cart GRID,Just Return true if not implementing the interface function
        /// </summary>
        public abstract OperationResult<bool> OnAddProduct(IEnumerable products,
            object selectedProduct);

        /// <summary>
        ///     Select Product
        /// </summary>
        public abstract OperationResult<bool> OnSelectProduct(object selectedProduct);

        /// <summary>
        ///     display Success Message
        /// </summary>
        public abstract OperationResult<string> OnSuccessResultMessage();

        /// <inheritdoc />
        public string Id { get; set; }

        /// <inheritdoc />
        public string Name { get; set; }

        /// <inheritdoc />
        public Guid ExtensionUID { get; }

        /// <summary>
        /// Get Selected Product
        /// </summary>
        public abstract OperationResult<object> GetSelectedProduct();
    }
}
