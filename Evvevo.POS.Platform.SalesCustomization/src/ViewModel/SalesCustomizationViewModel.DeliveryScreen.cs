/*
 * Builds the delivery-address list in the shared DeliveryTypeViewModel for the cart's customer and
 * picks one address to select. It then either applies the choice directly, when auto-load is
 * requested, or shows the Delivery Options dialog. Finally it refreshes the delivery summary shown
 * on the sales view (type name, address text, date/time and button visibilities). State moves
 * through CartSegment, DeliveryTypeViewModel and SalesCustomizationToClientBridge.
 * AssignDeliveryAddress supplies an unsaved address built from the customer when type Id 1 ends up
 * with none selected. SalesViewFocus returns focus to the sales view before the dialog opens.
 */
namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    using System;
    using System.Threading;
    using System.Linq;
    using System.Collections.Generic;
    using System.Windows;
    using Core.Domain.Interfaces;
    using Core.Domain.Models;
    using CoreHelper.DataBase.Models;
    using DeliveryType = View.DeliveryType;
    using Core.Settings;
    using Core.Common;
    using DeliveryAddress = CoreHelper.DataBase.Models.DeliveryAddress;
    using WPF.Shared.ViewModel;
    using Core.LibraryHelper;
    using Core.Helpers;
    using WPF.Shared.Helpers;
    using DomainHelper.DataEngine.DataAccess;

    public partial class SalesCustomizationViewModel : ViewModelBase
    {
        /// <summary>
        /// When sOAutoloaddeliveryOption is true, no dialog is shown. When the dialog is cancelled,
        /// or accepted with isDeliveyScreen true outside third-party mode, the previous delivery
        /// type is restored and the method returns before the summary refresh at its end.
        /// </summary>
        public void ShowDeliveryScreen(bool isDeliveyScreen, bool sOAutoloaddeliveryOption, bool isEdit = false)
        {
            // The Id 0 (unsaved) entries are copied out by ToList before the Clear below empties
            // the collection, so they survive the reload and can be added back.
            var empTypeList = this.DeliveryTypeViewModel.DeliveryAddresses.Where(i => i.Id == 0).ToList();
            this.DeliveryTypeViewModel.DeliveryAddresses.Clear();
            this.DeliveryTypeViewModel.CustomerDeliveryAddress = null;
            DeliveryAddress selectedDeliveryAddress = null;
            List<DeliveryAddress> deliveryAddresslist = new List<DeliveryAddress>();
            if (CartSegment.Customer is Customer customer)
            {
                this.DeliveryTypeViewModel.CustomerDeliveryAddress = new DeliveryAddress().LoadFrom(customer);
                // Waits synchronously on the repository call; the branch below runs only for a
                // non-error result with at least one address.
                var result = DeliveryAddressRepositoryAccess.GetDeliveryAddressesForCustomerId(customer.Id, CancellationToken.None).Result;
                if (result != null && !result.HasError && result?.Result.Count() > 0)
                {
                    // Third-party mode builds an ordered list: carried-over Id 0 entries first,
                    // then the first typed non-billing address, then the billing address, then the
                    // remaining non-billing ones. Only addresses with a shipping name are used.
                    if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
                    {
                        if (empTypeList != null && empTypeList.Count() > 0)
                        {
                            deliveryAddresslist.AddRange(empTypeList);
                        }
                        var onlyShippingName = result.Result.Where(i => !string.IsNullOrEmpty(i.ShippingName));
                        var billingAddress = onlyShippingName.Where(i => !string.IsNullOrEmpty(i.Type) && i.Type.Equals("billing", StringComparison.InvariantCulture)).FirstOrDefault();
                        var shippingAddress = onlyShippingName.FirstOrDefault(i => !string.IsNullOrEmpty(i.Type) && !i.Type.Equals("billing", StringComparison.InvariantCulture));
                        if (shippingAddress != null)
                        {
                            deliveryAddresslist.Add(shippingAddress);
                        }
                        // Drops entries whose ShippingName is exactly empty, which can only come
                        // from the carried-over Id 0 entries, since the fetched ones were already
                        // filtered.
                        deliveryAddresslist = deliveryAddresslist.Where(i => i.ShippingName != string.Empty).ToList();
                        if (billingAddress != null)
                        {
                            deliveryAddresslist.Add(billingAddress);
                        }
                        // Addresses with no Type are labelled "shipping" so the Type.Equals test
                        // below has a value to compare.
                        if (onlyShippingName.Any(i => i.Type == null))
                        {
                            foreach (var addressinformation in onlyShippingName.Where(i => i.Type == null))
                            {
                                addressinformation.Type = "shipping";
                            }
                        }
                        // Example: A (shipping, Id 5), B (billing, Id 6), C (no type, Id 7) gives
                        // [A, B] so far. This list is [A, C]; removing its first entry leaves [C],
                        // so the result is [A, B, C].
                        var otherAddressList = onlyShippingName.Where(i => !i.Type.Equals("billing", StringComparison.InvariantCulture) && !string.IsNullOrEmpty(i.ShippingName)).ToList();
                        var firstAddress = otherAddressList.FirstOrDefault();
                        // The removed first entry is usually the shipping address already added
                        // above. Any duplicate that remains is dropped by the Id grouping further
                        // down.
                        otherAddressList.Remove(firstAddress);
                        deliveryAddresslist.AddRange(otherAddressList);
                    }
                    else
                    {
                        deliveryAddresslist = result.Result.ToList();
                    }
                    // Each pass overwrites DeliveryAddressDetails, so only the last address's text
                    // remains. It is replaced again when a selection exists.
                    foreach (var value in deliveryAddresslist)
                    {
                        this.DeliveryAddressDetails = this.FormatDeliveryAddress(value);
                    }

                    selectedDeliveryAddress = deliveryAddresslist.FirstOrDefault();

                    // The cart's current address wins over the list's first entry, but only if it
                    // belongs to the customer now on the cart.
                    if (CartSegment.DeliveryAddress is DeliveryAddress currentDeliveryAddress && CartSegment.Customer is Customer currentCustomer
                        && currentCustomer.Id == currentDeliveryAddress.CustomerId)
                    {
                        selectedDeliveryAddress = currentDeliveryAddress;
                    }
                    // An address not already in the list is put at the front. If it is an edited
                    // copy, the stored entry with the same Id is removed first so the edited
                    // version replaces it.
                    if (selectedDeliveryAddress != null && !deliveryAddresslist.Contains(selectedDeliveryAddress))
                    {
                        // Select / insert the edited item to the first of list
                        if (selectedDeliveryAddress.IsEdited)
                        {
                            var existingItem = deliveryAddresslist.FirstOrDefault(i => i.Id == selectedDeliveryAddress.Id);
                            deliveryAddresslist.Remove(existingItem);
                        }
                        deliveryAddresslist.Insert(0, selectedDeliveryAddress);
                    }

                    // An address stays selected only under delivery type Id 1; every other type
                    // clears the selection.
                    if (this.DeliveryTypeViewModel.SelectedDeliveryType != null && this.DeliveryTypeViewModel.SelectedDeliveryType.Id != 1)
                    {
                        selectedDeliveryAddress = null;
                    }

                    this.DeliveryTypeViewModel.SelectedDeliveryAddress = selectedDeliveryAddress;
                    // Keeps the first entry per Id. All Id 0 entries therefore collapse to the
                    // earliest one, and the ordering built above decides which copy survives.
                    this.DeliveryTypeViewModel.DeliveryAddresses = deliveryAddresslist.GroupBy(x => x.Id).Select(g => g.First()).ToList();

                    if (this.DeliveryTypeViewModel.SelectedDeliveryAddress != null)
                    {
                        DeliveryAddressDetails = FormatDeliveryAddress(this.DeliveryTypeViewModel.SelectedDeliveryAddress);
                    }
                }
                else
                {
                    // No saved addresses: a captured unsaved address on the cart is put first and
                    // selected. After grouping, the list holds only it, because the carried-over
                    // entries also have Id 0.
                    if (CartSegment.DeliveryAddress is DeliveryAddress isCaptured && isCaptured.Id == 0)
                    {
                        var deliveryList = this.DeliveryTypeViewModel.DeliveryAddresses.ToList();
                        deliveryList.Insert(0, isCaptured);
                        if (empTypeList != null)
                        {
                            deliveryList.AddRange(empTypeList);
                        }
                        this.DeliveryTypeViewModel.DeliveryAddresses = deliveryList;
                        this.DeliveryTypeViewModel.SelectedDeliveryAddress = isCaptured;
                        this.DeliveryTypeViewModel.DeliveryAddresses = deliveryList.GroupBy(x => x.Id).Select(g => g.First()).ToList();
                        SalesCustomizationToClientBridge.SetDeliveryAddress(isCaptured);
                    }
                    else if (empTypeList != null && empTypeList.Count() > 0)
                    {
                        // Without a captured address, the carried-over entries are shown. Grouping
                        // by Id reduces them to the first one, which is also the selection.
                        this.DeliveryTypeViewModel.DeliveryAddresses = empTypeList;
                        this.DeliveryTypeViewModel.SelectedDeliveryAddress = empTypeList.FirstOrDefault();
                        this.DeliveryTypeViewModel.DeliveryAddresses = empTypeList.GroupBy(x => x.Id).Select(g => g.First()).ToList();
                    }
                }
            }

            // Type Id 1 needs an address. When none was chosen, one is built from the cart
            // customer, put first and pushed to the bridge.
            if (this.DeliveryTypeViewModel.SelectedDeliveryAddress == null && this.DeliveryTypeViewModel.SelectedDeliveryType != null && this.DeliveryTypeViewModel.SelectedDeliveryType.Id == 1)
            {
                var anonymousDeliveryAddress = new DeliveryAddress();
                anonymousDeliveryAddress = AssignDeliveryAddress();
                var deliveryList = this.DeliveryTypeViewModel.DeliveryAddresses.ToList();
                deliveryList.Insert(0, anonymousDeliveryAddress);
                this.DeliveryTypeViewModel.DeliveryAddresses = deliveryList;
                // Appending the list here lets the auto-load branch below pick the new address
                // when no fetched address was listed.
                deliveryAddresslist.AddRange(deliveryList);
                this.DeliveryTypeViewModel.SelectedDeliveryAddress = anonymousDeliveryAddress;
                SalesCustomizationToClientBridge.SetDeliveryAddress(anonymousDeliveryAddress);
            }

            // Auto-load skips the dialog. It selects the list's first entry, which may be null,
            // and marks the cart as a delivery bill.
            if (sOAutoloaddeliveryOption)
            {
                this.DeliveryTypeViewModel.SelectedDeliveryAddress = deliveryAddresslist.FirstOrDefault();
                IsDeliveryBill = true;
            }
            else
            {
                var deliveryTypeScreen = new DeliveryType(this.DeliveryTypeViewModel);

                // The keypad is needed only when the bridge wants a virtual keyboard and a
                // delivery date or time is shown. The address list is then halved from 300 to 150
                // to make room.
                this.ShowVirtualKeypadForDeliveryBill = this.SalesCustomizationToClientBridge.IsVirtualKeyBoardRequired && (AppSettings.WebReporter.AppType.ShowDeliveryDate || AppSettings.WebReporter.AppType.ShowDeliveryTime);
                this.DeliveryTypeViewModel.ShippingAddressListBoxHeight = 300;
                if (this.ShowVirtualKeypadForDeliveryBill)
                {
                    this.DeliveryTypeViewModel.ShippingAddressListBoxHeight = 150;
                }
                this.ShowVirtualKeypadForDeliveryBillVisibility = this.ShowVirtualKeypadForDeliveryBill.ToVisibility();

                // Type Id 1 is the default when no type is chosen yet.
                if (this.DeliveryTypeViewModel.SelectedDeliveryType == null) { this.DeliveryTypeViewModel.SelectedDeliveryType = this.DeliveryTypeViewModel?.DeliveryTypes?.FirstOrDefault(i => i.Id == 1); }
                // New entries open the other-address view. In edit mode, the add-address button is
                // hidden.
                if (!isEdit) { this.DeliveryTypeViewModel.ViewOtherAddress(); }
                else
                {
                    this.DeliveryTypeViewModel.AddAddressButtonVisiblity = Visibility.Collapsed;
                }
                // In third-party mode the address list is hidden unless type Id 1 is selected.
                // Outside that mode it is always visible.
                this.DeliveryTypeViewModel.DeliveryAddressesVisibility = (this.DeliveryTypeViewModel.SelectedDeliveryType == null || this.DeliveryTypeViewModel.SelectedDeliveryType.Id != 1) && AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? Visibility.Collapsed : Visibility.Visible;
                this.DeliveryTypeViewModel.OkCaption = Core.Properties.Resources.Save;
                // The sales view's virtual keyboard is disabled and focus returned before the
                // modal dialog opens.
                SalesCustomizationToClientBridge.DisableVirtualKeyBoard();
                SalesViewFocus();

                // Snapshot of the type so a cancelled or rejected dialog can put it back.
                var deliveryType = this.DeliveryTypeViewModel.SelectedDeliveryType;

                if (ShowWindowHelper.ShowDialog(Core.Properties.Resources.Delivery_Options, deliveryTypeScreen, 550, 490, 550, 490, System.Windows.SizeToContent.WidthAndHeight, System.Windows.ResizeMode.NoResize, true, true, false, true, false, false, false, this.ShowVirtualKeypadForDeliveryBillVisibility == Visibility.Visible, true) == DialogResult.OK
                    && (!isDeliveyScreen || AppSettings.WebReporter.AppType.ThirdPartyLoginAccess))
                {
                    // Same fallback as before the dialog, in case the user chose type Id 1 without
                    // picking an address.
                    if (this.DeliveryTypeViewModel.SelectedDeliveryAddress == null && this.DeliveryTypeViewModel.SelectedDeliveryType != null && this.DeliveryTypeViewModel.SelectedDeliveryType.Id == 1)
                    {
                        var anonymousDeliveryAddress = new DeliveryAddress();
                        anonymousDeliveryAddress = AssignDeliveryAddress();
                        var deliveryList = this.DeliveryTypeViewModel.DeliveryAddresses.ToList();
                        deliveryList.Insert(0, anonymousDeliveryAddress);
                        this.DeliveryTypeViewModel.DeliveryAddresses = deliveryList;
                        deliveryAddresslist.AddRange(deliveryList);
                        this.DeliveryTypeViewModel.SelectedDeliveryAddress = anonymousDeliveryAddress;
                        SalesCustomizationToClientBridge.SetDeliveryAddress(anonymousDeliveryAddress);
                    }
                    this.DeliveryTypeViewModel.SetVisibilityForDeliveryAddress();
                    // Only type Id 2 turns the delivery-bill flag off; every other type, including
                    // none, leaves it on.
                    this.IsDeliveryBill = (this.DeliveryTypeViewModel.SelectedDeliveryType?.Id == 2) ? false : true;
                    // Web orders keep their cart type; all others become delivery bills.
                    if (CartSegment.CartType != CartType.WebOrder)
                    {
                        CartSegment.CartType = CartType.DeliveryBill;
                    }

                    // Type Id 1 keeps the selected address, or falls back to the first listed one,
                    // and formats its text.
                    if (this.DeliveryTypeViewModel.SelectedDeliveryType?.Id == 1)
                    {
                        this.DeliveryTypeViewModel.SelectedDeliveryAddress = this.DeliveryTypeViewModel.SelectedDeliveryAddress != null
                                                                                ? this.DeliveryTypeViewModel.SelectedDeliveryAddress
                                                                                : this.DeliveryTypeViewModel.DeliveryAddresses.FirstOrDefault();
                        DeliveryAddressDetails = this.DeliveryTypeViewModel.SelectedDeliveryAddress != null
                                                    ? FormatDeliveryAddress(this.DeliveryTypeViewModel.SelectedDeliveryAddress)
                                                    : string.Empty;
                    }
                    else
                    {
                        // Any other type drops the address everywhere (view model, summary text
                        // and bridge) and copies the home-delivery attribute onto the cart.
                        this.DeliveryTypeViewModel.SelectedDeliveryAddress = null;
                        CartSegment.HomeDeliveryAttribute = this.DeliveryTypeViewModel.HomeDeliveryAttribute;
                        this.DeliveryAddressDetails = null;
                        this.SalesCustomizationToClientBridge.SetDeliveryAddress(null);
                    }
                }
                else
                {
                    // A missing or negative type clears the delivery bill before the snapshot type
                    // is restored.
                    if (this.DeliveryTypeViewModel.SelectedDeliveryType == null || this.DeliveryTypeViewModel.SelectedDeliveryType.Id < 0)
                    {
                        this.ClearDeliveryBill();
                    }
                    this.DeliveryTypeViewModel.SelectedDeliveryType = deliveryType;
                    return;
                }
            }

            if (IsDeliveryBill && this.DeliveryTypeViewModel.SelectedDeliveryType != null)
            {
                SalesCustomizationToClientBridge.DeliveryTypeName = this.DeliveryTypeViewModel.SelectedDeliveryType.DeliveryType;
                DeliveryTypeName = this.DeliveryTypeViewModel.SelectedDeliveryType.DeliveryType;
                // Type Id 0 hides the shipping address on the sales view.
                ShippingAddressVisibility = this.DeliveryTypeViewModel.SelectedDeliveryType.Id == 0 ? Visibility.Collapsed : Visibility.Visible;
            }
            else
            {
                SalesCustomizationToClientBridge.DeliveryTypeName = this.DeliveryTypeViewModel.SelectedDeliveryType?.DeliveryType ?? string.Empty;
                DeliveryTypeName = this.DeliveryTypeViewModel.SelectedDeliveryType?.DeliveryType ?? string.Empty;
            }
            // A non-empty name implies a selected type, because the name is taken from it above,
            // so the Id read here cannot hit a null type.
            ShowDeliveryType = (string.IsNullOrEmpty(DeliveryTypeName) || this.DeliveryTypeViewModel.SelectedDeliveryType.Id == 2) ? Visibility.Collapsed : Visibility.Visible;

            if (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && IsDeliveryBill)
            {
                // The "/" in the format is replaced by the current culture's date separator. Hours
                // and minutes are not padded, so 14 h 5 min gives ", 14:5". In any other case
                // SelectedDateTime keeps its earlier value.
                SelectedDateTime = this.DeliveryTypeViewModel.SelectedDate.ToString("MM/dd/yyyy") + ", " + this.DeliveryTypeViewModel.SelectedTime.Hours + ":" + this.DeliveryTypeViewModel.SelectedTime.Minutes;
            }

            // The summary text is recomputed from the final selection, replacing any value set
            // earlier in the method.
            DeliveryAddressDetails = this.DeliveryTypeViewModel.SelectedDeliveryAddress != null ? this.FormatDeliveryAddress(this.DeliveryTypeViewModel.SelectedDeliveryAddress) : string.Empty;

            SelectedDateTimeVisibility = !string.IsNullOrEmpty(SelectedDateTime) ? Visibility.Visible : Visibility.Collapsed;
            // Shown only when the setting allows it and the address text is not blank.
            ShowDeliveryAddress = AppSettings.WebReporter.AppType.ShowDeliveryAddress && !string.IsNullOrEmpty(DeliveryAddressDetails) && !string.IsNullOrWhiteSpace(DeliveryAddressDetails) ? Visibility.Visible : Visibility.Collapsed;
            ShowDeliveryAddressEditButtonVisibility = ShowDeliveryAddress == Visibility.Visible ? Visibility.Visible : Visibility.Collapsed;
            // The remove button is hidden only when there is no visible type name, no address text
            // and no date/time.
            ShowDeliveryRemoveButton = ((ShowDeliveryType != Visibility.Visible || string.IsNullOrEmpty(DeliveryTypeName)) && (string.IsNullOrEmpty(DeliveryAddressDetails) || string.IsNullOrWhiteSpace(DeliveryAddressDetails)) && string.IsNullOrEmpty(SelectedDateTime)) ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Builds an unsaved address (Id 0, IsAdded set) from the cart's customer. It is the kind
        /// of entry ShowDeliveryScreen carries over when it reloads the list. It requires the cart
        /// customer to be a Customer, because its fields are read without a null check. Address
        /// takes the customer's Address1, while Address1 and Street both take Address2.
        /// </summary>
        public DeliveryAddress AssignDeliveryAddress()
        {
            Customer customer = CartSegment.Customer as Customer;
            DeliveryAddress deliveryAddress = new DeliveryAddress();
            deliveryAddress.Id = 0;
            deliveryAddress.ShippingName = customer.Name;
            deliveryAddress.Address1 = customer.Address2;
            deliveryAddress.Mobile = customer.Mobile;
            deliveryAddress.Address = customer.Address1;
            deliveryAddress.Street = customer.Address2;
            deliveryAddress.CustomerId = customer.Id;
            deliveryAddress.State = customer.StateCode.ToString();
            deliveryAddress.IsAdded = true;
            deliveryAddress.CustomerId = (CartSegment.Customer as Customer).Id;
            return deliveryAddress;
        }

        /// <summary>
        /// Focus is returned to the sales view through the bridge, except for bulk orders.
        /// isRemoveSearchFocus is passed straight through.
        /// </summary>
        public void SalesViewFocus(bool isRemoveSearchFocus = false)
        {
            if (!CartSegment.IsBulkOrder)
            {
                this.SalesCustomizationToClientBridge.CurrentViewOnFocus(false, isRemoveSearchFocus);
            }
        }
    }
}
