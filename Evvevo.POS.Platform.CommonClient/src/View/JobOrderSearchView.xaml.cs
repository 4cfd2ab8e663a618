/*
 * Job order search view that gives keyboard focus to its AutoSearchKey field as soon as that field
 * loads.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for JobOrderSearchView.xaml
    /// </summary>
    public partial class JobOrderSearchView : UserControl
    {
        public JobOrderSearchView()
        {
            InitializeComponent();
        }

        private void AutoSearchKey_Loaded(object sender, RoutedEventArgs e)
        {
            // Both logical and keyboard focus are requested so typing goes straight into the
            // search field.
            this.AutoSearchKey.Focus();
            Keyboard.Focus(this.AutoSearchKey);
            this.AutoSearchKey.Focusable = true;
        }
    }
}
