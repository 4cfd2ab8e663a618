using Evvevo.POS.WPF.Shared.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace Evvevo.POS.WPF.Shared.Helpers
{
    /// <summary>
    /// Window shown while work runs: a message with a running progress bar, or a view given
    /// instead; optionally a button that cancels the work of its view model.
    /// </summary>
    public class LoadingWindow : Window
    {
        public LoadingWindow(string message, UserControl view, bool isCancellable, ViewModelBase viewModel)
        {
            ViewModel = viewModel;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            if (view != null)
            {
                Content = view;
                return;
            }
            var panel = new StackPanel { Margin = new Thickness(24), MinWidth = 260 };
            panel.Children.Add(new TextBlock { Text = string.IsNullOrEmpty(message) ? Core.Properties.Resources.WPF_Shared_Loading : message, TextWrapping = TextWrapping.Wrap, MaxWidth = 420 });
            panel.Children.Add(new ProgressBar { IsIndeterminate = true, Height = 6, Margin = new Thickness(0, 12, 0, 0) });
            if (isCancellable)
            {
                var cancelButton = new Button { Content = Core.Properties.Resources.WPF_Shared_CancellableTaskContainer_CancelOperation, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 12, 0, 0) };
                cancelButton.Click += (s, e) =>
                {
                    ViewModel?.Cancel();
                    cancelButton.IsEnabled = false;
                };
                panel.Children.Add(cancelButton);
            }
            Content = panel;
        }

        /// <summary>
        /// The view model whose work the window waits for.
        /// </summary>
        public ViewModelBase ViewModel { get; }
    }
}
