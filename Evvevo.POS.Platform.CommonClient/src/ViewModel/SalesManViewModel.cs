/*
 * Binds a chosen salesperson to the current sale and clears it again. A live-search pick goes
 * through GetLiveAndBindSalesManItem, which rejects a salesperson who is not active. It then
 * either opens a password dialog for invoices or calls BindViewCart, which writes the salesperson
 * to the cart segment, this view model and the customization view model. Setting Name mirrors the
 * name into the sales screen's tag and its margin. SalesManRemove checks the return and block
 * rules before SalesManRemoveCore clears the same state, and SetRepCode stamps every bill item's
 * RepCode.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.View;
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using Evvevo.POS.WPF.Shared.Controls;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Windows.Controls;
using System.Windows.Input;
using Evvevo.POS.WPF.Shared;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{ 
    public class SalesManViewModel : ViewModelBase<SalesViewModel>
    {
        /// <summary>
        /// Backing field for SalesMan; its setter raises no change notification, unlike Id and
        /// Name.
        /// </summary>
        private SalesMan salesMan;
        private string name;
        private long id;
        private ICommand salesManRemoveCommand;
        private string salesmanKey;
        private Visibility salesmanKeyVisibility;


        public SalesManViewModel(SalesViewModel model) : base(model)
        {
            SalesManRepositry = new SalesManRepositryAccess();
            // Looks up the shortcut bound to "selectSalesperson"; a null or empty key collapses
            // the key hint on the next line.
            SalesmanKey = ShortcutBindings.GetKey(model.Model.SyncHelper.SyncEngine, "selectSalesperson");
            SalesmanKeyVisibility = !string.IsNullOrEmpty(SalesmanKey) ? Visibility.Visible : Visibility.Collapsed;
        }

        public ICommand SalesManRemoveCommand
        {
            get
            {
                // Created on first read and reused afterwards.
                return salesManRemoveCommand ?? (salesManRemoveCommand = new RelayCommand(SalesManRemove));
            }
        }

        public SalesManRepositryAccess SalesManRepositry { get; set; }

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                // Every assignment, including an empty one, is pushed to the sales screen; an
                // empty or null name collapses the salesperson tag.
                Model.Model.SalesViewModel.SalesManName = value;
                Model.Model.SalesViewModel.SalesManTagVisibility = !string.IsNullOrEmpty(value) ? Visibility.Visible : Visibility.Collapsed;
                // In touch view the tag margin depends on whether the product panel is visible;
                // other views always use SalesManTagMargin.
                if (ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch)
                {
                    Model.Model.SalesViewModel.SalesManTagMargin = Model.Model.SalesViewModel.VisibleBasedOnProdcutAvailable == Visibility.Visible ? (Thickness)(Application.Current.Resources["SalesManTagMargin"]) : (Thickness)(Application.Current.Resources["SalesManTagMarginWithoutProduct"]);
                }
                else
                {
                    Model.Model.SalesViewModel.SalesManTagMargin = (Thickness)(Application.Current.Resources["SalesManTagMargin"]);
                }

                OnPropertyChanged("Name");
            }
        }

        public SalesMan SalesMan
        {
            get
            {
                return salesMan;
            }
            set
            {
                salesMan = value;
            }
        }

        public string SalesmanKey
        {
            get { return salesmanKey; }
            set { salesmanKey = value; }
        }

        public Visibility SalesmanKeyVisibility
        {
            get { return salesmanKeyVisibility; }
            set { salesmanKeyVisibility = value; }
        }

        public long Id
        {
            get { return id; }
            set
            {
                id = value;
                OnPropertyChanged("Id");
            }
        }

        public Visibility ShowSalesManButton
        {
            // Re-evaluated on every read from the BILLSM config flag, so no notification is needed
            // for it.
            get { return Evvevo.POS.WPF.Shared.ViewModel.BoolHelper.ToVisibility(AppSettings.WebReporter.GetConfigBoolValues("BILLSM")); }
        }

        public async Task GetLiveAndBindSalesManItem(object item)
        {
            try
            {
                SalesMan selectedSalesman;

                // Any item that is neither search box type makes the cast null, so reading
                // Template throws and the catch below handles it.
                if (item is SpotLightLiveSearchTextBox)
                {
                    ListBox listBox = (item as SpotLightLiveSearchTextBox).Template.FindName("PART_ListBox", item as SpotLightLiveSearchTextBox) as ListBox;
                    selectedSalesman = listBox.SelectedItem as SalesMan;
                }
                else
                {
                    ListBox listBox = (item as LiveSearchTextBox).Template.FindName("PART_ListBox", item as LiveSearchTextBox) as ListBox;
                    selectedSalesman = listBox.SelectedItem as SalesMan;
                }

                if (selectedSalesman != null)
                {
                    // A null or empty Status counts as active; only a non-empty status other than
                    // "ACTIVE" (any letter case) is rejected, leaving SalesMan unchanged.
                    if (!string.IsNullOrEmpty(selectedSalesman.Status) && !selectedSalesman.Status.Equals("ACTIVE", StringComparison.OrdinalIgnoreCase))
                    {
                        AlertHelper.SelectedSalesmanInactive(selectedSalesman.Name);
                        return;
                    }
                }

                // A null selection also reaches here and clears SalesMan.
                SalesMan = selectedSalesman;

                // The password dialog is used only when the salesperson has a password, the cart
                // is an invoice and the password setting is on; this branch does not call
                // BindViewCart itself and hands the dialog this view model.
                if (SalesMan != null && !string.IsNullOrEmpty(SalesMan.Password) && Model.CartSegment.CartType == Core.Domain.Models.CartType.Invoice && AppSettings.WebReporter.ConfigurationFactory.IsSalesManPasswordRequired)
                {
                    SalesManPasswordViewModel salesManPasswordViewModel = new SalesManPasswordViewModel(this);
                    SalesManPassword salesmanPassword = new SalesManPassword(salesManPasswordViewModel);
                    ShowWindowHelper.ShowDialog(Core.Properties.Resources.Sales_Man_Password, salesmanPassword);
                }
                else
                {
                    await BindViewCart(SalesMan);

                    // When editing a bill, every bill item's RepCode becomes the salesperson's
                    // UserId; a UserId outside the int range makes Convert.ToInt32 throw, which
                    // the catch below logs.
                    if (Model.CartSegment.IsBillEdit)
                    {
                        SetRepCode(Convert.ToInt32(SalesMan.UserId));
                    }
                }
            }
            catch (Exception exception)
            {
                // On failure a salesperson without a password, or none at all, is still bound
                // before the error is logged; no error is shown to the user here.
                if (SalesMan == null || string.IsNullOrEmpty(SalesMan.Password))
                {
                    await BindViewCart(SalesMan);
                }
                InternalException exceptionObj = Core.Exceptions.ExceptionHandler.Exception(exception, exception.Message, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.CL_BindSalesManError, ExceptionType.ERROR, true);
                Core.Exceptions.Log.Error(exceptionObj, MethodBase.GetCurrentMethod());
            }
        }

        public async Task BindViewCart(SalesMan salesMan)
        {
            try
            {
                // The salesperson view is shown and the cart segment assigned even for a null
                // salesperson; Id and Name are then left at their previous values.
                Model.ShowSalesManView = true;
                Model.ShowSalesManViewVisibility = Evvevo.POS.WPF.Shared.ViewModel.BoolHelper.ToVisibility(Model.ShowSalesManView);
                Model.HideSalesManViewVisibility = Evvevo.POS.WPF.Shared.ViewModel.BoolHelper.ToInverseVisibility(Model.ShowSalesManView);
                Model.CartSegment.SalesMan = salesMan;

                SalesMan = salesMan;

                if (SalesMan != null)
                {
                    Id = salesMan.UserId;
                    // Assigning Name also refreshes the sales screen tag through its setter.
                    Name = salesMan.Name;
                    Model.SalesCustmizationViewModel.SalesManId = salesMan.UserId;
                    Model.SalesCustmizationViewModel.SalesManName = salesMan.Name;
                }
            }
            catch (Exception exception)
            {
                // Unlike GetLiveAndBindSalesManItem, errors here are both logged and shown to the
                // user.
                InternalException exceptionObj = Core.Exceptions.ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.CL_BindSalesManError, ExceptionType.ERROR, true);
                Core.Exceptions.Log.Error(exceptionObj, MethodBase.GetCurrentMethod());
                ClientException.ShowError(exceptionObj);
            }
        }

       /// <summary>
       /// Declared async void because the relay command invokes it as an action; callers cannot
       /// await it.
       /// </summary>
       public async void SalesManRemove()
        {
            // Removing a salesperson is refused on sales returns.
            if (Model.CartSegment.CartType == CartType.SalesReturn)
            {
                AlertHelper.SaleReturnEnableError();
                return;
            }

            // With REPCHNGBLK on, a cart that has a customer with an id above 0 keeps its
            // salesperson.
            if (AppSettings.WebReporter.GetUserConfigBoolValues("REPCHNGBLK") && Model.CustomerViewViewModel.Customer.Id > 0)
            {
                AlertHelper.SalesmanChangeBlocked();
                return;
            }

            await SalesManRemoveCore();

            Model.Model.SalesViewModel.SalesManName = string.Empty;
            Model.Model.SalesViewModel.SalesManTagVisibility = Visibility.Collapsed;
        }

        public async Task SalesManRemoveCore()
        {
            // The cart view is hidden only when the vertical reports success without error and the
            // cart has vertical objects.
            var result = await Model.Model.CurrentVertical.IsRemoveVerticalItem(Model.CartSegment, System.Threading.CancellationToken.None);
            if (!result.HasError && result.Result && Model.CartSegment.VerticalObjects != null)
            {
                Model.VerticalTabContentViewModel.ShowCartView = false;
                Model.VerticalTabContentViewModel.ShowCartViewVisibility = Evvevo.POS.WPF.Shared.ViewModel.BoolHelper.ToVisibility(Model.VerticalTabContentViewModel.ShowCartView);
                Model.VerticalTabContentViewModel.HideCartViewVisibility = Evvevo.POS.WPF.Shared.ViewModel.BoolHelper.ToInverseVisibility(Model.VerticalTabContentViewModel.ShowCartView);
            }

            // In edit mode every bill item's RepCode is reset to 0.
            if (Model.CartSegment.IsEditMode)
            {
                SetRepCode(0);
            }


            // The cart segment is cleared first, then the local state; Id and Name raise
            // notifications, and the Name setter also hides the sales screen tag.
            Model.CartSegment.SalesMan = null;
            SalesMan = null;
            Id = 0;
            Name = string.Empty;

            Model.ShowSalesManView = false;
            Model.ShowSalesManViewVisibility = Evvevo.POS.WPF.Shared.ViewModel.BoolHelper.ToVisibility(Model.ShowSalesManView);
            Model.HideSalesManViewVisibility = Evvevo.POS.WPF.Shared.ViewModel.BoolHelper.ToInverseVisibility(Model.ShowSalesManView);
        }

        /// <summary>
        /// Overwrites RepCode on every bill item, so SetRepCode(12) on a three-item bill sets all
        /// three to 12; a null item list makes it do nothing.
        /// </summary>
        internal void SetRepCode(int repCode)
        {
            if (Model.BillGridViewModel.ModelBillItem != null)
            {
                foreach (var item in Model.BillGridViewModel.ModelBillItem)
                {
                    Product p = item;
                    p.RepCode = repCode;
                }
            }
        }
    }
}
