/*
 * Edits a department product input by turning the typed quantity text into the model's validity
 * flag and the product's integer quantity. The constructor seeds that text from the product's
 * SkuDetail.IU through the same setter, so validation runs at once.
 */
using Evvevo.POS.Core.Extension;
using Evvevo.POS.ProductInput.Department.Model;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Linq;

namespace Evvevo.POS.ProductInput.Department.WPF.ViewModel
{
    public class DepartmentProductInputViewModel : ViewModelBase<ProductInputBase>
    {
        public DepartmentProductInputViewModel(DepartmentProductInput model = null)
            : base(model)
        {
            Quantity = ((DepartmentProductInput)Model).Product?.SkuDetail.IU.ToString();
        }

        private string quantity;
        public string Quantity
        {
            get { return quantity; }
            // Text containing a dot is dropped, keeping the old text and flag; other text must
            // parse as a nonzero int, so "3" or "-2" are valid while "0" or "abc" are stored but
            // flagged invalid.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    this.quantity = value;
                    ((DepartmentProductInput)this.Model).IsValidParameters = false;
                }
                else if (!value.Contains(".") && !string.IsNullOrEmpty(value))
                {
                    this.quantity = value;
                    int parsedQuantity;
                    if (!int.TryParse(value, out parsedQuantity) || parsedQuantity == 0)
                    {
                        ((DepartmentProductInput)Model).IsValidParameters = false;
                    }
                    else
                    {
                        ((DepartmentProductInput)Model).IsValidParameters = true;
                        // Validity is set even without a product; only the quantity write is
                        // skipped.
                        if (((DepartmentProductInput)Model).Product != null)
                        {
                            ((DepartmentProductInput)Model).Product.Quantity = parsedQuantity;
                        }
                    }
                    
                }

                OnPropertyChanged(nameof(Quantity));
            }
        }
        
    }
}
