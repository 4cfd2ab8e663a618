/*
 * Shows fixed alerts. Each method passes a caption and message text from the Resources strings to
 * ShowWindowHelper.ShowMessage, with an icon and a single OK button. The methods return nothing,
 * so callers cannot see how the alert was closed.
 */
using Evvevo.POS.Core.Properties;
using Evvevo.POS.WPF.Shared.Helpers;
using System.Windows;

namespace Evvevo.POS.Platform.SalesRetail.Helper.Alert
{
    public static class AlertHelper
    {
        public static void InventoryNotAvaiable()
        {
            ShowWindowHelper.ShowMessage(Resources.Stock, Resources.InventoryNotAvaiable, MessageBoxImage.Asterisk, MessageBoxButton.OK);
        }

        public static void InvalidUserInput()
        {
            // Hand is the same MessageBoxImage value as Error and Stop, so this is the only alert
            // here with the error icon. The others use Asterisk, which equals Information.
            ShowWindowHelper.ShowMessage(Resources.Error, Resources.InvalidUserInput, MessageBoxImage.Hand, MessageBoxButton.OK);
        }

        public static void IngredientsNotMappedMessage()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.IngredientsNotMapped, MessageBoxImage.Asterisk, MessageBoxButton.OK);
        }

        public static void ItemNotFound()
        {
            // Both the caption and the text come from the search strings, not the shared
            // Information caption.
            ShowWindowHelper.ShowMessage(Resources.Results_Not_Found, Resources.Search_Not_Found, MessageBoxImage.Asterisk, MessageBoxButton.OK);
        }

        public static void MatrixCategoriesNotFound()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.MatrixCategoriesNotFound, MessageBoxImage.Asterisk, MessageBoxButton.OK);
        }

        public static void MatrixCombinationsNotGeneratedProperly()
        {
            ShowWindowHelper.ShowMessage(Resources.Information, Resources.MatrixCombinationsNotGeneratedProperly, MessageBoxImage.Asterisk, MessageBoxButton.OK);
        }
    }
}
