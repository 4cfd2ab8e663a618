/*
 * Wraps a Task so WPF bindings can watch it, with status properties that read the task's live
 * state. If the task finishes after construction, a continuation raises PropertyChanged for
 * IsCompleted. It then raises the one outcome property that applies.
 */
using Evvevo.POS.Core;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public sealed class TaskCompletionNotifier<TResult> : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public Task<TResult> Task { get; private set; }
        /// <summary>
        /// Task.Result is read only after RanToCompletion, so this getter never blocks or rethrows.
        /// Until then it gives default(TResult).
        /// </summary>
        public TResult Result { get { return (Task.Status == TaskStatus.RanToCompletion) ? Task.Result : default(TResult); } }
        public bool IsCompleted { get { return Task.IsCompleted; } }
        public bool IsSuccessfullyCompleted { get { return Task.Status == TaskStatus.RanToCompletion; } }
        public bool IsCanceled { get { return Task.IsCanceled; } }
        public bool IsFaulted { get { return Task.IsFaulted; } }
        public TaskCompletionNotifier(Task<TResult> task)
        {
            Task = task;
            // A task already finished at construction gets no continuation and raises no events.
            // Bindings see its final state on their first read.
            if (!task.IsCompleted)
            {
                // Using the captured synchronization context, such as the UI thread's, raises the
                // events on that thread. Without a context, the current scheduler is used.
                var scheduler = (SynchronizationContext.Current == null) ? TaskScheduler.Current :
                    TaskScheduler.FromCurrentSynchronizationContext();

                task.ContinueWith(t =>
                {
                    // The local copy keeps the null check and every call on the same handler.
                    PropertyChangedEventHandler propertyChanged = PropertyChanged;
                    if (propertyChanged != null)
                    {
                        propertyChanged(this, new PropertyChangedEventArgs("IsCompleted"));
                        if (t.IsCanceled)
                        {
                            propertyChanged(this, new PropertyChangedEventArgs("IsCanceled"));
                        }
                        else if (t.IsFaulted)
                        {
                            propertyChanged(this, new PropertyChangedEventArgs("IsFaulted"));
                        }
                        else
                        {
                            propertyChanged(this, new PropertyChangedEventArgs("IsSuccessfullyCompleted"));
                            propertyChanged(this, new PropertyChangedEventArgs("Result"));
                        }
                    }
                }, System.Threading.CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, scheduler);
            }
        }
    }

}
