using Evvevo.POS.WPF.Shared.ViewModel;
using System.Windows;

namespace Evvevo.POS.WPF.Shared.Helpers
{
    /// <summary>
    /// The window part of ViewModelBase.ExecuteAsync, kept apart so that view models load no WPF
    /// type unless a window is shown.
    /// </summary>
    internal static class BusyWindowHelper
    {
        private sealed class BusyState
        {
            public LoadingWindow LoadingWindow;

            public Window DisabledWindow;
        }

        /// <summary>
        /// The returned object must be passed to Close to undo what Show did.
        /// </summary>
        public static object Show(bool showWindow, string message, bool isCancellable, ViewModelBase viewModel, bool disableParentWindow, object owner)
        {
            var state = new BusyState();
            // Disabling falls back to the main window, but the loading window is owned only by an
            // owner that is a Window.
            Window ownerWindow = owner as Window ?? Application.Current?.MainWindow;
            // Only a window that is still enabled is disabled and recorded. A nested call
            // therefore leaves re-enabling to the outer one.
            if (disableParentWindow && ownerWindow != null && ownerWindow.IsEnabled)
            {
                ownerWindow.IsEnabled = false;
                state.DisabledWindow = ownerWindow;
            }
            if (showWindow)
            {
                state.LoadingWindow = ShowWindowHelper.ShowLoadingWindow(message, viewModel, isCancellable, owner: owner as Window);
            }
            return state;
        }

        public static void Close(object busy)
        {
            // The cast requires the object from Show. Any other object throws
            // InvalidCastException, and null throws NullReferenceException.
            var state = (BusyState)busy;
            if (state.DisabledWindow != null)
            {
                state.DisabledWindow.IsEnabled = true;
            }
            if (state.LoadingWindow != null)
            {
                ShowWindowHelper.ShowLoadingClose(state.LoadingWindow);
            }
        }
    }
}
