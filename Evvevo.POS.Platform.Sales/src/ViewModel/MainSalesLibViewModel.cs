/*
 * Exposes one shared sales view model instance, created lazily, that connects the sales screen to
 * its hosting client. Content holds the bound view content. SyncEngine and SalesToClientBridge are
 * both read through SalesLibraryInstance, so that must be assigned before either is used. Client
 * exceptions are forwarded to the same bridge.
 */
namespace Evvevo.POS.Platform.Sales.ViewModel
{
    using Evvevo.POS.Platform.SyncEngine.Helpers;
    using Evvevo.POS.Core.Exceptions;
    using Evvevo.POS.Core.LibraryHelper;
    using Evvevo.POS.Core.LibraryHelper.VerticalSales;
    using Evvevo.POS.WPF.Shared.ViewModel;
    using System;



    using System.Windows;

        /// <summary>
        /// this is main window Class which holds Segment Type
        /// </summary>
        public class MainSalesLibViewModel : ViewModelBase
        {
            #region Properties
            /// <summary>
            /// Property for simple sales cart
            /// </summary>
            private SalesLibViewModel salesViewModel;

            /// <summary>
            /// To hold content for MainSalesViewModel
            /// </summary>
            private object content;

            /// <summary>
            /// singleton object for Main Sales view Model
            /// </summary>
            private static readonly Lazy<MainSalesLibViewModel> InstanceValue = new Lazy<MainSalesLibViewModel>(() => new MainSalesLibViewModel());
            #endregion

            #region Constructor

            /// <summary>
            /// Private Constructor
            /// </summary>
            private MainSalesLibViewModel()
            {
            }
            #endregion

            #region Property
            /// <summary>
            /// Raises PropertyChanged only when a different reference is assigned; assigning the
            /// current object again does nothing.
            /// </summary>
            public object Content
            {
                get
                {
                    return this.content;
                }

                set
                {
                    if (this.content != value)
                    {
                        this.content = value;
                        this.OnPropertyChanged("Content");
                    }
                }
            }

            public ISalesVerticalMediater SalesVerticalMediater { get; set; }

            public SalesLibraryInstance SalesLibraryInstance { get; set; }

            /// <summary>
            /// Public instance value
            /// </summary>
            public static MainSalesLibViewModel Instance => MainSalesLibViewModel.InstanceValue.Value;

            /// <summary>
            /// Setting this property raises no change notification, so bindings are not told of a
            /// new value.
            /// </summary>
            public SalesLibViewModel SalesViewModel
            {
                get
                {
                    return this.salesViewModel;
                }

                set
                {
                    this.salesViewModel = value;
                }
            }

            /// <summary>
            /// Null when the bridge returns null or an object that is not a SyncEngine.
            /// </summary>
            public SyncEngine SyncEngine
            {
                get
                {
                    return (SalesToClientBridge?.GetSyncEngine() as SyncEngine);
                }
            }

            public ISalesToClientBridge SalesToClientBridge
            {
                get
                {
                    // Throws NullReferenceException if SalesLibraryInstance has not been assigned.
                    return (SalesLibraryInstance.SalesToClientBridge);
                }
            }
            #endregion

           

            /// <summary>
            /// Passes the exception and optional title straight to the client bridge; how it is
            /// shown is up to the bridge.
            /// </summary>
            internal void ClientException(InternalException internalException, string title = null)
            {
                this.SalesToClientBridge.PostClientException(internalException, title);
            }
        }
     }
