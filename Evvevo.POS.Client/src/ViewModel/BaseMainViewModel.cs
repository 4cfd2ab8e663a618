/*
 * Builds the application's root view model once, as a lazily created singleton. Its constructor
 * merges the shared resource dictionaries into the application resources, skipping any with the
 * same source, and then starts the async startup sequence. That sequence wires up MainViewModel,
 * runs pre-start validations, loads sync metadata from disk, opens the sync database, creates the
 * register and settings view models, picks an integration extension and runs registration. GetView
 * picks which sales-related view to show from the configured layout and the cart state. The focus
 * and scroll helpers pass calls on to whichever bill view is the current Content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evvevo.POS.Client;
using Evvevo.POS.Client.View;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.SyncEngine;
using Evvevo.POS.Core.LibraryHelper;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Platform.CommonClient.Helpers;
using Evvevo.POS.Platform.CommonClient.ViewModel;
using System.Reflection;
using Evvevo.POS.WPF.Shared;
using Evvevo.POS.WPF.Shared.ExtensionHelper;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Windows;
using Evvevo.POS.Platform.CommonClient.SyncHelpers;
using System.IO;
using Application = System.Windows.Application;
using log4net;
using log4net.Config;

namespace Evvevo.POS.Client.ViewModel
{
    public class BaseMainViewModel : ViewModelBase
    {

        /// <summary>
        /// Runs only once, through the Lazy behind Instance. Because New is async void, the
        /// constructor returns at New's first await, so Instance can be handed out before the sync
        /// database and registration steps have finished.
        /// </summary>
        private BaseMainViewModel()
        {
            // Dictionaries are compared by their Source string. One whose Source is null never
            // equals another, so every such dictionary is added.
            foreach (var resource in Evvevo.POS.WPF.Shared.ExtensionHelper.CoreConfigurationHelper.GetAllResources().Distinct(ResourceDictionaryEqualityComparer.Instance))
            {
                Application.Current.Resources.MergedDictionaries.Add(resource);
            }
            New();
        }

        private object content;

        public string TaskManagerDisplayName
        {
            get { return "Zakya POS"; }
        }
        public string TaskManagerIconPath
        {
            get { return GetExecutablePath("\\Icon.ico", true); }
        }

        /// <summary>
        /// Any exception from a step, including after an await, lands in the catch below and stops
        /// the remaining steps. Callers cannot await or observe completion.
        /// </summary>
        private async void New()
        {
            try
            {
                // The bridge receives this instance, so it must be created before MainViewModel is
                // wired to it.
                CommonClientBridge = new CommonClientBridge(this);
                MainViewModel = MainViewModel.Instance;
                MainViewModel.BaseMainViewModel = this;
                MainViewModel.POS = new POSViewModel(new POSContainer());
                MainViewModel.CommonClientBridge = CommonClientBridge;
                // On failed validation the app exits, and every later step is skipped, so the
                // sync, register and settings view models stay unset.
                if (!ValidationHelper.PreAppStartValidations())
                {
                    MainViewModel.Exit();
                    return;
                }
                // An empty string here means the metadata file was missing or could not be read.
                string syncMetaDatas = LoadsyncMetaData();

                MainViewModel.SyncProcessViewModel = new SyncProcessViewModel(MainViewModel,syncMetaDatas);
                // SyncHelper reuses the engine instance created by SyncProcessViewModel, so that
                // view model must exist first.
                MainViewModel.SyncHelper = new SyncHelper(syncMetaDatas, MainViewModel.SyncProcessViewModel.SyncEngineLibraryInstance);
                // The database instance is awaited before the register view model is built and the
                // registration process runs.
                await MainViewModel.SyncHelper.DBInstanceAsync();
                MainViewModel.RegisterViewModel = new RegisterViewModel(MainViewModel);
                MainViewModel.RegisterViewModel.RegisterLibraryAccess.AssignNewRegisterObjects();

                MainViewModel.ToggleButtonStatus = true;
                MainViewModel.ToggleButtonStatus = true;
                MainViewModel.SettingsBasicViewModel = new SettingsBasicViewModel(MainViewModel);
                // The extension whose Name matches the configured AppType is used. If none
                // matches, or the match's Model is not an IIntegrationWPFExtension, the first
                // extension is used instead. With no extensions at all the integration base stays
                // null and the next line skips initialization.
                AppSettings.WebReporter.CurrentIntegrationBase = (CoreConfigurationHelper.GetIntegrationWPFExtensions()?.Select(p => new ExtensionViewModel(p)).ToList()?.Find(i => i.Name == ConfigFileResolver.ConfigInfo.AppType.ToString())?.Model as IIntegrationWPFExtension ?? CoreConfigurationHelper.GetIntegrationWPFExtensions()?.FirstOrDefault())?.BuildNew();
                AppSettings.WebReporter.CurrentIntegrationBase?.InitializeThirdPartyFunctions();
                AppSettings.WebReporter.AppVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                // Registration runs last, after settings, the integration and the app version are
                // in place.
                await MainViewModel.RegisterViewModel.RegisterLibraryAccess.RegistrationProcess();
            }
            catch (Exception ex)
            {
                // Any startup failure is wrapped with CL_InitializeMainViewError, logged and shown
                // to the user.
                InternalException internalException = ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Application, ErrorCode.CL_InitializeMainViewError, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
                ClientException.ShowError(internalException);
            }
        }

        /// <summary>
        /// The path is appended to the assembly's directory by plain string concatenation, with no
        /// separator added, so it must start with one. For example, a directory of C:\App and
        /// "\\Icon.ico" gives C:\App\Icon.ico. A null path picks the icon or the splash image path
        /// depending on isIcon.
        /// </summary>
        public string GetExecutablePath(string path = null, bool isIcon = false)
        {

            if (path == null)
            {
                path = isIcon ? ("/Icon.ico") : ("/Images/splashimage.png");
            }
            return System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(new System.Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath)) + path;
        }

        public MainViewModel MainViewModel { get; set; }

        /// <summary>
        /// Change notification fires only when the reference differs. Writing the field directly,
        /// as GetView does for skeleton views, raises none.
        /// </summary>
        public object Content
        {
            get { return content; }
            set
            {
                if (content != value)
                {
                    content = value;
                    OnPropertyChanged("Content");
                }
            }
        }

        /// <summary>
        /// Acts only when Content is one of the four view types below and does nothing otherwise.
        /// The touch view always gets false and -1, the return view keeps defaultValue but gets -1,
        /// and the collection view gets both arguments.
        /// </summary>
        public void CurrentViewBillGridFocus(bool defaultValue = false, int index = -1)
        {
            if (Content as SalesView is SalesView salesView)
            {
                salesView?.BillView?.SetBillGridFocus(defaultValue, index);
            }
            else if (Content as SaleTouchView is SaleTouchView saleTouchView)
            {
                saleTouchView?.BillView?.SetBillGridFocus(false, -1);
            }
            else if (Content as SalesCartReturnView is SalesCartReturnView salesCartReturnView)
            {
                salesCartReturnView?.BillView?.SetBillGridFocus(defaultValue, -1);
            }
            else if (Content as CollectionEntryView is CollectionEntryView collectionView)
            {
                collectionView?.MoveFocus(defaultValue,index);
            }

        }

        /// <summary>
        /// Scrolls to the last bill row only when ItemAdditionOnSequenceOrder is 0. For any other
        /// value this method does nothing.
        /// </summary>
        public void MoveLastScrollFocus()
        {
            if (ConfigFileResolver.ConfigInfo.ItemAdditionOnSequenceOrder == 0)
            {
                if (Content as SalesView is SalesView salesView)
                {
                    salesView?.BillView?.MoveScrollLast();
                }
                else if (Content as SaleTouchView is SaleTouchView saleTouchView)
                {
                    saleTouchView?.BillView?.MoveScrollLast();
                }
                else if (Content as SalesCartReturnView is SalesCartReturnView salesCartReturnView)
                {
                    salesCartReturnView?.BillView?.MoveScrollLast();
                }
            }
        }

        /// <summary>
        /// A View enum passed in overrides the configured selection, and an argument of any other
        /// type is ignored. In both layouts the branches are tried in order: skeleton during full
        /// or login sync, then receipts, collection entry, sales return, invoice, order, and
        /// finally the cached sales view. For example, with a cart present, both invoice and order
        /// view models set, IsBillEdit true and IsOrderEdit false, the invoice branch is skipped
        /// and the order view is returned.
        /// </summary>
        public object GetView(object view = null)
        {
            Evvevo.POS.Core.Settings.View currentView = MainViewModel.SettingsBasicViewModel.MenuViewModel.ConfigurationViewModel.SelectedView.Name;
            if (view != null && view is Evvevo.POS.Core.Settings.View)
            {
                Evvevo.POS.Core.Settings.View selectedView = (Evvevo.POS.Core.Settings.View)view;
                currentView = selectedView;
            }
            // Receipts are disabled whenever no ConfigurationFactory is set.
            bool enableReceipt = (AppSettings.WebReporter.ConfigurationFactory != null && AppSettings.WebReporter.ConfigurationFactory.AllowReceiptOption) ? true : false;
            
            switch (currentView)
            {
                case Evvevo.POS.Core.Settings.View.Standard:

                    if (ConfigFileResolver.ConfigInfo.FullSync || AppSettings.WebReporter.IsLoginSync)
                    {
                        // The skeleton is stored in the content field and returned, while every
                        // other branch only returns its view.
                        content = new SalesSkeletonView();
                        return content;
                    }
                    else if (MainViewModel.SalesViewModel.IsReceiptPage && MainViewModel.SalesViewModel.ReceiptsViewModel != null && enableReceipt)
                    {
                        return new ReceiptsView(MainViewModel.SalesViewModel.ReceiptsViewModel);
                    }
                    else if (MainViewModel.SalesViewModel.CartSegment != null && MainViewModel.SalesViewModel.CartSegment.CartType == CartType.CollectionEntry && MainViewModel.SalesViewModel.CollectionEntryViewModel != null)
                    {
                        // Only the standard layout refreshes the collection entry properties
                        // before building the view. The touch branch below builds it directly.
                        MainViewModel.SalesViewModel.CollectionEntryViewModel.SetCollectionEntryProperties();
                        return new CollectionEntryView(MainViewModel.SalesViewModel.CollectionEntryViewModel);
                    }
                    else if (MainViewModel.SalesViewModel.CartSegment != null && MainViewModel.SalesViewModel.CartSegment.CartType == CartType.SalesReturn)
                    {
                        return new SalesCartReturnView(this.MainViewModel.SalesViewModel);
                    }
                    else if (MainViewModel.SalesViewModel.CartSegment != null && MainViewModel.SalesViewModel.SalesInvoiceViewModel != null && !MainViewModel.SalesViewModel.CartSegment.IsBillEdit)
                    {
                        return new SalesInvoiceView(MainViewModel.SalesViewModel.SalesInvoiceViewModel);
                    }
                    else if (MainViewModel.SalesViewModel.CartSegment != null && MainViewModel.SalesViewModel.SalesOrderViewModel != null && !MainViewModel.SalesViewModel.CartSegment.IsOrderEdit)
                    {
                        return new SalesOrderView(MainViewModel.SalesViewModel.SalesOrderViewModel);
                    }
                    else
                    {
                        // Reuses the cached SalesView unless it is another type or a bill or order
                        // edit is in progress, in which case a fresh view is created. A null
                        // CartSegment counts as no edit in progress.
                        if (!(MainViewModel.SalesViewModel.SalesViewObject is SalesView) || MainViewModel.SalesViewModel.CartSegment?.IsBillEdit == true || MainViewModel.SalesViewModel.CartSegment?.IsOrderEdit == true)
                        {
                            MainViewModel.SalesViewModel.SalesViewObject = new SalesView(this);
                        }

                        // The flag tells AssignSalesProperties the standard layout is active. The
                        // touch branch passes true.
                        MainViewModel.SalesViewModel.AssignSalesProperties(false);

                        return MainViewModel.SalesViewModel.SalesViewObject;
                    }

                case Evvevo.POS.Core.Settings.View.Touch:
                    if (ConfigFileResolver.ConfigInfo.FullSync || AppSettings.WebReporter.IsLoginSync)
                    {
                        content = new SaleTouchSkeletonView();
                        return content;
                    }
                    else if (MainViewModel.SalesViewModel.IsReceiptPage && MainViewModel.SalesViewModel.ReceiptsViewModel != null && enableReceipt)
                    {
                        return new ReceiptsView(MainViewModel.SalesViewModel.ReceiptsViewModel);
                    }
                    else if (MainViewModel.SalesViewModel.CartSegment != null && MainViewModel.SalesViewModel.CartSegment.CartType == CartType.CollectionEntry && MainViewModel.SalesViewModel.CollectionEntryViewModel != null)
                    {
                        return new CollectionEntryView(MainViewModel.SalesViewModel.CollectionEntryViewModel);
                    }
                    else if (MainViewModel.SalesViewModel.CartSegment != null && MainViewModel.SalesViewModel.CartSegment.CartType == CartType.SalesReturn)
                    {
                        return new SalesCartReturnView(this.MainViewModel.SalesViewModel);
                    }
                    else if (MainViewModel.SalesViewModel.CartSegment != null && MainViewModel.SalesViewModel.SalesInvoiceViewModel != null && !MainViewModel.SalesViewModel.CartSegment.IsBillEdit)
                    {
                        return new SalesInvoiceView(MainViewModel.SalesViewModel.SalesInvoiceViewModel);
                    }
                    else if (MainViewModel.SalesViewModel.CartSegment != null && MainViewModel.SalesViewModel.SalesOrderViewModel != null && !MainViewModel.SalesViewModel.CartSegment.IsOrderEdit)
                    {
                        return new SalesOrderView(MainViewModel.SalesViewModel.SalesOrderViewModel);
                    }
                    else
                    {
                        if (!(MainViewModel.SalesViewModel.SalesViewObject is SaleTouchView) || MainViewModel.SalesViewModel.CartSegment?.IsBillEdit == true || MainViewModel.SalesViewModel.CartSegment?.IsOrderEdit == true)
                        {
                            MainViewModel.SalesViewModel.SalesViewObject = new SaleTouchView(this);
                        }
                        MainViewModel.SalesViewModel.AssignSalesProperties(true);
                        return MainViewModel.SalesViewModel.SalesViewObject;
                    }

                default:
                    // Any other layout gets a new SalesView on each call, which is not cached in
                    // SalesViewObject.
                    return new SalesView(this);
            }
        }

        /// <summary>
        /// When isRemoveSearchFocus is true, only a SalesView is acted on, and no OnFocus call is
        /// made. Otherwise isDirectBillGridUpdate reaches the SalesView alone, and the other view
        /// types take no argument.
        /// </summary>
        public void CurrentViewOnFocus(bool isDirectBillGridUpdate = false, bool isRemoveSearchFocus = false)
        {
            if (isRemoveSearchFocus)
            {
                if (Content as SalesView is SalesView salesView)
                {
                    salesView.RemoveSearchFocus();
                }
            }
            else
            {
                if (Content as SalesView is SalesView salesView)
                {
                    salesView.OnFocus(isDirectBillGridUpdate);
                }
                else if (Content as SaleTouchView is SaleTouchView saleTouchView)
                {
                    saleTouchView.OnFocus();
                }
                else if (Content as SalesCartReturnView is SalesCartReturnView salesCartReturnView)
                {
                    salesCartReturnView.OnFocus();
                }
                else if (Content as CollectionEntryView is CollectionEntryView collectionEntryView)
                {
                    collectionEntryView.OnFocus();
                }
            }

        }


        /// <summary>
        /// Unlike MoveLastScrollFocus, this does not depend on configuration, and it has no effect
        /// on a collection entry view.
        /// </summary>
        public void MoveScrollFocusToTop()
        {
            if (Content as SalesView is SalesView salesView)
            {
                salesView?.BillView?.MoveScrollTop();
            }
            else if (Content as SaleTouchView is SaleTouchView saleTouchView)
            {
                saleTouchView?.BillView?.MoveScrollTop();
            }
            else if (Content as SalesCartReturnView is SalesCartReturnView salesCartReturnView)
            {
                salesCartReturnView?.BillView?.MoveScrollTop();
            }
        }

        private string toastAlertMsg;
        /// <summary>
        /// Every set raises a change notification, even when the value is unchanged. Both toast
        /// visibilities start Collapsed.
        /// </summary>
        public string ToastAlertMsg { get { return toastAlertMsg; } set { toastAlertMsg = value; OnPropertyChanged("ToastAlertMsg"); } }
        private Visibility showAlertMessage = Visibility.Collapsed;
        public Visibility ShowToastMessage { get { return showAlertMessage; } set { showAlertMessage = value; OnPropertyChanged("ShowToastMessage"); } }
        private string toastAlertMessage;
        public string ToastAlertMessage { get { return toastAlertMessage; } set { toastAlertMessage = value; OnPropertyChanged("ToastAlertMessage"); } }
        private Visibility showToastMsg = Visibility.Collapsed;
        public Visibility ShowToastMsg { get { return showToastMsg; } set { showToastMsg = value; OnPropertyChanged("ShowToastMsg"); } }

        /// <summary>
        /// Reads SyncHelpers\Assets\syncmeta.json beside the executing assembly and returns its
        /// whole text. It returns an empty string when the file is missing, and also on any read
        /// error, which is logged with CL_LoadSyncMetaError. The result is assigned only after
        /// ReadToEnd completes, so a failed read never returns partial text.
        /// </summary>
        private string LoadsyncMetaData()
        {
            string syncMetaDatas = string.Empty;

            try
            {
                string filePath = Path.Combine(System.IO.Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), "SyncHelpers", "Assets", "syncmeta.json");
                if (File.Exists(filePath))
                {
                    using (StreamReader reader = new StreamReader(filePath))
                    {
                        syncMetaDatas = reader.ReadToEnd();
                    }
                }
                return syncMetaDatas;
            }
            catch (Exception ex)
            {
                Log.Error(ExceptionHandler.Exception(ex, string.Empty, "", "", "", InternalExceptionType.Application, ErrorCode.CL_LoadSyncMetaError, ExceptionType.ERROR), MethodBase.GetCurrentMethod());
                return syncMetaDatas;
            }
        }

        /// <summary>
        /// Lazy with only a factory is thread-safe and runs the constructor at most once. If the
        /// constructor throws, that exception is cached and rethrown on every later access to
        /// Instance.
        /// </summary>
        private static readonly Lazy<BaseMainViewModel> InstanceValue = new Lazy<BaseMainViewModel>(() =>
        {
            return new BaseMainViewModel();
        });

        public static BaseMainViewModel Instance
        {
            get
            {
                return InstanceValue.Value;
            }
        }

        public ICommonClientBridge CommonClientBridge { get; set; }

        /// <summary>
        /// Two dictionaries are equal when their Source URIs give the same string under ordinal
        /// comparison. A null Source makes a dictionary unequal even to itself and gives it hash 0.
        /// </summary>
        sealed class ResourceDictionaryEqualityComparer : IEqualityComparer<ResourceDictionary>
        {
            public static readonly IEqualityComparer<ResourceDictionary> Instance = new ResourceDictionaryEqualityComparer();

            private ResourceDictionaryEqualityComparer()
            {
            }

            public bool Equals(ResourceDictionary x, ResourceDictionary y)
                => x?.Source?.ToString().Equals(y?.Source?.ToString(), StringComparison.Ordinal) ?? false;

            public int GetHashCode(ResourceDictionary obj)
                => obj?.Source?.ToString().GetHashCode() ?? 0;
        }
    }
}
