/*
 * Holds the ingredient checklist for an OK/Cancel dialog. SetIngredients loads a non-empty list
 * with every item checked and the first one selected. SelectAll and the tab command change
 * IsChecked on items. Every change raises "Ingredients", which the view uses to redraw its grid.
 * OK is allowed only while at least one ingredient is checked.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Platform.Sales.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;

namespace Evvevo.POS.Platform.SalesRetail.ViewModel
{
    public class DynamicAssemblyViewModel : OkCancelViewModel<SalesLibViewModel>
    {
        public DynamicAssemblyViewModel(SalesLibViewModel model)
            : base(model)
        {
            Content = model;
        }

        ObservableCollection<Ingredient> ingredients;
        bool selectAll;
        ICommand tabCheckCommand;

        /// <summary>
        /// The command is created on first read and reused afterwards.
        /// </summary>
        public ICommand TabCheckCommand => tabCheckCommand ?? (tabCheckCommand = new RelayCommand(TabContentCheck));

        public ObservableCollection<Ingredient> Ingredients
        {
            get { return ingredients; }
            set
            {
                ingredients = value;
                OnPropertyChanged("Ingredients");
            }
        }
        Ingredient selectedIngredient;
        public Ingredient SelectedIngredient
        {
            get { return selectedIngredient; }
            set
            {
                selectedIngredient = value;
                OnPropertyChanged("SelectedIngredient");
            }
        }
        /// <summary>
        /// The setter has no equality check, so each assignment rewrites IsChecked on every item.
        /// Ingredients must already be set, or the loop in SelectAllAction throws.
        /// </summary>
        public bool SelectAll
        {
            get { return selectAll; }
            set
            {
                selectAll = value;
                SelectAllAction(value);
                OnPropertyChanged("SelectAll");
                OnPropertyChanged("Ingredients");
            }
        }
        /// <summary>
        /// A null or empty list changes nothing, so the previous ingredients and SelectAll state
        /// remain.
        /// </summary>
        public void SetIngredients(List<Ingredient> ingredients)
        {
            if (ingredients != null && ingredients.Count > 0)
            {
                Ingredients = new ObservableCollection<Ingredient>(ingredients.ToList());
                SelectedIngredient = Ingredients.FirstOrDefault();
                // Assigning true checks every item even if selectAll was already true, so a reload
                // always starts fully checked.
                SelectAll = true;
            }
        }

        public void SelectAllAction(bool value)
        {
            foreach(Ingredient i in Ingredients)
            {
                i.IsChecked = value;
            }
            OnPropertyChanged("Ingredients");
        }

        /// <summary>
        /// Flips the selected item's check mark. With nothing selected, it still raises
        /// "Ingredients", so the view only refreshes.
        /// </summary>
        private void TabContentCheck()
        {
            if (SelectedIngredient != null)
            {
                if (SelectedIngredient.IsChecked)
                {
                    SelectedIngredient.IsChecked = false;
                }
                else
                {
                    SelectedIngredient.IsChecked = true;
                }
            }
            OnPropertyChanged("Ingredients");
        }

        /// <summary>
        /// For example, with three ingredients all unchecked, this returns false even when the base
        /// allows validation. Ingredients must be set before this is evaluated.
        /// </summary>
        protected override bool CanValidate(Window w) => base.CanValidate(w) && Ingredients.Any(x => x.IsChecked);
    }
}
