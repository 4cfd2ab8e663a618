/*
 * Builds the list of sales-return modes a user can pick from, and keeps the confirm command
 * disabled until one is picked. On construction, SalesReturnTypes reads the configured mode values
 * and turns each BillWise or ItemWise value into a SalesReturnTypeSettings entry. Each entry
 * carries a display name and an image path that depends on the theme. The finished list is
 * published through a property that raises change notification, and the command's CanValidate
 * override hands off to the base check only once SelectedSalesReturnType is set.
 */
using System.Windows.Input;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Core.Exceptions;
using System.Windows;
using System.Collections.Generic;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Domain.Models.SaleReturn;
using static Evvevo.POS.Core.Settings.AppSettings.WebReporter;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class SalesReturnTypeSelectionViewModel : OkCancelViewModel<MenuViewModel>
    {
        private IEnumerable<SalesReturnTypeSettings> salesReturnTypeSettings;
        private SalesReturnTypeSettings selectedSalesReturnType;
        private ICommand salesReturnTypeCommand;

        /// <summary>
        /// The list is filled inside the constructor, so views bound to this model see the mode
        /// entries as soon as it exists.
        /// </summary>
        public SalesReturnTypeSelectionViewModel(MenuViewModel model) : base(model, null, null, true, null, false, true)
        {
           SalesReturnTypes();
        }

        public ICommand SalesReturnTypeCommand
        {
            // The command is created on first access and then cached, so every binding shares one
            // instance. The window passed to the command goes to both Validate and CanValidate.
            get { return salesReturnTypeCommand ?? (salesReturnTypeCommand = new RelayCommand<Window>(Validate, CanValidate)); }
        }

        public IEnumerable<SalesReturnTypeSettings> SalesReturnTypeSettings
        {
            get { return salesReturnTypeSettings; }
            set { salesReturnTypeSettings = value; OnPropertyChanged("SalesReturnTypeSettings"); }
        }

        public SalesReturnTypeSettings SelectedSalesReturnType
        {
            get { return selectedSalesReturnType; }
            set { selectedSalesReturnType = value; OnPropertyChanged("SelectedSalesReturnType"); }
        }

        private void SalesReturnTypes()
        {
            var salesReturnModes = SalesReturnModeSettings.Values;
            List<SalesReturnTypeSettings> returnModeSettings = new List<SalesReturnTypeSettings>();
            foreach (var returnMode in salesReturnModes)
            {
                // Configured values other than BillWise and ItemWise match no case and add no
                // entry. Entries keep the order of the configured values, and a repeated value
                // adds a repeated entry.
                switch (returnMode)
                {
                    case SalesReturnType.BillWise:
                        // Any theme other than Light gets the dark image.
                        SalesReturnTypeSettings salesReturnMode = new SalesReturnTypeSettings
                        {
                            Name = SalesReturnType.BillWise,
                            ImagePath = ConfigFileResolver.ConfigInfo.Theme == Core.Settings.Theme.Light ? "/Images/BillWiseLight.png" : "/Images/BillWiseDark.png",
                            TypeName = SalesReturnType.BillWise.ToString()
                        };
                        returnModeSettings.Add(salesReturnMode);
                        break;
                    case SalesReturnType.ItemWise:
                        SalesReturnTypeSettings salesReturnMode1 = new SalesReturnTypeSettings
                        {
                            Name = SalesReturnType.ItemWise,
                            ImagePath = ConfigFileResolver.ConfigInfo.Theme == Core.Settings.Theme.Light ? "/Images/ItemWiseLight.png" : "/Images/ItemWiseDark.png",
                            TypeName = SalesReturnType.ItemWise.ToString()
                        };
                        returnModeSettings.Add(salesReturnMode1);
                        break;
                }
            }

            // The finished list is assigned in one step, so the setter raises a single change
            // notification instead of one per entry.
            SalesReturnTypeSettings = returnModeSettings;
        }

        protected override bool CanValidate(Window w)
        {
            // With no mode chosen the command reports false. Once a mode is chosen, the base class
            // decides.
            if (SelectedSalesReturnType != null)
                return base.CanValidate(w);
            else
                return false;
        }
    }


    /// <summary>
    /// One row of the mode list. Name is the enum value code works with, TypeName is that value's
    /// enum text, and ImagePath points to the image matching the current theme.
    /// </summary>
    public class SalesReturnTypeSettings
    {
        public SalesReturnType Name { get; set; }
        public string TypeName { get; set; }
        public string ImagePath { get; set; }

    }
}
