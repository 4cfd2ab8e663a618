/*
 * Handles item entry and tax totals for the sales screen. AddItemToCart treats search text holding
 * exactly one CRLF as a barcode scan. It then checks the session flag, the year-end state and the
 * customer-first rules. A single match goes straight to SearchViewModel, and anything else opens
 * spotlight search. BuildSaleTaxSummary and ConstructTotalSaleTaxSummary turn return lines or
 * copied SaleTax rows into GST and cess totals. SetHeaderMenu and CallFeedBack drive the header
 * label and the feedback dialog.
 */
#region NameSpaces

using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.Platform.Payment.Helpers;

using static Evvevo.POS.Core.Properties.Resources;
using System.Linq;
using System.Text.RegularExpressions;
using System;
using System.Collections.Generic;
using System.Windows;
using Evvevo.POS.Platform.Payment.ViewModel;
using Evvevo.POS.Platform.Payment.View;
using Evvevo.POS.ExportRuntime;

#endregion

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    /// <summary>
    /// This class holds the properties and methods which are used by Sales related user control
    /// </summary>
    public partial class SalesViewModel : ViewModelBase<MainViewModel>
    {
        public void AddItemToCart(string value)
        {
            // Input with more than one CRLF, such as two scans run together like "A\r\nB\r\n", is
            // dropped, and the search fields are left as they were.
            if (!string.IsNullOrEmpty(value) && Regex.Matches(value, "\r\n").Count > 1)
            {
                return;
            }
            // While IsSessionAvialble is true, nothing is added and the search fields are not
            // cleared.
            if (IsSessionAvialble)
            {
                return;
            }
            List<Product> UniTagList = null;
            // The CRLF is stripped for lookup, and its presence alone decides barcode handling.
            // For example, "8901234\r\n" gives strValue "8901234" with isBarcode true, while typed
            // "8901234" skips the direct lookup.
            string strValue = value?.Replace("\r\n", string.Empty);
            bool isBarcode = value?.Contains("\r\n") ?? false;
            // The search fields are cleared before the validations below, so the entered text is
            // already gone if one of them returns early.
            this.ItemSearchText = string.Empty;
            this.SearchViewModel.SpotlightSearchText = string.Empty;
            this.BarcodeItemSearchText = string.Empty;

            // .Result blocks the calling thread until the year-end check finishes, and a false
            // result stops the item from being added.
            var validYearEnd = ValidationHelper.ValidateYearEndProcessCheck(this.CartSegment.CartType == CartType.Invoice).Result;
            if (!validYearEnd)
            {
                return;
            }

            // A customer must be picked first when the cart has none and either it is a sales
            // order outside the common sales order process or configuration demands customer-first
            // billing. The method returns whatever the user answers, so the scanned item is not
            // added and has to be entered again after choosing a customer.
            if (this.CartSegment.Customer == null && ((this.CartSegment.CartType == CartType.SalesOrder && !AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess) ||
                AppSettings.WebReporter.ConfigurationFactory.PerformCustomerAdditionFirstBeforeBilling))
            {
                DialogResult dialogResult = AlertHelper.CustomerSelectionMandate();
                if (dialogResult == DialogResult.Yes)
                {
                    if ((this.CartSegment.CartType == CartType.SalesOrder && !AppSettings.WebReporter.CurrentVertical.IsCommonSalesOrderProcess) || AppSettings.WebReporter.ConfigurationFactory.PerformCustomerAdditionFirstBeforeBilling)
                    {
                        this.SetCustomerSearchTag();
                    }
                    else
                    {
                        this.GetDefaultTags();
                    }
                    // After Yes, the search bar is switched to customer search so the next entry
                    // selects a customer.
                    this.SearchViewModel.CurrentSearchModule = SearchModule.Customer;
                }
                return;
            }
            // Only barcode input is looked up here, so UniTagList stays null for typed text.
            if (!string.IsNullOrEmpty(strValue) && isBarcode)
            {
                UniTagList = this.SearchViewModel.GetSearchResult(strValue);
            }
            // Exactly one non-null match is run as a product search straight away, with no popup.
            if (!ListHelper.IsNullOrEmpty(UniTagList) && UniTagList.Count == 1 && UniTagList.FirstOrDefault() != null)
            {
                this.SearchViewModel.CurrentSearchModule = SearchModule.ProductSearch;
                this.SearchViewModel.ExecuteSearch(UniTagList.FirstOrDefault());
            }
            else
            {
                // Zero or several matches fall through to here. Several matches are seeded into
                // ListOfItems, and then spotlight search opens prefilled with strValue, unless a
                // dialog window is already showing.
                if (!ListHelper.IsNullOrEmpty(UniTagList))
                {
                    this.SearchViewModel.ListOfItems = UniTagList;
                }
                this.SearchViewModel.ClosePopupAction();
                // IsRemoveTagItem is raised only for the duration of the spotlight call and reset
                // right after it.
                AppSettings.WebReporter.IsRemoveTagItem = true;
                if (ShowWindowHelper.DialogWindow == null)
                {
                    this.InvokeSpotLightSearch(string.Empty, this.SearchWaterMarkContent, SearchOption.ItemName.ToString(), SearchModule.ProductSearch, strValue);
                }
                AppSettings.WebReporter.IsRemoveTagItem = false;
                this.SearchViewModel.ButtonContent = string.Empty;
            }
            // Every path that gets this far returns keyboard focus to the search control.
            this.SearchViewModel.Focus();
        }

        /// <summary>
        /// Yields rows only when taxType is "GST" and products is a List&lt;SaleProductReturn&gt;;
        /// otherwise it returns an empty list. It builds one summary per GstCode group, with
        /// amounts summed and rates read from the group's first line. For example, two lines with
        /// Amount 118 and 236, no discount and TaxAmount 18 and 36 give TotalTaxAmount 54 and
        /// TotalPriceWithoutTax 300. Calamity cess is always 0 here.
        /// </summary>
        private List<SaleTaxSummary> BuildSaleTaxSummary(object products, string taxType)
        {
            List<SaleTaxSummary> saleTaxSummaries = new List<SaleTaxSummary>();
            if (taxType == "GST")
            {
                if (products != null && products is List<SaleProductReturn> saleProductReturns)
                {
                    IEnumerable<IEnumerable<SaleProductReturn>> saleProductReturnsByGst = saleProductReturns?.GroupBy(x => x.GstCode);
                    foreach (IEnumerable<SaleProductReturn> group in saleProductReturnsByGst)
                    {
                        List<SaleProductReturn> saleProductReturnsPerGstGroup = group?.ToList();
                        if (!ListHelper.IsNullOrEmpty(saleProductReturnsPerGstGroup))
                        {
                            SaleTaxSummary saleTaxSummary = new SaleTaxSummary
                            {
                                TotalCGSTAmount = saleProductReturnsPerGstGroup.Sum(j => j.CGSTAmount),
                                TotalSGSTAmount = saleProductReturnsPerGstGroup.Sum(j => j.SGSTAmount),
                                TotalIGSTAmount = saleProductReturnsPerGstGroup.Sum(j => j.IGSTAmount),
                                TotalCalamityCessAmount = 0,
                                TotalCessAmount = saleProductReturnsPerGstGroup.Sum(j => j.CessAmount),
                                TotalTaxAmount = saleProductReturnsPerGstGroup.Sum(j => j.TaxAmount),
                                TotalPriceWithoutTax = (saleProductReturnsPerGstGroup.Sum(i => i.Amount - (i.ItemDiscountAmount + i.TaxAmount))).RoundedDouble(),
                                TaxType = taxType
                            };
                            // The combined rate is the first line's SGST, CGST and IGST added
                            // together, for example 9 + 9 + 0 = 18.
                            saleTaxSummary.TotalTaxPercentage = (saleProductReturnsPerGstGroup?.FirstOrDefault().SGSTPercentage + saleProductReturnsPerGstGroup?.FirstOrDefault().CGSTPercentage +
                                                                          saleProductReturnsPerGstGroup?.FirstOrDefault().IGSTPercentage) ?? 0;
                            saleTaxSummary.CGSTPercentage = saleProductReturnsPerGstGroup?.FirstOrDefault()?.CGSTPercentage ?? 0;
                            saleTaxSummary.SGSTPercentage = saleProductReturnsPerGstGroup?.FirstOrDefault()?.SGSTPercentage ?? 0;
                            saleTaxSummary.IGSTPercentage = saleProductReturnsPerGstGroup?.FirstOrDefault()?.IGSTPercentage ?? 0;
                            saleTaxSummaries.Add(saleTaxSummary);
                        }
                    }
                }
            }
            return saleTaxSummaries;
        }

        /// <summary>
        /// Always shows the header mode selection. With HeaderContentType set, five cart types get
        /// their own menu label. Otherwise only sales orders and collection entries differ, and
        /// every other cart type, including returns and receipts, shows Create_Invoice.
        /// </summary>
        public void SetHeaderMenu()
        {
            HeaderModeSelectionVisiblity = Visibility.Visible;
            if (AppSettings.WebReporter.AppType.HeaderContentType)
            {
                switch (CartSegment.CartType)
                {
                    case CartType.SalesOrder:
                        TransactionTypeContent = Resources.Menu_SalesOrder;
                        break;
                    case CartType.SalesReturn:
                        TransactionTypeContent = Resources.Menu_SaleReturn;
                        break;
                    case CartType.Receipt:
                        TransactionTypeContent = Resources.Menu_Receipts;
                        break;
                    case CartType.CollectionEntry:
                        TransactionTypeContent = Resources.Menu_Collection_Entry;
                        break;
                    default:
                        TransactionTypeContent = Resources.Menu_Sale_Invoice;
                        break;
                }
            }
            else
            {
                switch (CartSegment.CartType)
                {
                    case CartType.SalesOrder:
                        TransactionTypeContent = Resources.CreateOrder;
                        break;
                    case CartType.CollectionEntry:
                        TransactionTypeContent = Resources.Menu_Collection_Entry;
                        break;
                    default:
                        TransactionTypeContent = Resources.Create_Invoice;
                        break;
                }
            }
        }

        /*---------------------------------------------------------------------------------------------------
        * Method Name    : CallFeedBack
        * Description    : To Call FeedBack Window
        *----------------------------------------------------------------------------------------------------*/

        private async void CallFeedBack()
        {
            // A fresh view model is made on each call, so earlier feedback input is not carried
            // over.
            FeedBackViewModel = new FeedBackViewModel(this.Model);
            FeedBackView view = new FeedBackView(FeedBackViewModel);           
            // The on-screen keyboard is turned off before the modal feedback dialog opens.
            DisableVirtualKeyBoard();
            DialogResult dialogResult = ShowWindowHelper.ShowDialog(Resources.Feedback, view, 550, 490);
            // Only OK continues. With no feedback type chosen, a validation alert is shown and
            // nothing is sent.
            if (dialogResult == DialogResult.OK)
            {
                if (FeedBackViewModel.SelectedFeedbackType == null)
                {
                    AlertHelper.FeedBackValidation();
                    return;
                }
                FeedBackViewModel.SendFeedback();
            }
        }

        /*
         * Function : GetSaleTaxes
         * Description: returns the list of sale taxes 
         */
        private List<SaleTax> GetSaleTaxes(List<SaleTax> saleTaxes)
        {
            // Each SaleTax is copied into a new instance carrying only Id, Amount, AutoId, Type
            // and Value. A null input gives an empty list rather than null.
            List<SaleTax> _saleTaxes = new List<SaleTax>();
            if (saleTaxes != null)
            {
                foreach (SaleTax saleTax in saleTaxes)
                {
                    _saleTaxes.Add(new SaleTax
                    {
                        Id = saleTax.Id,
                        Amount = saleTax.Amount,
                        AutoId = saleTax.AutoId,
                        Type = saleTax.Type,
                        Value = saleTax.Value,
                    });
                }
            }
            return _saleTaxes;
        }


        /*
        * Function       : ConstructTotalSaleTaxSummary
        * Description    : Construct sale tax summary total
        * Parameter      : saleTaxes List<SaleTax>
        */
        private TotalSaleTaxSummary ConstructTotalSaleTaxSummary(List<SaleTax> saleTaxes, string taxType)
        {
            // TaxType is set even for null or empty input, and the amounts then keep their
            // defaults. The GST amounts and percentage are filled only for "GST", while the cess
            // totals apply to any tax type.
            TotalSaleTaxSummary totalSaleTaxSummary = new TotalSaleTaxSummary() { TaxType = taxType };
            if (!ListHelper.IsNullOrEmpty(saleTaxes))
            {
                if (taxType == "GST")
                {
                    totalSaleTaxSummary.TotalCGSTAmount = saleTaxes?.FindAll(i => i.Type == "CGST")?.Sum(j => j.Amount) ?? 0;
                    totalSaleTaxSummary.TotalSGSTAmount = saleTaxes?.FindAll(i => i.Type == "SGST")?.Sum(j => j.Amount) ?? 0;
                    totalSaleTaxSummary.TotalIGSTAmount = saleTaxes?.FindAll(i => i.Type == "IGST")?.Sum(j => j.Amount) ?? 0;
                    totalSaleTaxSummary.TotalTaxAmount = saleTaxes?.Sum(j => j.Amount) ?? 0;
                    // The percentage sums Value over every row, cess included. For example, CGST
                    // 9, SGST 9 and CESS 1 give 19, and TotalTaxAmount likewise includes the cess
                    // amount.
                    totalSaleTaxSummary.TotalTaxPercentage = saleTaxes?.Sum(j => j.Value) ?? 0;
                }
                // Type matching is exact and case-sensitive, so rows whose Type is not one of
                // these literals add only to the overall GST totals above.
                totalSaleTaxSummary.TotalCalamityCessAmount = saleTaxes?.FindAll(i => i.Type == "CALAMITY_CESS")?.Sum(j => j.Amount) ?? 0;
                totalSaleTaxSummary.TotalCessAmount = saleTaxes?.FindAll(i => i.Type == "CESS")?.Sum(j => j.Amount) ?? 0;
            }
            return totalSaleTaxSummary;
        }
    }
}
