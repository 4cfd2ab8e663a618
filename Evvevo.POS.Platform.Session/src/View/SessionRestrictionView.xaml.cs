using Evvevo.POS.Platform.Session.ViewModel;
using System.Windows.Controls;

namespace Evvevo.POS.Platform.Session.View
{
    /// <summary>
    /// Interaction logic for SessionRestrictionView.xaml
    /// </summary>
    public partial class SessionRestrictionView : UserControl
    {
        /// <summary>
        /// Session Restriction View
        /// </summary>
        /// <param name="model"></param>
        public SessionRestrictionView(SessionViewModel model)
        {
            // The restriction view binds straight to the session view model.
            DataContext = model;
            InitializeComponent();
        }
    }
}
