/*
 * Wraps a product object as a product input tied to a fixed extension identifier taken from
 * application settings. The constructor passes the raw object to the base class, stores it as
 * Product only when it is a Product (otherwise Product is null), and attaches an empty custom
 * model. The parameter check just reports a settable flag, and customization returns the stored
 * Product unchanged.
 */
using System;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.ProductInput.Department.Model.Properties;

namespace Evvevo.POS.ProductInput.Department.Model
{
    public class DepartmentProductInput : ProductInputBase
    {
        /// <summary>
        /// Read once when the type is initialized, so every instance shares one identifier.
        /// </summary>
        public static readonly Guid DepartmentExtensionUID = Settings.Default.ExtensionUID;
        public bool IsValidParameters { get; set; } = true;

        public DepartmentProductInput(object product, string id, string name)
            : base(product, DepartmentExtensionUID, id, name)
        {
            Product = product as Product;

            DepartmentCustomModel = new DepartmentCustomModel();
        }

        public DepartmentCustomModel DepartmentCustomModel { get; set; }

        public Product Product { get; set; }

        public override bool AreParametersOk()
        {
            return IsValidParameters;
        }

        public override IItem Clone(bool newId = false)
        {
            throw new NotImplementedException();
        }

        public override OperationResult<object> OnPerformProductCustomization()
        {
            return new OperationResult<object>()
            {
                Result = Product
            };
        }

        public override OperationResult<string> OnSuccessResultMessage()
        {
            return new OperationResult<string>()
            {
                Result = "Your action was completed"
            };
        }
    }
}
