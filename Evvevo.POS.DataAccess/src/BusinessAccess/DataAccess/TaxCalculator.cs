/*
 * Prices and taxes the lines of a point-of-sale cart and works out loyalty points, writing each
 * result back onto the Product and Customer objects it is given. CalculateTaxForCartAsync runs two
 * parallel passes over the lines not yet marked IsTaxCalculated. The first applies price lists to
 * set EditedPrice and list discounts. The discounted bill amount is then computed from all lines,
 * and the second pass feeds each line to a tax formula, either a JavaScript function in a script
 * engine or the native TaxFormula class. PerformUpdateTaxSplitUp runs afterwards to turn the
 * stored raw formula maps into per-component split-ups and cart totals.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Interfaces;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.HelperModels;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DataAccess.Formulas;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Jurassic;
using Jurassic.Library;
using Newtonsoft.Json;

namespace Evvevo.POS.BusinessAccess.DataAccess;

/// <summary>
/// The class keeps no fields of its own. All state it reads or changes lives on the products, the
/// cart segment, the customer and the global AppSettings.WebReporter, so separate instances act on
/// the same shared settings.
/// </summary>
public class TaxCalculator
{
    /// <summary>
    /// Despite its name this method is synchronous: it blocks on every task through .Result and
    /// returns the finished result. The order is fixed: price levels for the pending lines, then
    /// the bill amount, then the formula fetch, then the tax pass. A later step needs the
    /// EditedPrice and discounts the earlier step wrote. The optional configDetails reaches only
    /// the JavaScript input map; the native input reads POSCONFIG or the saved document instead.
    /// </summary>
    public virtual OperationResult<bool> CalculateTaxForCartAsync(
        IEnumerable<Product> products,
        CartSegment cartSegment,
        SyncEngine syncEngine,
        CancellationToken token,
        string configDetails = "")
    {
        Log.Info(" Inside CalculateTaxForCartAsync ", MethodBase.GetCurrentMethod());
        // This instance collects only the early failures; it is replaced before the tax pass.
        // Result stays at its default false on every failure path, so only the final success path
        // sets true.
        OperationResult<bool> operationResult = new OperationResult<bool>();
        try
        {
            // One repository instance is created here and handed to every line in the tax pass,
            // rather than one per line.
            TaxFormulaRepositry formulaRepo = new TaxFormulaRepositry();
            // This stays empty unless the JavaScript tax formula is switched on; the native
            // formula path never reads it.
            string formula = string.Empty;
            List<OperationResult<bool>> tasks;
            // Zero or an unset config gives -1, which lets Parallel.ForEach use as many workers as
            // it likes; a positive value caps the number of lines priced at once.
            int maxParallelism =
                ConfigFileResolver.ConfigInfo?.TaxCalculationParallelism > 0
                    ? ConfigFileResolver.ConfigInfo.TaxCalculationParallelism
                    : -1;
            // The cached list is captured into a local once, so both passes and all parallel
            // workers look up taxes in the same list instance.
            List<Tax> taxList0 = null;
            // Without a loaded tax list no line can be taxed, so the whole cart fails early with a
            // critical error instead of producing lines that have no tax.
            if (AppSettings.WebReporter.TaxList is List<Tax> taxList)
            {
                taxList0 = taxList;
            }
            else
            {
                // The failed result carries a critical error code and Result left false. No
                // product is touched, because the parallel passes have not started.
                operationResult.InternalException = ExceptionHandler.Exception(
                    ExceptionHelper.CustomException("Tax list is not available"),
                    "Tax list is not available", "", "", "",
                    InternalExceptionType.Common, ErrorCode.CA_TaxCalculationError,
                    ExceptionType.ERROR);
                return operationResult;
            }

            // A ConcurrentBag is used because the ForEach body runs on several threads at once,
            // and a plain List is not safe for concurrent Add.
            ConcurrentBag<Task<OperationResult<bool>>> tasks0 = new ConcurrentBag<Task<OperationResult<bool>>>();
            tasks = new List<OperationResult<bool>>();
            Log.Info("Before apply pricelevel", MethodBase.GetCurrentMethod());
            // The filter lets lines already marked IsTaxCalculated keep their earlier results, so
            // only new or reset lines are repriced. A null product sequence makes Parallel.ForEach
            // throw, and the outer catch turns that into a failed result.
            Parallel.ForEach(
                products?.Where(i => i.IsTaxCalculated == false),
                new ParallelOptions
                {
                    MaxDegreeOfParallelism = maxParallelism
                },
                product =>
                {
                    // The placeholder Tax is always replaced below. When FirstOrDefault finds no
                    // match it becomes null, and that null is what gets passed on to the
                    // price-level step.
                    Tax taxResult0 = new Tax();
                    // A GST location that is registered Regular or Exempted charges no GST on
                    // ordinary sales, so every line is given the first zero-percent, non-exempt
                    // GST tax. Returns, base-app sales and VAT setups keep the line's own tax.
                    if (cartSegment.CartType != CartType.SalesReturn &&
                        cartSegment.CartType != CartType.BaseAppSales &&
                        AppSettings.WebReporter.ConfigurationFactory.IsVATTaxType == false &&
                        (AppSettings.WebReporter.ConfigurationFactory.Location.GstRegType == RegType.Exempted ||
                         AppSettings.WebReporter.ConfigurationFactory.Location.GstRegType == RegType.Regular))
                    {
                        taxResult0 = taxList0?.Where(i => i.Percentage == 0 &&
                                                          i.IsExemptedTax == false &&
                                                          (i.TaxType == null || i.TaxType == "GST"))
                            .FirstOrDefault();
                    }
                    else
                    {
                        // Outside the forced zero-rate case, the line's own TaxId picks the tax
                        // from the cached list. An Id missing from the list gives null.
                        taxResult0 = taxList0?.Where(i => i.Id == product.TaxId).FirstOrDefault();
                    }
                    // The body does not await the task, so a task may still be running when
                    // ForEach returns; the blocking .Result reads below wait for each one.
                    var taskForPriceLevel = CalculatePricelevel(product, cartSegment, syncEngine, taxResult0, token);
                    // Only the task is stored here; its outcome is read after the loop, once every
                    // line has been started.
                    tasks0.Add(taskForPriceLevel);
                }
            );
            Log.Info(" ", MethodBase.GetCurrentMethod());
            // A ConcurrentBag has no fixed order, so the results list is not in cart order. The
            // error reported is simply the first failing task found.
            foreach (var result in tasks0)
            {
                // Reading .Result blocks until that line's task ends. If the task threw, .Result
                // throws an AggregateException, which the outer catch turns into a failed result.
                tasks.Add(result.Result);
            }

            // Lines that succeeded keep the EditedPrice and discounts they were given even when
            // another line fails. Only the first failing result's exception is passed up.
            if (tasks != null && tasks.Any(i => i.HasError))
            {
                operationResult.InternalException = tasks.FirstOrDefault(i => i.HasError)?.InternalException;
                operationResult.Result = false;
                return operationResult;
            }

            // The bill amount is worked out after price levels are applied, because it is built
            // from each line's EditedPrice, which the first pass may change.
            OperationResult<double> billAmount = GetBillAmountWithDiscount(products, syncEngine, token).Result;
            // A failed bill-amount calculation stops the method before any tax is worked out, so
            // no line is marked IsTaxCalculated in that case.
            if (billAmount.HasError)
            {
                operationResult.InternalException = billAmount.InternalException;
                return operationResult;
            }

            // The JS tax script is fetched once per cart and shared by every line in the second
            // pass, rather than being loaded for each line.
            if (AppSettings.WebReporter.ConfigurationFactory.ExecuteJSTaxFormula)
            {
                // The key "tax" names both the stored script and the global function Calculate
                // calls later. A fetch error stops the method before the second pass starts.
                OperationResult<string> formulaRes =
                    formulaRepo.GetTaxFormulaAsync(syncEngine, "tax", token).Result;
                if (formulaRes.HasError)
                {
                    operationResult.InternalException = formulaRes.InternalException;
                    return operationResult;
                }

                formula = formulaRes.Result;
            }

            // A fresh result is created because this same instance is passed to every
            // CalculateTaxForCart call, and any line error is written into it.
            operationResult = new OperationResult<bool>();
            // Fresh collections are needed because the first pass's tasks and results must not be
            // mixed with the tax-pass results.
            tasks0 = new ConcurrentBag<Task<OperationResult<bool>>>();
            tasks = new List<OperationResult<bool>>();
            // The first pass never sets IsTaxCalculated, so this filter selects exactly the same
            // lines as before. Lines the second pass finishes are then skipped on the next call.
            Parallel.ForEach(
                products?.Where(i => i.IsTaxCalculated == false),
                new ParallelOptions
                {
                    MaxDegreeOfParallelism = maxParallelism
                },
                
                product =>
                {
                    Tax taxResult = new Tax();
                    // This must pick the same tax as the first pass, so both passes agree on the
                    // line's tax.
                    if (cartSegment.CartType != CartType.SalesReturn &&
                            cartSegment.CartType != CartType.BaseAppSales &&
                            AppSettings.WebReporter.ConfigurationFactory.IsVATTaxType == false &&
                        (AppSettings.WebReporter.ConfigurationFactory.Location.GstRegType == RegType.Exempted ||
                         AppSettings.WebReporter.ConfigurationFactory.Location.GstRegType == RegType.Regular))
                    {
                        // Returns, base-app sales and VAT setups skip this branch, just as in the
                        // first pass, so a line never uses one tax for pricing and another for
                        // tax.
                        taxResult = taxList0?.Where(i => i.Percentage == 0 &&
                                                          i.IsExemptedTax == false &&
                                                          (i.TaxType == null || i.TaxType == "GST"))
                            .FirstOrDefault();
                    }
                    else
                    {
                        taxResult = taxList0?.Where(i => i.Id == product.TaxId).FirstOrDefault();
                    }
                    // The whole bill-amount result is passed in, and each line reads its Result.
                    // The shared operationResult goes to every line, so errors from all lines are
                    // written into that one object.
                    Task<OperationResult<bool>> task = CalculateTaxForCart(product, cartSegment,
                        syncEngine, billAmount, formulaRepo, formula, operationResult, taxResult, token,
                        configDetails);
                    tasks0.Add(task);
                }
            );
            foreach (var result in tasks0)
            {
                tasks.Add(result.Result);
            }

            // Every successful task returns the same shared operationResult instance. The
            // exception copied here is therefore whichever one a line wrote to it last.
            if (tasks != null && tasks.Any(i => i.HasError))
            {
                operationResult.InternalException = tasks.FirstOrDefault(i => i.HasError)?.InternalException;
                operationResult.Result = false;
                return operationResult;
            }

            tasks = null;
            tasks0 = null;

            // True is reported only when both passes, the bill amount and the formula fetch
            // completed with no recorded error.
            operationResult.Result = true;
            Log.Info(" End of CalculateTaxForCartAsync ", MethodBase.GetCurrentMethod());
            return operationResult;
        }
        catch (Exception ex)
        {
            // Any exception in this method, including those raised inside the parallel bodies or
            // read through .Result, is wrapped and logged here and returned instead of thrown.
            // Result stays false.
            InternalException internalException = ExceptionHandler.Exception(
                ex, Resources.TaxCalculatingException, "", "", "", InternalExceptionType.Common,
                ErrorCode.CA_TaxCalculationError, ExceptionType.ERROR);
            Log.Error(internalException, MethodBase.GetCurrentMethod());
            operationResult.InternalException = internalException;
            return operationResult;
        }
    }

    /// <summary>
    /// Runs the tax formula for one line and writes the price, tax, split-up and discount fields
    /// back onto the product. The caller's operation result is returned, so errors from parallel
    /// lines all land on that one shared object.
    /// </summary>
    public async Task<OperationResult<bool>> CalculateTaxForCart(Product product, CartSegment cartSegment,
        SyncEngine syncEngine,
        OperationResult<double> billAmount, TaxFormulaRepositry formulaRepo, string formula,
        OperationResult<bool> operation, Tax tax, CancellationToken token, string configDetails = "")
    {
        // The result returned is the caller's shared object, not a new one. A success from one
        // line therefore cannot hide an error that another line recorded.
        Log.Info("inside CalculateTaxForCart", MethodBase.GetCurrentMethod());
        var operationResult = operation;

        // When no tax could be resolved, the product keeps its own TaxId.
        product.TaxId = tax?.Id ?? product.TaxId;

        // The line is marked done before the formula runs, so a failure below still leaves it
        // excluded from the next recalculation.
        product.IsTaxCalculated = true;
        // Calculate rethrows its exceptions. A throw here faults this task, and the caller's
        // .Result surfaces it as an AggregateException.
        OperationResult<TaxFormulaOutput> operationResult0 = await Calculate(product, billAmount.Result, tax, formulaRepo, cartSegment,
            syncEngine, formula, token, configDetails);
        // A formula error is recorded, but the code then goes on to read operationResult0.Result.
        if (operationResult0.HasError)
        {
            // Only the exception is copied. The line keeps IsTaxCalculated set to true even though
            // its formula failed.
            operationResult.InternalException = operationResult0.InternalException;
        }

        // A nonzero value means the formula picked a tax from a slab. Zero means no slab choice,
        // so the line keeps its TaxId.
        var taxIdFromSlab = operationResult0.Result.taxIdFromSlab;
        // SubTotal comes straight from the formula. UpdateDiscount reads it when
        // SubTotalFromFormula is on, so it must be set before that call.
        product.SubTotal = operationResult0.Result.SubTotal;
        
        // The formula returns its aliases as one comma-separated string. Blanks and repeats are
        // dropped, so "CGST,,SGST,CGST" becomes [CGST, SGST].
        product.TaxAliasList = operationResult0.Result.taxAliases.Split(',').ToList().Where(s => !string.IsNullOrWhiteSpace(s))
            .Distinct().ToList();

        // A tax chosen by a slab replaces the line tax only when the location is not a Regular or
        // Exempted GST registration, the same locations that force a zero-rate GST tax earlier.
        product.TaxId = taxIdFromSlab != 0 &&
                        AppSettings.WebReporter.ConfigurationFactory.Location.GstRegType != RegType.Exempted &&
                        AppSettings.WebReporter.ConfigurationFactory.Location.GstRegType != RegType.Regular
            ? taxIdFromSlab
            : product.TaxId;

        // Export customers, GST-exempt customers and GST-exempt items are all shown as "Tax
        // Exempt", whatever tax the formula applied.
        product.TaxName =
            ((cartSegment.Customer as Customer)?.CustomerLocation == "Export")
            || (cartSegment.Customer != null && (cartSegment.Customer as Customer).IsGstExempted) ||
            product.IsGstExempted
                ? "Tax Exempt"
                : tax?.Name;


        // The formula's tax is the line total for the whole quantity, not a per-unit figure. The
        // per-unit value is derived from it two statements later.
        double partialTaxValue = operationResult0.Result.tax;
        var isNan = double.IsNaN(partialTaxValue);
        // A NaN from the formula, for example from dividing by zero inside the script, is stored
        // as zero tax.
        product.Tax = isNan ? 0 : partialTaxValue;
        // Per-unit values divide by Quantity × Meters. Example: tax 18 with quantity 3 and meters
        // 1 gives 6.0000. A zero quantity gives 0 so there is no division by zero, but a zero
        // Meters with a nonzero quantity still divides by zero.
        product.TaxForSingleQuantity = product.Quantity == 0 ? 0 :
            DoubleHelper.RoundedDouble(product.Tax / (product.Quantity * product.Meters), 4);
        // Unlike the per-unit tax, this per-unit price is not rounded. Example: an amount of 118
        // with quantity 2 and meters 1 gives 59. TotalPriceWithoutTax subtracts the per-unit tax
        // from this value for inclusive prices.
        product.CalculatedPrice = product.Quantity == 0
            ? 0
            : operationResult0.Result.amount / (product.Quantity * product.Meters);
        // The split-up dictionaries are cleared here; PerformUpdateTaxSplitUp rebuilds them later
        // from the raw formula maps stored just below.
        product.TaxSplitUp = new Dictionary<ITaxBase, double>();
        product.GoodsSplitUp = new Dictionary<ITaxBase, double>();
        product.ModifierTaxSplitUp = new List<Dictionary<ITaxBase, double>>();
        // The raw string-keyed maps from the formula are kept on the product.
        // PerformUpdateTaxSplitUp later looks up each tax component by its lower-cased type in
        // them.
        product.ProductProperty.TaxSplitUpResult = operationResult0.Result.TaxMapResult;
        product.ProductProperty.ModifierTaxSplitUpResult = operationResult0.Result.ModifierTaxMapResult;

        // UpdateDiscount runs last because its inclusive-price net total reads
        // TaxForSingleQuantity and Quantity, which must already hold this run's values.
        UpdateDiscount(operationResult0.Result, product);

        return operationResult;
    }

    /// <summary>
    /// Gives the per-unit price without tax. Inclusive prices have the per-unit tax and the item
    /// extra cess taken off; exclusive prices already are that value.
    /// </summary>
    public virtual double TotalPriceWithoutTax(Product product)
    {
        // Inclusive prices rely on CalculatedPrice, TaxForSingleQuantity and ItemExtraCessAmount,
        // which only a finished CalculateTaxForCart fills in.
        Log.Info(" Inside TotalPriceWithoutTax ", MethodBase.GetCurrentMethod());
        try
        {
            if (IsInclusiveTaxBoolean(product))
            {
                // Example: CalculatedPrice 118, per-unit tax 18 and extra cess 0 give 100.
                return product.CalculatedPrice - product.TaxForSingleQuantity - product.ItemExtraCessAmount;
            }

            // For exclusive prices EditedPrice is returned directly, not CalculatedPrice, so no
            // formula run is needed for this branch.
            return product.EditedPrice;
        }
        catch (Exception ex)
        {
            InternalException internalException = ExceptionHandler.Exception(
                ex, string.Empty, "", "", "", InternalExceptionType.Common,
                ErrorCode.CA_TaxCalculationError, ExceptionType.ERROR);
            Log.Error(internalException, MethodBase.GetCurrentMethod());
            // The caller receives the wrapper's InnerException, not the logged wrapper. Most
            // methods below end with this same log-and-rethrow pattern.
            throw internalException.InnerException;
        }
    }

    /// <summary>
    /// Rebuilds each line's tax and goods split-up from the formula's raw maps and adds them into
    /// cart-wide totals. CalculateTaxForCart must have run first, because it fills
    /// TaxSplitUpResult.
    /// </summary>
    public async Task<OperationResult<bool>> PerformUpdateTaxSplitUp(List<Product> products,
        CartSegment cartSegment,
        CancellationToken token)
    {
        Log.Info(" Inside UpdateTaxSplitUp ", MethodBase.GetCurrentMethod());
        // Result stays default until every line is processed. A failure anywhere throws instead of
        // returning false.
        var operationResult = new OperationResult<bool>();
        try
        {
            // These running totals start empty on each call, so calling the method again rebuilds
            // the cart totals rather than adding to old ones.
            Dictionary<ITaxBase, double> cartTaxSplitUp = new Dictionary<ITaxBase, double>();
            Dictionary<ITaxBase, double> cartModifierTaxSplitUp = new Dictionary<ITaxBase, double>();
            // Lines are handled one at a time in list order. The cart totals are built up across
            // lines, so this loop runs sequentially, unlike the parallel passes.
            foreach (var product in products)
            {
                // This resolves the tax the same way the calculation passes did, so the split-up
                // keys match the tax the formula used.
                var tax = GetTax(product, cartSegment.CartType);
                List<ITaxBase> taxBases = new List<ITaxBase>();
                // A grouped tax is split by its member components, such as separate state and
                // central parts; a single tax uses itself as the only key.
                var taxGroups = tax.TaxGroups;
                // GetTax returns null when the cached list has no matching tax. Reading TaxGroups
                // then throws, and the catch below logs and rethrows it.
                if (taxGroups.Count > 0)
                {
                    taxBases.AddRange(taxGroups);
                }
                else
                {
                    taxBases.Add(tax);
                }

                // The split-ups are rebuilt from scratch on each call. AddTaxSplit and
                // AddGoodsSplit use Dictionary.Add, which would throw on a key left over from a
                // previous run.
                product.TaxSplitUp = new Dictionary<ITaxBase, double>();
                product.GoodsSplitUp = new Dictionary<ITaxBase, double>();
                product.ModifierTaxSplitUp = new List<Dictionary<ITaxBase, double>>();
                

                // For each component two values are read from the same raw map: the tax amount
                // under its lower-cased type, and the taxable goods value under type plus
                // "goodsamount".
                foreach (var taxBase in taxBases)
                {
                    AddTaxSplit(taxBase, product);
                    AddGoodsSplit(taxBase, product);
                }

                // Modifier splits are worked out only for the restaurant vertical. Each modifier's
                // dictionary is built here and added to the line's ModifierTaxSplitUp.
                if (AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical &&
                    !product.ProductProperty.ModifierTaxSplitUpResult.IsNullOrEmpty())
                {
                    // Each entry of the raw modifier list yields one dictionary.
                    // ModifierTaxSplitUp therefore keeps the same order and count as
                    // ModifierTaxSplitUpResult.
                    foreach (var modifiertaxMapResult in product.ProductProperty.ModifierTaxSplitUpResult)
                    {
                        // A new dictionary per modifier is needed because AddModifierTaxSplit adds
                        // with Dictionary.Add. Shared keys across modifiers would otherwise
                        // collide.
                        Dictionary<ITaxBase, double> taxSplitUp = new Dictionary<ITaxBase, double>();
                        foreach (var taxBase in taxBases)
                        {
                            AddModifierTaxSplit(taxBase, modifiertaxMapResult, taxSplitUp);
                        }

                        product.ModifierTaxSplitUp.Add(taxSplitUp);
                    }
                }

                // The filtered split-up must be stored before UpdateTax, which reads
                // NonZeroTaxSplitUp from the product rather than taking it as an argument.
                product.NonZeroTaxSplitUp = GetNonZeroTaxSplitUp(product, product.TaxSplitUp, tax, cartSegment);
                cartTaxSplitUp = UpdateTax(product, cartTaxSplitUp);
                if (AppSettings.WebReporter.CurrentVertical.IsRestaurantVertical &&
                    !product.ProductProperty.ModifierTaxSplitUpResult.IsNullOrEmpty())
                {
                    // The filtered modifier list is stored on the product first, because
                    // UpdateModifierTax reads NonZeroModifierTaxSplitUp from the product.
                    product.NonZeroModifierTaxSplitUp = GetNonZeroModifierTaxSplitUp(product, tax, cartSegment);
                    if (product.SelectedModifierOptions.Any())
                    {
                        // A line with no selected modifier options adds nothing to the cart
                        // modifier totals, even if its raw modifier list was not empty.
                        cartModifierTaxSplitUp = UpdateModifierTax(product, cartModifierTaxSplitUp);
                    }
                }

                // The cart totals are set again after every line, so the cart always holds the
                // running totals even if a later line throws.
                cartSegment.CartTaxSplitUp = cartTaxSplitUp;
                // The same dictionary object is assigned on each iteration, so the cart property
                // and the running total stay one instance.
                cartSegment.CartModifierTaxSplitUp = cartModifierTaxSplitUp;
            }

            operationResult.Result = true;
            return operationResult;
        }
        catch (Exception ex)
        {
            InternalException internalException = ExceptionHandler.Exception(
                ex, string.Empty, "", "", "", InternalExceptionType.Common,
                ErrorCode.CA_TaxCalculationError, ExceptionType.ERROR);
            Log.Error(internalException, MethodBase.GetCurrentMethod());
            throw internalException.InnerException;
        }
    }

    /// <summary>
    /// Adds one line's non-zero split-up into the cart totals, rounding each sum to TAXROUND digits
    /// (2 when that setting is not configured or is 0). The same dictionary is changed in place
    /// and also returned.
    /// </summary>
    public virtual Dictionary<ITaxBase, double> UpdateTax(Product sku,
        Dictionary<ITaxBase, double> cartTaxSplitUp)
    {
        Log.Info(" Inside UpdateTax ", MethodBase.GetCurrentMethod());
        try
        {
            // The first argument appears to be a fallback value, and a stored 0 is also turned
            // into 2 on the next line. Example: TAXROUND 3 gives sums rounded to three digits.
            var taxRoundOffDigit = AppSettings.WebReporter.GetConfigIntValues(2, "TAXROUND");
            taxRoundOffDigit = taxRoundOffDigit == 0 ? 2 : taxRoundOffDigit;
            // Only the filtered split-up is added up. Components that GetNonZeroTaxSplitUp dropped
            // never create a key in the cart totals.
            Dictionary<ITaxBase, double> taxSplitUp = sku.NonZeroTaxSplitUp;
            foreach (var taxMap in taxSplitUp)
            {
                double value = 0;
                double taxValue = taxSplitUp[taxMap.Key];
                // Example at two digits: a cart CGST total of 4.50 plus a line CGST of 2.25
                // becomes 6.75. A key seen for the first time is stored as 0 plus the line value,
                // so it is rounded the same way.
                if (cartTaxSplitUp.ContainsKey(taxMap.Key))
                {
                    value = cartTaxSplitUp[taxMap.Key];
                    cartTaxSplitUp[taxMap.Key] =
                        DoubleHelper.RoundedPlus(value, taxValue, taxRoundOffDigit);
                }
                else
                {
                    cartTaxSplitUp.Add(taxMap.Key, DoubleHelper.RoundedPlus(value, taxValue, taxRoundOffDigit));
                }
            }

            return cartTaxSplitUp;
        }
        catch (Exception ex)
        {
            InternalException internalException = ExceptionHandler.Exception(
                ex, string.Empty, "", "", "", InternalExceptionType.Common,
                ErrorCode.CA_TaxCalculationError, ExceptionType.ERROR);
            Log.Error(internalException, MethodBase.GetCurrentMethod());
            throw internalException.InnerException;
        }
    }

    /// <summary>
    /// This mirrors the tax choice in CalculateTaxForCartAsync; a change to either rule must be
    /// made in both places.
    /// </summary>
    private Tax GetTax(Product product, CartType cartType)
    {
        Tax taxResult = new Tax();
        var isGstCharged = false;
        // The rule uses only the cart type, the VAT flag and the location's GST registration.
        // Product data matters only in the else branch.
        if (cartType != CartType.SalesReturn &&
            cartType != CartType.BaseAppSales &&
            AppSettings.WebReporter.ConfigurationFactory.IsVATTaxType == false &&
            (AppSettings.WebReporter.ConfigurationFactory.Location.GstRegType == RegType.Exempted ||
             AppSettings.WebReporter.ConfigurationFactory.Location.GstRegType == RegType.Regular))
        {
            isGstCharged = true;
        }

        if (isGstCharged)
        {
            // This reads AppSettings.WebReporter.TaxList on each call, not a list captured once. A
            // TaxList that is null or not a List of Tax gives a null result here.
            taxResult = (AppSettings.WebReporter.TaxList as List<Tax>)?.Where(i =>
                i.Percentage == 0 &&
                i.IsExemptedTax == false &&
                (i.TaxType == null || i.TaxType == "GST")).FirstOrDefault();
        }
        else
        {
            // Outside the zero-rate case the line's current TaxId is used. CalculateTaxForCart may
            // have replaced it with a slab tax by then, so the split-up follows the tax the
            // formula chose.
            taxResult = (AppSettings.WebReporter.TaxList as List<Tax>)?.Where(i => i.Id == product.TaxId)
                .FirstOrDefault();
        }

        return taxResult;
    }

    /// <summary>
    /// Flattens the modifiers of every selected option into one list, in option order. The result
    /// goes to both formula inputs under "modifiers".
    /// </summary>
    private List<Modifier> GetModifiers(Product product)
    {
        OperationResult<List<Modifier>> operationResult = new OperationResult<List<Modifier>>();
        // The OperationResult here is only a holder for the list; no error is ever set on it, and
        // only the list is returned.
        operationResult.Result = new List<Modifier>();
        foreach (var selectedModifierOption in product.SelectedModifierOptions)
        {
            operationResult.Result.AddRange(selectedModifierOption.Modifiers);
        }

        return operationResult.Result;
    }

    /// <summary>
    /// Like UpdateTax, but adds in every modifier's split-up dictionary for the line.
    /// </summary>
    public virtual Dictionary<ITaxBase, double> UpdateModifierTax(Product sku,
        Dictionary<ITaxBase, double> cartTaxSplitUp)
    {
        // The modifier dictionaries of one line are all added into a single cart dictionary, so
        // the cart total keeps no per-modifier detail.
        Log.Info(" Inside UpdateTax ", MethodBase.GetCurrentMethod());
        try
        {
            var taxRoundOffDigit = AppSettings.WebReporter.GetConfigIntValues(2, "TAXROUND");
            taxRoundOffDigit = taxRoundOffDigit == 0 ? 2 : taxRoundOffDigit;
            var modifiersTaxSplitUp = sku.NonZeroModifierTaxSplitUp;
            // Rounding follows the same TAXROUND rule as UpdateTax. A component that appears in
            // several modifiers is rounded after each addition.
            foreach (var modifierTaxSplitUp in modifiersTaxSplitUp)
            {
                foreach (var taxMap in modifierTaxSplitUp)
                {
                    double value = 0;
                    double taxValue = modifierTaxSplitUp[taxMap.Key];
                    if (cartTaxSplitUp.ContainsKey(taxMap.Key))
                    {
                        value = cartTaxSplitUp[taxMap.Key];
                        cartTaxSplitUp[taxMap.Key] =
                            DoubleHelper.RoundedPlus(value, taxValue, taxRoundOffDigit);
                    }
                    else
                    {
                        cartTaxSplitUp.Add(taxMap.Key, DoubleHelper.RoundedPlus(value, taxValue, taxRoundOffDigit));
                    }
                }
            }

            return cartTaxSplitUp;
        }
        catch (Exception ex)
        {
            InternalException internalException = ExceptionHandler.Exception(
                ex, string.Empty, "", "", "", InternalExceptionType.Common,
                ErrorCode.CA_TaxCalculationError, ExceptionType.ERROR);
            Log.Error(internalException, MethodBase.GetCurrentMethod());
            throw internalException.InnerException;
        }
    }

    /// <summary>
    /// Used by TotalPriceWithoutTax and UpdateDiscount to decide whether the price already contains
    /// tax.
    /// </summary>
    private bool IsInclusiveTaxBoolean(Product product)
    {
        Log.Info(" Inside IsInclusiveTaxBoolean ", MethodBase.GetCurrentMethod());
        // Only an exact, case-sensitive "Y" counts as inclusive; "y" or null are treated as
        // exclusive.
        return product.IsInclusiveTax != null && product.IsInclusiveTax.Equals("Y", StringComparison.Ordinal);
    }

    /// <summary>
    /// The formula map is keyed by the lower-cased tax type. A missing or empty value adds nothing,
    /// and a key already present makes Add throw.
    /// </summary>
    private void AddModifierTaxSplit(ITaxBase taxKey,
        Dictionary<string, double> taxMapResult, Dictionary<ITaxBase, double> taxSplitup)
    {
        Log.Info(" Inside AddModifierTaxSplit ", MethodBase.GetCurrentMethod());
        try
        {
            // The component type is lower-cased to match the keys MapFromTaxGroup and TaxGroupMap
            // send to the formula. The formula returns its split-up under those same names.
            string taxKeyConverted = StringHelper.ConvertLower(taxKey.Type);
            string taxReferenceValue =
                ObjectToDictionaryHelper.GetStringValue(taxMapResult, taxKeyConverted);
            if (!string.IsNullOrEmpty(taxReferenceValue))
            {
                // The string value from the map is converted to a double here; the key is the
                // component object itself, not its name.
                taxSplitup.Add(taxKey, DoubleHelper.ConvertDouble(taxReferenceValue));
            }
        }
        catch (Exception ex)
        {
            InternalException internalException = ExceptionHandler.Exception(
                ex, string.Empty, "", "", "", InternalExceptionType.Common,
                ErrorCode.CA_TaxCalculationError, ExceptionType.ERROR);
            Log.Error(internalException, MethodBase.GetCurrentMethod());
            throw internalException.InnerException;
        }
    }

    /// <summary>
    /// Same lookup as AddModifierTaxSplit, but it reads the line's own raw map and writes into
    /// product.TaxSplitUp.
    /// </summary>
    private void AddTaxSplit(ITaxBase taxKey, Product product)
    {
        Log.Info(" Inside AddTaxSplit ", MethodBase.GetCurrentMethod());
        try
        {
            string taxKeyConverted = StringHelper.ConvertLower(taxKey.Type);
            string taxReferenceValue =
                ObjectToDictionaryHelper.GetStringValue(product.ProductProperty.TaxSplitUpResult, taxKeyConverted);
            // A component with no entry, or an empty one, is left out entirely rather than stored
            // as zero. GetNonZeroTaxSplitUp then has nothing to keep for it.
            if (!string.IsNullOrEmpty(taxReferenceValue))
            {
                product.TaxSplitUp.Add(taxKey, DoubleHelper.ConvertDouble(taxReferenceValue));
            }
        }
        catch (Exception ex)
        {
            InternalException internalException = ExceptionHandler.Exception(
                ex, string.Empty, "", "", "", InternalExceptionType.Common,
                ErrorCode.CA_TaxCalculationError, ExceptionType.ERROR);
            Log.Error(internalException, MethodBase.GetCurrentMethod());
            throw internalException.InnerException;
        }
    }

    /// <summary>
    /// Keeps a component if it is positive, if it is negative on a return, or if it is zero but
    /// still applies to this sale. Applicability depends on whether the sale is within one state or
    /// between states, and on calamity cess.
    /// </summary>
    private Dictionary<ITaxBase, double> GetNonZeroTaxSplitUp(Product product,
        Dictionary<ITaxBase, double> taxSplitup, Tax tax, CartSegment cart)
    {
        Log.Info(" Inside GetNonZeroTaxSplitUp ", MethodBase.GetCurrentMethod());
        Dictionary<ITaxBase, double> newTaxSplitUp = new Dictionary<ITaxBase, double>();
        try
        {
            // TaxGroupMap lists every component of the tax and its alias by name. It is used here
            // only as a set of names that apply to this sale, and entries are removed from it
            // below.
            Dictionary<string, dynamic> taxGroupResultMap = TaxGroupMap(tax);
            // Only Location's state code is read here. ConstructMapForTaxFormula prefers
            // LocationDetails first, so the two can differ when a branch code is set.
            int organizationStateCode = AppSettings.WebReporter.ConfigurationFactory?.Location?.StateCode ?? 0;
            int customerStateCode = GetCustomerStateCode(cart);
            // Same-state, or an unknown state code on either side, keeps the state and central
            // components and drops the inter-state one. GVAT, or two different known codes, keeps
            // only the inter-state one.
            if (AppSettings.WebReporter.ConfigurationFactory.Organization.TaxType != "GVAT" &&
                (organizationStateCode == 0 || customerStateCode == 0 ||
                 organizationStateCode == customerStateCode))
            {
                // Example: organisation code 29 and customer code 29, or a customer code of 0,
                // remove the inter-state keys. A zero inter-state value is then dropped while zero
                // state and central values are kept.
                taxGroupResultMap.Remove("igst");
                taxGroupResultMap.Remove("igst_alias");
            }
            else
            {
                // Example: organisation code 29 and customer code 33 remove the state and central
                // keys, so only a zero inter-state value can survive the filter.
                taxGroupResultMap.Remove("sgst");
                taxGroupResultMap.Remove("sgst_alias");
                taxGroupResultMap.Remove("cgst");
                taxGroupResultMap.Remove("cgst_alias");
            }

            // Calamity cess names are removed only before the start date; from that date on, a
            // zero calamity cess component is kept.
            if (!IsCalamityCessApplicable(AppSettings.WebReporter.ConfigurationFactory.Organization))
            {
                taxGroupResultMap.Remove("calamity_cess");
                taxGroupResultMap.Remove("calamity_cess_alias");
            }

            // This repeats the check above; running the removal twice has no further effect.
            if (!IsCalamityCessApplicable(AppSettings.WebReporter.ConfigurationFactory.Organization))
            {
                taxGroupResultMap.Remove("calamity_cess");
                taxGroupResultMap.Remove("calamity_cess_alias");
            }

            // Nonzero values are kept whatever the name map holds. The name map only decides the
            // fate of exact zeros.
            foreach (KeyValuePair<ITaxBase, double> taxMap in taxSplitup)
            {
                double taxValue = taxMap.Value;
                // The lower-invariant key must match the lower-casing used in TaxGroupMap, or
                // zero-valued components would be dropped.
                string keyName = taxMap.Key.Type.ToLowerInvariant();
                // Example: on a return a CGST of -4.5 is kept. On a sale a -4.5 is dropped,
                // because negative values survive only when IsReturn is set.
                if ((product.IsReturn && taxValue < 0) || taxValue > 0 ||
                    (taxValue == 0 && taxGroupResultMap.ContainsKey(keyName)))
                {
                    // The kept entry reuses the same key object, so totals keyed on it in
                    // UpdateTax line up with the line's TaxSplitUp keys.
                    newTaxSplitUp.Add(taxMap.Key, taxValue);
                }
            }

            return newTaxSplitUp;
        }
        catch (Exception ex)
        {
            InternalException internalException = ExceptionHandler.Exception(
                ex, string.Empty, "", "", "", InternalExceptionType.Common,
                ErrorCode.CA_TaxCalculationError, ExceptionType.ERROR);
            Log.Error(internalException, MethodBase.GetCurrentMethod());
            throw internalException.InnerException;
        }
    }

    /// <summary>
    /// Filters each modifier split-up the same way as the line split-up. It reads
    /// product.ModifierTaxSplitUp, which CalculateTaxForCart and PerformUpdateTaxSplitUp both reset
    /// to an empty list.
    /// </summary>
    private List<Dictionary<ITaxBase, double>> GetNonZeroModifierTaxSplitUp(Product product, Tax tax,
        CartSegment cart)
    {
        Log.Info(" Inside GetNonZeroTaxSplitUp ", MethodBase.GetCurrentMethod());
        List<Dictionary<ITaxBase, double>> modifierTaxUp = new List<Dictionary<ITaxBase, double>>();
        try
        {
            // One filtered dictionary is produced for each entry of product.ModifierTaxSplitUp, in
            // the same order.
            foreach (var taxSplitup in product.ModifierTaxSplitUp)
            {
                // The line's tax is reused for every modifier, so modifier components are filtered
                // by the same state and cess rules as the line.
                modifierTaxUp.Add(GetNonZeroTaxSplitUp(product, taxSplitup, tax, cart));
            }

            return modifierTaxUp;
        }
        catch (Exception ex)
        {
            InternalException internalException = ExceptionHandler.Exception(
                ex, string.Empty, "", "", "", InternalExceptionType.Common,
                ErrorCode.CA_TaxCalculationError, ExceptionType.ERROR);
            Log.Error(internalException, MethodBase.GetCurrentMethod());
            throw internalException.InnerException;
        }
    }

    private void AddGoodsSplit(ITaxBase taxKey, Product product)
    {
        Log.Info(" Inside AddGoodsSplit ", MethodBase.GetCurrentMethod());
        try
        {
            // The taxable goods value for a component is stored under its type followed by
            // "goodsamount", for example "cgstgoodsamount".
            var taxKeyConverted = StringHelper.ConvertLower(taxKey.Type) + "goodsamount";
            string taxReferenceValue =
                ObjectToDictionaryHelper.GetStringValue(product.ProductProperty.TaxSplitUpResult, taxKeyConverted);
            // A missing goods value leaves the component out of GoodsSplitUp, so GoodsSplitUp can
            // hold fewer keys than TaxSplitUp.
            if (!string.IsNullOrEmpty(taxReferenceValue))
            {
                product.GoodsSplitUp.Add(taxKey, DoubleHelper.ConvertDouble(taxReferenceValue));
            }
        }
        catch (Exception ex)
        {
            InternalException internalException = ExceptionHandler.Exception(
                ex, string.Empty, "", "", "", InternalExceptionType.Common,
                ErrorCode.CA_TaxCalculationError, ExceptionType.ERROR);
            Log.Error(internalException, MethodBase.GetCurrentMethod());
            throw internalException.InnerException;
        }
    }

    private void UpdateDiscount(TaxFormulaOutput propResult, Product product)
    {
        Log.Info(" Inside UpdateDiscount ", MethodBase.GetCurrentMethod());
        try
        {
            // The manual item and bill discounts are overwritten with the formula's values on
            // every run, so the formula decides them from then on.
            product.ItemBillDiscountPercentage = propResult.billDiscountPercentage;
            product.ItemBillDiscountAmount = propResult.billDiscountAmount;
            product.ItemDiscountAmount = propResult.itemDiscountAmount;
            product.ItemDiscountPercentage = propResult.itemDiscountPercentage;

            // In the reversed mode the formula's "scheme" outputs are filed under the
            // special-offer fields, matching how ConstructMapForTaxFormula fed the special values
            // in under scheme names.
            if (AppSettings.WebReporter.CurrentVertical.ReverseSchemeAndSpecialDiscountCalculation)
            {
                product.SpecialOfferItemDiscountPercentage = propResult.offerSchemeDiscountPercentage;
                product.SpecialOfferItemDiscountAmount = propResult.offerSchemeDiscountAmount;
                product.ItemSpecialBillDiscountPercentage = propResult.schemebillDiscountPercentage;
                product.ItemSpecialBillDiscountAmount = propResult.schemebillDiscountAmount;
            }
            else
            {
                // In the normal mode every offer type keeps its own fields, so scheme, special,
                // flat and the two bill kinds are each refreshed from their matching outputs.
                product.SchemeOfferItemDiscountPercentage = propResult.offerSchemeDiscountPercentage;
                product.SchemeOfferItemDiscountAmount = propResult.offerSchemeDiscountAmount;
                product.SpecialOfferItemDiscountAmount = propResult.offerSpecialDiscountAmount;
                product.SpecialOfferItemDiscountPercentage = propResult.offerSpecialDiscountPercentage;
                product.FlatOfferItemDiscountAmount = propResult.flatOfferAmount;
                product.FlatOfferItemDiscountPercentage = propResult.flatOfferPercentage;
                product.ItemSchemeBillDiscountPercentage = propResult.schemebillDiscountPercentage;
                product.ItemSchemeBillDiscountAmount = propResult.schemebillDiscountAmount;
                product.ItemSpecialBillDiscountAmount = propResult.specialbillDiscountAmount;
                product.ItemSpecialBillDiscountPercentage = propResult.specialbillDiscountPercentage;
            }

            // Total is the formula's line amount. CalculatedPrice was derived from the same value,
            // divided per unit.
            product.Total = propResult.amount;
            // With SubTotalFromFormula and a nonzero item discount, the net is subtotal −
            // discount, plus the total tax when the price is inclusive. Example: subtotal 100,
            // discount 10, inclusive, tax per unit 2, quantity 3 gives 96.
            if (AppSettings.WebReporter.AppType.SubTotalFromFormula)
            {
                // When the item discount is zero, the net is Total minus zero, so it simply equals
                // Total.
                product.TotalWithDiscount = product.ItemDiscountAmount != 0
                    ? product.SubTotal - product.ItemDiscountAmount +
                      (IsInclusiveTaxBoolean(product) ? product.TaxForSingleQuantity * product.Quantity : 0)
                    : product.Total - product.ItemDiscountAmount;
            }
            else
            {
                // The sum of scheme, special and flat discounts is taken off here even in the
                // reversed mode, where some of these fields are not refreshed by this call.
                product.TotalWithDiscount = product.Total -
                                            (product.ItemDiscountAmount + product.SchemeOfferItemDiscountAmount +
                                             product.SpecialOfferItemDiscountAmount +
                                             product.FlatOfferItemDiscountAmount);
            }


            // The extra cess is read from the raw tax map rather than from a named output field.
            // TotalPriceWithoutTax later subtracts it for inclusive prices.
            product.ItemExtraCessAmount = propResult.TaxMapResult.GetDoubleValue("item_extra_cess");
        }
        catch (Exception ex)
        {
            InternalException internalException = ExceptionHandler.Exception(
                ex, string.Empty, "", "", "", InternalExceptionType.Common,
                ErrorCode.CA_TaxCalculationError, ExceptionType.ERROR);
            Log.Error(internalException, MethodBase.GetCurrentMethod());
            throw internalException.InnerException;
        }
    }

    /// <summary>
    /// Sets EditedPrice from the price list. It also adjusts the line discount to match the list,
    /// unless the cart is a print screen.
    /// </summary>
    private async Task<OperationResult<bool>> CalculatePricelevel(Product product, CartSegment cart,
        SyncEngine syncEngine,
        Tax tax, CancellationToken token)
    {
        // Result starts false, so any early return reports failure even when no exception is set.
        var result = new OperationResult<bool> { Result = false };
        OperationResult<PriceLevelCalcDetails> priceLevelCalcDetails =
            await ApplyPriceLevel(cart, product, tax, syncEngine, token);
        if (priceLevelCalcDetails.HasError)
        {
            result.InternalException = priceLevelCalcDetails.InternalException;
            return result;
        }

        if (priceLevelCalcDetails.Result != null)
        {
            // The list price replaces EditedPrice before any discount check, so the over-discount
            // test below compares against the new price.
            product.EditedPrice = priceLevelCalcDetails.Result.Price;
            // List discounts are handled only when item-wise list discounts are allowed, the
            // organisation discount type is 1 or 3, and the cart is not a print screen. Otherwise
            // only the price changes.
            if (AppSettings.WebReporter.AppType.IsPriceListItemWiseDiscApplicable &&
                (AppSettings.WebReporter.ConfigurationFactory.AllowedOrgLevelDiscountType == 1 ||
                 AppSettings.WebReporter.ConfigurationFactory.AllowedOrgLevelDiscountType == 3) &&
                !cart.IsPrintScreen)
            {
                // A list discount applies only when the line is in list-percentage mode and the
                // list gives a real value, where -1 means none; it replaces any manual amount.
                if (priceLevelCalcDetails.Result.Discount != -1 &&
                    product.ItemPLDiscMode == ItemDiscMode.PriceListDiscount)
                {
                    // The list percentage replaces the manual amount, and DiscountMode is switched
                    // so the formula inputs read the percentage field.
                    product.ItemDiscountPercentage = priceLevelCalcDetails.Result.Discount;
                    product.ItemDiscountAmount = 0;
                    product.DiscountMode = DiscountMode.Percentage.ToString();
                }
                else if (priceLevelCalcDetails.Result.Discount == -1 ||
                         priceLevelCalcDetails.Result.Discount == 0)
                {
                    // With no list discount, a manual amount is cleared if it is larger than the
                    // line value or the line is not in list-amount mode.
                    if (product.ItemDiscountAmount > product.EditedPrice * product.Quantity ||
                        product.ItemPLDiscMode != ItemDiscMode.ManualDiscount)
                    {
                        // Example: an amount of 50 on a line worth 10 × 4 = 40 is cleared, as is
                        // any amount on a line not in manual mode. Both the amount and the
                        // percentage are reset.
                        product.ItemDiscountAmount = 0;
                        product.ItemDiscountPercentage = 0;
                    }
                }
            }
        }

        // A list discount that is neither -1 nor 0 on a line not in list-percentage mode leaves
        // the discount fields as they were.
        result.Result = true;
        return result;
    }

    /// <summary>
    /// Runs either the configured JS "tax" function or the native TaxFormula. Both produce the same
    /// TaxFormulaOutput, so the callers do not depend on which one ran.
    /// </summary>
    private async Task<OperationResult<TaxFormulaOutput>> Calculate(Product product, double billAmount, Tax tax,
        TaxFormulaRepositry formulaRepo, CartSegment cart,
        SyncEngine syncEngine, string formula, CancellationToken token, string configDetails = "")
    {
        Log.Info(" Inside Calculate ", MethodBase.GetCurrentMethod());
        OperationResult<TaxFormulaOutput> operationResult = new OperationResult<TaxFormulaOutput>();
        try
        {
            // Both paths return the same TaxFormulaOutput shape. The flag is read again here
            // rather than taken from the caller, so it must not change between the formula fetch
            // and this call.
            if (AppSettings.WebReporter.ConfigurationFactory.ExecuteJSTaxFormula)
            {
                OperationResult<Dictionary<string, dynamic>> taxInputMap =
                    await ConstructMapForTaxFormula(product, billAmount, tax, formulaRepo, syncEngine, cart, token,
                        configDetails);
                if (taxInputMap.HasError)
                {
                    operationResult.InternalException = taxInputMap.InternalException;
                    return operationResult;
                }

                // A new engine is made for each line, so lines running in parallel never share
                // script state. The formula source is evaluated on each call.
                ScriptEngine engine = new ScriptEngine();
                // Evaluating the script defines its global functions in this engine. The "tax"
                // function must be defined at top level of the fetched source.
                engine.Evaluate(formula);
                Log.Debug(@"Executing javascript tax formula ------------------------------------------ Executing javascript tax formula", MethodBase.GetCurrentMethod());
                // The input dictionary is serialised to JSON and parsed inside the engine, so the
                // script receives a native JavaScript object rather than a .NET dictionary.
                string serialized = JsonConvert.SerializeObject(taxInputMap.Result);
                if (ConfigFileResolver.ConfigInfo.LogTaxFormulaInputOutput)
                {
                    Log.Debug(@"Tax formula input map ------------------------------------------ " + Environment.NewLine + " " + serialized,
                        MethodBase.GetCurrentMethod());
                }

                var propInput = JSONObject.Parse(engine, serialized);
                // The function gets a single argument, the parsed input object. Its return value
                // is read through the dictionary conversion below.
                object result = engine.CallGlobalFunction("tax", propInput);
                IDictionary<string, dynamic> dictionaryResult = result.ToDictionary();
                // The script's return object is read through its "Properties" entry, so the
                // function must return a plain object.
                IEnumerable<PropertyNameAndValue> formulaOutput =
                    dictionaryResult["Properties"];
                // ToTaxFormulaOutput maps the script's named properties onto the output class, so
                // property names in the script must match what that mapping expects.
                operationResult.Result = formulaOutput.ToTaxFormulaOutput();

                // The Select is lazy, so the per-property strings are built only when the logging
                // branch joins them.
                var lines = formulaOutput.Select(kvp => kvp.Key + ": " + kvp.Value.ToString());
                if (ConfigFileResolver.ConfigInfo.LogTaxFormulaInputOutput) 
                {
                    Log.Debug(@"Tax formula output map ------------------------------------------ " + Environment.NewLine + " " +
                              string.Join(",", lines), MethodBase.GetCurrentMethod());

                    Log.Debug(@"Tax formula output class ------------------------------------------ " + Environment.NewLine + " " +
                              JsonConvert.SerializeObject(operationResult.Result),
                        MethodBase.GetCurrentMethod());
                }

                engine = null;
            }
            else
            {
                // The native path builds a typed input instead of a dictionary and takes no
                // configDetails argument. Its config always comes from POSCONFIG or a saved
                // document.
                OperationResult<TaxFormulaInput> taxFormulaInputResult =
                    await ConstructTaxFormulaInput(product, billAmount, tax, formulaRepo, syncEngine, cart, token);
                if (taxFormulaInputResult.HasError)
                {
                    operationResult.InternalException = taxFormulaInputResult.InternalException;
                    return operationResult;
                }

                Log.Debug(@"Executing native tax formula ------------------------------------------ Executing native tax formula", MethodBase.GetCurrentMethod());
                TaxFormulaInput taxFormulaInput = taxFormulaInputResult.Result;
                if (ConfigFileResolver.ConfigInfo.LogTaxFormulaInputOutput)
                {
                    Log.Debug(@"Tax formula input class ------------------------------------------ " + Environment.NewLine + " " +
                              JsonConvert.SerializeObject(taxFormulaInput),
                        MethodBase.GetCurrentMethod());
                }
                
                // The using block disposes the native formula object as soon as the tax is
                // computed.
                using (Evvevo.POS.DataAccess.Formulas.TaxFormula taxFormula = new Evvevo.POS.DataAccess.Formulas.TaxFormula())
                {
                    TaxFormulaOutput taxResult = await taxFormula.CalculateTax(taxFormulaInput);
                    operationResult.Result = taxResult;
                }

                if (ConfigFileResolver.ConfigInfo.LogTaxFormulaInputOutput)
                {
                    Log.Debug(@"Tax formula output class ------------------------------------------ " + Environment.NewLine + " " +
                              JsonConvert.SerializeObject(operationResult.Result),
                        MethodBase.GetCurrentMethod());
                }
            }

            // A failed input build returns with Result null. CalculateTaxForCart then reads
            // properties of that null Result after recording the error.
            return operationResult;
        }
        catch (Exception ex)
        {
            InternalException internalException = ExceptionHandler.Exception(
                ex, string.Empty, "", "", "", InternalExceptionType.Common,
                ErrorCode.CA_TaxCalculationError, ExceptionType.ERROR);
            Log.Error(internalException, MethodBase.GetCurrentMethod());
            throw internalException.InnerException;
        }
    }

    /// <summary>
    /// Exceptions are only logged, and the customer's fields may be left partly updated.
    /// </summary>
    public async Task CalculateLoyaltyValues(CartSegment cart, double redeemedPoints, double redeemedAmount,
        LoyaltyProgram selectedLoyaltyProgram,
        List<LoyaltyPoint> loyaltyPointsDetails,
        SyncEngine syncEngine, IEnumerable<Product> products, List<LoyaltyProgram> loyaltyPrograms,
        CancellationToken token)
    {
        // Every failure in this method is only logged and the task still completes normally, so
        // callers cannot tell from the task that loyalty was not updated.
        try
        {
            if (loyaltyPrograms != null &&
                !loyaltyPrograms.IsNullOrEmpty())
            {
                // Only the first active program is used, even when several are marked active.
                LoyaltyProgram activeLoyaltyProgram = loyaltyPrograms.FirstOrDefault(i => i.IsActive);
                if (activeLoyaltyProgram != null &&
                    activeLoyaltyProgram.IsActive)
                {
                    List<LoyaltyCalculationSlabDetail> loyaltyDetails = activeLoyaltyProgram.CalculateSlabDetails;
                    // With no slab list the customer's loyalty fields are left entirely untouched,
                    // including the current-sale values.
                    if (loyaltyDetails != null)
                    {
                        (cart.Customer as Customer).CurrentLoyaltyPointsValue = 0;
                        (cart.Customer as Customer).CurrentLoyaltyAmount = 0;
                        // The current-sale values were zeroed just before, so every later path
                        // that earns nothing leaves 0 rather than the previous cart's figures.
                        var customer = cart.Customer as Customer;
                        double existingLoyaltyPoint = 0;
                        double currentLoyaltyPoint = 0;
                        double currentLoyaltyAmount = 0;
                        CustomerBuildHelper customerBuildHelper = new CustomerBuildHelper();
                        // With program-wise display or ACTIVLOY, the existing balance comes from
                        // this program's entry in the supplied details, then from the customer's
                        // per-program points, and finally from the overall balance.
                        if (AppSettings.WebReporter.CurrentBaseProduct.ShowLoyaltyProgramWiseLoyaltyPointInTender ||
                            AppSettings.WebReporter.GetConfigBoolValues("ACTIVLOY"))
                        {
                            // Example: details holding program 5 with 300 points give an existing
                            // balance of 300, even if the customer record holds other figures.
                            if (loyaltyPointsDetails != null &&
                                loyaltyPointsDetails.Where(x => x.LoyaltyCode == activeLoyaltyProgram.Id) !=
                                null &&
                                (loyaltyPointsDetails.Where(x => x.LoyaltyCode == activeLoyaltyProgram.Id).Count() >
                                 0))
                            {
                                // When several entries share the program id, only the first one's
                                // points are taken here.
                                existingLoyaltyPoint = loyaltyPointsDetails.Where(x => x.LoyaltyCode == activeLoyaltyProgram.Id)
                                    .FirstOrDefault().LoyaltyPoints;
                            }
                            else if (customer.LoyaltyPoints != null &&
                                     customer.LoyaltyPoints.Any())
                            {
                                // Unlike the details branch, this branch sums every entry for the
                                // program. A customer with no entry for it gets 0, not the overall
                                // balance.
                                existingLoyaltyPoint = customer.LoyaltyPoints
                                    .Where(x => x.LoyaltyCode == activeLoyaltyProgram.Id)?.Sum(i => i.LoyaltyPoints) ?? 0;
                            }
                            else
                            {
                                existingLoyaltyPoint = customer.LoyaltyPointsValue;
                            }
                        }
                        else
                        {
                            // Without program-wise display or ACTIVLOY, the customer's single
                            // overall balance is always the starting point.
                            existingLoyaltyPoint =
                                customer
                                    .LoyaltyPointsValue;
                        }

                        // The amount balance has no per-program source; it is always the
                        // customer's overall LoyaltyAmount.
                        var existingLoyaltyAmount = customer.LoyaltyAmount;
                        double totalAmount = 0;

                        // The slab is chosen by an inclusive StartAmount..EndAmount range that
                        // contains the cart total; when slabs overlap, the first match wins.
                        LoyaltyCalculationSlabDetail calculationSlabDetail = loyaltyDetails.FirstOrDefault(i =>
                            i.IsActive && i.StartAmount <= cart.TotalAmount &&
                            i.EndAmount >= cart.TotalAmount);

                        // Both master lists are copied before the item and category maps are built
                        // from the cart lines.
                        var itemLoyaltyMasters = activeLoyaltyProgram.ItemWiseLoyalty.ToList();
                        var categoryLoyaltyMasters = activeLoyaltyProgram.CategoryWiseLoyalty.ToList();
                        // The item and category maps are built for every program type, but each
                        // matters for earning only when the program type matches.
                        var itemWiseLoyaltyMaps = ConstructItemLoyalty(itemLoyaltyMasters, products);
                        var categoryWiseLoyaltyMaps = ConstructCustomerLoyalty(categoryLoyaltyMasters, products);
                        // Points are earned if a slab matches, or if a category-wise or item-wise
                        // program has at least one matching cart line.
                        if (calculationSlabDetail != null || 
                            (activeLoyaltyProgram.Type.Equals("CATEGORY WISE LOYALTY", StringComparison.OrdinalIgnoreCase) &&
                             categoryWiseLoyaltyMaps.Count > 0) || (activeLoyaltyProgram.Type.Equals("ITEM WISE LOYALTY", StringComparison.OrdinalIgnoreCase) &&
                                                                    itemWiseLoyaltyMaps.Count > 0))
                        {
                            // With previous-level calculation on, redeemed money is taken off
                            // before points are earned; otherwise the whole cart total counts.
                            if (AppSettings.WebReporter.CurrentBaseProduct.CalculatePreviousLevelLoyaltyPoint)
                            {
                                // Example: cart 1000 with 200 redeemed gives points earned on 800.
                                totalAmount = cart.TotalAmount - redeemedAmount;
                            }
                            else
                            {
                                // The full cart total is used, so redeemed money still earns
                                // points in this mode.
                                totalAmount = cart.TotalAmount;
                            }

                            // The map uses the matched slab's figures when one exists, and zeros
                            // or program values when the points come only from item or category
                            // matches.
                            Dictionary<string, dynamic> loyaltyCalculationMap = ConstructMapForLoyaltyCalculation(
                                calculationSlabDetail, cart,
                                itemWiseLoyaltyMaps, categoryWiseLoyaltyMaps,
                                activeLoyaltyProgram, totalAmount
                            );

                            // The stored formula is fetched under the key "loyaltyCalculation",
                            // but the function called is "loyaltyValue", so the script must define
                            // that name.
                            OperationResult<string> formula = await new BusinessFormulaRepositry()
                                .GetBusinessFormulaAsync(syncEngine, "loyaltyCalculation", token);
                            // A formula fetch error is skipped quietly, so the customer earns 0
                            // this time.
                            if (!formula.HasError)
                            {
                                // A new script engine per call keeps the loyalty script separate
                                // from the tax engines running in parallel.
                                ScriptEngine scriptEngine = new ScriptEngine();

                                scriptEngine.Evaluate(formula.Result);

                                var serialized = JsonConvert.SerializeObject(loyaltyCalculationMap);
                                Log.Info("Loyalty input data ---- " + serialized, MethodBase.GetCurrentMethod());
                                var propInput = JSONObject.Parse(scriptEngine, serialized);

                                object result = scriptEngine.CallGlobalFunction("loyaltyValue", propInput);

                                IDictionary<string, dynamic> dictionaryResult = result.ToDictionary();

                                IEnumerable<PropertyNameAndValue> evaluatedOutput = dictionaryResult["Properties"];
                                Log.Info("Loyalty output data ---- " + JsonConvert.SerializeObject(evaluatedOutput), MethodBase.GetCurrentMethod());
                                // Points are read by the exact, case-sensitive key
                                // "loyaltyPoints". They later become LoyaltyPointsValue as
                                // existing + earned − redeemed; for example 500 + 20 − 100 = 420.
                                currentLoyaltyPoint = DoubleHelper.ConvertDouble(evaluatedOutput.FirstOrDefault(i => i.Key.ToString().Equals("loyaltyPoints", StringComparison.Ordinal)).Value?.ToString());
                                // The earned amount is read by the exact key "loyaltyAmount".
                                // LoyaltyAmount later becomes the existing amount plus this value,
                                // with no redemption subtracted.
                                currentLoyaltyAmount =
                                    DoubleHelper.ConvertDouble(evaluatedOutput.FirstOrDefault(i => i.Key.ToString().Equals("loyaltyAmount", StringComparison.Ordinal)).Value
                                        ?.ToString());
                                scriptEngine = null;
                            }
                        }

                        (cart.Customer as Customer).CurrentLoyaltyPointsValue = currentLoyaltyPoint;
                        (cart.Customer as Customer).CurrentLoyaltyAmount = currentLoyaltyAmount;

                        // When the balance is shown per program and no active program was selected
                        // for redemption, the redeemed points are not subtracted.
                        if (AppSettings.WebReporter.CurrentBaseProduct
                                .ShowLoyaltyProgramWiseLoyaltyPointInTender &&
                            (selectedLoyaltyProgram == null || selectedLoyaltyProgram.IsActive == false))
                        {
                            (cart.Customer as Customer).LoyaltyPointsValue =
                                existingLoyaltyPoint + currentLoyaltyPoint;
                        }
                        else
                        {
                            (cart.Customer as Customer).LoyaltyPointsValue =
                                existingLoyaltyPoint + currentLoyaltyPoint - redeemedPoints;
                        }

                        (cart.Customer as Customer).LoyaltyAmount = existingLoyaltyAmount + currentLoyaltyAmount;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // The exception is logged and swallowed, so the customer may keep zeroed current
            // values or a partly updated balance.
            InternalException internalException = ExceptionHandler.Exception(
                ex, string.Empty, "", "", "", InternalExceptionType.Common,
                ErrorCode.CA_TaxCalculationError, ExceptionType.ERROR);
            Log.Error(internalException, MethodBase.GetCurrentMethod());
        }
    }

    /// <summary>
    /// Works out the list price for one line. It returns EditedPrice when no price level applies,
    /// for returns, for print screens, and when a sales-order load has no conversion-level detail.
    /// </summary>
    private async Task<OperationResult<PriceLevelCalcDetails>> ApplyPriceLevel(CartSegment cart, Product sku, Tax tax,
        SyncEngine syncEngine, CancellationToken token)
    {
        // The starting details have Price 0. Error returns carry this object, and
        // CalculatePricelevel then returns before reading it.
        OperationResult<PriceLevelCalcDetails> operationResult =
            new OperationResult<PriceLevelCalcDetails> { Result = new PriceLevelCalcDetails() };

        // A line with no item level is priced as it stands when its price was edited by hand or
        // the cart has no level.
        if ((sku.IsPriceEditApplied || cart.PriceLevelId == 0) && sku.PriceLevelId == 0)
        {
            // Example: cart level 0 and item level 0 keep EditedPrice. A hand-edited price with
            // item level 0 is kept even when the cart has a level.
            operationResult.Result.Price = sku.EditedPrice;
            return operationResult;
        }

        // The cart's level is the default. Only an item-wise level on the line replaces it, and
        // the chosen id is used for every lookup below.
        long priceLevelId = cart.PriceLevelId;
        PriceSlabs priceSlabs = null;
        // An item-wise level set on the line takes priority over the cart's level.
        if (sku.IsItemWisePriceLevelApplied && sku.PriceLevelId != 0)
        {
            // The item's own level is used only when both the item-wise flag is set and the id is
            // nonzero.
            priceLevelId = sku.PriceLevelId;
        }

        Log.Info("Before read operation", MethodBase.GetCurrentMethod());
        // The level is looked up for this one item. The returned object may carry details and
        // slabs for other items, which the filters below narrow down.
        OperationResult<PriceLevel> priceLevel =
            await new PriceLevelRepositry().GetPriceLevelOfItemByIdAsync(priceLevelId, sku.Id, syncEngine, token);
        // The loaded list is stored on the product even if the calls below fall back to
        // EditedPrice, so it reflects the last lookup.
        sku.ProductProperty.PriceList = priceLevel?.Result;
        if (sku.ProductProperty != null &&
            sku.ProductProperty.PriceList != null &&
            sku.ProductProperty.PriceList.Status.Equals("I", StringComparison.OrdinalIgnoreCase))
        {
            // An inactive ("I") price list is flagged on the sale, but pricing continues with it.
            AppSettings.WebReporter.SalePostErrorCode = "ZAK-P01";
        }
        // The error check comes after priceLevel.Result is read; a null priceLevel would already
        // have thrown on the Status check.
        if (priceLevel.HasError)
        {
            // The read error is checked only after the status test, so a failed read with a null
            // Result skips that test and returns here.
            operationResult.InternalException = priceLevel.InternalException;
            return operationResult;
        }

        Log.Info("after read operation", MethodBase.GetCurrentMethod());
        // On a sales-order load the level is used only when it has at least one
        // conversion-specific detail; otherwise the order's price is kept.
        bool salesOrderPriceLevelCheck = cart.IsSoToSalesLoadingProcess &&
                                         (priceLevel
                                              .Result == null ||
                                          (priceLevel.Result != null && !priceLevel.Result.PriceLevelDetail.Any(i =>
                                              i.ConversionId > 0)));
        if (cart.CartType == CartType.SalesReturn || cart.IsPrintScreen || salesOrderPriceLevelCheck)
        {
            // Returns, print screens and sales-order loads keep their price without changing the
            // line's price-level fields.
            operationResult.Result.Price = sku.EditedPrice;
            return operationResult;
        }

        if (priceLevel.Result != null &&
            (cart.PriceLevelId != 0 || (sku.IsItemWisePriceLevelApplied && sku.PriceLevelId != 0)))
        {
            // Without unit conversion the first detail for this item and level is used; with
            // conversion only the base-unit detail (ConversionId 0) qualifies.
            var priceLevelDetail =
                !sku.ConversionApplicable
                    ? priceLevel.Result.PriceLevelDetail?.FirstOrDefault(i =>
                        i.Id == sku.Id && i.PriceLevelId == priceLevelId)
                    : priceLevel.Result.PriceLevelDetail?.FirstOrDefault(i =>
                        i.Id == sku.Id && i.PriceLevelId == priceLevelId && i.ConversionId == 0);
            // A detail for the chosen unit conversion takes priority over the base-unit
            // (ConversionId 0) detail when the level has any conversion-specific details.
            if (sku.SelectedConversion != null &&
                priceLevel.Result.PriceLevelDetail.Any(i => i.ConversionId != 0))
            {
                // The selected conversion replaces the base-unit detail outright. If no detail
                // exists for that conversion the result becomes null, even when a base-unit detail
                // was found above.
                priceLevelDetail = priceLevel.Result.PriceLevelDetail?.FirstOrDefault(i =>
                    i.Id == sku.Id && i.PriceLevelId == priceLevelId &&
                    i.ConversionId == sku.SelectedConversion.ConversionId);
            }

            if (priceLevel.Result.PriceSlabs != null && priceLevel.Result.PriceSlabs.Any())
            {
                var quantity = sku.Quantity;
                // Example: slabs 1–10 and 11–50 with quantity 12 pick the 11–50 slab. Bounds are
                // inclusive, so a quantity of 10 picks the first slab.
                priceSlabs =
                    priceLevel.Result.PriceSlabs.FirstOrDefault(i =>
                        i.PriceLevelId == priceLevelId && i.ItemId == sku.Id && i.StartValue <= quantity &&
                        i.EndValue >= quantity);
                // A slab with both bounds at 0 acts as a catch-all, used only when no range
                // contains the quantity.
                if (priceSlabs == null && priceLevel.Result.PriceSlabs.Any(i =>
                        i.PriceLevelId == priceLevelId && i.ItemId == sku.Id && i.StartValue == 0 &&
                        i.EndValue == 0))
                    priceSlabs = priceLevel.Result.PriceSlabs.FirstOrDefault(i =>
                        i.PriceLevelId == priceLevelId && i.ItemId == sku.Id && i.StartValue == 0 &&
                        i.EndValue == 0);
            }

            // Slab mode with an "All" item list looks only for the shared Id 0 detail, replacing
            // any item-specific detail found above.
            if (AppSettings.WebReporter.AppType.ConsiderPriceSlabsForPriceLevels &&
                priceLevel.Result.ItemListType == "All")
            {
                // For an "All" list a single detail with Id 0 covers every item. Its Id is changed
                // to this item's Id on the shared object that was loaded.
                priceLevelDetail = priceLevel.Result.PriceLevelDetail?.FirstOrDefault(i =>
                    i.Id == 0 && i.PriceLevelId == priceLevelId);
                // Changing the Id on the loaded object means later lookups in the same object see
                // this item's Id instead of 0.
                if (priceLevelDetail != null)
                {
                    priceLevelDetail.Id = sku.Id;
                }
            }

            // With no detail the line's level fields are cleared and its current price is kept, so
            // the line no longer reports a price level.
            if (priceLevelDetail == null)
            {
                SetSkuValuesForPriceLevel(sku, 0, 0);
                operationResult.Result.Price = sku.EditedPrice;
                return operationResult;
            }

            string priceLevelType = priceLevel.Result.Type;
            PriceLevelCalcDetails priceLevelCalcDetails = new PriceLevelCalcDetails();
            // An "item" type level takes fixed values from the detail or slabs; any other type
            // goes to the price-level script.
            if (priceLevelType == "item")
            {
                priceLevelCalcDetails = ApplyItemPriceLevel(priceLevelDetail, sku, cart, priceLevel.Result);
            }
            else
            {
                // Unless slab mode or SetPriceLevelNull is on, slabs take priority: the detail is
                // dropped so that the formula map is built from the slab.
                if (priceLevel.Result.PriceSlabs != null && priceLevel.Result.PriceSlabs.Count() > 0 &&
                    !(AppSettings.WebReporter.AppType.ConsiderPriceSlabsForPriceLevels ||
                    AppSettings.WebReporter.CurrentBaseProduct.SetPriceLevelNull))
                {
                    // With the detail dropped, ConstructMapForPriceLevel builds the map from the
                    // slab, or from the selling price alone when no slab matched.
                    priceLevelDetail = null;
                }

                // The formula result is only a price. The discount stays at its default unless
                // slab mode copies it from the detail below.
                OperationResult<double> appFormulaResult = await ApplyPriceLevelByFormula(priceLevelDetail, priceSlabs, sku, tax,
                    cart, priceLevel.Result, syncEngine, token);
                if (appFormulaResult.HasError)
                {
                    operationResult.InternalException = appFormulaResult.InternalException;
                    return operationResult;
                }

                priceLevelCalcDetails.Price = appFormulaResult.Result;
                // In slab mode the list discount comes from the detail, not from the matched slab.
                if (AppSettings.WebReporter.AppType.ConsiderPriceSlabsForPriceLevels)
                {
                    // priceLevelDetail can be null here when slab mode is on.
                    priceLevelCalcDetails.Discount = priceLevelDetail.Discount;
                }

                // A formula-based level turns list-percentage mode back into item-amount mode.
                if (sku.ItemPLDiscMode == ItemDiscMode.PriceListDiscount)
                {
                    // This reset means CalculatePricelevel's list-percentage branch no longer
                    // applies to the line after a formula-based level.
                    sku.ItemPLDiscMode = ItemDiscMode.Default;
                }
            }

            operationResult.Result = priceLevelCalcDetails;
            return operationResult;
        }

        if (priceLevel.Result == null
            && cart.PriceLevelId == 0
           )
        {
            // No level on the cart and nothing loaded means the line's level fields are cleared
            // and EditedPrice is kept.
            SetSkuValuesForPriceLevel(sku, 0, 0);
            operationResult.Result.Price = sku.EditedPrice;
            return operationResult;
        }

        // This covers a cart level with no loaded data, or loaded data when neither cart nor item
        // has a level. EditedPrice is returned and the level fields are left as they were.
        operationResult.Result.Price = sku.EditedPrice;

        return operationResult;
    }

    /// <summary>
    /// Records on the line which level priced it. Passing zeros clears the level and its source;
    /// the name defaults to empty.
    /// </summary>
    private void SetSkuValuesForPriceLevel(Product sku, long priceLevelId, int pricePickedFrom,
        string pricelevelName = "")
    {
        sku.PriceLevelId = priceLevelId;
        sku.PricePickedFrom = pricePickedFrom;
        sku.PriceLevelName = pricelevelName;
    }

    private PriceLevelCalcDetails ApplyItemPriceLevel(PriceLevelDetail priceLevelDtl, Product sku, CartSegment cart,
        PriceLevel priceLevel)
    {
        PriceLevelCalcDetails priceLevelCalculated = new PriceLevelCalcDetails();
        // The detail's calculation value is taken as the list price itself, not as a markup. Slabs
        // below may replace it.
        priceLevelCalculated.Price = priceLevelDtl.CalculationValue;
        priceLevelCalculated.Discount = priceLevelDtl.Discount;

        // The first time a list discount applies, the line switches to list-percentage mode and
        // remembers the discount.
        if (sku.ItemPLDiscMode == ItemDiscMode.Default && priceLevelDtl.Discount != -1)
        {
            // The switch happens only from Default mode. A line already in another mode keeps it,
            // so a manual discount is not overridden here.
            sku.ItemPLDiscMode = ItemDiscMode.PriceListDiscount;
            sku.PriceListDiscount = priceLevelDtl.Discount;
        }
        bool isPriceZero = false;
        if (priceLevel.PriceSlabs?.Count > 0)
        {
            // Slabs are filtered by this level's Id and the detail's item Id, not by the item-wise
            // level id chosen in ApplyPriceLevel.
            var priceSlabs = priceLevel.PriceSlabs?.Where(i => i.ItemId == priceLevelDtl.Id &&
                                                               priceLevel.Id == i.PriceLevelId)
                .ToList();
            if (priceSlabs != null && priceSlabs.Count > 0)
            {
                // VolumePriceLevelId takes the line's level id before SetSkuValuesForPriceLevel
                // replaces it below, so it holds the earlier value.
                sku.VolumePriceLevelId = sku.PriceLevelId;
                var quantity = sku.Quantity;
                var priceSlab = priceSlabs.FirstOrDefault(i => i.StartValue <= quantity &&
                                                               i.EndValue >= quantity);
                // A slab with a negative value is treated like no slab. In slab mode a missing
                // slab prices the line at 0 with no discount.
                if (priceSlab != null && priceSlab.CalculationValue >= 0)
                {
                    // Example: quantity 12 in a slab 11–50 worth 9 prices the line at 9 per unit,
                    // before any conversion scaling.
                    priceLevelCalculated.Price = priceSlab.CalculationValue;
                    if (AppSettings.WebReporter.AppType.ConsiderPriceSlabsForPriceLevels)
                    {
                        // Only in slab mode does the slab's discount replace the detail's, and it
                        // can switch a Default line to list-percentage mode as well.
                        priceLevelCalculated.Discount = priceSlab.Discount;
                        if (sku.ItemPLDiscMode == ItemDiscMode.Default && priceSlab.Discount != -1)
                        {
                            sku.ItemPLDiscMode = ItemDiscMode.PriceListDiscount;
                            sku.PriceListDiscount = priceSlab.Discount;
                        }
                    }
                } else if(AppSettings.WebReporter.AppType.ConsiderPriceSlabsForPriceLevels)
                {
                    // The flag records that the slab lookup failed. The fallback check below then
                    // uses EditedPrice instead of accepting this zero.
                    isPriceZero = true;
                    priceLevelCalculated.Price = 0;
                 priceLevelCalculated.Discount = 0;
                }
            }
        }

        // In slab mode a zero price from a slab is accepted, unless the slab lookup failed.
        // Otherwise a price of 0 or less falls back to EditedPrice.
        if (priceLevelCalculated.Price > 0 || (AppSettings.WebReporter.AppType.ConsiderPriceSlabsForPriceLevels && !isPriceZero))
        {
            // The line is marked as priced by this level, with source 3 and the level's name.
            SetSkuValuesForPriceLevel(sku, priceLevel.Id, 3, priceLevel.Name);
            // Base-unit list prices are scaled by the conversion factor. Example: 10 per unit × 12
            // per box = 120.
            priceLevelCalculated.Price = sku.SelectedConversion != null && priceLevelDtl.ConversionId == 0
                ? priceLevelCalculated.Price * sku.ConversionFactor
                : priceLevelCalculated.Price;
        }
        else
        {
            // The level is still recorded on the line even though the price falls back to
            // EditedPrice.
            SetSkuValuesForPriceLevel(sku, priceLevel.Id, 3, priceLevel.Name);
            priceLevelCalculated.Price = sku.EditedPrice;
        }

        return priceLevelCalculated;
    }

    private async Task<OperationResult<double>> ApplyPriceLevelByFormula(PriceLevelDetail priceLevelDtl,
        PriceSlabs priceSlabs, Product sku, Tax tax, CartSegment cart,
        PriceLevel priceLevel, SyncEngine engine, CancellationToken token)
    {
        OperationResult<double> operationResult = new OperationResult<double>();
        // The map is built before the formula is fetched. A null tax or a failing field read
        // throws here before any script runs.
        Dictionary<string, dynamic> priceLevelMap = ConstructMapForPriceLevel(priceLevelDtl, priceSlabs, priceLevel, sku,
            tax);
        // The script is stored under "priceLevel" and must define a global function of the same
        // name, which is called below.
        OperationResult<string> formula = await new BusinessFormulaRepositry()
            .GetBusinessFormulaAsync(engine, "priceLevel", token);
        if (formula.HasError)
        {
            operationResult.InternalException = formula.InternalException;
            return operationResult;
        }

        // Each call gets its own engine, so lines running in parallel do not share script state.
        ScriptEngine scriptEngine = new ScriptEngine();
        scriptEngine.Evaluate(formula.Result);
        var serialized = JsonConvert.SerializeObject(priceLevelMap);
        var propInput = JSONObject.Parse(scriptEngine, serialized);
        object result = scriptEngine.CallGlobalFunction("priceLevel", propInput);
        IDictionary<string, dynamic> dictionaryResult = result.ToDictionary();

        IEnumerable<PropertyNameAndValue> evaluatedOutput = dictionaryResult["Properties"];
        // The new price is read from the script's "rate" property by exact, case-sensitive key.
        var price = DoubleHelper.ConvertDouble(evaluatedOutput.FirstOrDefault(i => i.Key.ToString().Equals("rate", StringComparison.Ordinal)).Value?.ToString());

        // Third-party logins accept a price of 0 from the formula; otherwise 0 or less falls back
        // to EditedPrice and clears the level.
        if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? price >= 0 : price > 0)
        {
            SetSkuValuesForPriceLevel(sku, priceLevel.Id, 3, priceLevel.Name);
        }
        else
        {
            // The fallback keeps the line's current price and clears its price-level fields,
            // unlike ApplyItemPriceLevel, which keeps the level on fallback.
            price = sku.EditedPrice;
            SetSkuValuesForPriceLevel(sku, 0, 0);
        }

        operationResult.Result = price;
        return operationResult;
    }

    private Dictionary<string, dynamic> ConstructMapForLoyaltyCalculation(
        LoyaltyCalculationSlabDetail loyaltyCalculationSlabDetail, CartSegment cart,
        List<ItemWiseLoyaltyMap> itemWiseLoyaltyMaps, List<CategoryWiseLoyaltyMap> categoryWiseLoyaltyMaps,
        LoyaltyProgram loyaltyProgram, double totalAmount)
    {
        Log.Info(" Inside ConstructMapForLoyaltyCalcualtion ", MethodBase.GetCurrentMethod());
        Dictionary<string, dynamic> loyaltyCalculationMap = new Dictionary<string, dynamic>();

        try
        {
            // totalAmount is the amount the caller chose, which may already have redeemed money
            // taken off.
            loyaltyCalculationMap.Add("totalAmount", totalAmount);

            // The program type is sent upper-cased, so the script can compare it without caring
            // about the stored case.
            loyaltyCalculationMap.Add("type", loyaltyProgram.Type.ToUpperInvariant());
            // The category and item maps are sent as JSON strings nested inside the input, so the
            // script must parse them itself.
            loyaltyCalculationMap.Add("categoryDetails", JsonConvert.SerializeObject(categoryWiseLoyaltyMaps));
            loyaltyCalculationMap.Add("itemDetails", JsonConvert.SerializeObject(itemWiseLoyaltyMaps));
            // Without a matched slab, every slab field is sent as 0, and points come only from
            // item or category data.
            loyaltyCalculationMap.Add("startAmount", loyaltyCalculationSlabDetail?.StartAmount ?? 0);
            loyaltyCalculationMap.Add("endAmount", loyaltyCalculationSlabDetail?.EndAmount ?? 0);
            loyaltyCalculationMap.Add("forEachPoint", loyaltyCalculationSlabDetail?.LevelValue ?? 0);
            loyaltyCalculationMap.Add("PreviousLevelLoyaltyPoints", loyaltyCalculationSlabDetail?.PrevLevelPoint ?? 0);
            loyaltyCalculationMap.Add("accumuateBalancePoints", loyaltyCalculationSlabDetail?.CompleteDecimalPoints ?? 0);
            loyaltyCalculationMap.Add("points", loyaltyCalculationSlabDetail?.EquivPoint ?? 0);
            // isActive and loyaltyCode fall back to the program's values when no slab matched.
            loyaltyCalculationMap.Add("isActive", loyaltyCalculationSlabDetail?.IsActive ?? loyaltyProgram.IsActive);
            loyaltyCalculationMap.Add("loyaltyCode", loyaltyCalculationSlabDetail?.LoyaltyId ?? loyaltyProgram.Id);
            // "isPointBased" is the opposite of IsAmountBased, taken from the slab when one
            // matched and from the program otherwise.
            loyaltyCalculationMap.Add("isPointBased",
                loyaltyCalculationSlabDetail != null
                    ? !loyaltyCalculationSlabDetail.IsAmountBased
                    : !loyaltyProgram.IsAmountBased);
            return loyaltyCalculationMap;
        }
        catch (Exception ex)
        {
            InternalException internalException = ExceptionHandler.Exception(
                ex, string.Empty, "", "", "", InternalExceptionType.Common,
                ErrorCode.CA_TaxCalculationError, ExceptionType.ERROR);
            Log.Error(internalException, MethodBase.GetCurrentMethod());
            throw internalException.InnerException;
        }
    }

    private Dictionary<string, dynamic> ConstructMapForPriceLevel(PriceLevelDetail priceLevel,
        PriceSlabs priceSlabs, PriceLevel priceLevels, Product product, Tax tax)
    {
        Log.Info(" Inside ConstructMapForPriceFormula ", MethodBase.GetCurrentMethod());

        Dictionary<string, dynamic> priceLevelMap = new Dictionary<string, dynamic>();
        try
        {
            // Cost, MRP, special rate, cost without tax and the inclusive flag are sent as stored,
            // without conversion scaling.
            priceLevelMap.Add("CalCost", product.Cost);
            priceLevelMap.Add("CalMRP", product.Mrp);
            priceLevelMap.Add("calItmMstSplRate", product.SpecialRate);
            priceLevelMap.Add("CalPurPriceWOT", product.CostWithoutTax);
            priceLevelMap.Add("TaxIE", product.IsInclusiveTax);
            // Only the tax percentage is sent, so the script can add or remove tax from the
            // selling price.
            priceLevelMap.Add("stax", tax.Percentage);
            priceLevelMap.Add("roundOffDigit", AppSettings.WebReporter.ConfigurationFactory.RoundOffValue);

            // A slab's markup takes priority over the detail's. The slab value is always scaled by
            // the conversion factor, while a detail is scaled only when it is for the base unit.
            if (priceSlabs != null)
            {
                // Example: EditedPrice 10 with a conversion factor of 12 sends 120 as the selling
                // price for the box.
                priceLevelMap.Add("CalSelling",
                    DoubleHelper.RoundedDouble(product.EditedPrice * product.ConversionFactor));
                priceLevelMap.Add("Price_Fix_RoundOff", priceSlabs.RounfOffValue);
                priceLevelMap.Add("Price_Fix_RoundOff_Type", priceSlabs.RoundOff);
                priceLevelMap.Add("Markup_By", priceSlabs.CalculationBasedOn);
                priceLevelMap.Add("Markup_Parameter", priceSlabs.BasedOn);
                // The slab markup is multiplied by the conversion factor, so a markup of 2 per
                // unit becomes 24 for a 12-unit box.
                priceLevelMap.Add("Markup_Value", priceSlabs.CalculationValue * product.ConversionFactor);
                priceLevelMap.Add("Markup_Down", priceSlabs.Type);
            }
            else if (priceLevel != null)
            {
                // A base-unit detail (ConversionId 0) has the price scaled to the selected unit; a
                // conversion-specific detail is already per that unit.
                priceLevelMap.Add("CalSelling", priceLevel.ConversionId == 0
                    ? DoubleHelper.RoundedDouble(product.EditedPrice * product.ConversionFactor)
                    : DoubleHelper.RoundedDouble(product.EditedPrice));
                priceLevelMap.Add("Price_Fix_RoundOff", priceLevel.RoundOffValue);
                priceLevelMap.Add("Price_Fix_RoundOff_Type", priceLevel.RoundOff);
                priceLevelMap.Add("Markup_By", priceLevel.CalculationBasedOn);
                priceLevelMap.Add("Markup_Parameter", priceLevel.BasedOn);
                priceLevelMap.Add("Markup_Value", priceLevel.ConversionId == 0
                    ? priceLevel.CalculationValue * product.ConversionFactor
                    : priceLevel.CalculationValue);
                priceLevelMap.Add("Markup_Down", priceLevel.Type);
            }
            else
            {
                // With neither a slab nor a detail, only the selling price goes to the script; the
                // markup keys are left out.
                priceLevelMap.Add("CalSelling", product.EditedPrice);
            }

            return priceLevelMap;
        }
        catch (Exception ex)
        {
            InternalException internalException = ExceptionHandler.Exception(
                ex, string.Empty, "", "", "", InternalExceptionType.Common,
                ErrorCode.CA_TaxCalculationError, ExceptionType.ERROR);
            Log.Error(internalException, MethodBase.GetCurrentMethod());
            throw internalException.InnerException;
        }
    }

    private async Task<OperationResult<Dictionary<string, dynamic>>> ConstructMapForTaxFormula(Product product, double billAmount, Tax tax,
        TaxFormulaRepositry formulaRepo, SyncEngine syncEngine, CartSegment cart, CancellationToken token, string configDetails = "")
    {
        Log.Info(" Inside ConstructMapForTaxFormula ", MethodBase.GetCurrentMethod());
        OperationResult<Dictionary<string, dynamic>> operationResult =
            new OperationResult<Dictionary<string, dynamic>>();
        // The dictionary is replaced below by TaxGroupMap's result, which becomes the base all
        // other keys are added to.
        Dictionary<string, dynamic> taxResultMap = new Dictionary<string, dynamic>();
        TaxFormulaInput taxFormulaInput = new TaxFormulaInput();
        int taxRoundOffDigitFromConfig = AppSettings.WebReporter.GetConfigIntValues(2, "TAXROUND");
        // A TAXROUND of 0 is read as the default of 2 digits.
        int taxRoundOffDigit = taxRoundOffDigitFromConfig == 0 ? 2 : taxRoundOffDigitFromConfig;
        try
        {
            // Export customers, GST-exempt customers and GST-exempt items each set the exemption
            // flag independently.
            bool isExempted = ((cart.Customer as Customer)?.CustomerLocation == "Export")
                              || (cart.Customer != null &&
                                  (cart.Customer as Customer).IsGstExempted) || product.IsGstExempted;
            // A branch state code that is set and nonzero is used; otherwise the organisation's
            // state code is used, and 0 if neither is set.
            int locationStateCode =
                AppSettings.WebReporter.ConfigurationFactory?.LocationDetails != null &&
                (AppSettings.WebReporter.ConfigurationFactory?.LocationDetails.StateCode != null &&
                 AppSettings.WebReporter.ConfigurationFactory?.LocationDetails.StateCode != 0)
                    ? AppSettings.WebReporter.ConfigurationFactory?.LocationDetails?.StateCode ?? 0
                    : AppSettings.WebReporter.ConfigurationFactory?.Organization?.StateCode ?? 0;
            // A caller-supplied config takes priority over POSCONFIG. A saved return or reprint
            // document below overrides both.
            var configDetail = string.IsNullOrEmpty(configDetails)
                    ? AppSettings.WebReporter.GetConfigStringValues("POSCONFIG")
                : configDetails;

            // Returns and reprints use the config saved with the earlier document, so their tax
            // matches what was originally charged.
            if (cart.SaleReturn != null)
            {
                // Each branch needs a specific cart type and document type. Other combinations
                // keep the config chosen above.
                if (cart.CartType == CartType.SalesReturn && cart.SaleReturn is SaleReturn sr &&
                    !string.IsNullOrEmpty(sr.ConfigDetails))
                {
                    configDetail = sr.ConfigDetails;
                }
                else if (cart.IsReprint && cart.CartType == CartType.POS && cart.SaleReturn is Sale sale &&
                         !string.IsNullOrEmpty(sale.ConfigDetails))
                {
                    configDetail = sale.ConfigDetails;
                }
                else if (cart.IsReprint && cart.CartType == CartType.SalesOrder &&
                         cart.SaleReturn is SalesOrderCommon so && !string.IsNullOrEmpty(so.ConfigDetails))
                {
                    configDetail = so.ConfigDetails;
                }
            }

            // The tax group keys come first; a later Add with the same key, such as
            // "item_extra_cess", would throw.
            taxResultMap = TaxGroupMap(tax);
            // Example: EditedPrice 50 with quantity 2 and meters 1.5 sends an amount of 150;
            // selling price and MRP are scaled the same way.
            taxResultMap.Add("amount", product.EditedPrice * (product.Quantity * product.Meters));
            // The selling price uses the product's Price, not EditedPrice, so a list price set
            // earlier changes "amount" but not "sellingPrice".
            taxResultMap.Add("sellingPrice", product.Price * (product.Quantity * product.Meters));
            taxResultMap.Add("mrp", product.Mrp * (product.Quantity * product.Meters));
            taxResultMap.Add("inclusiveTax", product.IsInclusiveTax);
            taxResultMap.Add("taxType", product.TaxType);
            // The JavaScript map sends 1 or 0 here, while the native input uses a bool for the
            // same setting.
            taxResultMap.Add("interState",
                AppSettings.WebReporter.ConfigurationFactory.Organization.TaxType == "GVAT" ? 1 : 0);
            taxResultMap.Add("isGstExempted", isExempted);
            taxResultMap.Add("gstCalculationBasedOn", product.GstCalculationBasedOn);
            taxResultMap.Add("salesAbatementPercentage", product.SalesAbatementPercentage);
            taxResultMap.Add("locationStateCode", locationStateCode);
            taxResultMap.Add("customerStateCode", GetCustomerStateCode(cart));
            // These keys must match the names the JS script reads and the TaxFormulaOutput fields
            // read in UpdateDiscount.
            taxResultMap.Add("itemDiscountPercentage", ItemDiscount("PERCENTAGE", product,OfferDiscountType.Manual));
            taxResultMap.Add("itemDiscountAmount", ItemDiscount("AMOUNT", product,OfferDiscountType.Manual));
            // The per-quantity extra cess goes in as given; the formula is expected to scale it.
            taxResultMap.Add("item_extra_cess", product.ExtraCessPerQty);
            // The alias comes from a tax group whose type is "item_extra_cess", ignoring case;
            // with no such group it is null.
            taxResultMap.Add("item_extra_cess_alias",
                tax.TaxGroups?.Where(i => i.Type != null && i.Type.Equals("item_extra_cess", StringComparison.OrdinalIgnoreCase)).FirstOrDefault()
                    ?.TaxAlias);
            taxResultMap.Add("configDetails", configDetail);
            taxResultMap.Add("billAmount", billAmount);
            taxResultMap.Add("roundOffDigit", AppSettings.WebReporter.ConfigurationFactory.RoundOffValue);
            taxResultMap.Add("taxRoundOffDigits", taxRoundOffDigit);
            // The modifier list is added as objects and serialised with the rest of the map, so
            // the script receives them as an array.
            taxResultMap.Add("modifiers", GetModifiers(product));

            // In reversed mode the special values go in under the scheme key names, and no
            // special, flat or separate scheme keys are sent at all.
            if (AppSettings.WebReporter.CurrentVertical.ReverseSchemeAndSpecialDiscountCalculation)
            {
                taxResultMap.Add("schemebillDiscountPercentage",
                    BillDiscount("PERCENTAGE", product, OfferDiscountType.Special));
                taxResultMap.Add("schemebillDiscountAmount",
                    BillDiscount("AMOUNT", product, OfferDiscountType.Special));
                taxResultMap.Add("offerSchemeDiscountAmount",
                    ItemDiscount("AMOUNT", product, OfferDiscountType.Special));
                taxResultMap.Add("offerSchemeDiscountPercentage",
                    ItemDiscount("PERCENTAGE", product, OfferDiscountType.Special));
            }
            else
            {
                taxResultMap.Add("specialbillDiscountPercentage",
                    BillDiscount("PERCENTAGE", product, OfferDiscountType.Special));
                taxResultMap.Add("specialbillDiscountAmount",
                    BillDiscount("AMOUNT", product, OfferDiscountType.Special));
                taxResultMap.Add("schemebillDiscountPercentage",
                    BillDiscount("PERCENTAGE", product, OfferDiscountType.Scheme));
                taxResultMap.Add("schemebillDiscountAmount",
                    BillDiscount("AMOUNT", product, OfferDiscountType.Scheme));
                taxResultMap.Add("offerSpecialDiscountAmount",
                    ItemDiscount("AMOUNT", product, OfferDiscountType.Special));
                taxResultMap.Add("offerSpecialDiscountPercentage",
                    ItemDiscount("PERCENTAGE", product, OfferDiscountType.Special));
                taxResultMap.Add("flatOfferAmount",
                    ItemDiscount("AMOUNT", product, OfferDiscountType.Flat));
                taxResultMap.Add("flatOfferPercentage",
                    ItemDiscount("PERCENTAGE", product, OfferDiscountType.Flat));
                taxResultMap.Add("offerSchemeDiscountAmount",
                    ItemDiscount("AMOUNT", product, OfferDiscountType.Scheme));
                taxResultMap.Add("offerSchemeDiscountPercentage",
                    ItemDiscount("PERCENTAGE", product, OfferDiscountType.Scheme));
            }

            // The manual bill discount keys are sent in both modes, after the offer keys.
            taxResultMap.Add("billDiscountPercentage",
                BillDiscount("PERCENTAGE", product, OfferDiscountType.Manual));
            taxResultMap.Add("billDiscountAmount",
                BillDiscount("AMOUNT", product, OfferDiscountType.Manual));
            //tax slab info

            if (product.TaxSlabId > 0)
            {
                // Slab data is added only for lines with a positive slab id; otherwise the script
                // sees none of these keys.
                taxResultMap.Add("isSlabApplicable", true);
                // The slab calculation basis is sent as a label such as "Rate" or the matching
                // TSCALC list entry.
                taxResultMap.Add("slabConfigurations", GetTaxSlabValue());
                // Unlike "mrp", which is multiplied by quantity and meters, this is the
                // single-unit MRP.
                taxResultMap.Add("mrpForSingleQty", product.Mrp);

                // The slab data is sent twice, once as a JSON string and once as a list of
                // objects, so the script can read either form.
                OperationResult<object> taxSlabResult = await GetTaxSlabs(product.TaxSlabId, syncEngine, token);
                if (taxSlabResult.HasError)
                {
                    operationResult.InternalException = taxSlabResult.InternalException;
                    return operationResult;
                }

                // GetTaxSlabs returns a string unless asked for objects, so the "as string" cast
                // holds the JSON text.
                taxResultMap.Add("slabDetails", taxSlabResult.Result as string);

                OperationResult<object> taxResult = await GetTax(product.TaxSlabId, syncEngine, token);
                if (taxResult.HasError)
                {
                    operationResult.InternalException = taxResult.InternalException;
                    return operationResult;
                }

                // "rate" is the per-unit edited price, not multiplied by quantity.
                taxResultMap.Add("rate", product.EditedPrice);
                taxResultMap.Add("taxesForSlab", taxResult.Result as string);


                OperationResult<object> taxSlabResultObject =
                    await GetTaxSlabs(product.TaxSlabId, syncEngine, token, true);
                if (taxSlabResultObject.HasError)
                {
                    operationResult.InternalException = taxSlabResultObject.InternalException;
                    return operationResult;
                }

                taxResultMap.Add("slabDetailsObject", taxSlabResultObject.Result as List<TaxSlabDetails>);

                OperationResult<object> taxResultObject =
                    await GetTax(product.TaxSlabId, syncEngine, token, true);
                if (taxResultObject.HasError)
                {
                    operationResult.InternalException = taxResultObject.InternalException;
                    return operationResult;
                }

                taxResultMap.Add("taxesForSlabObject", taxResultObject.Result as List<Tax>);
            }

            //tax slab info end

            if (IsCalamityCessApplicable(AppSettings.WebReporter.ConfigurationFactory.Organization))
            {
                // The cess flag and customer GST type are sent only once calamity cess applies. A
                // customer with no GST type counts as "UnRegistered".
                taxResultMap.Add("calculateCalamityCess", true);
                taxResultMap.Add("customerGSTType", cart.Customer == null ? "UnRegistered" : (cart.Customer as Customer).GstType ?? "UnRegistered");
            }

            operationResult.Result = taxResultMap;
            return operationResult;
        }
        catch (Exception ex)
        {
            InternalException internalException = ExceptionHandler.Exception(
                ex, string.Empty, "", "", "", InternalExceptionType.Common,
                ErrorCode.CA_TaxCalculationError, ExceptionType.ERROR);
            Log.Error(internalException, MethodBase.GetCurrentMethod());
            throw internalException.InnerException;
        }
    }

    /// <summary>
    /// Native counterpart of ConstructMapForTaxFormula. The two must feed the same values, or the
    /// native and JS formulas will give different tax.
    /// </summary>
    private async Task<OperationResult<TaxFormulaInput>> ConstructTaxFormulaInput(Product product, double billAmount,
        Tax tax,
        TaxFormulaRepositry formulaRepo, SyncEngine syncEngine, CartSegment cart, CancellationToken token)
    {
        Log.Info(" Inside ConstructTaxFormulaInput ", MethodBase.GetCurrentMethod());
        OperationResult<TaxFormulaInput> operationResult = new OperationResult<TaxFormulaInput>();
        // The typed input built here is the native counterpart of the dictionary keys, filled
        // field by field below.
        TaxFormulaInput taxFormulaInput = new TaxFormulaInput();
        int taxRoundOffDigitFromConfig = AppSettings.WebReporter.GetConfigIntValues(2, "TAXROUND");
        int taxRoundOffDigit = taxRoundOffDigitFromConfig == 0 ? 2 : taxRoundOffDigitFromConfig;
        try
        {
            bool isExempted = ((cart.Customer as Customer)?.CustomerLocation == "Export")
                              || (cart.Customer != null &&
                                  (cart.Customer as Customer).IsGstExempted) || product.IsGstExempted;
            int locationStateCode =
                AppSettings.WebReporter.ConfigurationFactory?.LocationDetails != null &&
                (AppSettings.WebReporter.ConfigurationFactory?.LocationDetails.StateCode != null &&
                 AppSettings.WebReporter.ConfigurationFactory?.LocationDetails.StateCode != 0)
                    ? AppSettings.WebReporter.ConfigurationFactory?.LocationDetails?.StateCode ?? 0
                    : AppSettings.WebReporter.ConfigurationFactory?.Organization?.StateCode ?? 0;
            // No caller override exists on this path; POSCONFIG is the default, and a saved return
            // or reprint document replaces it below.
            var configDetails = AppSettings.WebReporter.GetConfigStringValues("POSCONFIG");

            if (cart.SaleReturn != null)
            {
                if (cart.CartType == CartType.SalesReturn && cart.SaleReturn is SaleReturn sr &&
                    !string.IsNullOrEmpty(sr.ConfigDetails))
                {
                    configDetails = sr.ConfigDetails;
                }
                else if (cart.IsReprint && cart.CartType == CartType.POS && cart.SaleReturn is Sale sale &&
                         !string.IsNullOrEmpty(sale.ConfigDetails))
                {
                    configDetails = sale.ConfigDetails;
                }
                else if (cart.IsReprint && cart.CartType == CartType.SalesOrder &&
                         cart.SaleReturn is SalesOrderCommon so && !string.IsNullOrEmpty(so.ConfigDetails))
                {
                    configDetails = so.ConfigDetails;
                }
            }

            // The group map is the same as in the JavaScript path, so the native formula sees the
            // same component names and aliases.
            taxFormulaInput.TaxGroupMap = TaxGroupMap(tax);
            taxFormulaInput.Amount = product.EditedPrice * (product.Quantity * product.Meters);
            taxFormulaInput.SellingPrice = product.Price * (product.Quantity * product.Meters);
            taxFormulaInput.Mrp = product.Mrp * (product.Quantity * product.Meters);
            taxFormulaInput.InclusiveTax = product.IsInclusiveTax;
            taxFormulaInput.TaxType = product.TaxType;
            // The native input takes a bool for inter-state, derived from the same GVAT test the
            // JavaScript path turns into 1 or 0.
            taxFormulaInput.InterState =
                AppSettings.WebReporter.ConfigurationFactory.Organization.TaxType == "GVAT";
            taxFormulaInput.IsGstExempted = isExempted;
            taxFormulaInput.GstCalculationBasedOn = product.GstCalculationBasedOn;
            taxFormulaInput.SalesAbatementPercentage = product.SalesAbatementPercentage;
            taxFormulaInput.LocationStateCode = locationStateCode;
            taxFormulaInput.CustomerStateCode = GetCustomerStateCode(cart);
            // Only the discount field that matches DiscountMode is sent; the other is 0. An amount
            // given per litre is scaled by the total volume, for example 2 × 5 L = 10.
            taxFormulaInput.ItemDiscountPercentage = product.DiscountMode == DiscountMode.Percentage.ToString()
                ? product.ItemDiscountPercentage
                : 0;
            // Unlike ItemDiscount, this path does not apply the special-bill guard, so a manual
            // amount can still be sent when a special bill discount is set.
            taxFormulaInput.ItemDiscountAmount = product.DiscountMode == DiscountMode.Amount.ToString()
                ? product.ItemDiscountAmountPerLitre > 0
                    ? product.ItemDiscountAmountPerLitre * product.TotalVolume
                    : product.ItemDiscountAmount
                : 0;
            taxFormulaInput.ItemExtraCess = product.ExtraCessPerQty;
            // A tax with no groups leaves the alias null; a group with a null type is skipped by
            // the Type check.
            taxFormulaInput.ItemExtraCessAlias = tax.TaxGroups
                ?.Where(i => i.Type != null && i.Type.Equals("item_extra_cess", StringComparison.OrdinalIgnoreCase))
                .FirstOrDefault()?.TaxAlias;
            taxFormulaInput.ConfigDetails = configDetails;
            taxFormulaInput.BillAmount = billAmount;
            taxFormulaInput.RoundOffDigit = AppSettings.WebReporter.ConfigurationFactory.RoundOffValue;
            taxFormulaInput.TaxRoundOffDigits = taxRoundOffDigit;
            taxFormulaInput.Modifiers = GetModifiers(product);
            if (AppSettings.WebReporter.CurrentVertical
                    .ReverseSchemeAndSpecialDiscountCalculation)
            {
                // In reversed mode the special bill values and special offer values fill the
                // scheme fields, mirroring the key names the JavaScript path uses.
                taxFormulaInput.SchemeBillDiscountPercentage = product.ItemSpecialBillDiscountPercentage;
                taxFormulaInput.SchemeBillDiscountAmount = product.ItemSpecialBillDiscountAmount;
                taxFormulaInput.SchemeOfferItemDiscountAmount = product.SpecialOfferDiscountMode ==
                                                                DiscountMode.Amount.ToString()
                    ? product.SpecialOfferItemDiscountAmountPerVolume > 0
                        ? product.SpecialOfferItemDiscountAmountPerVolume * product.TotalVolume
                        : product.SpecialOfferItemDiscountAmount
                    : 0;
                taxFormulaInput.SchemeOfferItemDiscountPercentage = product.SpecialOfferDiscountMode ==
                                                                    DiscountMode.Percentage.ToString()
                    ? product.SpecialOfferItemDiscountPercentage
                    : 0;
            }
            else
            {
                taxFormulaInput.SpecialBillDiscountPercentage = product.ItemSpecialBillDiscountPercentage;
                taxFormulaInput.SpecialBillDiscountAmount = product.ItemSpecialBillDiscountAmount;
                taxFormulaInput.SchemeBillDiscountPercentage =
                    product.ItemSchemeBillDiscountPercentage;
                taxFormulaInput.SchemeBillDiscountAmount = product.ItemSchemeBillDiscountAmount;
                taxFormulaInput.SpecialOfferItemDiscountAmount = product.SpecialOfferDiscountMode ==
                                                                 DiscountMode.Amount.ToString()
                    ? product.SpecialOfferItemDiscountAmountPerVolume > 0
                        ? product.SpecialOfferItemDiscountAmountPerVolume * product.TotalVolume
                        : product.SpecialOfferItemDiscountAmount
                    : 0;
                taxFormulaInput.SpecialOfferItemDiscountPercentage = product.SpecialOfferDiscountMode ==
                                                                     DiscountMode.Percentage.ToString()
                    ? product.SpecialOfferItemDiscountPercentage
                    : 0;
                taxFormulaInput.FlatOfferItemDiscountAmount = product.FlatOfferDiscountMode ==
                                                              DiscountMode.Amount.ToString()
                    ? product.FlatOfferItemDiscountAmount
                    : 0;
                taxFormulaInput.FlatOfferItemDiscountPercentage = product.FlatOfferDiscountMode ==
                                                                  DiscountMode.Percentage.ToString()
                    ? product.FlatOfferItemDiscountPercentage
                    : 0;
                taxFormulaInput.SchemeOfferItemDiscountAmount = product.SchemeOfferDiscountMode ==
                                                                DiscountMode.Amount.ToString()
                    ? product.SchemeOfferItemDiscountAmount
                    : 0;
                taxFormulaInput.SchemeOfferItemDiscountPercentage = product.SchemeOfferDiscountMode ==
                                                                    DiscountMode.Percentage.ToString()
                    ? product.SchemeOfferItemDiscountPercentage
                    : 0;
            }

            // Bill discounts are copied straight from the line, without the DiscountApplicable
            // check BillDiscount makes for the JavaScript map.
            taxFormulaInput.BillDiscountPercentage =
                product.ItemBillDiscountPercentage;
            taxFormulaInput.BillDiscountAmount =
                product.ItemBillDiscountAmount;

            //tax slab info

            if (product.TaxSlabId > 0)
            {
                // Slab fields are filled only for lines with a positive slab id, matching the
                // JavaScript path's condition.
                taxFormulaInput.IsSlabApplicable = true;
                taxFormulaInput.SlabConfigurations = GetTaxSlabValue();
                taxFormulaInput.MrpForSingleQty = product.Mrp;
                // This reads the cached slab list where the JS path queries the repository; if the
                // cache is not a list, SlabDetails stays empty.
                if (AppSettings.WebReporter.TaxSlabList is List<TaxSlabDetails> taxSlabDetails)
                {
                    // Only slab rows whose TaxSlabId matches the line's slab are kept.
                    taxFormulaInput.SlabDetails = taxSlabDetails.Where(i => i.TaxSlabId == product.TaxSlabId).ToList();
                }

                // The object form is requested, so the result is a list of taxes rather than JSON
                // text.
                OperationResult<object> taxResult = await GetTax(product.TaxSlabId, syncEngine, token, true);
                if (taxResult.HasError)
                {
                    operationResult.InternalException = taxResult.InternalException;
                    return operationResult;
                }

                taxFormulaInput.Rate = product.EditedPrice;

                // The cast gives the slab's taxes, or an empty list when the slab id is unknown in
                // the cached list.
                taxFormulaInput.TaxesForSlab = taxResult.Result as List<Tax>;
            }

            //tax slab info end

            if (IsCalamityCessApplicable(AppSettings.WebReporter.ConfigurationFactory.Organization))
            {
                // This is the same calamity cess rule and customer GST type default as in the
                // JavaScript map.
                taxFormulaInput.CalculateCalamityCess = true;
                taxFormulaInput.CustomerGSTType  = cart.Customer == null
                    ? "UnRegistered"
                    : (cart.Customer as Customer).GstType ?? "UnRegistered";
            }

            operationResult.Result = taxFormulaInput;
            Log.Info(" Inside ConstructTaxFormulaInput End", MethodBase.GetCurrentMethod());
            return operationResult;
        }
        catch (Exception ex)
        {
            InternalException internalException = ExceptionHandler.Exception(
                ex, string.Empty, "", "", "", InternalExceptionType.Common,
                ErrorCode.CA_TaxCalculationError, ExceptionType.ERROR);
            Log.Error(internalException, MethodBase.GetCurrentMethod());
            throw internalException.InnerException;
        }
    }

    private Dictionary<string, dynamic> TaxGroupMap(Tax tax)
    {
        Log.Info(" Inside TaxGroupMap ", MethodBase.GetCurrentMethod());
        try
        {
            // A tax with no groups maps its own lower-cased type to its value. A null tax throws
            // here.
            if (tax?.TaxGroups.Count > 0)
                return MapFromTaxGroup(tax.TaxGroups.ToList());
            // Example: a tax of type "VAT" with value 5 and no groups gives {"vat": 5}, with no
            // alias key.
            Dictionary<string, dynamic> groupMap = new Dictionary<string, dynamic>()
                { { StringHelper.ConvertLower(tax.Type), tax.Value } };
            return groupMap;
        }
        catch (Exception ex)
        {
            InternalException internalException = ExceptionHandler.Exception(
                ex, string.Empty, "", "", "", InternalExceptionType.Common,
                ErrorCode.CA_TaxCalculationError, ExceptionType.ERROR);
            Log.Error(internalException, MethodBase.GetCurrentMethod());
            throw internalException.InnerException;
        }
    }

    private async Task<OperationResult<object>> GetTaxSlabs(int taxSlabId, SyncEngine syncEngine,
        CancellationToken token, bool fetchAsObject = false)
    {
        var operationResult = new OperationResult<object>();
        // The repository is queried for the slab's details on each call. The same slab is
        // therefore loaded twice when the JavaScript map asks for both forms.
        OperationResult<List<TaxSlabDetails>> taxResult =
            await new TaxesRepository().GetTaxSlabById(taxSlabId, syncEngine, token);
        if (taxResult.HasError)
        {
            operationResult.InternalException = taxResult.InternalException;
            return operationResult;
        }

        if (fetchAsObject)
        {
            operationResult.Result = taxResult.Result;
        }
        else
        {
            // The JSON string form is what the script receives under "slabDetails".
            operationResult.Result = JsonConvert.SerializeObject(taxResult.Result);
        }

        return operationResult;
    }

    private async Task<OperationResult<object>> GetTax(int taxSlabId, SyncEngine syncEngine,
        CancellationToken token, bool fetchAsObject = false)
    {
        var operationResult = new OperationResult<object>();
        List<Tax> taxes = new List<Tax>();
        // Both lists come from the global cache, so this overload does no repository call and
        // always completes without setting an error.
        List<TaxSlabDetails> taxSlabDetails = AppSettings.WebReporter.TaxSlabList as List<TaxSlabDetails>;
        List<Tax> taxList = AppSettings.WebReporter.TaxList as List<Tax>;
        // The slab's tax ids are taken from the cached slab list and matched against the cached
        // tax list; an unknown slab gives an empty list.
        List<long> taxIds = taxSlabDetails?.Where(i => i.TaxSlabId == taxSlabId).Select(j => j.TaxId).ToList();
        if (!taxIds.IsNullOrEmpty())
        {
            // The slab's tax ids are matched against the cached tax list; ids missing from that
            // list are silently left out.
            taxes.AddRange(taxList?.Where(i => taxIds.Contains(i.Id)).ToList());
        }

        if (fetchAsObject)
        {
            operationResult.Result = taxes;
        }
        else
        {
            // The string form goes to the script as JSON text under "taxesForSlab".
            operationResult.Result = JsonConvert.SerializeObject(taxes);
        }

        return operationResult;
    }


    /// <summary>
    /// Builds the name-to-value map the formulas read for a grouped tax, with each component's
    /// value and alias under separate keys.
    /// </summary>
    private Dictionary<string, dynamic> MapFromTaxGroup(List<TaxGroup> taxGroups)
    {
        Log.Info(" Inside MapFromTaxGroup ", MethodBase.GetCurrentMethod());
        Dictionary<string, dynamic> taxResult = new Dictionary<string, dynamic>();
        try
        {
            foreach (TaxGroup taxGroup in taxGroups)
            {
                // Item extra cess is left out of the group map because it is sent separately as
                // "item_extra_cess"; leaving it in would make a duplicate key.
                if (!taxGroup.Type.Equals("item_extra_cess", StringComparison.OrdinalIgnoreCase))
                {
                    // Example: a CGST group of 9 adds "cgst" = 9 and "cgst_alias" = its alias. Two
                    // groups with the same type make Add throw, which is logged and rethrown.
                    taxResult.Add(StringHelper.ConvertLower(taxGroup.Type), taxGroup.Value);
                    taxResult.Add(string.Format(CultureInfo.InvariantCulture, "{0}_alias",
                        StringHelper.ConvertLower(taxGroup.Type)), taxGroup.TaxAlias);
                }
            }

            return taxResult;
        }
        catch (Exception ex)
        {
            InternalException internalException = ExceptionHandler.Exception(
                ex, string.Empty, "", "", "", InternalExceptionType.Common,
                ErrorCode.CA_TaxCalculationError, ExceptionType.ERROR);
            Log.Error(internalException, MethodBase.GetCurrentMethod());
            throw internalException.InnerException;
        }
    }

    private double ItemDiscount(string mode, Product sku, OfferDiscountType discountType)
    {
        Log.Info($"Inside ItemDiscount :::: {discountType}", MethodBase.GetCurrentMethod());
        try
        {
            // When offers follow discount config and the offer stream option is off, any special
            // bill discount cancels the ordinary item discount.
            if (discountType == OfferDiscountType.Manual &&
                AppSettings.WebReporter.CurrentBaseProduct.ConsiderDiscountConfigForOffers &&
                !AppSettings.WebReporter.ConfigurationFactory.OfferStreamDiscountOption &&
                (sku.ItemSpecialBillDiscountAmount != 0 || sku.ItemSpecialBillDiscountPercentage != 0))
            {
                // Only the manual discount is zeroed by this guard. Special, flat and scheme item
                // discounts are still returned below.
                return 0;
            }

            // Each offer type returns its percentage or amount only when the line's mode for that
            // type matches the requested mode; otherwise it falls through to 0.
            switch (discountType)
            {
                case OfferDiscountType.Manual:
                    if (mode == "PERCENTAGE" && sku.DiscountMode == DiscountMode.Percentage.ToString())
                    {
                        return sku.ItemDiscountPercentage;
                    }

                    if (mode == "AMOUNT" && sku.DiscountMode == DiscountMode.Amount.ToString())
                    {
                        // Example: 1.5 per litre over 20 litres sends 30; with no per-litre amount
                        // the stored item discount amount is sent instead.
                        return sku.ItemDiscountAmountPerLitre > 0
                            ? sku.ItemDiscountAmountPerLitre * sku.TotalVolume
                            : sku.ItemDiscountAmount;
                    }

                    break;
                case OfferDiscountType.Special:
                    if (mode == "PERCENTAGE" &&
                        sku.SpecialOfferDiscountMode == DiscountMode.Percentage.ToString())
                    {
                        return sku.SpecialOfferItemDiscountPercentage;
                    }

                    if (mode == "AMOUNT" &&
                        sku.SpecialOfferDiscountMode == DiscountMode.Amount.ToString())
                    {
                        return sku.SpecialOfferItemDiscountAmountPerVolume > 0
                            ? sku.SpecialOfferItemDiscountAmountPerVolume * sku.TotalVolume
                            : sku.SpecialOfferItemDiscountAmount;
                    }


                    break;
                case OfferDiscountType.Flat:
                    if (mode == "PERCENTAGE" &&
                        sku.FlatOfferDiscountMode == DiscountMode.Percentage.ToString())
                    {
                        return sku.FlatOfferItemDiscountPercentage;
                    }

                    if (mode == "AMOUNT" &&
                        sku.FlatOfferDiscountMode == DiscountMode.Amount.ToString())
                    {
                        // Flat offers have no per-volume form, so the stored amount is returned as
                        // it is.
                        return sku.FlatOfferItemDiscountAmount;
                    }


                    break;
                case OfferDiscountType.Scheme:
                    if (mode == "PERCENTAGE" &&
                        sku.SchemeOfferDiscountMode == DiscountMode.Percentage.ToString())
                    {
                        return sku.SchemeOfferItemDiscountPercentage;
                    }

                    if (mode == "AMOUNT" &&
                        sku.SchemeOfferDiscountMode == DiscountMode.Amount.ToString())
                    {
                        // Scheme offers also have no per-volume form; their stored amount is
                        // returned directly.
                        return sku.SchemeOfferItemDiscountAmount;
                    }


                    break;
                default:
                    return 0;
            }

            return 0;
        }
        catch (Exception ex)
        {
            InternalException internalException = ExceptionHandler.Exception(
                ex, string.Empty, "", "", "", InternalExceptionType.Common,
                ErrorCode.CA_TaxCalculationError, ExceptionType.ERROR);
            Log.Error(internalException, MethodBase.GetCurrentMethod());
            throw internalException.InnerException;
        }
    }

    private double BillDiscount(string mode, Product sku, OfferDiscountType discountType)
    {
        Log.Info($"Inside BillDiscount  :::: {discountType} ", MethodBase.GetCurrentMethod());
        try
        {
            // This guard checks the special item-offer fields, while ItemDiscount checks the
            // special bill fields.
            if (discountType == OfferDiscountType.Manual &&
                AppSettings.WebReporter.CurrentBaseProduct.ConsiderDiscountConfigForOffers &&
                !AppSettings.WebReporter.ConfigurationFactory.OfferStreamDiscountOption &&
                (sku.SpecialOfferItemDiscountAmount != 0 || sku.SpecialOfferItemDiscountPercentage != 0))
            {
                return 0;
            }

            // A line with DiscountApplicable off gets 0 for every bill discount type. ItemDiscount
            // makes no such check for item discounts.
            if (sku.DiscountApplicable)
            {
                switch (discountType)
                {
                    // Bill discounts have no DiscountMode check: the requested mode alone picks
                    // the percentage or the amount field.
                    case OfferDiscountType.Manual:
                        if (mode == "PERCENTAGE")
                        {
                            return sku.ItemBillDiscountPercentage;
                        }

                        if (mode == "AMOUNT")
                        {
                            return sku.ItemBillDiscountAmount;
                        }


                        break;
                    case OfferDiscountType.Special:
                        if (mode == "PERCENTAGE")
                        {
                            return sku.ItemSpecialBillDiscountPercentage;
                        }

                        if (mode == "AMOUNT")
                        {
                            return sku.ItemSpecialBillDiscountAmount;
                        }

                        break;
                    case OfferDiscountType.Scheme:
                        if (mode == "PERCENTAGE")
                        {
                            return sku.ItemSchemeBillDiscountPercentage;
                        }

                        if (mode == "AMOUNT")
                        {
                            return sku.ItemSchemeBillDiscountAmount;
                        }

                        break;
                    default:
                        return 0;
                }
            }

            return 0;
        }
        catch (Exception ex)
        {
            InternalException internalException = ExceptionHandler.Exception(
                ex, string.Empty, "", "", "", InternalExceptionType.Common,
                ErrorCode.CA_TaxCalculationError, ExceptionType.ERROR);
            Log.Error(internalException, MethodBase.GetCurrentMethod());
            throw internalException.InnerException;
        }
    }

    /// <summary>
    /// Returns the label from the TSCALC list whose code matches the configured value, and "Rate"
    /// when none matches. Each list entry is "label-code", for example "MRP-2".
    /// </summary>
    private string GetTaxSlabValue()
    {
        // The configured TSCALC value is the code that is compared against the part after the dash
        // in each list entry.
        string tsCalcValue = AppSettings.WebReporter.GetConfigStringValues("TSCALC");
        // The list of choices is one string whose entries are separated by '|'. A missing TSCALC
        // entry leaves the array null, so "Rate" is returned.
        string[] mobileparameters = AppSettings.WebReporter.ConfigurationFactory.Configuration
            ?.FirstOrDefault(i => i.TagId?.Trim() == "TSCALC")?.Lov.Split('|');
        if (mobileparameters != null)
        {
            foreach (var c in mobileparameters)
            {
                // The first entry whose code equals the configured value wins, and its label
                // before the dash is returned.
                if (c.Split('-').GetValue(1).Equals(tsCalcValue))
                    return c.Split('-').GetValue(0).ToString();
            }
        }

        return "Rate";
    }

    private async Task<OperationResult<double>> GetBillAmountWithDiscount(IEnumerable<Product> products,
        SyncEngine syncEngine, CancellationToken token)
    {
        // Works out the cart's net bill amount after item-level discounts.
        // CalculateTaxForCartAsync passes it to every line's formula as "billAmount".
        Log.Info(" Inside GetBillAmountWithDiscount ", MethodBase.GetCurrentMethod());
        OperationResult<double> operationResult = new OperationResult<double>();
        double billAmt = 0;
        try
        {
            List<BusinessFormulaItem> businessFormulaItems = new List<BusinessFormulaItem>();
            // The discount cap comes from the user setting for third-party logins, otherwise from
            // MAXBD with a default of 100 percent.
            var maxDiscountPercentage =
                AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? AppSettings.WebReporter.ConfigurationFactory.UserWiseMaxBillDiscount : 
                    AppSettings.WebReporter.GetConfigDoubleValues(100, "MAXBD");
            // The round-off digits are sent to the JavaScript formula only; the native formula
            // receives the items and the discount cap alone.
            int roundOffDigit = AppSettings.WebReporter.ConfigurationFactory.RoundOffValue;
            // Every product in the sequence is included, even lines already marked
            // IsTaxCalculated, so the bill amount always covers the whole cart. Item discount
            // amounts come from GetItemDiscount, which does no per-litre scaling.
            foreach (Product product in products)
            {
                // Lines with DiscountApplicable off go to the formula with every discount at 0, so
                // they add their full value to the bill.
                businessFormulaItems.Add(new BusinessFormulaItem()
                {
                    ItemAmount = product.EditedPrice * (product.Quantity * product.Meters),
                    ItemDiscountAmount = product.DiscountApplicable ? GetItemDiscount(product) : 0,
                    ItemDiscountPercentage = product.DiscountApplicable ? GetItemDiscount(product, true) : 0,
                    FlatOfferItemDiscountAmount = product.DiscountApplicable ? product.FlatOfferItemDiscountAmount : 0,
                    FlatOfferItemDiscountPercentage = product.DiscountApplicable
                        ? product.FlatOfferItemDiscountPercentage
                        : 0,
                    SchemeOfferItemDiscountAmount = product.DiscountApplicable
                        ? product.SchemeOfferItemDiscountAmount
                        : 0,
                    SchemeOfferItemDiscountPercentage = product.DiscountApplicable
                        ? product.SchemeOfferItemDiscountPercentage
                        : 0,
                    SpecialOfferItemDiscountAmount = product.DiscountApplicable
                        ? product.SpecialOfferItemDiscountAmount
                        : 0,
                    SpecialOfferItemDiscountPercentage = product.DiscountApplicable
                        ? product.SpecialOfferItemDiscountPercentage
                        : 0
                });
            }

            if (AppSettings.WebReporter.ConfigurationFactory.ExecuteJSTaxFormula)
            {
                // The items are sent as a JSON string nested inside the input object, so the
                // script must parse them itself.
                Dictionary<string, dynamic> res = new Dictionary<string, dynamic>()
                {
                    { "items", JsonConvert.SerializeObject(businessFormulaItems) },
                    { "maxDiscountPercentage", maxDiscountPercentage },
                    { "roundOffDigit", roundOffDigit }
                };

                var serialized = JsonConvert.SerializeObject(res);
                // The stored script and the function called below share the name
                // "netamount_based_on_item_discount".
                OperationResult<string> formula = await new BusinessFormulaRepositry()
                    .GetBusinessFormulaAsync(syncEngine, "netamount_based_on_item_discount", token);

                if (formula.HasError)
                {
                    operationResult.InternalException = formula.InternalException;
                    return operationResult;
                }

                ScriptEngine engine = new ScriptEngine();
                engine.Evaluate(formula.Result);
                var propInput = JSONObject.Parse(engine, serialized);
                object result = engine.CallGlobalFunction("netamount_based_on_item_discount", propInput);
                IDictionary<string, dynamic> dictionaryResult = result.ToDictionary();
                IEnumerable<PropertyNameAndValue> propResult = dictionaryResult["Properties"];
                // The bill amount is read from the "billAmount" property by exact, case-sensitive
                // key.
                billAmt = DoubleHelper.ConvertDouble(propResult.FirstOrDefault(i => i.Key.ToString().Equals("billAmount", StringComparison.Ordinal)).Value?.ToString());
                operationResult.Result = billAmt;
                engine = null;
            }
            else
            {
                using (Evvevo.POS.DataAccess.Formulas.BusinessFormula businessFormula = new Evvevo.POS.DataAccess.Formulas.BusinessFormula())
                {
                    Dictionary<string, double>
                        result = await businessFormula.CalculateNetAmountBasedOnItemDiscount(businessFormulaItems,
                            maxDiscountPercentage);
                    // The native result must contain a "billAmount" key; the dictionary indexer
                    // throws KeyNotFoundException otherwise, which is logged and rethrown.
                    operationResult.Result = result["billAmount"];
                }
            }

            Log.Info(" Inside GetBillAmountWithDiscount end ", MethodBase.GetCurrentMethod());
            return operationResult;
        }
        catch (Exception ex)
        {
            InternalException internalException = ExceptionHandler.Exception(
                ex, string.Empty, "", "", "", InternalExceptionType.Common,
                ErrorCode.CA_TaxCalculationError, ExceptionType.ERROR);
            Log.Error(internalException, MethodBase.GetCurrentMethod());
            throw internalException.InnerException;
        }
    }

    /// <summary>
    /// This public helper applies the same special-bill guard as ItemDiscount's manual case, but
    /// ignores DiscountMode. Example: a stored amount of 20 is returned even when the line is in
    /// percentage mode.
    /// </summary>
    public double GetItemDiscount(Product item, bool isPercentage = false)
    {
        if (AppSettings.WebReporter.CurrentBaseProduct.ConsiderDiscountConfigForOffers &&
            !AppSettings.WebReporter.ConfigurationFactory.OfferStreamDiscountOption &&
            (item.ItemSpecialBillDiscountAmount != 0 || item.ItemSpecialBillDiscountPercentage != 0))
        {
            return 0;
        }

        // isPercentage selects which stored manual field is returned; there is no per-litre or
        // total-volume scaling here.
        return isPercentage ? item.ItemDiscountPercentage : item.ItemDiscountAmount;
    }

    private bool IsCalamityCessApplicable(IOrganization organization)
    {
       // A null organisation or an empty start date means calamity cess never applies.
       if (!string.IsNullOrEmpty(organization?.CalamityCessStartDate))
        {
            // Both dates are parsed in the same invariant format; the current time is rounded to
            // whole seconds so the two can be compared like for like.
            var calamityCessStartDate = DateTime.ParseExact(organization.CalamityCessStartDate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            var currentDate = DateTime.ParseExact(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss",CultureInfo.InvariantCulture), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            // The comparison is inclusive, so cess already applies at the exact start second.
            if (calamityCessStartDate <= currentDate)
            {
                return true;
            }
        }
        return false;
    }

    private int GetCustomerStateCode(CartSegment cartSegment)
    {
        // A result of 0 means the customer's state is unknown. GetNonZeroTaxSplitUp then treats
        // the sale as within one state.
        int customerStateCode = 0;
        // An external state code takes priority. When the code is treated as information only, the
        // customer's code is used only if they have a GST number or the app does not check it
        // against the GSTN.
        if (cartSegment.IsExternalStateCode)
        {
            // An external state code set on the cart wins even when a customer with their own
            // state code is attached.
            customerStateCode = cartSegment.ExternalStateCode;
        }
        else if (ConfigFileResolver.ConfigInfo.TreatStateCodeAsInformation)
        {
            // In information-only mode a customer without a GST number gives 0 unless the app
            // skips the GSTN check, so such sales count as same-state.
            if (cartSegment.Customer != null && (!string.IsNullOrEmpty((cartSegment.Customer as Customer).GstNumber)
                 || AppSettings.WebReporter.AppType.IsStateCodeValidationNotBasedOnGSTN))
            {
                customerStateCode = (cartSegment.Customer as Customer).StateCode;
            }
        }
        else if (cartSegment.Customer != null)
        {
            // Without either special mode the attached customer's state code is used directly; no
            // customer gives 0.
            customerStateCode = (cartSegment.Customer as Customer).StateCode;
        }

        return customerStateCode;
    }

    private List<ItemWiseLoyaltyMap> ConstructItemLoyalty(List<ItemLoyaltyMaster> itemLoyaltyMasters,
        IEnumerable<Product> products
    )
    {
        // An empty result makes an item-wise program earn nothing unless a slab matched.
        List<ItemWiseLoyaltyMap> itemWiseLoyaltyMaps = new List<ItemWiseLoyaltyMap>();
        List<Product> lstProducts = new List<Product>();
        // With no item masters the cart lines are not examined at all.
        if (!itemLoyaltyMasters.IsNullOrEmpty())
        {
            foreach (var item in products)
            {
                if (itemLoyaltyMasters.Any(i => i.ItemId == item.Id))
                {
                    // Only lines whose item appears in the masters are kept, converted through
                    // ToModel before grouping.
                    lstProducts.Add(item.ToModel());
                }
            }

            if (!lstProducts.IsNullOrEmpty())
            {
                // Lines for the same item are joined and their quantities summed. The first master
                // row for that item gives the points.
                var items = lstProducts.GroupBy(i => i.Id);
                foreach (var group in items)
                {
                    var itemWiseLoyaltyMap = new ItemWiseLoyaltyMap
                    {
                        ItemId = group.FirstOrDefault().Id,
                        ItemQty = group.Sum(i => i.Quantity),
                    };
                    // The first master row for the item supplies the program code, points and
                    // qualifying quantity.
                    var itemLoyaltyMaster = itemLoyaltyMasters.Where(i => i.ItemId == group.FirstOrDefault().Id)
                        .FirstOrDefault();
                    // A grouped item with no master row is still added, with only its id and
                    // summed quantity set.
                    if (itemLoyaltyMaster != null)
                    {
                        itemWiseLoyaltyMap.LoyaltyCode = itemLoyaltyMaster.LoyaltyId;
                        itemWiseLoyaltyMap.LoyaltyPoints = itemLoyaltyMaster.Points;
                        itemWiseLoyaltyMap.LoyaltyQty = itemLoyaltyMaster.Quantity;
                    }

                    itemWiseLoyaltyMaps.Add(itemWiseLoyaltyMap);
                }
            }
        }

        return itemWiseLoyaltyMaps;
    }

    private List<CategoryWiseLoyaltyMap> ConstructCustomerLoyalty(List<CategoryLoyaltyMaster> categoryLoyaltyMasters,
        IEnumerable<Product> products
    )
    {
        // Category totals are built the same way as the item maps, but grouped by category and
        // summed by value instead of quantity.
        List<CategoryWiseLoyaltyMap> categoryWiseLoyaltyMaps = new List<CategoryWiseLoyaltyMap>();
        List<Product> lstProducts = new List<Product>();
        if (!categoryLoyaltyMasters.IsNullOrEmpty())
        {
            foreach (var item in products)
            {
                if (categoryLoyaltyMasters.Any(i => i.CategoryCode == item.CategoryId))
                {
                    lstProducts.Add(item.ToModel());
                }
            }

            if (!lstProducts.IsNullOrEmpty())
            {
                // Lines are grouped by category, and each group's amount is EditedPrice × Quantity
                // × Meters summed over its lines.
                var items = lstProducts.GroupBy(i => i.CategoryId);
                foreach (var group in items)
                {
                    var categoryWiseLoyaltyMap = new CategoryWiseLoyaltyMap()
                    {
                        CategoryCode = group.FirstOrDefault().CategoryId,
                        ItemAmount = group.Sum(i => (i.EditedPrice * (i.Quantity * i.Meters))),
                    };
                    // The first master row for the category supplies its amount, points and
                    // accumulate setting.
                    var categoryLoyaltyMaster =
                        categoryLoyaltyMasters.FirstOrDefault(i =>
                            i.CategoryCode == group.FirstOrDefault().CategoryId);
                    // A category with no master row keeps only its code and summed amount.
                    if (categoryLoyaltyMaster != null)
                    {
                        categoryWiseLoyaltyMap.LoyaltyAmount = categoryLoyaltyMaster.Amount;
                        categoryWiseLoyaltyMap.LoyaltyPoints = categoryLoyaltyMaster.Points;
                        categoryWiseLoyaltyMap.AccumulatePoints = categoryLoyaltyMaster.AccumulatePoints;
                    }

                    categoryWiseLoyaltyMaps.Add(categoryWiseLoyaltyMap);
                }
            }
        }

        return categoryWiseLoyaltyMaps;
    }

    /// <summary>
    /// Suppresses this object's finalizer, then forces a full garbage collection and waits for
    /// pending finalizers. The calling thread blocks until they finish.
    /// </summary>
    public virtual void DisposeInstance()
    {
        GC.SuppressFinalize(this);
        GC.Collect();
        GC.WaitForPendingFinalizers();
    }
}
