/*
 * Hosts the empty-session markup and binds it to the given SessionViewModel, which supplies its
 * data and commands.
 */
using Evvevo.POS.Platform.Session.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Session.View.Session
{
    /// <summary>
    /// Interaction logic for EmptySession.xaml
    /// </summary>
    public partial class EmptySession : UserControl
    {
        public EmptySession(SessionViewModel sessionViewModel)
        {
            DataContext = sessionViewModel;
            InitializeComponent();
        }
    }
}
