/*
 * Contract for a cart view model: an observable list of Product bill lines, the selected line, an
 * edit-restriction Visibility, and a call to refresh the cart items.
 */
namespace Evvevo.POS.CoreHelper.DataBase.Models
{
    public interface ISaleCartModel
    {
        #region View InterFaces
        System.Collections.ObjectModel.ObservableCollection<Product> BillItem { get; set; }

        Product SelectedBillItem { get; set; }

        #endregion

        #region Public Declarations       
        void UpdateCartItems();
        #endregion

        System.Windows.Visibility IsrestrictEdit { get; set; }
    }
}
