/*
 * Holds one CustomerRegType choice for a combo box: the value, its display text, and the
 * Visibility flag that ComboboxDisableConverter returns for the item.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Customer.Default.Model;
using System.Windows;
using System.Windows.Controls;


namespace Evvevo.POS.Customer.Default.WPF.ViewModel
{
    public class CustomerRegTypePath
    {
        public CustomerRegType Name { get; set; }

        public string Description { get; set; }

        public bool Visibility { get; set; }

    }
}
