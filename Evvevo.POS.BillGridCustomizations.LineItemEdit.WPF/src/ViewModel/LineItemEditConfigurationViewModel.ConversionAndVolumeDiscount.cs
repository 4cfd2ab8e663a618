/*
 * Lets a user search for an insurance claim disease and attach it to the line item's product, pick
 * a unit conversion, and enter a per-volume discount or a special-offer discount mode. Every
 * bindable property raises OnPropertyChanged so bound WPF controls refresh, and most setters also
 * write through to the Product held in Model.Product. Volume discount text goes through the
 * UIVolumeDiscount setter. That setter checks it against maxVolumeDisCount, updates the hint and
 * error messages, stores ItemDiscountAmountPerLitre, and then recomputes IsVolumeDiscountValid and
 * calls SetInternalValidParameters. Switching between percentage and amount mode reassigns the
 * current text, so it is checked again under the new mode.
 */
using Evvevo.POS.BillGridCustomizations.LineItemEdit.Model;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.Controls;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Evvevo.POS.DataAccess.DBAccess.DataAccess.Insurance;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess.Insurance;
using Product = Evvevo.POS.CoreHelper.DataBase.Models.Product;

namespace Evvevo.POS.BillGridCustomizations.LineItemEdit.WPF.ViewModel
{
    public partial class LineItemEditConfigurationViewModel : ViewModelBase<BillGridCustomizationBase>, IBillGridCustomizationViewModel
    {
        /// <summary>
        /// Returns disease matches for the live search box, or null when there is no search text.
        /// Any exception is wrapped, logged and swallowed, so the caller gets null instead of an
        /// error.
        /// </summary>
        public IEnumerable GetDiseaseSearchValues(CancellationToken token)
        {
            try
            {
                // Empty or null search text skips the query and falls through to the null return.
                if (!string.IsNullOrEmpty(DiseaseSearchText))
                    return DiseaseSearchValues(diseasesearchText);
            }
            catch (Exception exception)
            {
                // Wraps the failure as a business-logic error with the insurance disease error
                // code before logging it.
                InternalException internalException = ExceptionHandler.Exception(
                    exception, string.Empty, "", "", "",
                    InternalExceptionType.BusinessLogic, ErrorCode.InsuranceGetDiseaseError, ExceptionType.ERROR);

                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
            }

            return null;
        }

        /// <summary>
        /// Runs the repository query synchronously and returns its items. When there is no match or
        /// no response, it returns a single placeholder row instead of an empty list, so the
        /// dropdown always has something to show.
        /// </summary>
        private IEnumerable DiseaseSearchValues(string text)
        {
            var repositoryAccess = new DiseaseRepositoryAccess();
            // Blocks the calling thread on the async query through .Result and then unwraps the
            // inner Result. The null-conditional turns a null response into a null list.
            // CancellationToken.None means this query cannot be cancelled.
            IEnumerable diseaseMaster = repositoryAccess.GetInsuranceClaimDiseaseBySearchAsync(text, CurrentModel.SyncEngine,  CancellationToken.None).Result?.Result;
            // The non-generic IEnumerable has no Count, so MoveNext on a fresh enumerator tests
            // whether at least one item exists without walking the rest.
            if (diseaseMaster != null && diseaseMaster.GetEnumerator().MoveNext())
                return diseaseMaster;
            else
            {
                // DiseaseId "0" marks this row as not a real disease, and ExecuteDiseaseSearch
                // ignores a selection with that id.
                List<DiseaseMaster> disease = new List<DiseaseMaster>
                {
                    new DiseaseMaster { DiseaseName = "No disease found!", DiseaseId = "0" }
                };
                return disease;
            }
        }
        


        #region Conversion

        /// <summary>
        /// Conversion options bound to the conversion picker.
        /// </summary>
        public IEnumerable<ConversionMapping> ConversionMapping
        {
            get { return conversionMapping; }
            set { conversionMapping = value;
                OnPropertyChanged("ConversionMapping");
            }
        }

        /// <summary>
        /// Shows or hides the note that appears while a real conversion is selected.
        /// </summary>
        public Visibility ConversionNoteVisibility
        {
            get { return conversionNoteVisibility; }
            set
            {
                conversionNoteVisibility = value;
                OnPropertyChanged("ConversionNoteVisibility");
            }
        }

        /// <summary>
        /// Controls whether the conversion section is shown at all.
        /// </summary>
        public Visibility ShowConversionVisibility
        {
            get { return showConversionVisibility; }
            set
            {
                showConversionVisibility = value;
                OnPropertyChanged("ShowConversionVisibility");
            }
        }

        public bool IsConversionAvailable
        {
            get { return isConversionAvailable; }
            set
            {
                isConversionAvailable = value;

                OnPropertyChanged("IsConversionAvailable");

            }
        }

        public string SelectedConversionName
        {
            get { return selectedConversionName; }
            set
            {
                selectedConversionName = value;

                OnPropertyChanged("SelectedConversionName");

            }
        }

        /// <summary>
        /// Stores the chosen conversion and mirrors it onto the product.
        /// </summary>
        public ConversionMapping SelectedConversion
        {
            get { return selectedConversion; }

            set
            {
                selectedConversion = value;

                // A nonzero Id sets it on the product and clears IsPriceEditApplied. A null value
                // also takes this branch, because value?.Id is null and null != 0 is true.
                if (value?.Id != 0)
                {

                    (this.Model.Product as Evvevo.POS.CoreHelper.DataBase.Models.Product).SelectedConversion =
                        value;
                    (this.Model.Product as Evvevo.POS.CoreHelper.DataBase.Models.Product).IsPriceEditApplied = false;
                    // An Id of 0 clears the product's conversion instead, so it acts as the "no
                    // conversion" entry.
                    ConversionNoteVisibility = Visibility.Visible;
                }
                else if (value.Id == 0)
                {
                    (this.Model.Product as Evvevo.POS.CoreHelper.DataBase.Models.Product).SelectedConversion = null;
                    ConversionNoteVisibility = Visibility.Collapsed;
                }


                OnPropertyChanged("SelectedConversion");

            }
        }

        /// <summary>
        /// Error text shown when the entered volume discount exceeds its limit.
        /// </summary>
        public string ValidationMessagevolumeDiscount
        {
            get { return volumeDiscountValidationMessage; }
            set
            {
                volumeDiscountValidationMessage = value;

                OnPropertyChanged("ValidationMessagevolumeDiscount");

            }
        }

        /// <summary>
        /// Hint text showing the current volume discount limit, either as a percentage or as a
        /// currency amount.
        /// </summary>
        public string MaxVolumeDiscountInfoMessage
        {
            get { return maxVolumeDiscountInfoMessage; }
            set
            {
                maxVolumeDiscountInfoMessage = value;

                OnPropertyChanged("MaxVolumeDiscountInfoMessage");

            }
        }

        /// <summary>
        /// Visibility of the volume discount error message, set Visible on an over-limit entry and
        /// Collapsed on a valid one.
        /// </summary>
        public Visibility IsValidMessageForVolumeDiscount
        {
            get { return isValidMessageForVolumeDiscount; }
            set
            {
                isValidMessageForVolumeDiscount = value;

                OnPropertyChanged("IsValidMessageForVolumeDiscount");

            }
        }

        public Visibility ShowVolumeDiscountVisibility
        {
            get { return showVolumeDiscountVisibility; }
            set
            {
                showVolumeDiscountVisibility = value;
                OnPropertyChanged("ShowVolumeDiscountVisibility");
            }
        }

        public bool IsVolumnDiscountAvailable
        {
            get { return isVolumnDiscountAvailable; }
            set
            {
                isVolumnDiscountAvailable = value;

                OnPropertyChanged("IsVolumnDiscountAvailable");

            }
        }

        /// <summary>
        /// Unit symbol shown beside the volume discount input: "%" or the configured currency.
        /// </summary>
        public string BillDiscountModeContent
        {
            get { return billDiscountModeContent; }
            set { billDiscountModeContent = value; OnPropertyChanged("BillDiscountModeContent"); }
        }

        /// <summary>
        /// Setting true switches the mode to Percentage with a "%" symbol. Setting false leaves the
        /// mode alone and relies on the companion amount flag being set true.
        /// </summary>
        public bool IsPercentageForVolumeDiscount
        {
            get { return isPercentageForVolumeDiscount; }
            set
            {
                isPercentageForVolumeDiscount = value;

                if (value)
                {
                    BillDiscountModeForVolumeDiscount = DiscountMode.Percentage;
                    BillDiscountModeContent = "%";
                }

                OnPropertyChanged("IsPercentageForVolumeDiscount");
                // Reassigning the stored text runs the UIVolumeDiscount setter again, so the limit
                // message and validity are recomputed for the new mode.
                UIVolumeDiscount = uiVolumeDiscount;
            }
        }

        /// <summary>
        /// Writes the mode name onto Product.DiscountMode. The special-offer mode setter writes the
        /// same product field, so whichever is set last wins.
        /// </summary>
        public DiscountMode BillDiscountModeForVolumeDiscount
        {
            get { return billDiscountModeForVolumeDiscount; }
            set { billDiscountModeForVolumeDiscount = value;

                (Model.Product as Product).DiscountMode = value.ToString();
                OnPropertyChanged("BillDiscountModeForVolumeDiscount"); }
        }

        public bool IsAmountForVolumeDiscount
        {
            get { return isAmountForVolumeDiscount; }
            set
            {
                isAmountForVolumeDiscount = value;

                if (value)
                {
                    BillDiscountModeForVolumeDiscount = DiscountMode.Amount;
                    // In amount mode the symbol is the currency from the config file.
                    BillDiscountModeContent = ConfigFileResolver.ConfigInfo.Currency;

                }

                OnPropertyChanged("IsAmountForVolumeDiscount");
                UIVolumeDiscount = uiVolumeDiscount;
            }
        }

        /// <summary>
        /// Takes the raw text from the discount box. Empty text stores zero on the product. A lone
        /// "." is held as an unfinished entry. Text with no '-', at most one '.', and passing
        /// CheckDigits is parsed and checked against the limit. Any other text is not stored, but
        /// the property change still fires, so the box returns to the previous value.
        /// </summary>
        public string UIVolumeDiscount
        {
            get { return uiVolumeDiscount; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    uiVolumeDiscount = value;
                    (Model.Product as Product).ItemDiscountAmountPerLitre = 0;
                    if (IsPercentageForVolumeDiscount)
                    {
                        MaxVolumeDiscountInfoMessage = Resources.Max + ": " + maxVolumeDisCount.ToString() +
                                           "%)";
                    }
                    else if (IsAmountForVolumeDiscount)
                    {
                        Product product = (Product)Model.Product;
                        // Limit per unit volume in amount mode. For example, Total 500,
                        // TotalVolume 20 and maxVolumeDisCount 10 give 500 / 20 * 10 / 100 = 2.5.
                        // A TotalVolume of zero or less divides by 1, which makes the cap 10% of
                        // Total.
                        double maxTotal =(product.Total/ (product.TotalVolume > 0  ? product.TotalVolume : 1)) * maxVolumeDisCount /100;

                        MaxVolumeDiscountInfoMessage = Resources.Max + ": " + DoubleHelper
                                                           .RoundedStringWithCurrency(maxTotal);
                    }

                }
                else if (value == ".")
                {
                    // Lets the user start typing a decimal. The product value is left as it was,
                    // and IsVolumeDiscountValidParameters reports this text as invalid.
                    uiVolumeDiscount = value;
                }
                else if (!value.Contains("-") && value.Count(x => x == '.') <= 1 &&
                         StringHelper.CheckDigits(value))
                {
                    uiVolumeDiscount = value;

                    // Computes the same per-unit cap as the empty branch above, so the hint can be
                    // refreshed before the value is checked.
                    double convertedValue = DoubleHelper.ConvertDouble(value);
                    Product product = (Product)Model.Product;
                    double maxTotal =(product.Total/ (product.TotalVolume > 0  ? product.TotalVolume : 1)) * maxVolumeDisCount /100;
                    if (IsPercentageForVolumeDiscount)
                    {
                        MaxVolumeDiscountInfoMessage = Resources.Max + ": " + maxVolumeDisCount.ToString() + "%)";
                    }
                    else if (IsAmountForVolumeDiscount)
                    {
                        MaxVolumeDiscountInfoMessage = Resources.Max + ": " + DoubleHelper
                                                           .RoundedStringWithCurrency(maxTotal);
                    }

                    // In percentage mode the parsed value is compared straight against
                    // maxVolumeDisCount, so 12 against a limit of 10 shows the error. The
                    // product's amount is not updated and keeps its earlier value.
                    if (IsPercentageForVolumeDiscount && convertedValue > maxVolumeDisCount)
                    {

                        IsValidMessageForVolumeDiscount = Visibility.Visible;
                        ValidationMessagevolumeDiscount = Resources.Discount_Validation_Msg +
                                                          maxVolumeDisCount.ToString() + "%)";

                        MaxVolumeDiscountInfoMessage = Resources.Max + ": " + maxVolumeDisCount.ToString() + "%)";

                    }

                    else if (IsAmountForVolumeDiscount && convertedValue > maxTotal)
                    {
                        // In amount mode the value is compared against the per-unit cap, so 3
                        // against the 2.5 from the example above is rejected.
                        IsValidMessageForVolumeDiscount = Visibility.Visible;
                        ValidationMessagevolumeDiscount = Resources.DiscountAmt_ValidationMsg +
                                                          DoubleHelper
                                                              .RoundedStringWithCurrency(maxTotal);
                        MaxVolumeDiscountInfoMessage = Resources.Max + ": " + maxVolumeDisCount.ToString() +
                                                      "%)";
                    }

                    else if (convertedValue >= 0)
                    {
                        // Any value within the limit is accepted here, because the digit check
                        // already rules out a minus sign. It is stored as the product's
                        // ItemDiscountAmountPerLitre and the error message is hidden.
                        uiVolumeDiscount = value;
                        (Model.Product as Product).ItemDiscountAmountPerLitre =
                            DoubleHelper.ConvertDouble(value);
                        IsValidMessageForVolumeDiscount = Visibility.Collapsed;
                        ValidationMessagevolumeDiscount = string.Empty;
                    }

                    else if (convertedValue == 0 || convertedValue == 0)
                    {
                        uiVolumeDiscount = value;

                        (Model.Product as Product).ItemDiscountAmountPerLitre = 0;

                        IsValidMessageForVolumeDiscount = Visibility.Collapsed;
                        ValidationMessagevolumeDiscount = string.Empty;
                    }
                }
                // Runs on every edit, including rejected ones, so the validity flag and the
                // overall validity always follow the stored text.
                SetVolumeDiscountValidParameters();
                SetInternalValidParameters();
                OnPropertyChanged("UIVolumeDiscount");
            }
        }

        /// <summary>
        /// Cached result of IsVolumeDiscountValidParameters. It raises no change notification.
        /// </summary>
        public bool IsVolumeDiscountValid { get; set; }

        /// <summary>
        /// This method is used to set volume discount valid parameters for volume discount.
        /// </summary>
        public void SetVolumeDiscountValidParameters()
        {
            IsVolumeDiscountValid = IsVolumeDiscountValidParameters();
        }

        /// <summary>
        /// This method is used to check the volume discount valid parameters for volume discount.
        /// </summary>
        public bool IsVolumeDiscountValidParameters()
        {
            // Re-runs the setter's checks on the stored text without touching messages or the
            // product. It returns false only for a lone "." or an over-limit value. It returns
            // true when the volume discount is unavailable, the text is empty, or the text fails
            // the format test.
            if (IsVolumnDiscountAvailable)
            {
                if (string.IsNullOrEmpty(uiVolumeDiscount))
                {
                    return true;
                }

                if (uiVolumeDiscount == ".")
                {
                    return false;
                }

                // Text that fails this format test falls through to the final return true.
                if (!uiVolumeDiscount.Contains("-") && uiVolumeDiscount.Count(x => x == '.') <= 1 &&
                    StringHelper.CheckDigits(uiVolumeDiscount))
                {
                    double convertedValue = DoubleHelper.ConvertDouble(uiVolumeDiscount);
                    Product product = (Product)Model.Product;
                    // Same per-unit cap as in the UIVolumeDiscount setter, so both give the same
                    // verdict.
                    double maxTotal =(product.Total/ (product.TotalVolume > 0  ? product.TotalVolume : 1)) * maxVolumeDisCount /100;

                    if (IsPercentageForVolumeDiscount && convertedValue > maxVolumeDisCount)
                    {
                        return false;
                    }

                    else if (IsAmountForVolumeDiscount && convertedValue > maxTotal)
                    {
                        return false;
                    }

                    else if (convertedValue >= 0)
                    {
                        return true;
                    }

                    else if (convertedValue == 0 || convertedValue == 0)
                    {
                        return true;
                    }
                }
            }
            return true;
        }

        public bool ShowPercentageOptionForVolumeDiscount
        {
            get { return showPercentageOptionForVolumeDiscount; }
            set
            {
                showPercentageOptionForVolumeDiscount = value;
                OnPropertyChanged("ShowPercentageOptionForVolumeDiscount");
            }
        }

        public bool ShowAmountOptionForVolumeDiscount
        {
            get { return showAmountOptionForVolumeDiscount; }
            set
            {
                showAmountOptionForVolumeDiscount = value;
                OnPropertyChanged("ShowAmountOptionForVolumeDiscount");
            }
        }

        /// <summary>
        /// Returns the smaller of the user's bill-level setting and the product's
        /// MaxItemDiscountPercentage. Sales orders read ORDER_MAXDISC and other carts read MAXDISC,
        /// with 100 passed as the first argument to the lookup. For example, a setting of 15 and a
        /// product value of 20 give 15, and on a tie the product value is returned.
        /// </summary>
        private double GetMaxDiscountPercentageForVolumeDiscount()
        {
            double maxDiscountPercentage = 100;
            double billMaxLimit = Model.CartType == CartType.SalesOrder ? AppSettings.WebReporter.GetUserDoubleValues(maxDiscountPercentage, "ORDER_MAXDISC") : AppSettings.WebReporter.GetUserDoubleValues(maxDiscountPercentage, "MAXDISC");
            if (billMaxLimit < (Model.Product as Product).MaxItemDiscountPercentage)
            {
                maxDiscountPercentage = billMaxLimit;
            }
            else
            {
                maxDiscountPercentage = (Model.Product as Product).MaxItemDiscountPercentage;
            }
            return maxDiscountPercentage;
        }

        /// <summary>
        /// This method is used to switch the discount type for volume discount dynamically.
        /// </summary>
        private void SwitchVolumeDiscountType(string value)
        {
            // An exact "Amount" selects amount mode, and any other string, including null, selects
            // percentage. The flag set to true goes first so its setter assigns the mode. The
            // false flag's setter then leaves the mode unchanged, and each setter re-checks the
            // text.
            if (value == "Amount")
            {
                IsAmountForVolumeDiscount = true;
                IsPercentageForVolumeDiscount = false;
            }
            else
            {
                IsPercentageForVolumeDiscount = true;
                IsAmountForVolumeDiscount = false;
            }
        }

        /// <summary>
        /// This method is used to execute Disease search 
        /// </summary>
        private void ExecuteDiseaseSearch(object result)
        {
            // The command parameter is the LiveSearchTextBox itself. Its template part
            // PART_ListBox supplies the selected DiseaseMaster. A null selection passes on to
            // AssignInsuranceClaimDisease, which ignores it.
            if (result == null) return;
            DiseaseMaster selectedDisease = (((result as LiveSearchTextBox).Template.FindName("PART_ListBox", (result as LiveSearchTextBox)) as ListBox).
                SelectedItem as DiseaseMaster);
            // The "0" placeholder from DiseaseSearchValues is not a real disease, so selecting it
            // changes nothing.
            if (selectedDisease != null && selectedDisease.DiseaseId == "0")
            {
                return;
            }
            AssignInsuranceClaimDisease(selectedDisease);
        }

        /// <summary>
        /// This method is used to assign the selected insurance claim disease to the product.
        /// </summary>
        private void AssignInsuranceClaimDisease(DiseaseMaster currentInsuranceClaimDisease)
        {
            // A null disease leaves everything unchanged. Otherwise it copies the name and
            // DiseasePk onto ProductProperty and the id onto CurrentProduct. It then replaces the
            // tag list with that single name and swaps the search box for the selected-disease
            // display.
            if (currentInsuranceClaimDisease != null)
            {
                CurrentInsuranceClaimDisease = currentInsuranceClaimDisease;
                if (CurrentInsuranceClaimDisease != null)
                {
                    (Model?.Product as Product).ProductProperty.DiseaseName = CurrentInsuranceClaimDisease.DiseaseName;
                    CurrentProduct.DiseaseId = CurrentInsuranceClaimDisease.DiseaseId;
                    (Model?.Product as Product).ProductProperty.DiseasePk = CurrentInsuranceClaimDisease.DiseasePk;
                }
                // Clearing before adding keeps at most one disease tag.
                DiseaseTagItems.Clear();
                DiseaseTagItems.Add(CurrentInsuranceClaimDisease.DiseaseName);
                SelectedDisease = CurrentInsuranceClaimDisease.DiseaseName;
                // The " | " prefix lets the id be shown as a suffix next to the disease name.
                SelectedDiseaseId = " | "+CurrentInsuranceClaimDisease.DiseaseId;
                // A disease whose DiseaseName is null leaves SelectedDisease null, so the search
                // box stays visible.
                if(SelectedDisease != null)
                {
                    SelectedDiseaseVisibility = Visibility.Visible;
                    LiveSearchDiseaseTextBoxVisibility = Visibility.Collapsed;
                }
                else
                {
                    SelectedDiseaseVisibility = Visibility.Collapsed;
                    LiveSearchDiseaseTextBoxVisibility = Visibility.Visible;
                }
                // Revalidates because attaching a disease can change whether the line item is
                // complete.
                SetInternalValidParameters();
            }
        }

        /// <summary>
        /// This method is used to remove disease
        /// </summary>
        private void DiseaseRemove(object result)
        {            
            (Model?.Product as Product).ProductProperty.DiseaseName = null;
            (Model?.Product as Product).DiseaseId = null;
            (Model?.Product as Product).ProductProperty.DiseasePk = 0;
            // Undoes AssignInsuranceClaimDisease after clearing the product's name, id and
            // DiseasePk (set to 0): it shows the search box again, marks the salesman field as
            // mandatory, empties the tag and display strings, and revalidates.
            SelectedDiseaseVisibility = Visibility.Collapsed;
            LiveSearchDiseaseTextBoxVisibility = Visibility.Visible;
            IsSalesManMandatory = Visibility.Visible;
            DiseaseTagItems.Clear();
            SelectedDisease = string.Empty;
            SelectedDiseaseId = string.Empty;
            SetInternalValidParameters();
        }


        #endregion Conversion

        #region SpecialOffer

        /// <summary>
        /// Error text for a special-offer discount over its limit.
        /// </summary>
        public string SpecialOfferValidationMessage
        {
            get { return specialOfferValidationMessage; }
            set
            {
                specialOfferValidationMessage = value;

                OnPropertyChanged("SpecialOfferValidationMessage");

            }
        }

        /// <summary>
        /// Hint text showing the special-offer discount limit.
        /// </summary>
        public string MaxSpecialOfferDiscountInfoMessage
        {
            get { return maxSpecialOfferDiscountInfoMessage; }
            set
            {
                maxSpecialOfferDiscountInfoMessage = value;

                OnPropertyChanged("MaxSpecialOfferDiscountInfoMessage");

            }
        }
        /// <summary>
        /// Visibility of the special-offer error message.
        /// </summary>
        public Visibility IsValidMessageForSpecialOffer
        {
            get { return isValidMessageForSpecialOffer; }
            set
            {
                isValidMessageForSpecialOffer = value;

                OnPropertyChanged("IsValidMessageForSpecialOffer");

            }
        }

        public Visibility ShowSpecialOfferVisibility
        {
            get { return showSpecialOfferVisibility; }
            set
            {
                showSpecialOfferVisibility = value;
                OnPropertyChanged("ShowSpecialOfferVisibility");
            }
        }

        public bool IsSpecialOfferAvailable
        {
            get { return isSpecialOfferAvailable; }
            set
            {
                isSpecialOfferAvailable = value;

                OnPropertyChanged("IsSpecialOfferAvailable");

            }
        }

        /// <summary>
        /// Unit symbol shown beside the special-offer input: "%" or the configured currency.
        /// </summary>
        public string BillDiscountModeContentForSpecialOffer
        {
            get { return billDiscountModeContentForSpecialOffer; }
            set
            {
                billDiscountModeContentForSpecialOffer = value;
                OnPropertyChanged("BillDiscountModeContentForSpecialOffer");
            }
        }

        /// <summary>
        /// Works like IsPercentageForVolumeDiscount but for the special offer. Setting true selects
        /// Percentage mode with "%", and false leaves the mode as it is.
        /// </summary>
        public bool IsPercentageForSpecialOffer
        {
            get { return isPercentageForSpecialOffer; }
            set
            {
                isPercentageForSpecialOffer = value;

                if (value)
                {
                    BillDiscountModeForSpecialOffer = DiscountMode.Percentage;
                    BillDiscountModeContentForSpecialOffer = "%";
                }

                OnPropertyChanged("IsPercentageForSpecialOffer");
                // Reassigning the stored special-offer text runs its setter again, so the text is
                // re-checked under the new mode.
                UISpecialOfferDiscount = uiSpecialOfferDiscount;
            }
        }

        /// <summary>
        /// Writes to the same Product.DiscountMode field as BillDiscountModeForVolumeDiscount.
        /// </summary>
        public DiscountMode BillDiscountModeForSpecialOffer
        {
            get { return billDiscountModeForSpecialOffer; }
            set { billDiscountModeForSpecialOffer = value;
                
                (Model.Product as Product).DiscountMode = value.ToString();
                OnPropertyChanged("BillDiscountModeForSpecialOffer"); }
        }

        /// <summary>
        /// Setting true selects Amount mode with the config currency as the symbol, then re-checks
        /// the stored special-offer text.
        /// </summary>
        public bool IsAmountForSpecialOffer
        {
            get { return isAmountForSpecialOffer; }
            set
            {
                isAmountForSpecialOffer = value;

                if (value)
                {
                    BillDiscountModeForSpecialOffer = DiscountMode.Amount;
                    BillDiscountModeContentForSpecialOffer = ConfigFileResolver.ConfigInfo.Currency;

                }

                OnPropertyChanged("IsAmountForSpecialOffer");
                UISpecialOfferDiscount = uiSpecialOfferDiscount;
            }
        }
        #endregion SpecialOffer

    }
}
