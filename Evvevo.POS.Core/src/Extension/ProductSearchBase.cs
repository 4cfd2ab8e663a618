using System;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;

namespace Evvevo.POS.Core.Extension
{
    /// <summary>
    ///     This Is the Base Class of All ProductSerching Functionality,if You want to Customize New Product Search
    ///     Then Use This Class to Achive That Result
    /// </summary>
    public abstract class ProductSearchBase : IExtensionItem
    {
        /// <exclude/>
        protected ProductSearchBase(POSContainer pos, Guid typeUID, string id, string name)
        {
            // Id and Name stay settable, but the extension type and POS context are fixed once
            // built.
            this.ExtensionUID = typeUID;
            this.Id = id;
            this.Name = name;
            // A null POS container throws ArgumentNullException, so POS is never null inside a
            // search item.
            this.POS = pos ?? throw new ArgumentNullException(nameof(pos));
        }

        /// <summary>
        ///     Currrent POS AppView Context
        /// </summary>
        public POSContainer POS { get; }

        /// <summary>
        ///     clone
        /// </summary>
        public abstract IItem Clone(bool newId = false);

        /// <summary>
        ///     display Success Message
        /// </summary>
        public abstract OperationResult<bool> OnSuccess();

        /// <inheritdoc />
        public string Id { get; set; }

        /// <inheritdoc />
        public string Name { get; set; }

        /// <inheritdoc />
        public Guid ExtensionUID { get; }

        /// <summary>
        ///     Search Category(BarCode,Number,Next Search)
        /// </summary>
        public abstract ProductSearchCatagory Catagory { get; }
    }
}
