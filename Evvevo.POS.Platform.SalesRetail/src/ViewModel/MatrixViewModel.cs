/*
 * View model for an OK/Cancel matrix dialog that holds a DataTable and the selected row. The
 * MatrixView property is assigned from outside; the Search and cart-focus commands cast it to
 * MatrixView to move focus in that view. MatrixClickCommand uses the base class's Validate and
 * CanValidate, passing the command parameter as the Window. The "search empty" indicator appears
 * whenever no row is selected. The virtual keypad's visibility comes from configuration.
 */
using System.Data;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.Platform.SalesRetail.Helper;
using Evvevo.POS.Platform.SalesRetail.View;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.SalesRetail.ViewModel
{
    public class MatrixViewModel : OkCancelViewModel<SalesLibViewModel>
    {
        public MatrixViewModel(SalesLibViewModel model)
            : base(model)
        {
            MatrixSearchEmpty = Visibility.Collapsed;
            HasVirtualKeypad = Visibility.Collapsed;
            Content = model;
            // This overrides the Collapsed set just above: the keypad shows only when
            // configuration requires the built-in keyboard.
            HasVirtualKeypad = ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired ? Visibility.Visible : Visibility.Collapsed;
        }

        DataTable matrixDetails;
        DataRowView selectedMatrixItem;
        ICommand matrixClickCommand;
        ICommand searchCommand;
        ICommand matrixCartFocus;

        Visibility matrixSearchEmpty;
        Visibility hasVirtualKeypad;

        /// <summary>
        /// Each command is created on first read and reused afterwards.
        /// </summary>
        public ICommand SearchCommand => searchCommand ?? (searchCommand = new RelayCommand(Search));

        public ICommand MatrixCartFocus => matrixCartFocus ?? (matrixCartFocus = new RelayCommand(MatrixCartFocusShortcut));

        public ICommand MatrixClickCommand => matrixClickCommand ?? (matrixClickCommand = new RelayCommand<Window>(Validate, CanValidate));

        /// <summary>
        /// Search and MatrixCartFocusShortcut require this to hold a MatrixView. Any other value
        /// makes the as-cast yield null, and the call on it throws.
        /// </summary>
        public object MatrixView { get; set; }

        public Visibility MatrixSearchEmpty
        {
            get
            {
                return matrixSearchEmpty;
            }
            set
            {
                matrixSearchEmpty = value;
                OnPropertyChanged("MatrixSearchEmpty");
            }
        }

        public Visibility HasVirtualKeypad
        {
            get
            {
                return hasVirtualKeypad;
            }
            set
            {
                hasVirtualKeypad = value;
                OnPropertyChanged("HasVirtualKeypad");
            }
        }

        /// <summary>
        /// Replacing the table raises no PropertyChanged, so bindings see a new table only when
        /// they are evaluated again.
        /// </summary>
        public DataTable MatrixDetails
        {
            get
            {
                return matrixDetails;
            }
            set
            {
                matrixDetails = value;
            }
        }

        public DataRowView SelectedMatrixItem
        {
            get { return selectedMatrixItem; }
            set
            {
                selectedMatrixItem = value;
                // For example, clearing the selection (null) shows the indicator, and any row
                // hides it. SelectedMatrixItem itself raises no change notification.
                MatrixSearchEmpty = value == null ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void Search()
        {
            MatrixView matrixViewObj = MatrixView as MatrixView;
            matrixViewObj.FocusSearch();
        }

        private void MatrixCartFocusShortcut()
        {
            MatrixView matrixViewObj = MatrixView as MatrixView;
            matrixViewObj.SetMatrixCartFocus();
        }
    }
}
