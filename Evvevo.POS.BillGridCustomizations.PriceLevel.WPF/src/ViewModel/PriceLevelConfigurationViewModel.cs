/*
 * This is the view model behind the price-level picker for one bill-grid item. The constructor
 * loads the levels that apply to the item. It then preselects the product's stored level, or the
 * first entry when none is stored, and shows the remove button only when a level is stored.
 * Choosing a level writes its id onto the product and sets the item-wise price level flag. The
 * reset command writes -1 instead and hides the button. All members therefore change the same
 * product object taken from the model.
 */
using Evvevo.POS.BillGridCustomizations.PriceLevel.Model;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.SyncEngine.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.BillGridCustomizations.PriceLevel.WPF.ViewModel
{
    public class PriceLevelConfigurationViewModel : ViewModelBase<BillGridCustomizationBase>
    {
        private CoreHelper.DataBase.Models.PriceLevel selectedPriceLevel;
        private ObservableCollection<CoreHelper.DataBase.Models.PriceLevel> priceLevels;
        private Visibility showRemovePricelevelButton = Visibility.Collapsed;
        private ICommand resetPriceLevelCommand;

        public PriceLevelConfigurationViewModel(BillGridCustomizationBase model = null, Func<object, object> calculateTaxForSingleItem = null) : base(model)
        {
            // CurrentModel must be assigned before SetPriceLevels, which reads its SyncEngine.
            CurrentModel = Model as Model.PriceLevelCustomization;
            SetPriceLevels();
            var product = Model.Product as CoreHelper.DataBase.Models.Product;
            ShowRemovePricelevelButton = (Model.Product as POS.CoreHelper.DataBase.Models.Product).PriceLevelId > 0 ? Visibility.Visible : Visibility.Collapsed;
            if (PriceLevels != null && PriceLevels.Count > 0)
            {
                if (product.PriceLevelId > 0)
                {
                    // If the stored id is not among the offered lists, nothing is preselected.
                    var storedPriceLevel = PriceLevels.FirstOrDefault(i => i.Id == product.PriceLevelId);
                    if (storedPriceLevel != null)
                    {
                        SelectedPriceLevel = storedPriceLevel;
                    }
                }
                else
                {
                    // After sorting by id, the first entry has the lowest id, usually the added
                    // "None" entry with Id 0. Going through the setter writes that id and the
                    // item-wise flag onto the product even though the user has chosen nothing.
                    SelectedPriceLevel = PriceLevels.FirstOrDefault();
                }
            }
            // This is set even when nothing was preselected.
            CurrentModel.IsValidParameters = true;
            OnPropertyChanged("SelectedPriceLevel");
        }
        public Model.PriceLevelCustomization CurrentModel { get; set; }

        public ICommand ResetPriceLevelCommand
        {
            get
            {
                // The command is created on first read and then reused.
                return resetPriceLevelCommand ?? (resetPriceLevelCommand = new RelayCommand(RemovePriceList, null));
            }
        }

        public CoreHelper.DataBase.Models.PriceLevel SelectedPriceLevel
        {
            get
            {
                return selectedPriceLevel;
            }
            set
            {
                // Every assignment also updates the product, including the preselection made by
                // the constructor.
                selectedPriceLevel = value;
                (CurrentModel.Product as CoreHelper.DataBase.Models.Product).PriceLevelId = value.Id;
                (CurrentModel.Product as CoreHelper.DataBase.Models.Product).IsItemWisePriceLevelApplied = true;
                CurrentModel.IsValidParameters = true;
                OnPropertyChanged("SelectedPriceLevel");
            }
        }

        public Visibility ShowRemovePricelevelButton
        {
            get
            {
                return showRemovePricelevelButton;
            }
            set
            {
                showRemovePricelevelButton = value;
                OnPropertyChanged("ShowRemovePricelevelButton");
            }
        }

        public ObservableCollection<CoreHelper.DataBase.Models.PriceLevel> PriceLevels
        {
            get
            {
                return priceLevels;
            }
            set
            {
                priceLevels = value;
                OnPropertyChanged("PriceLevels");
            }
        }

        public void SetPriceLevels()
        {
            // This waits synchronously on the data-access task and takes its inner Result. When no
            // levels come back, PriceLevels stays null and the constructor preselects nothing.
            var priceLevels = new PriceLevelAccess().GetPriceLevels((CurrentModel.SyncEngine as SyncEngine), CancellationToken.None)?.Result.Result;
            if (priceLevels != null && priceLevels.Count() > 0)
            {
                var itemId = (Model.Product as CoreHelper.DataBase.Models.Product).Id;
                // Levels whose ItemListType is "All" are kept, along with "Specific" levels whose
                // details include this item's id. For item 7, a Specific level listing items 3 and
                // 7 is kept, while one listing only item 3 is dropped.
                List<POS.CoreHelper.DataBase.Models.PriceLevel> tempList = priceLevels.Where(i => i.ItemListType == "All" || (i.ItemListType == "Specific" && i.PriceLevelDetail != null && i.PriceLevelDetail.Count > 0 && i.PriceLevelDetail.Any(j => j.Id == itemId)))?.ToList();
                // The "None" entry (Id 0) is appended so the picker can choose no level. Ordering
                // by id then puts it ahead of every level with a positive id.
                tempList.Add(new POS.CoreHelper.DataBase.Models.PriceLevel { Id = 0, Description = "None", Name = "None" });
                PriceLevels = new ObservableCollection<POS.CoreHelper.DataBase.Models.PriceLevel>(tempList.OrderBy(i => i.Id));
            }
        }


        public void RemovePriceList()
        {
            (Model.Product as CoreHelper.DataBase.Models.Product).PriceLevelId = -1;
            (Model.Product as CoreHelper.DataBase.Models.Product).IsItemWisePriceLevelApplied = true;
            ShowRemovePricelevelButton = Visibility.Collapsed;
        }
    }
}
