/*
 * Adapts delegates to ICommand for WPF bindings. The parameterless constructor of RelayCommand
 * funnels into the object-based one, so both share its null check. RelayCommand<T> converts the
 * parameter the same way for CanExecute and Execute. Neither class raises CanExecuteChanged
 * itself: subscribers are handed to CommandManager.RequerySuggested.
 */
using System;
using System.Windows.Input;

namespace Evvevo.POS.WPF.Shared.ViewModel
{
    /// <summary>
    /// Command that runs a delegate; CanExecute asks the optional predicate. WPF re-queries
    /// CanExecute through CommandManager.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;

        private readonly Predicate<object> canExecute;

        /// <summary>
        /// Wraps the parameterless delegates so that they ignore the parameter. A null execute
        /// stays null, so the chained constructor throws ArgumentNullException.
        /// </summary>
        public RelayCommand(Action execute, Func<bool> canExecute = null)
            : this(execute == null ? (Action<object>)null : p => execute(), canExecute == null ? (Predicate<object>)null : p => canExecute())
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // Without a predicate the command is always enabled.
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }

    /// <summary>
    /// Command whose parameter is passed on as T; a parameter of another type arrives as
    /// default(T).
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> execute;

        private readonly Func<T, bool> canExecute;

        public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(Convert(parameter));
        }

        public void Execute(object parameter)
        {
            execute(Convert(parameter));
        }

        private static T Convert(object parameter)
        {
            // No conversion is tried, only a type test. RelayCommand<int> given the string "5"
            // passes 0, and RelayCommand<Window> given null passes null.
            return parameter is T value ? value : default(T);
        }
    }
}
