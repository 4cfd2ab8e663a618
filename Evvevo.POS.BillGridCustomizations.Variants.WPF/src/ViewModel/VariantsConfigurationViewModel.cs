/*
 * Backs the edit screen where a product line's single variant and its modifier choices are picked.
 * The constructor loads the variants for the item's order type, restores any earlier variant and
 * modifier selection, and marks them checked. The two commands, bound to checkbox changes in the
 * view, keep only one variant checked and recompute the line price from variant plus checked
 * modifiers. All results are written straight onto the shared `Product` of the base model.
 * `HelpModel` must hold a `LineItemEditConfigurationViewModel` before those commands or the price
 * update run, since they write its `UIPrice` and `UIDiscount`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Evvevo.POS.BillGridCustomizations.LineItemEdit.WPF.ViewModel;
using Evvevo.POS.BillGridCustomizations.Variants.Model;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.CoreHelper.DataBase;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.BillGridCustomizations.Variants.WPF.ViewModel
{
    public class VariantsConfigurationViewModel : ViewModelBase<BillGridCustomizationBase>
    {
        private List<Variant> variants;
        private List<ModifierGroup> modifierGroups;
        private Variant selectedVariant;
        /// <summary>
        /// Product captured at construction; the loops in `UpdateDiscountMaxAmount` and
        /// `InitialUpdateVariantAndModifier` declare locals also named `item` that hide this field
        /// inside their bodies.
        /// </summary>
        private Product item;
        private SyncEngine syncEngine;
        private ICommand variantsSelectionChanged;
        private List<ModifierOption> modifierOptions;
        ICommand modifierSelectionChanged;

        /// <summary>
        /// Although `model` defaults to null, `model.SyncEngine` is read directly, so a real model
        /// is needed; `calculateTaxForSingleItem` is accepted but not kept.
        /// </summary>
        public VariantsConfigurationViewModel(BillGridCustomizationBase model = null, Func<object, object> calculateTaxForSingleItem = null)
            : base(model)
        {
            item = base.Model?.Product as Product;
            syncEngine = model.SyncEngine as SyncEngine;
            InitialUpdateVariantAndModifier();
        }

        public ICommand VariantsSelectionChanged
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards.
                return variantsSelectionChanged ?? (variantsSelectionChanged = new RelayCommand(UpdateVariantsStatus));
            }
        }

        public ICommand ModifierSelectionChanged
        {
            get
            {
                return modifierSelectionChanged ?? (modifierSelectionChanged = new RelayCommand(UpdateDiscountMaxAmount));
            }
        }

        public override object HelpModel
        {
            get
            {
                return base.HelpModel;
            }

            set
            {
                base.HelpModel = value;
                // Seeds the line editor's discount text from the product's stored percentage or
                // amount depending on the editor's mode; any other mode leaves `UIDiscount` as it
                // was, and the price is recomputed in every case.
                if ((this.HelpModel as LineItemEditConfigurationViewModel).BillDiscountMode == DiscountMode.Percentage)
                {
                    (HelpModel as LineItemEditConfigurationViewModel).UIDiscount = (base.Model?.Product as Product).ItemDiscountPercentage.ToString();
                }
                else if ((this.HelpModel as LineItemEditConfigurationViewModel).BillDiscountMode == DiscountMode.Amount)
                {
                    (HelpModel as LineItemEditConfigurationViewModel).UIDiscount = (base.Model?.Product as Product).ItemDiscountAmount.ToString();
                }
                UpdateDiscountMaxAmount();
            }
        }

        public List<Variant> Variants
        {
            get
            {
                return variants;
            }

            set
            {
                variants = value;
                OnPropertyChanged("Variants");
            }
        }

        public List<ModifierGroup> ModifierGroups
        {
            get
            {
                return modifierGroups;
            }

            set
            {
                modifierGroups = value;
                OnPropertyChanged("ModifierGroups");
            }
        }

        public List<ModifierOption> ModifierOptions
        {
            get
            {
                return modifierOptions;
            }

            set
            {
                modifierOptions = value;
                OnPropertyChanged("ModifierOptions");
            }
        }

        public Variant SelectedVariant
        {
            get
            {
                return selectedVariant;
            }

            set
            {
                selectedVariant = value;
                (base.Model?.Product as Product).SelectedVariant = value;
                OnPropertyChanged("SelectedVariant");
            }
        }

        /// <summary>
        /// Copies each modifier option that has at least one checked modifier, keeping only the
        /// checked ones, and sums their prices. For example, a variant selling at 10 with checked
        /// modifiers priced 1.5 and 2 gives `UIPrice` "13.5" and `EditedPrice` 13.5. Options with
        /// nothing checked are left out of `SelectedModifierOptions`.
        /// </summary>
        private void UpdateDiscountMaxAmount()
        {
            double totalModifierPrice = 0;
            List<ModifierOption> selectedModifierOptionsList = new List<ModifierOption>();
            foreach (var item in (base.Model?.Product as Product).ModifierOptions)
            {
                if (!ListHelper.IsNullOrEmpty(item.Modifiers) && item.Modifiers.Any(i => i.CheckStatus))
                {
                    ModifierOption modifierOption = item.ToModel();
                    modifierOption.Modifiers = item.Modifiers.Where(i => i.CheckStatus).ToList();
                    selectedModifierOptionsList.Add(modifierOption);
                    totalModifierPrice += item.Modifiers.Where(i => i.CheckStatus).Sum(i => i.Price);
                }
            }
            (base.Model?.Product as Product).SelectedModifierOptions = selectedModifierOptionsList;
            if ((base.Model?.Product as Product).SelectedVariant != null)
            {
                (HelpModel as LineItemEditConfigurationViewModel).UIPrice = ((base.Model?.Product as Product).SelectedVariant.Selling + totalModifierPrice).ToString();
                (base.Model?.Product as Product).EditedPrice = (base.Model?.Product as Product).SelectedVariant.Selling + totalModifierPrice;
            }
            if (SelectedVariant != null)
            {
                (base.Model?.Product as Product).ItemDiscountAmount = SelectedVariant.DiscountValue;
                (base.Model?.Product as Product).ItemDiscountPercentage = SelectedVariant.DiscountValue;
            }
        }

        private void UpdateVariantsStatus()
        {
            // The newly checked variant is the first checked one whose Id differs from the current
            // selection; `SelectedVariant` must be non-null here.
            var newlyCheckedVariant = Variants.FirstOrDefault(i => i.CheckStatus && !(i.Id == SelectedVariant.Id));
            // Unchecks every variant except the new one, so at most one stays checked. If the user
            // only unchecked the current variant, none is found, all end unchecked, and
            // `SelectedVariant` keeps its old value.
            foreach (var item in Variants)
            {
                if (newlyCheckedVariant != null && item == newlyCheckedVariant)
                {
                    SelectedVariant = item;
                }
                else
                {
                    item.CheckStatus = false;
                }
            }

            // The variant's discount replaces the line discount only when its rounded string is
            // not "0.00"; otherwise the existing discount stays.
            if (DoubleHelper.RoundedString(SelectedVariant.DiscountValue) != "0.00")
            {
                (HelpModel as LineItemEditConfigurationViewModel).UIDiscount = DoubleHelper.RoundedString(SelectedVariant.DiscountValue);
                (base.Model?.Product as Product).ItemDiscountAmount = SelectedVariant.DiscountValue;
                (base.Model?.Product as Product).ItemDiscountPercentage = SelectedVariant.DiscountValue;
            }

            UpdateDiscountMaxAmount();
        }

        private void InitialUpdateVariantAndModifier()
        {
            Variants = new List<Variant>();
            OrderTypeAccess orderTypeAccess = new OrderTypeAccess();
            // The async lookup is awaited synchronously via `.Result`, blocking the calling thread
            // until the order type for the product's `OrderTypeId` returns.
            var selectedOrderType = orderTypeAccess.GetOrderTypeById(syncEngine, item.OrderTypeId).Result.Result;
            // Variants are matched first on the order type's `AutoId`; only when that yields none
            // is its `Id` tried, so for AutoId 7 and Id 3, variants tagged 3 appear only if none
            // are tagged 7.
            Variants = (base.Model?.Product as Product).Variants.Where(a => a.ItemId == item.Id && a.OrderTypeId == selectedOrderType.AutoId && !a.IsDeleted).ToList();
            if (variants.Count == 0)
            {
                Variants = (base.Model?.Product as Product).Variants.Where(a => a.ItemId == item.Id && a.OrderTypeId == selectedOrderType.Id && !a.IsDeleted).ToList();
            }

            // Reopening the editor keeps an earlier choice; otherwise the first variant is taken,
            // or null when the list is empty.
            if ((base.Model?.Product as Product).SelectedVariant == null)
            {
                SelectedVariant = Variants?.FirstOrDefault();
            }
            else
            {
                SelectedVariant = (base.Model?.Product as Product).SelectedVariant;
            }

            foreach (var item in Variants)
            {
                // Only the first variant with the selected Id is marked checked, which gives the
                // view its initial single checked item.
                if (item.Id == SelectedVariant.Id)
                {
                    item.CheckStatus = true;
                    break;
                }
            }

            ModifierOptions = new List<ModifierOption>();
            // This is the product's own list, not a copy, so checkbox changes in the view update
            // the same objects `UpdateDiscountMaxAmount` reads.
            ModifierOptions = (base.Model?.Product as Product).ModifierOptions;
            if (!ListHelper.IsNullOrEmpty((base.Model?.Product as Product).SelectedModifierOptions))
            {
                foreach (var item in (base.Model?.Product as Product).SelectedModifierOptions)
                {
                    foreach (var modifierItem in item.Modifiers)
                    {
                        // Restores saved checks by finding the option with the same Id, then the
                        // modifier matching both `ModifierId` and `Id`.
                        ModifierOptions.FirstOrDefault(i => i.Id == item.Id).Modifiers.FirstOrDefault(j => j.ModifierId == modifierItem.ModifierId && j.Id == modifierItem.Id).CheckStatus = true;
                    }
                }
            }
        }
    }
}
