/*
 * Gives InsuranceClaimBuilder a concrete subclass with one override. It forwards the products,
 * doctor, prescription cart, customer, insurance and invoice number to the base builder in the
 * same order, then awaits the claim request result and returns it without change.
 */
using Evvevo.POS.BusinessAccess.DataAccess;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.BusinessEngine.DataAccess
{
    public class InsuranceClaimBuilderAccess : InsuranceClaimBuilder
    {
        public override async Task<OperationResult<InsuranceClaimRequest>> GetInsuranceClaimBuilderAsync(IEnumerable<Product> products,
            Doctor doctor, CartSegment prescription, Customer customer,Insurance insurances, long InvoiceNumber, CancellationToken token)
        {
            return await base.GetInsuranceClaimBuilderAsync(products, doctor, prescription, customer, insurances, InvoiceNumber, token);
        
        }
    }
}
