/*
 * Registers a product-input extension in the "ProductInputs" category whose BuildNew creates a
 * DepartmentProductInput for a product, each with a fresh identifier and this extension's Name.
 */
using System;
using System.Globalization;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.ProductInput.Department.Model;

namespace Evvevo.POS.ProductInput.Department
{
    public class DepartmentExtension : ProductInputExtensionBase
    {
        public override string CategoryName
        {
            get { return "ProductInputs"; }
        }

        public override Guid UID
        {
            // Reads the identifier from DepartmentProductInput instead of holding its own, so both
            // types report the same value.
            get { return DepartmentProductInput.DepartmentExtensionUID; }
        }

        public override string Name
        {
            get { return "Department"; }
        }

        public override string Author
        {
            get { return "Evvevo"; }
        }

        public override string Description
        {
            get { return string.Empty; }
        }

        public override object DataProvider
        {
            get { return null; }
        }

        public override ProductInputBase BuildNew(object product)
        {
            // The "N" format gives 32 hex digits without hyphens, so each call yields a new
            // identifier.
            return new DepartmentProductInput(product,
                Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture), Name);
        }
    }
}
