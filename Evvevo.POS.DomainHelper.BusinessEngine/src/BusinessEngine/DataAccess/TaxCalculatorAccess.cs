/*
 * Overrides TaxCalculator's cart tax calculation, per-product price without tax, tax split-up
 * update and disposal. Each calls the base directly with the same arguments and returns its value
 * unchanged.
 */
using System.Collections.Generic;
using System.Threading;
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.SyncEngine.Helpers;

namespace Evvevo.POS.BusinessEngine.DataAccess
{
    public class TaxCalculatorAccess : TaxCalculator
    {
        /// <summary>
        /// This method has no await and returns the base OperationResult synchronously. The config
        /// default here applies only to calls made through this class's type.
        /// </summary>
        public override OperationResult<bool> CalculateTaxForCartAsync(IEnumerable<Product> products, CartSegment cartSegment, SyncEngine syncEngine, CancellationToken token, string config = "")
        {
           return base.CalculateTaxForCartAsync(products, cartSegment, syncEngine, token, config);
        }

      
        public override double TotalPriceWithoutTax(Product product)
        {
            return base.TotalPriceWithoutTax(product);
        }

        public override Dictionary<ITaxBase, double> UpdateTax(Product sku, Dictionary<ITaxBase, double> cartTaxSplitUp)
        {
            return base.UpdateTax(sku, cartTaxSplitUp);
        }

        public override void DisposeInstance()
        {
            base.DisposeInstance();
        }
    }
}
