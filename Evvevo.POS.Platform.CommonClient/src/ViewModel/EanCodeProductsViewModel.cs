/*
 * Holds a list of products and the one picked from it, inside an OK/Cancel dialog whose content is
 * the sales model. The click command takes the dialog window and runs the inherited Validate,
 * gated by CanValidate.
 */
using System.Collections.Generic;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.CoreHelper.DataBase.Models;
using System.Windows.Input;
using System.Windows;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class EanCodeProductsViewModel : OkCancelViewModel<SalesViewModel>
    {
        private IEnumerable<Product> eanCodeProductDetails;
        private Product selectedEanCodeItem;
        private ICommand eanCodeClickCommand;

        public EanCodeProductsViewModel(SalesViewModel model) : base(model, null, null, true, null, false, true)
        {
            Content = model;
        }

        public ICommand EanCodeClickCommand
        {
            // Built once on first read; CanValidate decides whether the command is enabled for the
            // given window.
            get => eanCodeClickCommand ?? (eanCodeClickCommand = new RelayCommand<Window>(Validate, CanValidate));
        }
                
        public IEnumerable<Product> EanCodeProductDetails
        {
            get => eanCodeProductDetails;
            set
            {
                // No change notification is raised, so the list must be assigned before the view
                // binds to it.
                eanCodeProductDetails = value;               
            }
        }

        public Product SelectedEanCodeItem
        {
            get => selectedEanCodeItem;
            set
            {
                selectedEanCodeItem = value;
            }
        }
    }
}
