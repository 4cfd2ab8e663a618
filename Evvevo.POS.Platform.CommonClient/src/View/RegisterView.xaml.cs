/*
 * Shows the register bound to the given RegisterViewModel. Its internal constructor lets only this
 * assembly create it, and binding happens before the XAML is built.
 */
#region

using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Windows.Controls;

#endregion

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    ///     Interaction logic for RegisterView.xaml
    /// </summary>
    public partial class RegisterView
    {
        internal RegisterView(RegisterViewModel model)
        {
            DataContext = model;
            InitializeComponent();
        }
    }
}
