using Evvevo.POS.Platform.Session.Helpers;
using Evvevo.POS.Platform.Session.ViewModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Session.View
{
    /// <summary>
    /// Interaction logic for InitialSession.xaml
    /// </summary>
    public partial class InitialSession : UserControl
    {
        /// <summary>
        /// Constructor for InitialSession
        /// </summary>
        /// <param name="model">Model</param>
        public InitialSession(InitialSessionViewModel model)
        {
            this.DataContext = model;
            // Only the open-session shortcut is bound, here targeting the model instead of a view
            // model.
            this.InputBindings.AddRange(ShortcutBindings.GetBindingCollection("Evvevo.POS.Client.View.SalesView", new List<string> { "openSession" }, model.Model, null));
            InitializeComponent();
        }

        /// <summary>
        /// Event to set focus to self when loaded
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Routed event</param>
        public void InitateSessionViewLoaded(object sender, RoutedEventArgs e)
        {
            OnFocus();
        }

        /// <summary>
        /// To set focus
        /// </summary>
        public void OnFocus()
        {
            // The control is made focusable and given keyboard focus first, so the create button
            // can take focus at once on load.
            this.Focusable = true;
            Keyboard.Focus(this);
            CreateSession.Focus();
        }
    }
}
