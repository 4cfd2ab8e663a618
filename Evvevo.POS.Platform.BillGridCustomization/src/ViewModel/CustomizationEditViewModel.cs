/*
 * Backs the popup that edits a single bill line item. The constructor reads the parent grid view
 * model's line-item edit data, the cart type and the app configuration once, and turns them into
 * bindable text and Visibility flags for serial numbers, matrix details, the item image, the
 * delete button and the rate history area. Commands are created lazily. Their handlers either flip
 * those flags or call back into the parent model, which holds the sale history data, the selected
 * bill item and the cart. Showing rate history first awaits the parent's SetSaleHistoryValues,
 * then copies its list and works out which dropdown and columns to show. Deleting goes through the
 * OK/Cancel base's validation, which also requires AreParametersOk on the edited model, and may
 * first need password authentication to enable the button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.CoreHelper.DataBase;
using Evvevo.POS.Platform.BillGridCustomization.Helpers;
using Evvevo.POS.Platform.BillGridCustomization.View;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DataAccess.Helpers;
using System.Windows.Controls;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Domain.Interfaces;
using System.Globalization;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Exceptions;
using MethodBase = System.Reflection.MethodBase;

namespace Evvevo.POS.Platform.BillGridCustomization.ViewModel
{
    /// <summary>
    /// The base receives the wrapped model, and the constructor also stores it in Content.
    /// CanValidate and GetAllDynamicShortcuts read Content.Model, so the wrapper passed in must
    /// carry a model.
    /// </summary>
    public class CustomizationEditViewModel : OkCancelViewModel<ViewModelBase<BillGridCustomizationBase>>
    {
        private bool isEnableBillGridCustomizationBase = false;
        private BitmapImage userImage;
        private ICommand deleteCommand;
        private ICommand passwordAuthClickCommand;
        private Visibility deleteButtonVisibility = Visibility.Collapsed;
        private Visibility matrixDetailsVisibility = Visibility.Collapsed;
        protected bool dialogResultSet = false;
        private double lineItemPopupHeight;
        private string serialNumber1;
        private string serialNumber2;
        private string serialNumber3;
        private string serialNumber4;
        private string serialNumber5;
        /// <summary>
        /// This text is shown until the constructor replaces it, which happens only for invoice
        /// carts. Every other cart type keeps this default.
        /// </summary>
        private string uiPriceForRateHistory = "0.00";
        /// <summary>
        /// Controls the whole serial number section. Each of the five numbered fields below
        /// controls the row for one serial slot.
        /// </summary>
        private Visibility serialNumberVisibility = Visibility.Collapsed;
        private Visibility serialNumberVisibility1 = Visibility.Collapsed;
        private Visibility serialNumberVisibility2 = Visibility.Collapsed;
        private Visibility serialNumberVisibility3 = Visibility.Collapsed;
        private Visibility serialNumberVisibility4 = Visibility.Collapsed;
        private Visibility serialNumberVisibility5 = Visibility.Collapsed;
        private string matrixDetails;
        private bool isDeleteButtonEnabled = true;
        private Visibility deletePwdAuthVisibility = Visibility.Collapsed;
        private Visibility footerVisibility = Visibility.Visible;
        private Visibility rateHistoryFooterVisibility = Visibility.Collapsed;
        /// <summary>
        /// This list is passed in through the constructor and may be null, because the parameter
        /// defaults to null.
        /// </summary>
        private List<ViewModelBase<BillGridCustomizationBase>> models;
        private Thickness lineItemScrollMargin;
        private Visibility rateHistoryDropDownVisibility = Visibility.Collapsed;
        private Visibility itemNameVisibilityWithoutRateHistoryVisibility = Visibility.Collapsed;
        /// <summary>
        /// Holds the column layout most recently returned by the base product in
        /// SetRateHistoryColumnsVisibility. It stays null until that method has run.
        /// </summary>
        private SaleHistoryVisibility saleHistoryVisibility { get; set; }
        private Product selectedItem;
        private bool showRateHistoryFlag;
        private string uiPriceSaleHistory;
        private string uiMRP;
        private Product selectedProduct;
        private Customer selectedCustomer;
        private List<SaleHistory> saleHistoryListView;
        private ICommand showSalesHistoryCommand;
        private ICommand hideSalesHistoryCommand;
        private ICommand backToFormRateHistoryCommand;
        private ICommand showMoreRateHistoryCommand;
        private ICommand rateEditSalesHistoryCommand;
        private Visibility customerVisibility = Visibility.Collapsed;
        private Visibility invoiceNumberVisibility = Visibility.Collapsed;
        private Visibility invoiceDateVisibility = Visibility.Collapsed;
        private Visibility skuNoVisibility = Visibility.Collapsed;
        private Visibility quantityVisibility = Visibility.Collapsed;
        private Visibility saleHistoryfreeQuantityVisibility = Visibility.Collapsed;
        private Visibility priceVisibility = Visibility.Collapsed;
        private Visibility mrpVisibility = Visibility.Collapsed;
        private Visibility idVisibility = Visibility.Collapsed;
        private Visibility billNoVisibility = Visibility.Collapsed;
        private Visibility landingVisibility = Visibility.Collapsed;
        private Visibility billDateVisibility = Visibility.Collapsed;
        /// <summary>
        /// The show and hide buttons start in opposite states. Every handler in this class that
        /// changes one of them sets the other to the opposite value.
        /// </summary>
        private Visibility showSalesHistoryVisibility = Visibility.Visible;
        private Visibility hideSalesHistoryVisibility = Visibility.Collapsed;
        private Visibility rateHistoryFeatureVisibility = Visibility.Collapsed;
        private Visibility emptyRateHistoryVisibility = Visibility.Collapsed;
        /// <summary>
        /// The sale history grid starts visible. No method in this class changes it.
        /// </summary>
        private Visibility saleHistoryDataGridVisibility = Visibility.Visible;
        /// <summary>
        /// These two track whether the rate history dropdown or the empty-history message is shown.
        /// SetVisibilityForRateHistoryElements sets both.
        /// </summary>
        private Visibility noDropdownVisibility = Visibility.Collapsed;
        private Visibility dropdownVisibility = Visibility.Collapsed;

        /// <summary>
        /// The constructor reads ParentModel.SelectedBillItem and ParentModel.SalesToClientBridge
        /// without null checks, so a parent must be supplied even though other reads use the
        /// null-conditional operator.
        /// </summary>
        public BillGridCustomizationViewModel ParentModel { get; set; }
        /// <summary>
        /// This is set once in the constructor from a bool. As an auto-property it raises no change
        /// notification, so later assignments are not seen by bindings.
        /// </summary>
        public Visibility IsVirtualKeyBoardRequired { get; set; }
        public BillGridCustomEdit BillGridCustomEditView { get; set; }

        public List<ViewModelBase<BillGridCustomizationBase>> Models
        {
            get { return models; }
            set
            {
                models = value;
                OnPropertyChanged(nameof(Models));
            }
        }

        public Product SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                OnPropertyChanged(nameof(SelectedItem));
            }
        }

        public Thickness LineItemScrollMargin
        {
            get
            {
                return lineItemScrollMargin;
            }
            set
            {
                lineItemScrollMargin = value;
                OnPropertyChanged(nameof(LineItemScrollMargin));
            }
        }

        /// <summary>
        /// Each command is built on first read and cached in its backing field, so every later
        /// binding gets the same RelayCommand instance.
        /// </summary>
        public ICommand ShowSalesHistoryCommand
        {
            get { return showSalesHistoryCommand ?? (showSalesHistoryCommand = new RelayCommand(ShowSalesHistoryAction)); }
        }

        public ICommand HideSalesHistoryCommand
        {
            get { return hideSalesHistoryCommand ?? (hideSalesHistoryCommand = new RelayCommand(HideSalesHistoryAction)); }
        }

        public ICommand ShowMoreRateHistoryCommand
        {
            get { return showMoreRateHistoryCommand ?? (showMoreRateHistoryCommand = new RelayCommand(ShowMoreRateHistoryAction)); }
        }

        public ICommand BackToFormRateHistoryCommand
        {
            get { return backToFormRateHistoryCommand ?? (backToFormRateHistoryCommand = new RelayCommand(BackToFormRateHistoryAction)); }
        }

        public ICommand RateEditSalesHistoryCommand
        {
            get { return rateEditSalesHistoryCommand ?? (rateEditSalesHistoryCommand = new RelayCommand(RateEditSalesHistoryAction)); }
        }

        /// <summary>
        /// The command parameter is the popup Window. ItemDelete passes it on to Validate, which
        /// uses it to close the dialog.
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                return deleteCommand ??
                (deleteCommand = new RelayCommand<Window>(ItemDelete));
            }
        }

        public ICommand PasswordAuthClickCommand
        {
            get
            {
                return passwordAuthClickCommand ??
                (passwordAuthClickCommand = new RelayCommand(PasswordAuthenticationAction));
            }
        }
        /// <summary>
        /// This is async void with ConfigureAwait(true), so the property updates after the await
        /// run back on the UI thread. The tag sent here is the same one the constructor looks up to
        /// decide whether a password is needed.
        /// </summary>
        public async void PasswordAuthenticationAction()
        {
            var operationResult = await ParentModel.SalesToClientBridge.PerformPasswordAuthentication("ALWITMDEL", CancellationToken.None).ConfigureAwait(true);

            // An error result that carries no InternalException falls through to the next test
            // instead of showing an error.
            if (operationResult.HasError && operationResult.InternalException != null)
            {
                ShowException.ShowError(operationResult.InternalException, Resources.AuthenticationRequired);
                return;
            }
            else if (operationResult.Result == PasswordAuthenticationResult.AuthenticationSuccess || operationResult.Result == PasswordAuthenticationResult.ConfigurationDisabled)
            {
                IsDeleteButtonEnabled = true;
                DeletePwdAuthVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The image is loaded only when the line item has a remote or a local image URL. Otherwise
        /// any earlier image is cleared so the previous item's picture does not linger.
        /// </summary>
        public void AssignUserImage(BillGridCustomizationBase model)
        {
            if (ParentModel?.LineItemEdit?.ImageUrl != null || ParentModel?.LineItemEdit?.ImageLocalUrl != null)
            {
                // The `as` cast hands on null when the model's SyncEngine is not of this type, and
                // also when model is null.
                UserImage = ImageSourcHelper.GetBitmapImage(ParentModel.LineItemEdit, model?.SyncEngine as SyncEngine.Helpers.SyncEngine);


            }
            else
            {
                UserImage = null;
            }
        }

        public BitmapImage UserImage
        {
            get
            {
                return userImage;
            }
            set
            {
                userImage = value;
                OnPropertyChanged(nameof(UserImage));
            }
        }

        /// <summary>
        /// Visibility of Delete button
        /// </summary>
        public Visibility DeleteButtonVisibility
        {
            get
            {
                return deleteButtonVisibility;
            }
            set
            {
                deleteButtonVisibility = value;
                OnPropertyChanged(nameof(DeleteButtonVisibility));
            }
        }

        /// <summary>
        /// Visibility of MatrixDetails
        /// </summary>
        public Visibility MatrixDetailsVisibility
        {
            get
            {
                return matrixDetailsVisibility;
            }
            set
            {
                matrixDetailsVisibility = value;
                OnPropertyChanged(nameof(MatrixDetailsVisibility));
            }
        }
        /// <summary>
        /// A bindable flag that starts false.
        /// </summary>
        public bool IsEnableBillGridCustomizationBase
        {
            get { return isEnableBillGridCustomizationBase; }
            set
            {
                isEnableBillGridCustomizationBase = value;
                OnPropertyChanged(nameof(IsEnableBillGridCustomizationBase));
            }
        }
        /// <summary>
        /// The matrix details for item
        /// </summary>
        public string MatrixDetails
        {
            get { return matrixDetails; }
            set
            {
                matrixDetails = value;
                OnPropertyChanged(nameof(MatrixDetails));
            }
        }

        public string SerialNumber1
        {
            get { return serialNumber1; }
            set
            {
                serialNumber1 = value;
                OnPropertyChanged(nameof(SerialNumber1));

            }
        }

        public string SerialNumber2
        {
            get { return serialNumber2; }
            set
            {
                serialNumber2 = value;
                OnPropertyChanged(nameof(SerialNumber2));


            }
        }

        public string SerialNumber3
        {
            get { return serialNumber3; }
            set
            {
                serialNumber3 = value;
                OnPropertyChanged(nameof(SerialNumber3));

            }
        }

        public string SerialNumber4
        {
            get { return serialNumber4; }
            set
            {
                serialNumber4 = value;
                OnPropertyChanged(nameof(SerialNumber4));


            }
        }

        public string SerialNumber5
        {
            get { return serialNumber5; }
            set
            {
                serialNumber5 = value;
                OnPropertyChanged(nameof(SerialNumber5));


            }
        }
        /// <summary>
        /// The constructor fills this once from CalculateScrollHeight in the app settings.
        /// </summary>
        public double LineItemPopupHeight
        {
            get { return lineItemPopupHeight; }
            set
            {
                lineItemPopupHeight = value;
                OnPropertyChanged(nameof(LineItemPopupHeight));
            }
        }
        /// <summary>
        /// Visible only when the line item's ProductType is exactly "Serialized" and it has a
        /// serial number object.
        /// </summary>
        public Visibility SerialNumberVisibility
        {
            get
            {
                return serialNumberVisibility;
            }
            set
            {
                serialNumberVisibility = value;
                OnPropertyChanged(nameof(SerialNumberVisibility));
            }
        }

        public Visibility SerialNumberVisibility1
        {
            get
            {
                return serialNumberVisibility1;
            }
            set
            {
                serialNumberVisibility1 = value;
                OnPropertyChanged(nameof(SerialNumberVisibility1));
            }
        }
        public Visibility SerialNumberVisibility2
        {
            get
            {
                return serialNumberVisibility2;
            }
            set
            {
                serialNumberVisibility2 = value;
                OnPropertyChanged(nameof(SerialNumberVisibility2));
            }
        }
        public Visibility SerialNumberVisibility3
        {
            get
            {
                return serialNumberVisibility3;
            }
            set
            {
                serialNumberVisibility3 = value;
                OnPropertyChanged(nameof(SerialNumberVisibility3));
            }
        }
        public Visibility SerialNumberVisibility4
        {
            get
            {
                return serialNumberVisibility4;
            }
            set
            {
                serialNumberVisibility4 = value;
                OnPropertyChanged(nameof(SerialNumberVisibility4));
            }
        }
        public Visibility SerialNumberVisibility5
        {
            get
            {
                return serialNumberVisibility5;
            }
            set
            {
                serialNumberVisibility5 = value;
                OnPropertyChanged(nameof(SerialNumberVisibility5));
            }
        }
        /// <summary>
        /// Starts true. The constructor sets it false when deleting needs a password, and
        /// PasswordAuthenticationAction sets it back to true on success.
        /// </summary>
        public bool IsDeleteButtonEnabled
        {
            get
            {
                return isDeleteButtonEnabled;
            }
            set
            {
                isDeleteButtonEnabled = value;
                OnPropertyChanged(nameof(IsDeleteButtonEnabled));
            }
        }
        /// <summary>
        /// The password prompt is shown exactly while the delete button is disabled for
        /// authentication. Both are changed together in the constructor and in
        /// PasswordAuthenticationAction.
        /// </summary>
        public Visibility DeletePwdAuthVisibility
        {
            get
            {
                return deletePwdAuthVisibility;
            }
            set
            {
                deletePwdAuthVisibility = value;
                OnPropertyChanged(nameof(DeletePwdAuthVisibility));
            }
        }
        /// <summary>
        /// The normal footer and the rate history footer are toggled as an opposite pair by
        /// SetRateHistoryVisibilityToFalse and SetRateHistoryVisibilityToTrue.
        /// </summary>
        public Visibility FooterVisibility
        {
            get
            {
                return footerVisibility;
            }
            set
            {
                footerVisibility = value;
                OnPropertyChanged(nameof(FooterVisibility));
            }
        }
        public Visibility RateHistoryFooterVisibility
        {
            get
            {
                return rateHistoryFooterVisibility;
            }
            set
            {
                rateHistoryFooterVisibility = value;
                OnPropertyChanged(nameof(RateHistoryFooterVisibility));
            }
        }

        public Visibility RateHistoryDropDownVisibility
        {
            get { return rateHistoryDropDownVisibility; }
            set
            {
                rateHistoryDropDownVisibility = value;
                OnPropertyChanged(nameof(RateHistoryDropDownVisibility));
            }
        }

        public Visibility ItemNameVisibilityWithoutRateHistoryVisibility
        {
            get { return itemNameVisibilityWithoutRateHistoryVisibility; }
            set
            {
                itemNameVisibilityWithoutRateHistoryVisibility = value;
                OnPropertyChanged(nameof(ItemNameVisibilityWithoutRateHistoryVisibility));
            }
        }

        public Product SelectedProduct
        {
            get { return selectedProduct; }
            set
            {
                selectedProduct = value;
                OnPropertyChanged(nameof(SelectedProduct));
            }
        }

        public Customer SelectedCustomer
        {
            get { return selectedCustomer; }
            set
            {
                selectedCustomer = value;
                OnPropertyChanged(nameof(SelectedCustomer));
            }
        }

        /// <summary>
        /// The constructor sets this to the product's edited price, formatted with the invariant
        /// culture. It becomes null when no product is selected.
        /// </summary>
        public string UiPriceForRateHistory
        {
            get { return uiPriceForRateHistory; }
            set
            {
                uiPriceForRateHistory = value;
                OnPropertyChanged(nameof(UiPriceForRateHistory));
            }
        }

        public string UiMRP
        {
            get { return uiMRP; }
            set
            {
                uiMRP = value;
                OnPropertyChanged(nameof(UiMRP));
            }
        }


        public Visibility InvoiceNumberVisibility
        {
            get
            {
                return invoiceNumberVisibility;
            }
            set
            {
                invoiceNumberVisibility = value;
                OnPropertyChanged(nameof(InvoiceNumberVisibility));
            }
        }

        public Visibility InvoiceDateVisibility
        {
            get
            {
                return invoiceDateVisibility;
            }
            set
            {
                invoiceDateVisibility = value;
                OnPropertyChanged(nameof(InvoiceDateVisibility));
            }
        }

        public Visibility SkuNoVisibility
        {
            get
            {
                return skuNoVisibility;
            }
            set
            {
                skuNoVisibility = value;
                OnPropertyChanged(nameof(SkuNoVisibility));
            }
        }

        public Visibility QuantityVisibility
        {
            get
            {
                return quantityVisibility;
            }
            set
            {
                quantityVisibility = value;
                OnPropertyChanged(nameof(QuantityVisibility));
            }
        }

        public Visibility SaleHistoryFreeQuantityVisibility
        {
            get
            {
                return saleHistoryfreeQuantityVisibility;
            }
            set
            {
                saleHistoryfreeQuantityVisibility = value;
                OnPropertyChanged(nameof(SaleHistoryFreeQuantityVisibility));
            }
        }

        public Visibility PriceVisibility
        {
            get
            {
                return priceVisibility;
            }
            set
            {
                priceVisibility = value;
                OnPropertyChanged(nameof(PriceVisibility));
            }
        }

        public Visibility MrpVisibility
        {
            get
            {
                return mrpVisibility;
            }
            set
            {
                mrpVisibility = value;
                OnPropertyChanged(nameof(MrpVisibility));
            }
        }

        public Visibility IdVisibility
        {
            get
            {
                return idVisibility;
            }
            set
            {
                idVisibility = value;
                OnPropertyChanged(nameof(IdVisibility));
            }
        }

        public Visibility BillNoVisibility
        {
            get
            {
                return billNoVisibility;
            }
            set
            {
                billNoVisibility = value;
                OnPropertyChanged(nameof(BillNoVisibility));
            }
        }

        public Visibility LandingVisibility
        {
            get
            {
                return landingVisibility;
            }
            set
            {
                landingVisibility = value;
                OnPropertyChanged(nameof(LandingVisibility));
            }
        }

        public Visibility BillDateVisibility
        {
            get
            {
                return billDateVisibility;
            }
            set
            {
                billDateVisibility = value;
                OnPropertyChanged(nameof(BillDateVisibility));
            }
        }

        public Visibility ShowSalesHistoryVisibility
        {
            get
            {
                return showSalesHistoryVisibility;
            }
            set
            {
                showSalesHistoryVisibility = value;
                OnPropertyChanged(nameof(ShowSalesHistoryVisibility));
            }
        }

        public Visibility HideSalesHistoryVisibility
        {
            get
            {
                return hideSalesHistoryVisibility;
            }
            set
            {
                hideSalesHistoryVisibility = value;
                OnPropertyChanged(nameof(HideSalesHistoryVisibility));
            }
        }

        /// <summary>
        /// Set in the constructor for invoice carts only, from the ViewPreviousRates configuration
        /// switch.
        /// </summary>
        public Visibility RateHistoryFeatureVisibility
        {
            get { return rateHistoryFeatureVisibility; }
            set
            {
                rateHistoryFeatureVisibility = value;
                OnPropertyChanged(nameof(RateHistoryFeatureVisibility));
            }
        }

        public bool ShowRateHistoryFlag
        {
            get { return showRateHistoryFlag; }
            set
            {
                showRateHistoryFlag = value;
            }
        }

        public Visibility EmptyRateHistoryVisibility
        {
            get
            {
                return emptyRateHistoryVisibility;
            }
            set
            {
                emptyRateHistoryVisibility = value;
                OnPropertyChanged(nameof(EmptyRateHistoryVisibility));
            }
        }

        public Visibility NoDropdownVisibility
        {
            get { return noDropdownVisibility; }
            set
            {
                noDropdownVisibility = value;
                OnPropertyChanged(nameof(NoDropdownVisibility));
            }
        }

        public Visibility DropdownVisibility
        {
            get { return dropdownVisibility; }
            set
            {
                dropdownVisibility = value;
                OnPropertyChanged(nameof(DropdownVisibility));
            }
        }

        /// <summary>
        /// In this class it is assigned only by ShowSalesHistoryAction, which copies the list held
        /// by the parent's SaleHistoryViewModel. It stays null until that has run.
        /// </summary>
        public List<SaleHistory> SaleHistoryListView
        {
            get { return saleHistoryListView; }
            set
            {
                saleHistoryListView = value;
                OnPropertyChanged(nameof(SaleHistoryListView));
            }
        }




        /// <summary>
        /// Order matters. Serial strings must be filled before their row visibilities are derived,
        /// and showDeleteButton must be known before the password gate is checked. Content and
        /// ParentModel must be set before AssignUserImage and the invoice block read them.
        /// </summary>
        public CustomizationEditViewModel(Product selectedItem, ViewModelBase<BillGridCustomizationBase> model, BillGridCustomizationViewModel parentModel, bool isVirtualKeyBoardRequired, bool showProcessingType = true, List<ViewModelBase<BillGridCustomizationBase>> models = null, bool showRemoveFromCartButton = true)
            : base(model)
        {
            ParentModel = parentModel;
            Content = model;
            Models = models;
            SelectedItem = selectedItem;
            IsVirtualKeyBoardRequired = BoolHelper.ToVisibility(isVirtualKeyBoardRequired);
            // Example: ProductType "Serialized" with a serial object shows the section. Any other
            // product type, or a null serial object, collapses it.
            SerialNumberVisibility = ParentModel?.LineItemEdit?.ProductType == "Serialized" && ParentModel?.LineItemEdit?.SerialNumber != null ? Visibility.Visible : Visibility.Collapsed;
            MatrixDetails = ParentModel?.LineItemEdit?.MatrixDetailValue;
            MatrixDetailsVisibility = !string.IsNullOrEmpty(MatrixDetails) ? Visibility.Visible : Visibility.Collapsed;
            // The delete button needs every one of these: a selected bill item, both caller flags
            // true, a page that is not the sale return page, and an empty DoNumber. For instance,
            // an item whose DoNumber is "D1" hides the button.
            var showDeleteButton = ParentModel.SelectedBillItem != null && showRemoveFromCartButton && showProcessingType && !ParentModel.SalesToClientBridge.IsSaleReturnPage && string.IsNullOrEmpty(ParentModel.SelectedBillItem.DoNumber);
            DeleteButtonVisibility = showDeleteButton.ToVisibility();

            // The pattern match binds serialNumberDetail only when SerialNumber really is a
            // SerialNumberDetail. Otherwise the five strings stay null and every slot below stays
            // collapsed. Unlike the check above, this test accepts any non-null product type.
            if (ParentModel?.LineItemEdit?.ProductType != null && ParentModel?.LineItemEdit?.SerialNumber is SerialNumberDetail serialNumberDetail)
            {
                // Null slots are stored as empty strings, so the visibility tests below treat null
                // and empty the same way.
                SerialNumber1 = string.IsNullOrEmpty(serialNumberDetail.SerialNo1) ? string.Empty : serialNumberDetail.SerialNo1;
                SerialNumber2 = string.IsNullOrEmpty(serialNumberDetail.SerialNo2) ? string.Empty : serialNumberDetail.SerialNo2;
                SerialNumber3 = string.IsNullOrEmpty(serialNumberDetail.SerialNo3) ? string.Empty : serialNumberDetail.SerialNo3;
                SerialNumber4 = string.IsNullOrEmpty(serialNumberDetail.SerialNo4) ? string.Empty : serialNumberDetail.SerialNo4;
                SerialNumber5 = string.IsNullOrEmpty(serialNumberDetail.SerialNo5) ? string.Empty : serialNumberDetail.SerialNo5;
            }


            // Exactly one of these two is visible, depending on ViewPreviousRates.
            // SetVisibilityForRateHistoryElements later forces the plain item name back on when
            // there is no customer.
            RateHistoryDropDownVisibility = AppSettings.WebReporter.ConfigurationFactory.ViewPreviousRates ? Visibility.Visible : Visibility.Collapsed;
            ItemNameVisibilityWithoutRateHistoryVisibility = !AppSettings.WebReporter.ConfigurationFactory.ViewPreviousRates ? Visibility.Visible : Visibility.Collapsed;
            // Each slot is shown only when its string is non-empty. For example, serial numbers
            // "A1" and "B2" in slots 1 and 2 show two rows and collapse the other three.
            SerialNumberVisibility1 = !string.IsNullOrEmpty(SerialNumber1) ? Visibility.Visible : Visibility.Collapsed;
            SerialNumberVisibility2 = !string.IsNullOrEmpty(SerialNumber2) ? Visibility.Visible : Visibility.Collapsed;
            SerialNumberVisibility3 = !string.IsNullOrEmpty(SerialNumber3) ? Visibility.Visible : Visibility.Collapsed;
            SerialNumberVisibility4 = !string.IsNullOrEmpty(SerialNumber4) ? Visibility.Visible : Visibility.Collapsed;
            SerialNumberVisibility5 = !string.IsNullOrEmpty(SerialNumber5) ? Visibility.Visible : Visibility.Collapsed;

            LineItemPopupHeight = AppSettings.WebReporter.CalculateScrollHeight();

            // The password gate applies only to invoice and parked-bill carts where the delete
            // button is shown. It also needs a configuration entry for this tag to exist (`is { }`
            // binds it only when non-null), to have PasswordRequired set, and to have ConfigValue
            // exactly "1". If all hold, the button stays disabled until
            // PasswordAuthenticationAction succeeds.
            if ((ParentModel?.SalesToClientBridge?.CartSegment?.CartType == CartType.Invoice || ParentModel?.SalesToClientBridge?.CartSegment?.CartType == CartType.V1ParkBill) && showDeleteButton && AppSettings.WebReporter.ConfigurationFactory.UserConfiguration.FirstOrDefault(i => i.TagId == "ALWITMDEL") is { } allowItemDeleteConfiguration && allowItemDeleteConfiguration.PasswordRequired && allowItemDeleteConfiguration.ConfigValue == "1")
            {
                IsDeleteButtonEnabled = false;
                DeletePwdAuthVisibility = Visibility.Visible;
            }
            // model.Model is dereferenced here, so a null model wrapper throws at this point.
            AssignUserImage(model.Model);
            FooterVisibility = Visibility.Visible;
            // Rate history data is prepared only for invoice carts. For other cart types,
            // SelectedProduct and SelectedCustomer stay null, which later makes
            // SetVisibilityForRateHistoryElements fall back to the plain item name.
            if (ParentModel.SalesToClientBridge.CartSegment.CartType == CartType.Invoice)
            {

                SelectedProduct = ParentModel.SelectedBillItem;
                // The explicit cast throws InvalidCastException when the cart's customer is some
                // other type. A null customer stays null.
                SelectedCustomer = (Customer)ParentModel.SalesToClientBridge.CartSegment.Customer;

                EmptyRateHistoryVisibility = Visibility.Collapsed;
                // The invariant culture always uses a dot as the decimal separator, whatever the
                // machine's locale.
                UiPriceForRateHistory = SelectedProduct?.EditedPrice.ToString(CultureInfo.InvariantCulture);
                UiMRP = SelectedProduct?.Mrp.ToString(CultureInfo.InvariantCulture);
                RateHistoryFeatureVisibility = AppSettings.WebReporter.ConfigurationFactory.ViewPreviousRates ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// First awaits the parent's loading of sale history, then copies the parent's list and
        /// derives the dropdown flags from it. Only after that does it swap the buttons and
        /// footers. Only the footer swap sits inside the try, so the load and the visibility step
        /// are outside it.
        /// </summary>
        private async void ShowSalesHistoryAction()
        {

            Log.Info("Inside ShowSalesHistoryAction", MethodBase.GetCurrentMethod());

            await ParentModel.SetSaleHistoryValues().ConfigureAwait(true);

            SaleHistoryListView = ParentModel?.SaleHistoryViewModel?.SaleHistoryListView;

            SetVisibilityForRateHistoryElements(SaleHistoryListView);

            // When the previous step marked the history as empty, the method returns here. The
            // show and hide buttons and the footers are left unchanged, and the empty-history
            // message stays on screen.
            if (NoDropdownVisibility == Visibility.Visible) { return; }
            ShowSalesHistoryVisibility = Visibility.Collapsed;
            HideSalesHistoryVisibility = Visibility.Visible;
            try
            {
                SetRateHistoryVisibilityToFalse();
            }
            catch (Exception ex)
            {
                // The wrapped exception is only logged. The user sees no message from this
                // handler, and the buttons have already been swapped.
                InternalException exeption = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.UIException, ErrorCode.UI_ERROR_LINEITEM_EDIT, ExceptionType.ERROR, true);
                Log.Error(exeption, MethodBase.GetCurrentMethod());
            }
            Log.Info("End of ShowSalesHistoryAction", MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Reverses ShowSalesHistoryAction's button and footer swap. It does not reload or clear
        /// SaleHistoryListView.
        /// </summary>
        public async void HideSalesHistoryAction()
        {
            Log.Info("Inside HideSalesHistoryAction", MethodBase.GetCurrentMethod());
            ShowSalesHistoryVisibility = Visibility.Visible;
            HideSalesHistoryVisibility = Visibility.Collapsed;
            try
            {
                SetRateHistoryVisibilityToTrue();
            }
            catch (Exception ex)
            {
                InternalException exeption = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.UIException, ErrorCode.UI_ERROR_LINEITEM_EDIT, ExceptionType.ERROR, true);
                Log.Error(exeption, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Delegates to the parent's SaleHistoryInfoAction. Any exception from it is wrapped and
        /// logged rather than shown.
        /// </summary>
        private void ShowMoreRateHistoryAction()
        {
            try
            {
                ParentModel.SaleHistoryInfoAction();
            }
            catch (Exception ex)
            {
                InternalException exeption = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.UIException, ErrorCode.UI_ERROR_LINEITEM_EDIT, ExceptionType.ERROR, true);
                Log.Error(exeption, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Has the same effect as HideSalesHistoryAction: the show button returns and the normal
        /// footer comes back.
        /// </summary>
        private void BackToFormRateHistoryAction()
        {
            Log.Info("Inside HideSalesHistoryAction", MethodBase.GetCurrentMethod());
            ShowSalesHistoryVisibility = Visibility.Visible;
            HideSalesHistoryVisibility = Visibility.Collapsed;
            try
            {
                SetRateHistoryVisibilityToTrue();
            }
            catch (Exception ex)
            {
                InternalException exeption = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.UIException, ErrorCode.UI_ERROR_LINEITEM_EDIT, ExceptionType.ERROR, true);
                Log.Error(exeption, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Runs only when previous rates are enabled, the current base product allows rate history
        /// in line-item edit, and the list already holds entries. That means ShowSalesHistoryAction
        /// must have filled it before. The call below is async void and is not awaited, so this
        /// method returns before the reload finishes.
        /// </summary>
        private void RateEditSalesHistoryAction()
        {
            if (AppSettings.WebReporter.ConfigurationFactory.ViewPreviousRates && !SaleHistoryListView.IsNullOrEmpty() && AppSettings.WebReporter.CurrentBaseProduct.ShowRateHistoryInLineItemEdit)
            {
                ShowSalesHistoryAction();
            }
        }

        /// <summary>
        /// Nothing is deleted in the first two branches. The parent is told the customization has
        /// finished and an alert is shown instead. Only the last branch goes on to Validate.
        /// </summary>
        private void ItemDelete(Window window)
        {
            // Because the cart type must equal SalesReturn, the Exchange test is already
            // satisfied. This branch blocks line deletion whenever full-bill return is enabled for
            // a sales return cart.
            if (ParentModel.SalesToClientBridge.CartSegment.CartType == CartType.SalesReturn &&
                ParentModel.SalesToClientBridge.CartSegment.CartType != CartType.Exchange &&
                AppSettings.WebReporter.ConfigurationFactory.IsFullBillReturnEnabled)
            {
                ParentModel.OnCompleteCustomizationRunning();
                AlertHelper.ValidationFullBillReturn();
            }
            else if (ParentModel.SelectedBillItem.IsAutoGeneratedItemFromOffer)
            {
                ParentModel.OnCompleteCustomizationRunning();
                AlertHelper.NextItemSelectionWarning();
            }
            else
            {
                // These parent flags are set before Validate so they are already in place while
                // validation and closing of the dialog go ahead.
                ParentModel.DontSetNextItemFocus = true;
                ParentModel.IsDeleteOperationFromLineItemCustomization = true;

                Validate(window);
            }
        }

        /// <summary>
        /// Hides the normal footer and shows the rate history footer.
        /// SetRateHistoryVisibilityToTrue undoes this.
        /// </summary>
        public void SetRateHistoryVisibilityToFalse()
        {
            FooterVisibility = Visibility.Collapsed;
            RateHistoryFooterVisibility = Visibility.Visible;
        }

        public void SetRateHistoryVisibilityToTrue()
        {
            FooterVisibility = Visibility.Visible;
            RateHistoryFooterVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Adds the edited model's own parameter check to the base rule. Content.Model must be
        /// non-null here, or this throws.
        /// </summary>
        protected override bool CanValidate(Window w)
        {
            return base.CanValidate(w) && Content.Model.AreParametersOk();
        }
        public IEnumerable<Shortcut> GetAllDynamicShortcuts()
        {
            // Reading .Result blocks the calling thread until the repository task finishes. The
            // explicit cast throws when the SyncEngine is some other type. The outer ?. returns
            // null when the repository returns no wrapper.
            return new ShortcutRepositryAccess().GetAllDynamicShortcutsAsync((SyncEngine.Helpers.SyncEngine)Content.Model?.SyncEngine, CancellationToken.None).Result?.Result;
        }
        /// <summary>
        /// Takes one column layout from the current base product and copies its individual
        /// Visibility values onto the bindable column properties. The argument is passed straight
        /// through; its only caller in this class passes true.
        /// </summary>
        private void SetRateHistoryColumnsVisibility(bool customerVisibility)
        {
            saleHistoryVisibility = (SaleHistoryVisibility)AppSettings.WebReporter.CurrentBaseProduct.SetSaleHistoryColumnsVisibility(customerVisibility);
            InvoiceNumberVisibility = saleHistoryVisibility.InvoiceNumberVisibility;
            InvoiceDateVisibility = saleHistoryVisibility.InvoiceNumberVisibility;
            SkuNoVisibility = saleHistoryVisibility.SkuNoVisibility;
            QuantityVisibility = saleHistoryVisibility.QuantityVisibility;
            PriceVisibility = saleHistoryVisibility.PriceVisibility;
            MrpVisibility = saleHistoryVisibility.MrpVisibility;
            IdVisibility = saleHistoryVisibility.IdVisibility;
            BillNoVisibility = saleHistoryVisibility.BillNoVisibility;
            LandingVisibility = saleHistoryVisibility.LandingVisibility;
            BillDateVisibility = saleHistoryVisibility.BillDateVisibility;
        }
        /// <summary>
        /// There are three cases. With no customer, it hides the rate history dropdown and shows
        /// the plain item name. When beforeItemAdd is set, it only shows the dropdown. Otherwise it
        /// decides between the dropdown and the empty-history message from the list's contents.
        /// </summary>
        public void SetVisibilityForRateHistoryElements(List<SaleHistory> saleHistoryList, bool beforeItemAdd = false)
        {
            if (SelectedCustomer == null)
            {
                RateHistoryDropDownVisibility = Visibility.Collapsed;
                ItemNameVisibilityWithoutRateHistoryVisibility = Visibility.Visible;
            }
            else if (beforeItemAdd)
            {
                DropdownVisibility = Visibility.Visible;
            }
            else
            {
                // Example: a customer is selected, beforeItemAdd is false, the list is empty and
                // ViewPreviousRates is on. The dropdown collapses, the empty message shows, and
                // the history columns are still laid out.
                if (saleHistoryList.IsNullOrEmpty())
                {
                    DropdownVisibility = Visibility.Collapsed;
                    NoDropdownVisibility = Visibility.Visible;
                }
                else
                {
                    DropdownVisibility = Visibility.Visible;
                }

                // With previous rates off, the empty message is hidden again and the column layout
                // is not fetched. DropdownVisibility keeps the value just set above.
                if (!AppSettings.WebReporter.ConfigurationFactory.ViewPreviousRates)
                {
                    NoDropdownVisibility = Visibility.Collapsed;
                }
                else
                {
                    SetRateHistoryColumnsVisibility(true);
                }
            }
        }

    }
}
