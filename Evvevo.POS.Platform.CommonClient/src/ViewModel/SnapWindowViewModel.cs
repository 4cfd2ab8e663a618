/*
 * Holds the window-level state of the snapshot screen as one lazily created shared instance. It
 * holds the content view set by SnapViewModel, a task-manager display name and an optional
 * SnapViewModel reference.
 */
using Evvevo.POS.WPF.Shared.ViewModel;
using System;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public sealed class SnapWindowViewModel : ViewModelBase
    {
        
        /// <summary>
        /// Lazy defers creation until Instance is first read and by default builds it only once
        /// across threads.
        /// </summary>
        private static readonly Lazy<SnapWindowViewModel> InstanceValue = new Lazy<SnapWindowViewModel>(() => new SnapWindowViewModel());
        

        private object content;
        private SnapViewModel snapViewModel;
        public string TaskManagerDisplayName { get; set; }
        public static SnapWindowViewModel Instance => InstanceValue.Value;

        /// <summary>
        /// Private so Instance is the only way to obtain this object.
        /// </summary>
        private SnapWindowViewModel()
        {
        }
      
        public SnapViewModel SnapViewModel {
            get { return snapViewModel; }
            set { snapViewModel = value; }
        }

        public object Content
        {
            get { return content; }
            set
            {
                // Compares references, so assigning the same object again raises no notification.
                if (content != value)
                {
                    content = value;
                    OnPropertyChanged(nameof(Content));
                }
            }
        }

    }
}
