/*
 * Sets the sales screen's layout properties from configuration and current state.
 * ConfigFileResolver.ConfigInfo.EnableRightHandOption picks one of two arrangements: it swaps grid
 * column indexes, star widths and margin resources, and chooses between two vector path strings
 * for the category collapse button. Panel minimum widths are taken from the main window width. The
 * code also fills the last-sale summary fields from the repository and decides which customer,
 * product, session and sales-order controls are shown or enabled. It can rebuild the sales model
 * and view for a new sale. Margins are looked up by key in Application.Current.Resources and cast
 * to Thickness, so each key used must exist as a Thickness resource.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Evvevo.POS.Core.Helpers;
using System.Threading.Tasks;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using System.Windows.Input;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Domain.Models;
using System.Reflection;
using System.Security.Cryptography;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.ExportRuntime;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Platform.CommonClient.LibrarySegment.LibraryBridge;
using Evvevo.POS.CoreHelper.HelperModels;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public partial class SalesViewModel : ViewModelBase<MainViewModel>
    {
        /// <summary>
        /// This method is used to set the collapse category icon based on the configuration.
        /// </summary>
        public void SetCollapseIconPathAfterHold()
        {
            // Uses the same choice SetCollapseIconPath makes for visible categories: the string
            // starting M0.66784 with the right-hand option, the one starting M8.33216 without it.
            // CategoryVisibility and CategoryProductsViewModel are not checked here.
            if (ConfigFileResolver.ConfigInfo.EnableRightHandOption)
            {
                CollapseIconPath = "M0.66784 17.6653C0.512072 17.6656 0.361115 17.6114 0.241173 17.512C0.173668 17.456 0.117866 17.3873 0.0769651 17.3097C0.0360637 17.2322 0.0108662 17.1473 0.00281562 17.06C-0.00523496 16.9727 0.00401972 16.8846 0.0300494 16.8009C0.056079 16.7171 0.0983718 16.6394 0.154506 16.572L3.14117 12.9987L0.261174 9.41866C0.205796 9.35047 0.164442 9.272 0.139487 9.18778C0.114533 9.10355 0.10647 9.01522 0.115763 8.92787C0.125056 8.84052 0.15152 8.75586 0.193636 8.67877C0.235752 8.60168 0.292689 8.53367 0.361173 8.47866C0.430151 8.41797 0.510928 8.37219 0.598436 8.3442C0.685944 8.3162 0.778294 8.3066 0.86969 8.31599C0.961085 8.32538 1.04955 8.35356 1.12954 8.39876C1.20953 8.44396 1.27931 8.50521 1.33451 8.57866L4.55451 12.5787C4.65256 12.6979 4.70616 12.8476 4.70616 13.002C4.70616 13.1564 4.65256 13.306 4.55451 13.4253L1.22117 17.4253C1.1543 17.506 1.06934 17.5698 0.9732 17.6115C0.87706 17.6532 0.772444 17.6716 0.66784 17.6653Z M9 0.999999C9 0.447715 8.55228 0 8 0C7.44772 0 7 0.447715 7 1V26C7 26.5523 7.44772 27 8 27C8.55228 27 9 26.5523 9 26V0.999999Z";
            }
            else
            {
                CollapseIconPath = "M8.33216 17.6653C8.48793 17.6656 8.63889 17.6114 8.75883 17.512C8.82633 17.456 8.88213 17.3873 8.92303 17.3097C8.96394 17.2322 8.98913 17.1473 8.99718 17.06C9.00524 16.9727 8.99598 16.8846 8.96995 16.8009C8.94392 16.7171 8.90163 16.6394 8.84549 16.572L5.85883 12.9987L8.73883 9.41866C8.7942 9.35047 8.83556 9.272 8.86051 9.18778C8.88547 9.10355 8.89353 9.01522 8.88424 8.92787C8.87494 8.84052 8.84848 8.75586 8.80636 8.67877C8.76425 8.60168 8.70731 8.53367 8.63883 8.47866C8.56985 8.41797 8.48907 8.37219 8.40156 8.3442C8.31406 8.3162 8.22171 8.3066 8.13031 8.31599C8.03891 8.32538 7.95045 8.35356 7.87046 8.39876C7.79047 8.44396 7.72069 8.50521 7.66549 8.57866L4.44549 12.5787C4.34744 12.6979 4.29384 12.8476 4.29384 13.002C4.29384 13.1564 4.34744 13.306 4.44549 13.4253L7.77883 17.4253C7.8457 17.506 7.93066 17.5698 8.0268 17.6115C8.12294 17.6532 8.22756 17.6716 8.33216 17.6653Z M0 0.999999C0 0.447715 0.447715 0 1 0C1.55228 0 2 0.447715 2 1V26C2 26.5523 1.55228 27 1 27C0.447715 27 0 26.5523 0 26V0.999999Z";
            }
        }
        /// <summary>
        /// This method is use to update the Category Collapse Icon Path depending the category products visibility.
        /// </summary>
        public void SetCollapseIconPath()
        {
            // When CategoryProductsViewModel is null nothing is assigned, so CollapseIconPath
            // keeps its previous value.
            if (CategoryProductsViewModel != null)
            {
                // Two flags select between the two strings. Visible categories with the right-hand
                // option, or collapsed categories without it, give the string starting M0.66784.
                // The other two cases give the string starting M8.33216. Flipping either flag
                // therefore swaps the icon.
                if (CategoryVisibility == Visibility.Visible)
                {
                    if (ConfigFileResolver.ConfigInfo.EnableRightHandOption)
                    {
                        CollapseIconPath = "M0.66784 17.6653C0.512072 17.6656 0.361115 17.6114 0.241173 17.512C0.173668 17.456 0.117866 17.3873 0.0769651 17.3097C0.0360637 17.2322 0.0108662 17.1473 0.00281562 17.06C-0.00523496 16.9727 0.00401972 16.8846 0.0300494 16.8009C0.056079 16.7171 0.0983718 16.6394 0.154506 16.572L3.14117 12.9987L0.261174 9.41866C0.205796 9.35047 0.164442 9.272 0.139487 9.18778C0.114533 9.10355 0.10647 9.01522 0.115763 8.92787C0.125056 8.84052 0.15152 8.75586 0.193636 8.67877C0.235752 8.60168 0.292689 8.53367 0.361173 8.47866C0.430151 8.41797 0.510928 8.37219 0.598436 8.3442C0.685944 8.3162 0.778294 8.3066 0.86969 8.31599C0.961085 8.32538 1.04955 8.35356 1.12954 8.39876C1.20953 8.44396 1.27931 8.50521 1.33451 8.57866L4.55451 12.5787C4.65256 12.6979 4.70616 12.8476 4.70616 13.002C4.70616 13.1564 4.65256 13.306 4.55451 13.4253L1.22117 17.4253C1.1543 17.506 1.06934 17.5698 0.9732 17.6115C0.87706 17.6532 0.772444 17.6716 0.66784 17.6653Z M9 0.999999C9 0.447715 8.55228 0 8 0C7.44772 0 7 0.447715 7 1V26C7 26.5523 7.44772 27 8 27C8.55228 27 9 26.5523 9 26V0.999999Z";
                    }
                    else
                    {
                        CollapseIconPath = "M8.33216 17.6653C8.48793 17.6656 8.63889 17.6114 8.75883 17.512C8.82633 17.456 8.88213 17.3873 8.92303 17.3097C8.96394 17.2322 8.98913 17.1473 8.99718 17.06C9.00524 16.9727 8.99598 16.8846 8.96995 16.8009C8.94392 16.7171 8.90163 16.6394 8.84549 16.572L5.85883 12.9987L8.73883 9.41866C8.7942 9.35047 8.83556 9.272 8.86051 9.18778C8.88547 9.10355 8.89353 9.01522 8.88424 8.92787C8.87494 8.84052 8.84848 8.75586 8.80636 8.67877C8.76425 8.60168 8.70731 8.53367 8.63883 8.47866C8.56985 8.41797 8.48907 8.37219 8.40156 8.3442C8.31406 8.3162 8.22171 8.3066 8.13031 8.31599C8.03891 8.32538 7.95045 8.35356 7.87046 8.39876C7.79047 8.44396 7.72069 8.50521 7.66549 8.57866L4.44549 12.5787C4.34744 12.6979 4.29384 12.8476 4.29384 13.002C4.29384 13.1564 4.34744 13.306 4.44549 13.4253L7.77883 17.4253C7.8457 17.506 7.93066 17.5698 8.0268 17.6115C8.12294 17.6532 8.22756 17.6716 8.33216 17.6653Z M0 0.999999C0 0.447715 0.447715 0 1 0C1.55228 0 2 0.447715 2 1V26C2 26.5523 1.55228 27 1 27C0.447715 27 0 26.5523 0 26V0.999999Z";
                    }
                }
                else
                {
                    if (ConfigFileResolver.ConfigInfo.EnableRightHandOption)
                    {
                        CollapseIconPath = "M8.33216 17.6653C8.48793 17.6656 8.63889 17.6114 8.75883 17.512C8.82633 17.456 8.88213 17.3873 8.92303 17.3097C8.96394 17.2322 8.98913 17.1473 8.99718 17.06C9.00524 16.9727 8.99598 16.8846 8.96995 16.8009C8.94392 16.7171 8.90163 16.6394 8.84549 16.572L5.85883 12.9987L8.73883 9.41866C8.7942 9.35047 8.83556 9.272 8.86051 9.18778C8.88547 9.10355 8.89353 9.01522 8.88424 8.92787C8.87494 8.84052 8.84848 8.75586 8.80636 8.67877C8.76425 8.60168 8.70731 8.53367 8.63883 8.47866C8.56985 8.41797 8.48907 8.37219 8.40156 8.3442C8.31406 8.3162 8.22171 8.3066 8.13031 8.31599C8.03891 8.32538 7.95045 8.35356 7.87046 8.39876C7.79047 8.44396 7.72069 8.50521 7.66549 8.57866L4.44549 12.5787C4.34744 12.6979 4.29384 12.8476 4.29384 13.002C4.29384 13.1564 4.34744 13.306 4.44549 13.4253L7.77883 17.4253C7.8457 17.506 7.93066 17.5698 8.0268 17.6115C8.12294 17.6532 8.22756 17.6716 8.33216 17.6653Z M0 0.999999C0 0.447715 0.447715 0 1 0C1.55228 0 2 0.447715 2 1V26C2 26.5523 1.55228 27 1 27C0.447715 27 0 26.5523 0 26V0.999999Z";
                    }
                    else
                    {
                        CollapseIconPath = "M0.66784 17.6653C0.512072 17.6656 0.361115 17.6114 0.241173 17.512C0.173668 17.456 0.117866 17.3873 0.0769651 17.3097C0.0360637 17.2322 0.0108662 17.1473 0.00281562 17.06C-0.00523496 16.9727 0.00401972 16.8846 0.0300494 16.8009C0.056079 16.7171 0.0983718 16.6394 0.154506 16.572L3.14117 12.9987L0.261174 9.41866C0.205796 9.35047 0.164442 9.272 0.139487 9.18778C0.114533 9.10355 0.10647 9.01522 0.115763 8.92787C0.125056 8.84052 0.15152 8.75586 0.193636 8.67877C0.235752 8.60168 0.292689 8.53367 0.361173 8.47866C0.430151 8.41797 0.510928 8.37219 0.598436 8.3442C0.685944 8.3162 0.778294 8.3066 0.86969 8.31599C0.961085 8.32538 1.04955 8.35356 1.12954 8.39876C1.20953 8.44396 1.27931 8.50521 1.33451 8.57866L4.55451 12.5787C4.65256 12.6979 4.70616 12.8476 4.70616 13.002C4.70616 13.1564 4.65256 13.306 4.55451 13.4253L1.22117 17.4253C1.1543 17.506 1.06934 17.5698 0.9732 17.6115C0.87706 17.6532 0.772444 17.6716 0.66784 17.6653Z M9 0.999999C9 0.447715 8.55228 0 8 0C7.44772 0 7 0.447715 7 1V26C7 26.5523 7.44772 27 8 27C8.55228 27 9 26.5523 9 26V0.999999Z";
                    }
                }
            }
        }
        /// <summary>
        /// This method is used to set the dynamic margin for user interface based on user experience (Left hand view/ Right hand view) setting.
        /// </summary>
        public void SetRightHandUserExperience()
        {
            // The two branches hold mirrored values: what this branch gives the first definitions
            // the other branch gives the second, e.g. index 2 with "3.5*" here becomes index 0
            // with "6.5*" there. Changing one branch usually needs the matching change in the
            // other.
            if (ConfigFileResolver.ConfigInfo.EnableRightHandOption)
            {
                RightHandUserFirstColumnDefinition = 2;
                RightHandUserSecondColumnDefinition = 0;
                RightHandUserFirstColumnDefinitionWidth = "3.5*";
                RightHandUserSecondColumnDefinitionWidth = "6.5*";
                RightHandUserFirstRowColumnDefinition = 2;
                RightHandUserSecondRowColumnDefinition = 0;
                RightHandUserThirdRowColumnDefinition = 1;

                // The "7.50*" star width goes to the first row-column definition here (index 2)
                // and to the second one (index 1) in the left-hand branch; the other two get auto
                // widths.
                RightHandUserFirstRowColumnDefinitionWidth = "7.50*";
                RightHandUserSecondRowColumnDefinitionWidth = "auto";
                RightHandUserThirdRowColumnDefinitionWidth = "Auto";

                // Category columns are only set when the child view model exists; one created
                // later gets these values only on a later call of this method.
                if (CategoryProductsViewModel != null)
                {
                    CategoryProductsViewModel.CategoryFirstColumnDefinition = 1;
                    CategoryProductsViewModel.CategorySecondColumnDefinition = 0;
                    CategoryProductsViewModel.CategoryFirstColumnDefinitionWidth = "8*";
                    CategoryProductsViewModel.CategorySecondColumnDefinitionWidth = "Auto";
                }
                // The resource indexer gives null for a missing key, and casting null to the
                // Thickness value type throws, so every key read here must be defined.
                OnScreenKeyBoardMargin = (Thickness)Application.Current.Resources["RightFiveMargin"];
                SalesCustomizationMargin = (Thickness)Application.Current.Resources["RightHandedSalesCustomizationMargin"];
                CategoryProductsMargin = (Thickness)Application.Current.Resources["ZeroMargin"];
                CategoryCollapseButtonMargin = (Thickness)Application.Current.Resources["CategoryCollapseButtonMargin"];
                ExpressPaymentMargin = (Thickness)Application.Current.Resources["RightHandPaymentExpressTouchMargin"];
                LastSaleInfoMargin = (Thickness)Application.Current.Resources["LeftTenMargin"];
                CollapseBorderMargin = (Thickness)Application.Current.Resources["ZeroMargin"];
                CategoryStackPanelMargin = (Thickness)Application.Current.Resources["ZeroMargin"];
                CartTextMargin = (Thickness)Application.Current.Resources["LeftTwentyOneMargin"];
                SalesCartItemMargin = (Thickness)Application.Current.Resources["SalesCartItemMarginForRightHand"];
                CustomerViewMargin = (Thickness)Application.Current.Resources["LeftFiveMargin"];
                CategorySearchPanelMargin = (Thickness)Application.Current.Resources["RightTenMargin"];
                CategoryWatermarktextBoxMargin = (Thickness)Application.Current.Resources["CategoryWatermarktextBoxMargin"];
                CustomerRemoveIconMargin = (Thickness)Application.Current.Resources["CustomerRemoveMarginRHV"];
                SalesCustomizatiomMoreOptionMargin = (Thickness)Application.Current.Resources["ZeroMargin"];
                // The tag container margin depends on whether VisibleBasedOnProdcutAvailable is
                // Visible, choosing between the "TagContainerMarginRHV" and
                // "TagContainerMarginWithoutItemRHV" resources.
                TagContainerMargin = VisibleBasedOnProdcutAvailable == Visibility.Visible ? (Thickness)Application.Current.Resources["TagContainerMarginRHV"]
                                                                                          : (Thickness)Application.Current.Resources["TagContainerMarginWithoutItemRHV"];
                SalesSummaryMarginForStandard = (Thickness)Application.Current.Resources["SalesSummaryMarginForStandard"];
                // The category header is 176 wide in this layout and 191 in the left-hand one.
                CategoryHeaderWidth = 176;
                TagContainerMargin = VisibleBasedOnProdcutAvailable == Visibility.Visible ? (Thickness)Application.Current.Resources["TagContainerMarginRHV"]
                                                                                          : (Thickness)Application.Current.Resources["TagContainerMarginWithoutItemRHV"];
            }
            else
            {
                RightHandUserFirstColumnDefinition = 0;
                RightHandUserSecondColumnDefinition = 2;
                RightHandUserFirstColumnDefinitionWidth = "6.5*";
                RightHandUserSecondColumnDefinitionWidth = "3.5*";
                RightHandUserFirstRowColumnDefinition = 0;
                RightHandUserSecondRowColumnDefinition = 1;
                RightHandUserThirdRowColumnDefinition = 2;

                RightHandUserFirstRowColumnDefinitionWidth = "Auto";
                RightHandUserSecondRowColumnDefinitionWidth = "7.50*";
                RightHandUserThirdRowColumnDefinitionWidth = "auto";

                if (CategoryProductsViewModel != null)
                {
                    CategoryProductsViewModel.CategoryFirstColumnDefinition = 0;
                    CategoryProductsViewModel.CategorySecondColumnDefinition = 1;
                    CategoryProductsViewModel.CategoryFirstColumnDefinitionWidth = "Auto";
                    CategoryProductsViewModel.CategorySecondColumnDefinitionWidth = "8*";
                }
                OnScreenKeyBoardMargin = (Thickness)Application.Current.Resources["LeftFiveMargin"];
                SalesCustomizationMargin = (Thickness)Application.Current.Resources["SalesCustomizationTouchMargin"];
                CategoryProductsMargin = (Thickness)Application.Current.Resources["ZeroMargin"];
                // Only the left-hand layout makes the collapse button margin depend on
                // CategoryVisibility; the right-hand branch always uses
                // "CategoryCollapseButtonMargin".
                CategoryCollapseButtonMargin = CategoryVisibility == Visibility.Visible ? (Thickness)Application.Current.Resources["CategoryCollapseButtonMarginLHV"]
                                                                                        : (Thickness)Application.Current.Resources["TopTwoBottomTwoMargin"];
                ExpressPaymentMargin = (Thickness)Application.Current.Resources["PaymentExpressTouchMargin"];
                LastSaleInfoMargin = (Thickness)Application.Current.Resources["ZeroMargin"];
                CollapseBorderMargin = (Thickness)Application.Current.Resources["LeftFiveMargin"];
                CategoryStackPanelMargin = (Thickness)Application.Current.Resources["LeftEightMargin"];
                CartTextMargin = (Thickness)Application.Current.Resources["LeftFifteenMargin"];
                SalesCartItemMargin = (Thickness)Application.Current.Resources["SalesCartItemMargin"];
                CustomerViewMargin = (Thickness)Application.Current.Resources["ZeroMargin"];
                CategorySearchPanelMargin = (Thickness)Application.Current.Resources["RightFiveMargin"];
                CategoryWatermarktextBoxMargin = (Thickness)Application.Current.Resources["ZeroMargin"];
                CustomerRemoveIconMargin = (Thickness)Application.Current.Resources["CustomerRemoveMarginLHV"];
                SalesCustomizatiomMoreOptionMargin = (Thickness)Application.Current.Resources["RightFourMargin"];
                // Left-hand tag container margin uses "PriceLevelTouchScreenMargin" when product
                // content is visible, else "TagContainerMarginWithoutItemLHV".
                TagContainerMargin = VisibleBasedOnProdcutAvailable == Visibility.Visible ? (Thickness)Application.Current.Resources["PriceLevelTouchScreenMargin"]
                                                                                          : (Thickness)Application.Current.Resources["TagContainerMarginWithoutItemLHV"];
                SalesSummaryMarginForStandard = (Thickness)Application.Current.Resources["SalesSummaryMargin"];
                CategoryHeaderWidth = 191;
                TagContainerMargin = VisibleBasedOnProdcutAvailable == Visibility.Visible ? (Thickness)Application.Current.Resources["PriceLevelTouchScreenMargin"] 
                                                                                          : (Thickness)Application.Current.Resources["TagContainerMarginWithoutItemLHV"];

            }

            // Runs after either branch: a nonzero GridSplitterWidth replaces the first column
            // width with its text, e.g. 420 gives "420" in place of "3.5*" or "6.5*"; zero keeps
            // the branch value.
            RightHandUserFirstColumnDefinitionWidth = (AppSettings.WebReporter.GridSplitterWidth != 0) ? AppSettings.WebReporter.GridSplitterWidth.ToString() : RightHandUserFirstColumnDefinitionWidth;

            // These calls run for both layouts. TotalViewModel and SalesCustmizationViewModel must
            // be non-null here, while a null CategoryProductsViewModel just skips its scroll
            // viewer margin.
            TotalViewModel.SetTaxSummaryMargin();
            SalesCustmizationViewModel.MoreButtonMargin = ConfigFileResolver.ConfigInfo.EnableRightHandOption ? (Thickness)Application.Current.Resources["RightFourMargin"] : (Thickness)Application.Current.Resources["RightTweleMargin"];
            CategoryProductsViewModel?.SetCategoryScrollViewerMargin();
        }

        /// <summary>
        /// This method is used to show the last sale information.
        /// </summary>
        public void ShowLastSaleInformation()
        {
            // Waits on the repository task with .Result, so the calling thread is held until the
            // last sale in CartSegment is fetched; no cancellation is possible.
            OperationResult<Sale> opResult = new SaleRepositryAccess().GetLastSaleInCart(CartSegment, Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None).Result;
            // ToCheckLastSaleValue is true exactly when no last sale was returned.
            ToCheckLastSaleValue = opResult.Result == null ? true : false;
            if (opResult.Result != null)
            {
                LastbillId = opResult.Result.InvoiceNoWithPrefix;
                // For any bill type except "SPLIT" the mode is the first payment's name, falling
                // back to BillType when Payments is null or empty or that name is null.
                if (opResult.Result.BillType != "SPLIT")
                {
                    LastbillPaymentMode = opResult.Result.Payments?.FirstOrDefault()?.PaymentName ?? opResult.Result.BillType;
                }
                else
                {
                    // A split bill shows "SPLIT" instead of picking one of its several payment
                    // names.
                    if (opResult.Result.BillType == "SPLIT")
                    {
                        LastbillPaymentMode = "SPLIT";
                    }
                }
                LastBillAmountWithCurrency = DoubleHelper.RoundedStringWithCurrency(opResult.Result.TotalAmount);
                // Amount paid adds the service charge to the tendered amount, e.g. tendered 100
                // and service charge 5 are shown as the rounded, currency-formatted 105.
                LastBillAmountPaidWithCurrency = DoubleHelper.RoundedStringWithCurrency(opResult.Result.TenderedAmount + opResult.Result.ServiceChargeAmount);
                // Balance is what is shown as the change given.
                LastBillChangeGivenWithCurrency = DoubleHelper.RoundedStringWithCurrency(opResult.Result.Balance);
                // Item count and total quantity are copied as-is, with no formatting.
                LastbillTotalItems = opResult.Result.TotalProducts;
                LastbillTotalQuantity = opResult.Result.TotalQuantity;
            }
            else
            {
                // With no last sale only LastSaleVisibility changes; the other last-bill fields
                // keep their earlier values.
                LastSaleVisibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// This method is used to handle customer visibility based on config.
        /// </summary>
        /// <param name="isCustomerAvailable">To check customer available or not.</param>
        private void HandleCustomerMandatoryVisibility(bool isCustomerAvailable)
        {
            // With a session available the checks below are skipped and the fixed call at the end
            // is used instead.
            if (!IsSessionAvialble)
            {
                // Both configuration flags count as false when ConfigurationFactory is null.
                bool performCustomerAdditionFirstBeforeBilling = AppSettings.WebReporter.ConfigurationFactory != null ? AppSettings.WebReporter.ConfigurationFactory.PerformCustomerAdditionFirstBeforeBilling : false;
                // This value mainly picks the branch below: every branch then calls
                // SetCustomerAttributeVisibility, which assigns LoadSOVisibility again from its
                // isLoadSOProperty argument. The default branch passes false and so leaves Load SO
                // collapsed.
                LoadSOVisibility = (AppSettings.WebReporter.ConfigurationFactory != null ? AppSettings.WebReporter.ConfigurationFactory.AllowInvoiceThroughSO : false).ToVisibility();
                // This branch applies only to an empty normal cart when invoices come through sales
                // orders (the Load SO button shown).
                if (LoadSOVisibility == Visibility.Visible && !IsProductAvailable && CartSegment?.CartType == CartType.Invoice)
                {
                    // With a customer, the first call also sets the session values
                    // (DisableBasedOnSession false, session content Visible). Later calls omit
                    // setSessionProperty, so those values stay.
                    if (IsCustomerAvailable)
                    {
                        SetCustomerAttributeVisibility(false, false, false, setSessionProperty: true, sessionPropertyValue: false, isLoadSOProperty: true);
                        SalesCustmizationViewModel.IsClearCartEnable = true;
                        SalesCustmizationViewModel.ShowLoadSO = Visibility.Visible;
                        if (!IsProductAvailable)
                        {
                            // Both calls keep Load SO visible and sales customization disabled,
                            // and differ only in EnableBasedOnCustomer: true when the bill grid
                            // shows the SO number, false otherwise.
                            if (BillGridViewModel.SONoVisiblity == Visibility.Visible)
                            {
                                SetCustomerAttributeVisibility(true, false, true, isLoadSOProperty: true, salescustom: false);
                            }
                            else
                            {
                                SetCustomerAttributeVisibility(false, false, true, isLoadSOProperty: true, salescustom: false);
                            }

                        }
                        // The virtual keypad is hidden while a sales order is being loaded for the
                        // chosen customer.
                        HasVirtualKeypadVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        // Without a customer, customer attributes stay disabled, product-available
                        // content and Load SO are shown, and the bill date is not editable.
                        SetCustomerAttributeVisibility(false, false, true, isLoadSOProperty: true, salescustom: false);
                        SalesCustmizationViewModel.IsEnableBillDate = false;
                        SalesCustmizationViewModel.ShowLoadSO = Visibility.Visible;
                    }
                }
                else
                {
                    // Worked case: no products, no customer, customer-first setting on gives
                    // (true, true, false). Customer-available content becomes Visible, so
                    // EnableCategoryProducts turns false until a customer is added. With the
                    // setting off it gives (true, false, true), and category products stay
                    // enabled.
                    SetCustomerAttributeVisibility(!IsProductAvailable, !isCustomerAvailable && !IsProductAvailable && !IsSessionAvialble && performCustomerAdditionFirstBeforeBilling,
                    !IsProductAvailable && (performCustomerAdditionFirstBeforeBilling ? IsCustomerAvailable : true));
                    // Raises a change notice for IsDOEnable so anything reading it re-reads it
                    // after the visibility changes; skipped if the customization view model is
                    // null.
                    SalesCustmizationViewModel?.OnPropertyChanged(nameof(SalesCustmizationViewModel.IsDOEnable));
                    // Outside the sales-order case the keypad follows the HasVirtualKeypad
                    // setting.
                    HasVirtualKeypadVisibility = HasVirtualKeypad.ToVisibility();
                }
            }
            else
            {
                // With a session: customer attributes enabled, customer content collapsed, product
                // content visible and Load SO collapsed, which leaves EnableCategoryProducts true.
                SetCustomerAttributeVisibility(true, false, true);
            }
        }
        /// <summary>
        /// This method is used to set the customer attribute visibility.
        /// </summary>
        /// <param name="custAttribValue">Customer attribute visiblity property value. </param>
        /// <param name="customerAvailableProperty">isCustomerAvailable property value. </param>
        /// <param name="productAvailableProperty">isProdcutAvailable property value. </param>
        /// <param name="setSessionProperty">Set value to session property or not.</param>
        /// <param name="sessionPropertyValue">Session property value.</param>
        /// <param name="isLoadSOProperty">LoadSOVisibility property value.</param>
        private void SetCustomerAttributeVisibility(bool custAttribValue, bool customerAvailableProperty, bool productAvailableProperty, bool setSessionProperty = false, bool sessionPropertyValue = true, bool isLoadSOProperty = false, bool salescustom = false)
        {
            // Each flag maps to one property, with the Visibility ones converted through
            // ToVisibility. Because salescustom defaults to false, any call that omits it disables
            // sales customization.
            EnableBasedOnCustomer = custAttribValue;
            DisableBasedOnCustomerAvailable = customerAvailableProperty.ToVisibility();
            DisableBasedOnProdcutAvailable = productAvailableProperty.ToVisibility();
            EnableSalesCustomization = salescustom;
            LoadSOVisibility = isLoadSOProperty.ToVisibility();
            // Session properties change only on request; sessionPropertyValue is ignored when
            // setSessionProperty is false.
            if (setSessionProperty)
            {
                DisableBasedOnSession = sessionPropertyValue;
                // The session flag is inverted, so true collapses session-based content. The open
                // session prompt follows IsSessionAvialble alone.
                VisibilityBasedOnSession = Evvevo.POS.WPF.Shared.ViewModel.BoolHelper.ToInverseVisibility(sessionPropertyValue);
            }
            // Computed after both visibilities above are set in this call: category products are
            // enabled only when neither Load SO nor the customer-available content is Visible.
            EnableCategoryProducts = ((LoadSOVisibility != Visibility.Visible && DisableBasedOnCustomerAvailable != Visibility.Visible) ? true : false);
        }
        /// <summary>
        /// This method is used for dynamically changing the min width for the panels.
        /// </summary>
        public void SetMinWidthForPanel()
        {
            // Worked example for a 1000-wide window: the 65% share is 650 and its 50% is 325, the
            // 35% share is 350 and its 90% is 315. Touch view without the right-hand option gives
            // left 325 and right 315. With it the two values swap, giving left 315 and right 325.
            if (ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch && !IsSaveSalesView)
            {
                if (!ConfigFileResolver.ConfigInfo.EnableRightHandOption)
                {
                    var leftPanelWidth = System.Windows.Application.Current.MainWindow.Width * 65 / 100;
                    LeftPanelMinWidth = leftPanelWidth * 50 / 100;

                    var rightPanelWidth = System.Windows.Application.Current.MainWindow.Width * 35 / 100;
                    RightPanelMinWidth = rightPanelWidth * 90 / 100;
                }
                else
                {
                    var rightPanelWidth = System.Windows.Application.Current.MainWindow.Width * 35 / 100;
                    LeftPanelMinWidth = rightPanelWidth * 90 / 100;

                    var leftPanelWidth = System.Windows.Application.Current.MainWindow.Width * 65 / 100;
                    RightPanelMinWidth = leftPanelWidth * 50 / 100;
                }
            }
            else
            {
                // Non-touch views, and the save-sales view, ignore the hand option: left gets 70%
                // of 65%, e.g. 455 for a 1000-wide window, and right gets 315.
                var leftPanelWidth = System.Windows.Application.Current.MainWindow.Width * 65 / 100;
                LeftPanelMinWidth = leftPanelWidth * 70 / 100;

                var rightPanelWidth = System.Windows.Application.Current.MainWindow.Width * 35 / 100;
                RightPanelMinWidth = rightPanelWidth * 90 / 100;
            }
        }

        /// <summary>
        /// This method is used to create the sales elements..
        /// </summary>
        public void CreateSubSalesElements()
        {
            // A new BillGridModelLibrary tied to this view model replaces the previous one before
            // element creation runs. The cart-type overload below leaves BillGridModelItems
            // unchanged.
            SalesLibraryInstance.BillGridModelItems = new BillGridModelLibrary(this);
            SalesLibraryInstance.SalesLibraryAccess.CreateSubSalesElements();
        }

        /// <summary>
        /// This method is used to create the sales elements based on cart type.
        /// </summary>
        public void CreateSubSalesElements(CartType cartType)
        {
            SalesLibraryInstance.SalesLibraryAccess.CreateSubSalesElements(cartType);
        }

        /// <summary>
        /// This method is used to set the tag border visibility dynamically.
        /// </summary>
        public void SetTagBorderVisibility()
        {
            // The tag border shows only when none of the listed items is Visible: bill date, bill
            // number, price level, delivery bill, DO tag and prescription. Remarks count only in
            // Standard view and the salesman tag only in Touch view. For example, a Touch view
            // with just the salesman tag showing collapses the border.
            TagBorderVisibility = BillDateVisibility != Visibility.Visible && BillGridViewModel.BillNoVisiblity != Visibility.Visible
                                && SalesCustmizationViewModel.IsPriceLevelAppliedForTagBorderVisibility != Visibility.Visible
                                && SalesCustmizationViewModel.IsDeliveryBillVisibility != Visibility.Visible
                                && (ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Standard ? SalesCustmizationViewModel.ShowRemarks != Visibility.Visible : true)
                                && (SalesCustmizationViewModel.ShowDoNoTag != Visibility.Visible && SalesCustmizationViewModel.ShowPrescription != Visibility.Visible)
                                && (ConfigFileResolver.ConfigInfo.View != Core.Settings.View.Touch ? true : SalesManTagVisibility != Visibility.Visible)
                                    ? Visibility.Visible
                                    : Visibility.Collapsed;

            // Only Touch view with the tag border or product-available content visible gets the
            // "BottomThirtyMargin" resource; every other case gets "ZeroMargin".
            LastSaleInfoContainerMargin = ConfigFileResolver.ConfigInfo.View == Core.Settings.View.Touch
                                          && (TagBorderVisibility == Visibility.Visible || VisibleBasedOnProdcutAvailable == Visibility.Visible) ? (Thickness)Application.Current.Resources["BottomThirtyMargin"] : (Thickness)Application.Current.Resources["ZeroMargin"];
        }

        /// <summary>
        /// This method is used to premove the content and assign new salescreen.
        /// </summary>
        public async Task AssignNewSaleScreen(bool preserveCurrentCartType = true, bool fromBulkOrder = false, bool restrictNewScreen = false)
        {
            Log.Info("Assign New Salescreen starts---", MethodBase.GetCurrentMethod());
            // The cart type is read through Model.SalesViewModel before CreateNewSalesModel runs,
            // so the delivery bill is cleared on the current special-order cart.
            if (Model.SalesViewModel.CartSegment.CartType == CartType.SpecialOrder)
            {
                Model.SalesViewModel.SalesCustomizationClientViewModel.SalesCustomizationLibraryAccess.ClearDeliveryBill();
            }
            // Keeping the cart type passes the current cart's type and fromBulkOrder to the new
            // model; otherwise the defaults are used and fromBulkOrder has no effect.
            if (preserveCurrentCartType)
            {
                Model.CreateNewSalesModel(cartType: Model.SalesViewModel.CartSegment.CartType, isBulkOrderSales: fromBulkOrder);
            }
           
            else
            {
                Model.CreateNewSalesModel();
            }
            // The pole display welcome is sent on every call, including when restrictNewScreen
            // keeps the current content.
            PoleDisplayHelper.WelcomePoleDisplay();
            // With restrictNewScreen true the new sales model is built but the displayed content
            // is not replaced with Model.GetView().
            if (!restrictNewScreen)
            {
                Model.AssignNewContent(Model.GetView());
            }
            Log.Info("Assign New Salescreen ends ---", MethodBase.GetCurrentMethod());
        }




    }
}
