/*
 * Binds the session search markup to a CashOutViewModel and lets Escape close the dialog window
 * held by ShowWindowHelper.
 */
using Evvevo.POS.Platform.Session.Helpers;
using Evvevo.POS.Platform.Session.ViewModel;
using Evvevo.POS.WPF.Shared.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Session.View.Session
{
    /// <summary>
    /// Interaction logic for SessionSearchView.xaml
    /// </summary>
    public partial class SessionSearchView : UserControl
    {
        public SessionSearchView(CashOutViewModel cashOutViewModel)
        {
            DataContext = cashOutViewModel;
            InitializeComponent();
            PreviewKeyDown += CloseOnEscape;
        }

        public void CloseOnEscape(object sender, KeyEventArgs e)
        {
            // Running on PreviewKeyDown lets Escape close the dialog before child controls see it.
            // When no dialog window is set, the key is left unhandled and passes on.
            if (e.Key == Key.Escape)
            {
                if (ShowWindowHelper.DialogWindow != null)
                {
                    ShowWindowHelper.DialogWindow.Close();
                    e.Handled = true;
                }
            }
        }
    }
}
