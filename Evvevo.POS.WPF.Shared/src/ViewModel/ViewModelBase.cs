using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.WPF.Shared.Helpers;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.WPF.Shared.ViewModel
{
    /// <summary>
    /// Base of every view model: property change notification, the busy flag and the runner for
    /// asynchronous work. Nothing here touches a WPF type unless a loading window is asked for on
    /// a WPF UI thread, so view models can be used where no WPF is loaded.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged, IDisposable
    {
        private bool isBusy;

        /// <summary>
        /// Source of the token handed to the work of the running ExecuteAsync; Cancel cancels it.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// True while work started by ExecuteAsync (with blurRequired) is running.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                if (isBusy != value)
                {
                    isBusy = value;
                    OnPropertyChanged(nameof(IsBusy));
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged for the named property; without a name, for the calling member.
        /// </summary>
        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises PropertyChanged for the property that the expression reads, as in
        /// OnPropertyChanged(() => Name).
        /// </summary>
        public void OnPropertyChanged<TProperty>(Expression<Func<TProperty>> property)
        {
            var body = property.Body as MemberExpression ?? (property.Body as UnaryExpression)?.Operand as MemberExpression;
            OnPropertyChanged(body?.Member.Name);
        }

        /// <summary>
        /// Cancels the token of the work that ExecuteAsync is running, if any.
        /// </summary>
        public void Cancel()
        {
            cancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// Runs work returning a result, then hands the result to onResult and onCompleted on the
        /// caller's thread. The busy flag and the loading window end before the callbacks run. A
        /// fault of the work or of a callback goes to onError; without onError it is logged.
        /// </summary>
        /// <param name="operation">The work; it gets a token that Cancel cancels.</param>
        /// <param name="onResult">Gets the result first.</param>
        /// <param name="onError">Gets any exception.</param>
        /// <param name="onRequestCancel">Called with the token when the work was cancelled; the
        /// function it returns is awaited with the default result.</param>
        /// <param name="onCompleted">Gets the result after onResult.</param>
        /// <param name="blurRequired">Sets IsBusy (and model.IsBusy) while the work runs.</param>
        /// <param name="waitIndicatorRequired">Shows a loading window with message while the work
        /// runs (only on a WPF UI thread).</param>
        /// <param name="message">Text of the loading window.</param>
        /// <param name="isCancellable">Gives the loading window a button that cancels the work.</param>
        /// <param name="model">Parent view model, busy together with this one.</param>
        /// <param name="disableParentWindow">Disables the owner window while the work runs.</param>
        /// <param name="owner">Window that owns the loading window; the active window when null.</param>
        public async void ExecuteAsync<TResult>(
            Func<CancellationToken, Task<TResult>> operation,
            Action<TResult> onResult = null,
            Action<Exception> onError = null,
            Func<CancellationToken, Func<TResult, Task>> onRequestCancel = null,
            Action<TResult> onCompleted = null,
            bool blurRequired = true,
            bool waitIndicatorRequired = true,
            string message = null,
            bool isCancellable = false,
            ViewModelBase model = null,
            bool disableParentWindow = false,
            object owner = null)
        {
            var tokenSource = new CancellationTokenSource();
            cancellationTokenSource = tokenSource;
            object busyUi = BeginBusy(blurRequired, waitIndicatorRequired, message, isCancellable, model, disableParentWindow, owner);
            TResult result = default(TResult);
            Exception error = null;
            bool cancelled = false;
            try
            {
                result = await operation(tokenSource.Token);
            }
            catch (OperationCanceledException)
            {
                cancelled = true;
            }
            catch (Exception ex)
            {
                error = ex;
            }
            finally
            {
                EndBusy(busyUi, blurRequired, model);
                if (cancellationTokenSource == tokenSource)
                {
                    cancellationTokenSource = null;
                }
            }

            try
            {
                if (error != null)
                {
                    ReportError(error, onError);
                }
                else if (cancelled || tokenSource.IsCancellationRequested)
                {
                    Func<TResult, Task> cancelAction = onRequestCancel?.Invoke(tokenSource.Token);
                    if (cancelAction != null)
                    {
                        await cancelAction(result);
                    }
                }
                else
                {
                    onResult?.Invoke(result);
                    onCompleted?.Invoke(result);
                }
            }
            catch (Exception ex)
            {
                ReportError(ex, onError);
            }
        }

        /// <summary>
        /// ExecuteAsync for work without a result; onResult and onCompleted are called without
        /// arguments. The parameters mean the same as in the generic form.
        /// </summary>
        public void ExecuteAsync(
            Func<CancellationToken, Task> operation,
            Action onResult = null,
            Action<Exception> onError = null,
            Func<CancellationToken, Task> onRequestCancel = null,
            Action onCompleted = null,
            bool blurRequired = true,
            bool waitIndicatorRequired = true,
            string message = null,
            bool isCancellable = false,
            ViewModelBase model = null,
            bool disableParentWindow = false,
            object owner = null)
        {
            ExecuteAsync<bool>(
                async token =>
                {
                    await operation(token);
                    return true;
                },
                onResult == null ? (Action<bool>)null : r => onResult(),
                onError,
                onRequestCancel == null ? (Func<CancellationToken, Func<bool, Task>>)null : token => r => onRequestCancel(token),
                onCompleted == null ? (Action<bool>)null : r => onCompleted(),
                blurRequired,
                waitIndicatorRequired,
                message,
                isCancellable,
                model,
                disableParentWindow,
                owner);
        }

        /// <summary>
        /// Frees what the view model holds; subclasses put their clean-up in OnDispose.
        /// </summary>
        public void Dispose()
        {
            Cancel();
            OnDispose();
        }

        public virtual void OnDispose()
        {
        }

        /// <summary>
        /// Releases what a view model holds when its window closes; nothing by default.
        /// </summary>
        public virtual void Cleanup()
        {
        }

        private object BeginBusy(bool blurRequired, bool waitIndicatorRequired, string message, bool isCancellable, ViewModelBase model, bool disableParentWindow, object owner)
        {
            if (blurRequired)
            {
                IsBusy = true;
                if (model != null)
                {
                    model.IsBusy = true;
                }
            }
            if ((waitIndicatorRequired || disableParentWindow) && IsOnUiThread())
            {
                return BusyWindowHelper.Show(waitIndicatorRequired, message, isCancellable, this, disableParentWindow, owner);
            }
            return null;
        }

        private void EndBusy(object busyUi, bool blurRequired, ViewModelBase model)
        {
            if (busyUi != null)
            {
                BusyWindowHelper.Close(busyUi);
            }
            if (blurRequired)
            {
                IsBusy = false;
                if (model != null)
                {
                    model.IsBusy = false;
                }
            }
        }

        private static void ReportError(Exception exception, Action<Exception> onError)
        {
            if (onError != null)
            {
                onError(exception);
            }
            else
            {
                Log.Error(exception, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// True on a thread that runs a WPF dispatcher; checked by name so that no WPF type is
        /// loaded where there is none.
        /// </summary>
        private static bool IsOnUiThread()
        {
            return SynchronizationContext.Current?.GetType().FullName == "System.Windows.Threading.DispatcherSynchronizationContext";
        }
    }
}
