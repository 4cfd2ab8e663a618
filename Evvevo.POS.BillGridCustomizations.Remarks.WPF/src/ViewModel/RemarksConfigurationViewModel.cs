namespace Evvevo.POS.BillGridCustomizations.Remarks.WPF.ViewModel
{
    using Evvevo.POS.BillGridCustomizations.Remarks.Model;
    using Evvevo.POS.Core.Domain.Models;
    using Evvevo.POS.Core.Extension;
    using Evvevo.POS.CoreHelper.DataBase.Models;
    using Evvevo.POS.WPF.Shared.ViewModel;
    using System;

    /// <summary>
    /// View Model class for Remarks Edit.
    /// </summary>
    public class RemarksConfigurationViewModel : ViewModelBase<BillGridCustomizationBase>
    {
        /// <summary>
        /// Item remarks variable.
        /// </summary>
        private string itemRemarks;

        /// <summary>
        /// Initializes a new instance of the <see cref="RemarksConfigurationViewModel"/> class.
        /// </summary>
        /// <param name="model">Represents the Remarks Model.</param>
        /// <param name="calculateTaxForSingleItem">Delegate method for calculate tax for selected item.</param>
        public RemarksConfigurationViewModel(BillGridCustomizationBase model = null, Func<object, object> calculateTaxForSingleItem = null) : base(model)
        {
            // The model parameter defaults to null, yet it is dereferenced here, so a model must
            // always be supplied.
            CartType = model.CartType;
            // Goes through the setter, so the product's remark is written back at once, with null
            // replaced by an empty string.
            ItemRemarks = (base.Model?.Product as Product)?.ItemRemarks ?? string.Empty;
        }

        /// <summary>
        /// Gets or sets the cart type.
        /// </summary>
        public CartType CartType { get; set; }

        /// <summary>
        /// Gets or sets the value of Item Remarks.
        /// </summary>
        public string ItemRemarks
        {
            get
            {
                return itemRemarks;
            }

            // Each assignment writes straight to the product, so edits take effect without any
            // separate save or cancel step.
            set
            {
                itemRemarks = value;
                ((base.Model?.Product) as Product).ItemRemarks = value;
                OnPropertyChanged("ItemRemarks");
            }
        }
    }
}
