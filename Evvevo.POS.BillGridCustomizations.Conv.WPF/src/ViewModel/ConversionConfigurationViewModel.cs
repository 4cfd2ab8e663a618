/*
 * Backs the conversion picker: it lists the product's conversion mappings, writes the chosen one
 * back onto the Product, and lets the host dialog be confirmed from inside the view. Each
 * assignment to SelectedConversion updates the product's selection, toggles the note visibility
 * and clears IsPriceEditApplied, so the constructor's initial selection already performs that
 * write-back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Evvevo.POS.BillGridCustomizations.Conversion.Model;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.BillGridCustomizations.Conversion.WPF.ViewModel
{
    public class ConversionConfigurationViewModel : ViewModelBase<BillGridCustomizationBase>
    {
        private IEnumerable<ConversionMapping> conversionMapping;
        private ICommand conversionClickCommand;
        private string selectedConversionName;
        private ConversionMapping selectedConversion;
        /// <summary>
        /// Defaults to Visible, the zero value of Visibility, and keeps that value when the
        /// constructor skips its branch.
        /// </summary>
        private Visibility conversionNoteVisibility;

        public ConversionConfigurationViewModel(BillGridCustomizationBase model = null, Func<object, object> calculateTaxForSingleItem = null) : base(model)
        {
            if ((model as ConversionCustomization).Product != null && ((model as ConversionCustomization).Product as Product).ConversionApplicable)
            {
                ConversionMapping = ((model as ConversionCustomization).Product as Product).ConversionMappings;              
                // Restores the product's earlier choice by Id, otherwise the first mapping; for
                // example, a stored Id 7 that is absent from the mappings yields null, which
                // clears the product's selection.
                SelectedConversion = ((model as ConversionCustomization).Product as Product).SelectedConversion != null ? ((model as ConversionCustomization).Product as Product).ConversionMappings?.FirstOrDefault(i => i.Id == ((model as ConversionCustomization).Product as Product).SelectedConversion.Id) : ((model as ConversionCustomization).Product as Product).ConversionMappings?.FirstOrDefault();
                // Set after SelectedConversion, so the note starts collapsed even when the
                // restored mapping would have made it visible.
                ConversionNoteVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Created once on first read; the command parameter is the hosting Window.
        /// </summary>
        public ICommand ConversionClickCommand => conversionClickCommand ?? (conversionClickCommand = new RelayCommand<Window>(Validate));

        public IEnumerable<ConversionMapping> ConversionMapping
        {
            get
            {
                return conversionMapping;
            }
            set
            {
                conversionMapping = value;
                OnPropertyChanged(nameof(ConversionMapping));
            }
        }

        public Visibility ConversionNoteVisibility
        {
            get
            {
                return conversionNoteVisibility;
            }
            set
            {
                conversionNoteVisibility = value;
                OnPropertyChanged(nameof(ConversionNoteVisibility));
            }
        }

        public string SelectedConversionName
        {
            get
            {
                return selectedConversionName;
            }
            set
            {
                selectedConversionName = value;
                OnPropertyChanged(nameof(SelectedConversionName));
            }
        }

        public ConversionMapping SelectedConversion
        {
            get
            {
                return selectedConversion;
            }
            set
            {
                selectedConversion = value;
                // A mapping with Id 0 is treated like no selection: the product's
                // SelectedConversion is cleared and the note is hidden.
                if (value != null && value.Id != 0)
                {
                    (Model.Product as Product).SelectedConversion = value;
                    ConversionNoteVisibility = Visibility.Visible;
                }
                else if (value == null || value.Id == 0)
                {
                    (Model.Product as Product).SelectedConversion = null;
                    ConversionNoteVisibility = Visibility.Collapsed;
                }
                (Model.Product as Product).IsPriceEditApplied = false;                
                OnPropertyChanged(nameof(SelectedConversion));
            }
        }

        /// <summary>
        /// Confirms the surrounding dialog: the window's content must be a UserControl whose
        /// DataContext is the OK/Cancel wrapper, whose public OK path then runs with the window; a
        /// null window or any other DataContext does nothing.
        /// </summary>
        private void Validate(Window w)
        {
            if (w != null)
            {
                var hostViewmodel = (w.Content as UserControl).DataContext;
                if (hostViewmodel is OkCancelViewModel<ViewModelBase<BillGridCustomizationBase>> conversionCustomizationViewModel)
                {
                    conversionCustomizationViewModel.OkCommandAsPublicMode(w);
                }
            }
        }
    }
}
