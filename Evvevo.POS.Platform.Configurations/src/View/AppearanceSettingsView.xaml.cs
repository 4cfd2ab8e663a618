/*
 * Code-behind for an appearance settings panel bound to the shared configuration view model. On
 * load it moves keyboard focus to the view combo box, and it forwards mouse-wheel input from a
 * list box to the named scroll viewer.
 */
using Evvevo.POS.Platform.Configurations.ViewModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Configurations.View
{
    /// <summary>
    /// Interaction logic for AppearanceSettingsView.xaml
    /// </summary>
    public partial class AppearanceSettingsView : UserControl
    {
        public AppearanceSettingsView(ConfigurationViewModel configurationViewModel)
        {
            // The data context is set before InitializeComponent, so bindings created while the
            // XAML loads find the view model at once.
            DataContext = configurationViewModel;
            InitializeComponent();
        }

        private void listbox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A new MouseWheelEvent carrying the same device, time and delta is raised on
            // ScrollViewer, so the wheel scrolls that viewer rather than only the list box.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
            eventArg.RoutedEvent = UIElement.MouseWheelEvent;
            ScrollViewer.RaiseEvent(eventArg);
        }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Focus() sets logical focus and Keyboard.Focus makes the combo box the keyboard
            // target.
            ViewCombo.Focus();
            Keyboard.Focus(ViewCombo);
        }
    }
}
