/*
 * Builds the choices a cashier can start a new cart as and preselects one of them. The constructor
 * first calls AddType, which walks every SalesType value. For each kind that is allowed it adds an
 * entry holding icon geometry, a display name and the shortcut text, then shows or hides the
 * host's add-cart control depending on how many entries there are. The constructor then picks
 * SelectedType from the current cart's type, falling back to Invoice, and loads the createNew
 * shortcut. When order creation is disabled, building the list also rewrites the landing screen in
 * the config file and turns the current cart into an invoice. The two commands are created lazily
 * and take the dialog Window as their parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Core;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Core.Exceptions;
using static Evvevo.POS.Core.Exceptions.ExceptionHandler;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    /// <summary>
    /// Dialog model letting the cashier pick invoice, sales order or collection entry for a new
    /// cart.
    /// </summary>
    public class SaleSelectionViewModel : OkCancelViewModel<SalesViewModel>
    {
        #region Enumeration 
        /// <summary>
        /// The members get the implicit values Order = 0, Invoice = 1 and CollectionEntry = 2.
        /// Renaming Order or Invoice changes the visible label, because AddType uses ToString() for
        /// their TypeName.
        /// </summary>
        public enum SalesType
        {
            Order,
            Invoice,
            CollectionEntry
        }

        /// <summary>
        /// Lists every SalesType value; AddType walks it to build the choices.
        /// </summary>
        public static class SalesReturnModeSettings
        {
            /// <summary>
            /// Each read calls EnumHelper again and caches nothing. AddType adds entries in
            /// whatever order this sequence yields them, so that order decides the order of
            /// AddList.
            /// </summary>
            public static IEnumerable<SalesType> Values { get { return EnumHelper.GetValues<SalesType>(); } }
        }
        #endregion

        /// <summary>
        /// Describes one entry in the dialog. Name is the key that the constructor matches the cart
        /// type against, TypeName is the label, ImagePath is path geometry for the icon, and
        /// Shortcut is display text that already includes its brackets.
        /// </summary>
        public class SalesTypeSettings
        {
            /// <summary>
            /// The constructor searches AddList by this value, so each SalesType should appear at
            /// most once in the list.
            /// </summary>
            public SalesType Name { get; set; }
            public string TypeName { get; set; }
            public string ImagePath { get; set; }
            /// <summary>
            /// Holds finished display text, not a key: for example "[" + key + "]". For collection
            /// entry it is an empty string when no key is found.
            /// </summary>
            public string Shortcut { get; set; }
        }

        private IEnumerable<SalesReturnTypeSettings> salesReturnTypeSettings;

        #region Constructor
        /// <summary>
        /// Passes the model to the base dialog and also keeps it in the local Model property, which
        /// AddType and the selection logic read.
        /// </summary>
        public SaleSelectionViewModel(SalesViewModel model) : base(model)
        {
            // Must be set before AddType, because AddType reads Model.Model.SyncHelper.SyncEngine
            // and Model.CartSegment. If it were set afterwards, those reads would hit a null
            // Model.
            this.Model = model;
            // AddType must run before the selection below, which searches AddList.
            AddType();
            // Preselects the type matching the cart being edited; if that type was filtered out,
            // FirstOrDefault leaves SelectedType null.
            if (Model.CartSegment?.CartType == CartType.SalesOrder) // if it comes from ord edit
            {
                // object.Equals boxes both enum values and compares them by value, so this behaves
                // like i.Name == SalesType.Order.
                SelectedType = AddList.FirstOrDefault(i => object.Equals(i.Name, SalesType.Order));
            }
            else if (Model.CartSegment?.CartType == CartType.CollectionEntry) // if it comes from col edit
            {
                // Collection entry is present only when AllowCollectionEntry is true; otherwise
                // SelectedType is null here and no choice starts highlighted.
                SelectedType = AddList.FirstOrDefault(i => object.Equals(i.Name, SalesType.CollectionEntry));
            }
            else
            {
                // This branch covers a null CartSegment, an Invoice cart and any other cart type.
                // Invoice is always added, so this lookup always finds an entry.
                SelectedType = AddList.FirstOrDefault(i => object.Equals(i.Name, SalesType.Invoice));
            }
            // Looks up the shortcut stored under the name createNew.
            CreateNewShortcut = new ShortcutRepositryAccess().GetShortcutBasedonName(model.Model.SyncHelper.SyncEngine, "createNew");
        }
        #endregion

        private SalesReturnTypeSettings selectedSalesReturnType;

        private ICommand salesTypeCommand;
        private SalesTypeSettings selectedType;
        private ICommand cancelCommand;

        /// <summary>
        /// Bound to the dialog's confirm action; the command receives the Window that hosts the
        /// dialog.
        /// </summary>
        public ICommand SalesTypeCommand
        {
            // Created on the first read and reused afterwards, so every binding shares the same
            // command instance.
            get { return salesTypeCommand ?? (salesTypeCommand = new RelayCommand<Window>(Validate)); }
        }

        public ICommand SaleCancelCommand
        {
            // Same lazy pattern as SalesTypeCommand: one RelayCommand over Cancel, created on
            // first access.
            get { return cancelCommand ?? (cancelCommand = new RelayCommand<Window>(Cancel)); }
        }

        /// <summary>
        /// AddType replaces this list as a whole. The setter raises no change notification, so the
        /// list is meant to be filled during construction, before any view reads it.
        /// </summary>
        public List<SalesTypeSettings> AddList { get; set; }

        /// <summary>
        /// New shortcut
        /// </summary>
        public Shortcut CreateNewShortcut { get; set; }

        /// <summary>
        /// Holds the highlighted choice; it may be null when the entry being searched for was not
        /// added.
        /// </summary>
        public SalesTypeSettings SelectedType
        {
            set
            {
                selectedType = value;
                // Raises the notification on every assignment, even when the same entry is
                // assigned again.
                OnPropertyChanged("SelectedType");
            }
            get { return selectedType; }
        }
        public SalesViewModel Model { get; set; }

        public void validates(Window w) { }



        #region function to add salestype collection
        /// <summary>
        /// Function to add the salestype collection
        /// </summary>
        private void AddType()
        {
            // The sequence covers every enum member; the switch below then decides whether each
            // one becomes an entry.
            IEnumerable<SalesType> List = SalesReturnModeSettings.Values;
            // This local has the same name as the AddList property and hides it, so inside the
            // loop AddList means the list being built, not the property.
            List<SalesTypeSettings> AddList = new List<SalesTypeSettings>();
            // Each member is handled once. A member with no case is skipped silently and does not
            // appear in the dialog.
            foreach (SalesType i in List)
                switch (i)
                {
                    #region Invoice
                    case SalesType.Invoice:
                        // Invoice has no configuration check, so it is added on every call and
                        // AddList always holds at least one entry.
                        SalesTypeSettings Invoice = new SalesTypeSettings();
                        Invoice.Name = SalesType.Invoice;
                        // Vector path data drawn as the icon for this choice.
                        Invoice.ImagePath = "M3.69329 5.07853C3.69329 4.64497 4.04476 4.2935 4.47831 4.2935H14.1229C14.5565 4.2935 14.908 4.64497 14.908 5.07853C14.908 5.51209 14.5565 5.86357 14.1229 5.86357H4.47831C4.04476 5.86357 3.69329 5.51209 3.69329 5.07853Z M3.69329 10.0378C3.69329 9.60427 4.04476 9.2528 4.47831 9.2528H12.1604C12.5939 9.2528 12.9454 9.60427 12.9454 10.0378C12.9454 10.4714 12.5939 10.8229 12.1604 10.8229H4.47831C4.04476 10.8229 3.69329 10.4714 3.69329 10.0378Z M3.69329 15.0069C3.69329 14.5734 4.04476 14.2219 4.47831 14.2219H9.96229C10.3958 14.2219 10.7473 14.5734 10.7473 15.0069C10.7473 15.4405 10.3958 15.792 9.96229 15.792H4.47831C4.04476 15.792 3.69329 15.4405 3.69329 15.0069Z M16.835 0C17.5105 0.00229471 18.1459 0.183849 18.6932 0.500002C19.2496 0.821437 19.7148 1.28201 20.0384 1.83477C21.5261 2.33073 22.4311 3.44882 22.4311 4.54199V6.20477H20.5341V7.77177H22.5575C23.1457 7.76558 24.0011 7.37629 24.0011 6.47093V4.54199C24.0011 1.85614 21.272 0 18.3377 0H16.835Z M20.5805 12.3349C20.5805 11.9014 20.229 11.5499 19.7954 11.5499C19.3619 11.5499 19.0104 11.9014 19.0104 12.3349V14.2033H16.9912C16.5576 14.2033 16.2062 14.5548 16.2062 14.9884C16.2062 15.4219 16.5576 15.7734 16.9912 15.7734H19.0104V17.6395C19.0104 18.0731 19.3619 18.4245 19.7954 18.4245C20.229 18.4245 20.5805 18.0731 20.5805 17.6395V15.7734H22.2957C22.7293 15.7734 23.0808 15.4219 23.0808 14.9884C23.0808 14.5548 22.7293 14.2033 22.2957 14.2033H20.5805V12.3349Z M3.71205 0C1.67547 0 0 1.62938 0 3.66723V23.1249C0 23.4817 0.208591 23.7486 0.437962 23.8814C0.665657 24.0132 1.00817 24.0657 1.3235 23.8765L1.41864 23.8195L3.72934 21.3369L6.4025 23.784C6.48311 23.8098 6.66504 23.8626 6.74782 23.8681C6.78996 23.873 6.86043 23.8789 6.94452 23.8716C7.0171 23.8653 7.17861 23.8433 7.34369 23.7332L7.36164 23.7212L10.271 21.5417L13.2246 23.7722C13.3106 23.8214 13.4658 23.8417 13.5327 23.8457C13.5748 23.8506 13.6453 23.8564 13.7294 23.8491C13.802 23.8428 13.9635 23.8208 14.1286 23.7108L14.1784 23.6776L16.7103 21.3645L19.3086 23.9136C19.4364 23.9457 19.7363 23.9907 19.9128 23.9136C19.9835 23.8929 20.1225 23.8444 20.2562 23.7274C20.4128 23.5903 20.5453 23.37 20.5453 23.0912V20.9156C20.5453 20.482 20.1938 20.1305 19.7602 20.1305C19.3267 20.1305 18.9752 20.482 18.9752 20.9156V21.4091L17.2534 19.6872L17.1394 19.6302C16.9059 19.5135 16.6871 19.5364 16.6181 19.545C16.5443 19.511 16.3552 19.5944 16.2698 19.6404L13.5947 22.0842L10.7443 19.9316L10.6798 19.8994C10.4463 19.7827 10.2275 19.8055 10.1584 19.8142C10.0352 19.8142 9.89991 19.8694 9.84767 19.897L6.89667 22.1078L4.1525 19.5956L3.99395 19.5428C3.88146 19.5053 3.78383 19.5001 3.74808 19.4985C3.57148 19.4694 3.34105 19.5205 3.24792 19.5496L1.57005 21.3523V3.66723C1.57005 2.52009 2.51881 1.57007 3.71205 1.57007H16.822C18.0152 1.57007 18.964 2.52009 18.964 3.66723V9.2522C18.964 9.68576 19.3155 10.0372 19.749 10.0372C20.1826 10.0372 20.5341 9.68576 20.5341 9.2522V7.77177V6.20477V3.66723C20.5341 2.99793 20.3533 2.37269 20.0384 1.83477C19.7148 1.28201 19.2496 0.821437 18.6932 0.500002C18.1424 0.181835 17.5024 0 16.822 0H3.71205Z";
                        // ToString() gives the untranslated member name "Invoice", unlike
                        // collection entry, which uses a resource string.
                        Invoice.TypeName = SalesType.Invoice.ToString();
                        // The looked-up key is shown in square brackets whatever it holds, even
                        // when empty.
                        Invoice.Shortcut = "[" + new ShortcutRepositryAccess().GetKey(Model.Model.SyncHelper.SyncEngine, "generateInvoice") + "]";
                        AddList.Add(Invoice);
                        break;
                    #endregion

                    #region Order
                    // Sales orders are offered only when the configuration is loaded and
                    // AllowSalesOrderCreate is neither zero nor None.
                    case SalesType.Order:
                        //need to check the configuration whether it need to show the order or not
                        if ((AppSettings.WebReporter.ConfigurationFactory != null && AppSettings.WebReporter.ConfigurationFactory.AllowSalesOrderCreate != 0) && AppSettings.WebReporter.ConfigurationFactory.AllowSalesOrderCreate != (int)AllowSOCreate.None)
                        {
                            // Reached only when the configuration check passes; an Order entry is
                            // built with the same four fields as Invoice.
                            SalesTypeSettings Order = new SalesTypeSettings();
                            Order.Name = SalesType.Order;
                            Order.ImagePath = "M2.06259 1.57009C1.78974 1.57009 1.56936 1.79058 1.56936 2.06355V21.9364C1.56936 22.2094 1.78974 22.4299 2.06259 22.4299H21.9262C22.199 22.4299 22.4194 22.2094 22.4194 21.9364V19.7607C22.4194 19.3272 22.7707 18.9757 23.2041 18.9757C23.6375 18.9757 23.9888 19.3272 23.9888 19.7607V21.9364C23.9888 23.0766 23.0658 24 21.9262 24H2.06259C0.923008 24 0 23.0766 0 21.9364V2.06355C0 0.92344 0.923009 0 2.06259 0H21.9374C23.077 0 24 0.923441 24 2.06355V12.314C24 12.7476 23.6487 13.0991 23.2153 13.0991C22.782 13.0991 22.4306 12.7476 22.4306 12.314V2.06355C22.4306 1.79058 22.2103 1.57009 21.9374 1.57009H14.3549V9.86916C14.3549 10.7988 13.39 11.3706 12.5797 10.9802L12.5691 10.9751L9.64682 9.51322L6.71403 10.9803C5.90373 11.3706 4.93874 10.7988 4.93874 9.86916V1.57009H2.06259ZM6.5081 1.57009V9.3279L9.2959 7.93335C9.51681 7.82284 9.77683 7.82284 9.99774 7.93335L12.7855 9.3279V1.57009H6.5081Z M18.3963 19.4016C18.3963 19.839 18.7438 20.1867 19.181 20.1867C19.6182 20.1867 19.9657 19.839 19.9657 19.4016V16.823H22.5465C22.9836 16.823 23.3311 16.4753 23.3311 16.0379C23.3311 15.6005 22.9836 15.2529 22.5465 15.2529H19.9657V12.6726C19.9657 12.2353 19.6182 11.8876 19.181 11.8876C18.7438 11.8876 18.3963 12.2353 18.3963 12.6726V15.2529H15.8206C15.3835 15.2529 15.036 15.6005 15.036 16.0379C15.036 16.4753 15.3835 16.823 15.8206 16.823H18.3963V19.4016Z";
                            // The label is the enum name "Order", taken straight from ToString()
                            // and not from resources.
                            Order.TypeName = SalesType.Order.ToString();
                            // The brackets are always added, so an empty key gives "[]".
                            Order.Shortcut = "[" + new ShortcutRepositryAccess().GetKey(Model.Model.SyncHelper.SyncEngine, "createOrder") + "]";
                            AddList.Add(Order);
                        }
                        else
                        {
                            // With orders disabled the landing screen is set to Invoice and
                            // written to the config file, and the current cart, if any, becomes an
                            // invoice.
                            ConfigFileResolver.ConfigInfo.LandingScreenValue = "Invoice";
                            // Saves the landing screen change to disk. This happens on every
                            // construction while orders are disabled, not only the first time.
                            ConfigFileResolver.WriteConfigurationFile();
                            // A null CartSegment is left alone, and the constructor then falls
                            // back to preselecting Invoice.
                            if (Model.CartSegment != null) Model.CartSegment.CartType = CartType.Invoice;
                        }
                        // No Order entry is added in the disabled branch, so with collection entry
                        // also off, only Invoice remains and the control collapses.
                        break;
                    #endregion

                    #region Collection Entry
                    case SalesType.CollectionEntry:
                        // Collection entry is offered only when the setting is present and true; a
                        // missing configuration counts as false.
                        if (AppSettings.WebReporter.ConfigurationFactory?.AllowCollectionEntry ?? false)
                        {
                            // The key is fetched before the entry is built so that the empty check
                            // below can decide whether brackets are shown.
                            var shortCutKey = new ShortcutRepositryAccess().GetKey(Model.Model.SyncHelper.SyncEngine, "createCollectionEntry");
                            SalesTypeSettings collectionEntry = new SalesTypeSettings();
                            collectionEntry.Name = SalesType.CollectionEntry;
                            collectionEntry.ImagePath = "M14.9761 7.80616H6.03602C5.60402 7.80616 5.25602 8.15416 5.25602 8.58616C5.25602 9.01817 5.60402 9.36617 6.03602 9.36617H14.9761C15.4081 9.36617 15.7561 9.01817 15.7561 8.58616C15.7561 8.15416 15.4081 7.80616 14.9761 7.80616Z M13.1521 12.32H6.03602C5.60402 12.32 5.25602 12.668 5.25602 13.1C5.25602 13.532 5.60402 13.88 6.03602 13.88H13.1521C13.5841 13.88 13.9321 13.532 13.9321 13.1C13.9321 12.668 13.5841 12.32 13.1521 12.32Z M11.1121 16.8348H6.03602C5.60402 16.8348 5.25602 17.1828 5.25602 17.6148C5.25602 18.0468 5.60402 18.3948 6.03602 18.3948H11.1121C11.5441 18.3948 11.8921 18.0468 11.8921 17.6148C11.8921 17.1828 11.5441 16.8348 11.1121 16.8348Z M17.1121 3.36381H3.76802C1.69201 3.36381 0 4.85256 0 6.66547V23.7141C0 24.0022 0.144001 24.2784 0.396003 24.4345C0.528003 24.5185 0.720005 24.5665 0.912006 24.5665C1.03201 24.5665 1.15201 24.5425 1.24801 24.5065C1.33201 24.4705 1.40401 24.4224 1.46401 24.3624L3.78002 22.2133L6.42004 24.2904C6.50404 24.3504 6.58804 24.3984 6.68404 24.4225C6.90004 24.4825 7.22405 24.4465 7.44005 24.3264L10.4401 22.4054L13.3921 24.3144C13.4521 24.3504 13.5241 24.3864 13.5961 24.4104C13.8361 24.4825 14.2081 24.4345 14.4121 24.2784L17.0041 22.2493L19.4521 24.3504C19.5961 24.4705 19.7761 24.5425 19.9681 24.5425C20.4961 24.5425 20.8921 24.1703 20.8921 23.6781V6.67748C20.8921 4.85256 19.2001 3.37581 17.1241 3.37581L17.1121 3.36381ZM19.3081 22.1773L17.5801 20.6886C17.5801 20.6886 17.5081 20.6285 17.4601 20.6045C17.2561 20.4845 16.9081 20.4604 16.6921 20.5445C16.6081 20.5685 16.5361 20.6165 16.4641 20.6645L13.8241 22.7416L10.8841 20.8326C10.6801 20.7126 10.3321 20.6886 10.1161 20.7726C10.0561 20.7966 10.0081 20.8206 9.94806 20.8566L6.98405 22.7656L4.26003 20.6285C4.26003 20.6285 4.15203 20.5565 4.09203 20.5325C3.99603 20.4845 3.82802 20.4604 3.68402 20.4604C3.63602 20.4604 3.58802 20.4604 3.55202 20.4604C3.39602 20.4845 3.25202 20.5565 3.13202 20.6645L1.54801 22.1293V6.67748C1.54801 5.71699 2.53202 4.9366 3.74402 4.9366H17.0881C18.3001 4.9366 19.2841 5.71699 19.2841 6.67748V22.1773H19.3081Z M20.8114 0.566406H10.0113C9.57932 0.566406 9.23132 0.914582 9.23132 1.3468C9.23132 1.77902 9.57932 2.1272 10.0113 2.1272H20.8114C21.7114 2.1272 22.4434 2.90759 22.4434 3.86808V18.9837C22.4434 19.4159 22.7914 19.7641 23.2234 19.7641C23.6554 19.7641 24.0034 19.4159 24.0034 18.9837V3.86808C24.0034 2.04315 22.5754 0.566406 20.8114 0.566406Z";
                            // The label comes from the localized Menu_Collection_Entry resource,
                            // not from the enum name.
                            collectionEntry.TypeName = Resources.Menu_Collection_Entry;

                            // Unlike the other choices, an empty shortcut key shows no brackets.
                            collectionEntry.Shortcut = string.IsNullOrEmpty(shortCutKey) ? string.Empty : "[" + shortCutKey + "]";
                            // Added after Invoice or Order when they come earlier in the Values
                            // sequence, so its position follows the enum order.
                            AddList.Add(collectionEntry);
                        }
                        break;
                        #endregion
                }
            // Assigns the local list to the property only after it is fully built.
            this.AddList = AddList;
            // One choice only, for example invoices alone, collapses the add-cart control since
            // there is nothing to pick.
            Model.AddCartVisibility = AddList.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion
    }
}
