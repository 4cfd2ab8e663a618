/*
 * Lets the user pick which ingredients of a prescription to include. SetIngredients loads a list
 * and checks every entry. SelectAll and the tab command change the IsChecked flag on each
 * Product's ProductProperty. OK is allowed only while at least one ingredient is checked, and the
 * prescription number is stored for the caller to read.
 */
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ViewModel;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Platform.SalesCustomization.ViewModel
{
    public class PrescriptionItemViewModel : OkCancelViewModel<SalesCustomizationViewModel>
    {
        #region Private Data Members

        private ObservableCollection<Product> ingredients;

        private bool selectAll;

        private ICommand tabCheckCommand;

        private Product selectedIngredient;

        #endregion Private Data Members

        #region Constructor

        public PrescriptionItemViewModel(SalesCustomizationViewModel model, string prescriptionNo)
            : base(model)
        {
            this.Content = model;
            PrescriptionNo = prescriptionNo;
        }

        #endregion Constructor
        #region Properties

        /// <summary>
        /// Gets the tab check command.
        /// </summary>
        /// <value>The tab check command.</value>
        public ICommand TabCheckCommand
        {
            get => tabCheckCommand ?? (tabCheckCommand = new RelayCommand(this.TabContentCheck));
        }

        public ObservableCollection<Product> Ingredients
        {
            get
            {
                return this.ingredients;
            }

            set
            {
                ingredients = value;
                OnPropertyChanged(() => this.Ingredients);
            }
        }

        /// <summary>
        /// Gets or sets the selected ingredient.
        /// </summary>
        /// <value>The selected ingredient.</value>
        public Product SelectedIngredient
        {
            get
            {

                return selectedIngredient;
            }

            set
            {
                selectedIngredient = value;

                OnPropertyChanged(() => this.SelectedIngredient);
            }
        }

        /// <summary>
        /// Setting this checks or unchecks every ingredient. Ingredients must therefore be non-null
        /// before it is set, since SelectAllAction enumerates it.
        /// </summary>
        public bool SelectAll
        {
            get
            {
                return this.selectAll;
            }
            set
            {
                this.selectAll = value;

                this.SelectAllAction(value);

                OnPropertyChanged(() => this.SelectAll);
                OnPropertyChanged(() => this.Ingredients);

            }
        }

        public string PrescriptionNo { get; set; }
        #endregion Properties
        #region Public Methods

        /// <summary>
        /// Null or empty input leaves Ingredients as it was and skips the select-all step.
        /// Otherwise the list is copied into a new collection and every item starts checked.
        /// </summary>
        public void SetIngredients(List<Product> ingredients)
        {
            if (ingredients != null && ingredients.Count > 0)
            {
                Ingredients = new ObservableCollection<Product>(ingredients.ToList());

                this.SelectAll = true;
            }
        }

        public void SelectAllAction(bool value)
        {
            foreach (var product in Ingredients)
            {
                product.ProductProperty.IsChecked  = value;
            }
            // Raised explicitly after the flags change so that views bound to Ingredients refresh.
            this.OnPropertyChanged(() => this.Ingredients);
        }

        #endregion Public Methods

        #region Private Methods


        /// <summary>
        /// Toggles the checked flag of the highlighted ingredient. With nothing selected, it only
        /// raises the change notification.
        /// </summary>
        private void TabContentCheck()
        {
            if (this.SelectedIngredient != null)
            {
                if (this.SelectedIngredient.ProductProperty.IsChecked)
                {
                    this.SelectedIngredient.ProductProperty.IsChecked = false;
                }
                else
                {
                    this.SelectedIngredient.ProductProperty.IsChecked = true;
                }
            }
            OnPropertyChanged(() => this.Ingredients);
        }

        /// <summary>
        /// OK is allowed only when the base check passes and at least one ingredient is checked.
        /// For example, after SelectAll is set to false no item is checked, so this returns false.
        /// </summary>
        protected override bool CanValidate(Window w)
        {
            return base.CanValidate(w) && Ingredients.Any(x => x.ProductProperty.IsChecked);
        }
        #endregion Private Methods
    }
}
