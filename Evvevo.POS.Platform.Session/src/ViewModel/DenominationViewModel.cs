namespace Evvevo.POS.Platform.Session.ViewModel
{
  using Evvevo.POS.Core.Common;
  using Evvevo.POS.Core.Domain.Models;
  using Evvevo.POS.Core.Exceptions;
  using Evvevo.POS.Core.Helpers;
  using Evvevo.POS.Core.Properties;
  using Evvevo.POS.Core.Settings;
  using Evvevo.POS.CoreHelper.DataBase.Models;
  using Evvevo.POS.DataAccess.DBAccess.DataAccess;
  using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
  using Evvevo.POS.Platform.Session.View;
  using Evvevo.POS.WPF.Shared.Helpers;
  using Evvevo.POS.WPF.Shared.ViewModel;
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Linq;
  using System.Reflection;
  using System.Text.RegularExpressions;
  using System.Threading;
  using System.Threading.Tasks;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;

#pragma warning disable IDE0079 // Remove unnecessary suppression

  using Log = Core.Exceptions.Log;

  /// <summary>
  /// DenominationViewModel represents the ViewModel class for Denomination.
  /// </summary>
  public partial class DenominationViewModel : OkCancelViewModel<SessionViewModel>
  {
    #region Fields

    /// <summary>
    /// The denomination masters
    /// </summary>
    private ObservableCollection<DenominationMaster> denominationMasters;

    /// <summary>
    /// The selected denomination
    /// </summary>
    private DenominationMaster denominationMaster;

    /// <summary>
    /// The total values
    /// </summary>
    private double totalValues;

    private double handCash = 0;

    private string uiHandCash = "0.00";

    private string uiTotalValue;

    /// <summary>
    /// Gets the enterClickCommand
    /// </summary>
    private ICommand enterClickCommand;

    /// <summary>
    /// Gets the toggleCommand
    /// </summary>
    private ICommand toggleCommands;

    /// <summary>
    /// Gets the okCommands
    /// </summary>
    private ICommand okCommand;

    /// <summary>
    /// Gets the OkCancel Visibility
    /// </summary>
    private Visibility okCancelvisibility;

    private bool isViewMode = false;

    private Visibility denominationTableVisibility;

    private Visibility denominationContentVisibility;

    private Visibility cashHandVisibility;

    private Visibility toggleSwitchVisibility;

    private bool isReadOnly;

    private bool isToggleButtonEnable;

    private bool isToggleButtonCheck;

    private bool showDenomination;

    private Visibility keypadVisibility = Visibility.Collapsed;

    private Visibility showRemarkVisibility = Visibility.Collapsed;

    private string remarks;

    private Window window;

    private int decimalPlaces;

    private bool rightToLeft;

    /// <summary>
    /// The cancel button command
    /// </summary>
    private ICommand cancelButtonCommand;

    private bool onSuccessClose;

    private double denominationHeight;

    private static Regex NotesRegex = new Regex("^[0-9a-zA-Z_%\\~\\\\\\{\\}\\|\\&quot;\\*\\^\\#\\-\\=\\;\\.\\$@\\?\\,\\&amp;\\+\\(\\)\\[\\]\\:\\'\\`\\/\\s]+$");
    private double denominationViewHeight;

    #endregion Fields

    #region Commands

    /// <summary>
    /// Gets the public ok command.
    /// </summary>
    /// <value>The ok command.</value>
    public ICommand OkCommand => okCommand ?? (okCommand = new RelayCommand<Window>(this.CanValidate));

    /// <summary>
    /// Gets the public enterClick command.
    /// </summary>
    /// <value>The enter click command.</value>
    public ICommand EnterClickCommand => enterClickCommand ?? (enterClickCommand = new RelayCommand<object>(ExecuteEnterCommand));

    /// <summary>
    /// Gets the toggle command.
    /// </summary>
    /// <value>The toggle command.</value>
    public ICommand ToggleCommands => toggleCommands ?? (toggleCommands = new RelayCommand(this.ToggleAction));

    /// <summary>
    /// Gets the cancel button command.
    /// </summary>
    /// <value>The cancel button command.</value>
    public ICommand CancelButtonCommand => cancelButtonCommand ?? (cancelButtonCommand = new RelayCommand<Window>(this.CancelValidate));

    /// <summary>
    /// Gets or sets the denomination view.
    /// </summary>
    /// <value>The denomination view.</value>
    public DenominationView DenominationView { get; set; }

    public double DenominationViewHeight
    {
      get
      {
        return denominationViewHeight;
      }

      set
      {
        denominationViewHeight = value;
        OnPropertyChanged("DenominationViewHeight");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is view mode.
    /// </summary>
    /// <value><c>true</c> if this instance is view mode; otherwise, <c>false</c>.</value>
    public bool IsViewMode
    {
      get
      {
        return isViewMode;
      }

      set
      {
        isViewMode = value;
        OnPropertyChanged("IsViewMode");
      }
    }

    /// <summary>
    /// Gets or sets the keypad visibility.
    /// </summary>
    /// <value>The keypad visibility.</value>
    public Visibility KeypadVisibility
    {
      get
      {
        return keypadVisibility;
      }

      set
      {
        keypadVisibility = value;
        OnPropertyChanged("KeypadVisibility");
      }
    }

    /// <summary>
    /// Gets or sets the show remark visibility.
    /// </summary>
    /// <value>The show remark visibility.</value>
    public Visibility ShowRemarkVisibility
    {
      get
      {
        return showRemarkVisibility;
      }

      set
      {
        showRemarkVisibility = value;
        OnPropertyChanged("ShowRemarkVisibility");
      }
    }

    /// <summary>
    /// Gets or sets the height of the denomination.
    /// </summary>
    /// <value>The height of the denomination.</value>
    public double DenominationHeight
    {
      get
      {
        return denominationHeight;
      }

      set
      {
        denominationHeight = value;
        OnPropertyChanged("DenominationHeight");
      }
    }

    /// <summary>
    /// Gets or sets the decimal places.
    /// </summary>
    /// <value>The decimal places.</value>
    public int DecimalPlaces
    {
      get
      {
        return decimalPlaces;
      }

      set
      {
        decimalPlaces = value;
        OnPropertyChanged("DecimalPlaces");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [right to left].
    /// </summary>
    /// <value><c>true</c> if [right to left]; otherwise, <c>false</c>.</value>
    public bool RightToLeft
    {
      get
      {
        return rightToLeft;
      }

      set
      {
        rightToLeft = value;
        OnPropertyChanged("RightToLeft");
      }
    }

    #endregion Commands

    #region Properties

    /// <summary>
    /// Gets or sets the model.
    /// </summary>
    /// <value>The model.</value>
    public SessionViewModel Model { get; set; }

    /// <summary>
    /// Gets or sets the hand cash.
    /// </summary>
    /// <value>The hand cash.</value>
    public double HandCash
    {
      get
      {
        return handCash;
      }
      set
      {
        handCash = value;
        OnPropertyChanged("HandCash");
      }
    }

    /// <summary>
    /// Gets or sets the remarks.
    /// </summary>
    /// <value>The remarks.</value>
    public string Remarks
    {
      get
      {
        return remarks;
      }
      set
      {
        // A null or empty value always clears the remark. Text containing any character outside
        // the pattern is rejected, and the old remark is kept without notice.
        if (string.IsNullOrEmpty(value) || NotesRegex.IsMatch(value))
        {
          remarks = value;
          OnPropertyChanged("Remarks");
        }
      }
    }


    /// <summary>
    /// Gets or sets the UI hand cash.
    /// </summary>
    /// <value>The hand cash.</value>
    public string UIHandCash
    {
      get
      {
        return uiHandCash;
      }

      set
      {
        // An empty entry is kept as the displayed text, but HandCash keeps its last value.
        // CanValidate rejects the empty text on OK.
        if (string.IsNullOrEmpty(value))
        {
          uiHandCash = value;
        }
        // Only non-negative text with at most one dot, not starting with a dot and passing
        // CheckDigits is accepted and converted into HandCash. Anything else leaves both values
        // unchanged. The change notification is raised in every case, so the view snaps back to
        // the stored text.
        if (!string.IsNullOrEmpty(value) && !value.Contains("-") && (value.Count(x => x == '.') <= 1 && value.First() != '.') && value.CheckDigits())
        {
          uiHandCash = value;
          HandCash = value.ConvertDouble();
        }

        OnPropertyChanged("UIHandCash");
      }
    }

    /// <summary>
    /// Gets or sets the denomination table visibility.
    /// </summary>
    /// <value>The denomination table visibility.</value>
    public Visibility DenominationTableVisibility
    {
      get
      {
        return denominationTableVisibility;
      }

      set
      {
        denominationTableVisibility = value;
        OnPropertyChanged("DenominationTableVisibility");
      }
    }

    /// <summary>
    /// Gets or sets the denomination content visibility.
    /// </summary>
    /// <value>The denomination content visibility.</value>
    public Visibility DenominationContentVisibility
    {
      get
      {
        return denominationContentVisibility;
      }

      set
      {
        denominationContentVisibility = value;
        OnPropertyChanged("DenominationContentVisibility");
      }
    }

    /// <summary>
    /// Gets or sets the cash hand visibility.
    /// </summary>
    /// <value>The cash hand visibility.</value>
    public Visibility CashHandVisibility
    {
      get
      {
        return cashHandVisibility;
      }

      set
      {
        cashHandVisibility = value;
        // The remark box follows the cash-in-hand box, and is shown only when that box is visible
        // and the app type allows remarks.
        ShowRemarkVisibility = (value == Visibility.Visible && AppSettings.WebReporter.AppType.ShowRemarkInCashIn) ? Visibility.Visible : Visibility.Collapsed;
        OnPropertyChanged("CashHandVisibility");
      }
    }

    /// <summary>
    /// Gets or sets the toggle switch visibility.
    /// </summary>
    /// <value>The toggle switch visibility.</value>
    public Visibility ToggleSwitchVisibility
    {
      get
      {
        return toggleSwitchVisibility;
      }

      set
      {
        toggleSwitchVisibility = value;
        OnPropertyChanged("ToggleSwitchVisibility");
      }
    }

    /// <summary>
    /// Gets or sets the total values.
    /// </summary>
    /// <value>The total values.</value>
    public double TotalValues
    {
      get
      {
        return totalValues;
      }
      set
      {
        totalValues = value;
        UITotalValue = value.RoundedStringWithCurrency();
        OnPropertyChanged("TotalValues");
      }
    }

    /// <summary>
    /// Gets or sets the UI total values.
    /// </summary>
    /// <value>The total UI values.</value>
    public string UITotalValue
    {
      get
      {
        return uiTotalValue;
      }

      set
      {
        uiTotalValue = value;
        OnPropertyChanged("UITotalValue");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [on success close].
    /// </summary>
    /// <value><c>true</c> if [on success close]; otherwise, <c>false</c>.</value>
    public bool OnSuccessClose
    {
      get
      {
        return onSuccessClose;
      }
      set
      {
        onSuccessClose = value;
        OnPropertyChanged("OnSuccessClose");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is read only.
    /// </summary>
    /// <value><c>true</c> if this instance is read only; otherwise, <c>false</c>.</value>
    public bool IsReadOnly
    {
      get
      {
        return isReadOnly;
      }

      set
      {
        isReadOnly = value;
        OnPropertyChanged("IsReadOnly");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the denomination is shown.
    /// </summary>
    /// <value><c>true</c> if the denomination is shown; otherwise, <c>false</c>.</value>
    public bool ShowDenomination
    {
      get
      {
        return showDenomination;
      }

      set
      {
        showDenomination = value;
        OnPropertyChanged("ShowDenomination");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is toggle button enable.
    /// </summary>
    /// <value><c>true</c> if this instance is toggle button enable; otherwise, <c>false</c>.</value>
    public bool IsToggleButtonEnable
    {
      get
      {
        return isToggleButtonEnable;
      }

      set
      {
        isToggleButtonEnable = value;
        OnPropertyChanged("IsToggleButtonEnable");
      }
    }

    /// <summary>
    /// Gets a value indicating whether this ViewModel has defaults isVirtualkeyboard.
    /// </summary>
    /// <value><c>true</c> if this instance is virtual keyboard required; otherwise, <c>false</c>.</value>
    public bool IsVirtualKeyBoardRequired { get { return Content?.Model.MenusToClientBridge.IsVirtualKeyBoardRequired ?? false; } }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is toggle button check.
    /// </summary>
    /// <value><c>true</c> if this instance is toggle button check; otherwise, <c>false</c>.</value>
    public bool IsToggleButtonCheck
    {
      get
      {
        return isToggleButtonCheck;
      }

      set
      {
        // Every change to this value also persists the status to the configuration file, including
        // the assignment made by SetVisibility during construction.
        isToggleButtonCheck = value;
        ConfigFileResolver.ConfigInfo.SessionDenominationStatus = value;
        ConfigFileResolver.WriteConfigurationFile();
        OnPropertyChanged("IsToggleButtonCheck");
      }
    }

    /// <summary>
    /// Gets or sets the type of the selected denomination.
    /// </summary>
    /// <value>The selected denomination.</value>
    public DenominationMaster SelectedDenominationMaster
    {
      get
      {
        return denominationMaster;
      }

      set
      {
        denominationMaster = value;
        // Setting the selection or the list recalculates all line totals and the grand total
        // through UpdateSelectedItem.
        UpdateSelectedItem();
        OnPropertyChanged("SelectedDenominationMaster");
      }
    }

    /// <summary>
    /// Gets or sets the denomination masters.
    /// </summary>
    /// <value>The denomination masters.</value>
    public ObservableCollection<DenominationMaster> DenominationMasters
    {
      get
      {
        return denominationMasters;
      }

      set
      {
        denominationMasters = value;
        UpdateSelectedItem();
        OnPropertyChanged("DenominationMasters");
      }
    }

    /// <summary>
    /// Updates the selected item.
    /// </summary>
    public void UpdateSelectedItem()
    {
      // Line totals are only recomputed when denominations are enabled in the configuration and
      // either third-party login is on or the saved toggle status is true. Otherwise neither the
      // rows nor TotalValues change.
      if (AppSettings.WebReporter.ConfigurationFactory.HasSessionDenominationEnabled && (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess || ConfigFileResolver.ConfigInfo.SessionDenominationStatus))
      {
        if (DenominationMasters != null && DenominationMasters.Count > 0)
        {
          foreach (DenominationMaster item in DenominationMasters)
          {
            // Each row total is count times face value. For example, 7 notes of 50 give 350.
            item.DenominationTotal = item.DenominationCount * item.DenominationValue;
            item.DenominationTotalUI = item.DenominationTotal.RoundedStringWithCurrency();
          }
        }
        UpdateTotal();
        if (DenominationView != null && !IsViewMode)
        {
          DenominationView.SetFocusOnGrid();
        }
        OnPropertyChanged("DenominationMasters");
      }
    }

    /// <summary>
    /// Updates the denominations.
    /// </summary>
    public void UpdateTotal()
    {
      // With a null or empty list TotalValues keeps its previous value rather than dropping to
      // zero.
      if (DenominationMasters != null && DenominationMasters.Count() > 0)
      {
        TotalValues = DenominationMasters.Sum(i => i.DenominationTotal);
      }
    }

    /// <summary>
    /// Keypads the setting.
    /// </summary>
    public void KeypadSetting()
    {
      // The second check overrides the first. In view mode with a virtual keyboard the keypad
      // stays hidden and the grid gets 320 instead of 200. The backing field is written directly,
      // so no change notification is raised for DenominationHeight.
      if (IsVirtualKeyBoardRequired)
      {
        denominationHeight = 200;
        KeypadVisibility = Visibility.Visible;
      }

      if (IsVirtualKeyBoardRequired && isViewMode)
      {
        KeypadVisibility = Visibility.Collapsed;
        denominationHeight = 320;
      }
    }

    #endregion Properties

    #region Private/Protected Menthods
    /// <summary>
    /// Toggle Action.
    /// </summary>
    public async void ToggleAction()
    {
      // In view mode the counted table is always shown, whatever the toggle says. Otherwise the
      // toggle picks between the table and the single cash-in-hand figure.
      if (IsToggleButtonCheck || IsViewMode)
      {
        DenominationTableVisibility = Visibility.Visible;
        CashHandVisibility = Visibility.Collapsed;
      }
      else
      {
        DenominationTableVisibility = Visibility.Collapsed;
        CashHandVisibility = Visibility.Visible;
      }
      DenominationContentVisibility = (IsViewMode == false && IsToggleButtonCheck == true) ? Visibility.Visible : Visibility.Collapsed;
    }

    /// <summary>
    /// Cans the validate.
    /// </summary>
    /// <param name="w">The w.</param>
    protected async void CanValidate(Window w)
    {
      try
      {
        if (!IsViewMode)
        {
          // An empty entry or a lone dot is not a usable amount, so closing stops before any
          // session checks run.
          if (string.IsNullOrEmpty(UIHandCash))
          {
            AlertHelper.InvalidUserInput();
            return;
          }

          if (UIHandCash == ".")
          {
            AlertHelper.InvalidUserInput();
            return;
          }
          // Closing is allowed only when the cart is not in print or saved-sales mode, holds
          // no products and no validated customer, and has no open transaction view. When online orders
          // are enabled, it instead requires a POS cart with no transaction view open.
          if (!Model.Model.MenusToClientBridge.CartSegment.IsPrintScreen && !Model.Model.MenusToClientBridge.CartSegment.IsSaveSalesScreen && !(Model.Model.MenusToClientBridge.IsProductAvailable || Model.Model.MenusToClientBridge.CustomerValidation(false)) && !Model.Model.MenusToClientBridge.CheckTransactionViewAvilable() && !AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders || (AppSettings.WebReporter.ConfigurationFactory.HasOnlineOrders && this.Model.Model.MenusToClientBridge.CartType == CartType.Pos && !this.Model.Model.MenusToClientBridge.CheckTransactionViewAvilable()))
          {
            // Held bills must be recalled and cleared first. Any held count blocks the close.
            if (Model.Model.MenusToClientBridge.HoldItemCount == 0)
            {
              // Totals are refreshed and the window is stored before the await, so the close
              // callback can shut this dialog.
              this.UpdateSelectedItem();
              window = w;
              await CloseSessionExecution();
            }
            else
            {
              AlertHelper.RecallBillWarningToClear();
              return;
            }
          }
          else
          {
            AlertHelper.RemoveCustomerMessage();
          }
        }
      }
      catch (Exception exception)
      {
        var internalException = ExceptionHandler.Exception(exception, string.Empty, "", "", "",
                                                 InternalExceptionType.BusinessLogic,
                                                 ErrorCode.DenominationViewModelError,
                                                 ExceptionType.ERROR, true);
        Log.Error(internalException, MethodBase.GetCurrentMethod());
        Model.Model.MenusToClientBridge.PostClientException(internalException);
      }
    }

    private void SetVisibility()
    {
      IsReadOnly = IsViewMode;
      // The toggle keeps its saved status only when the base product shows denominations and they
      // are not disabled. In all other cases it is forced off.
      IsToggleButtonCheck = (AppSettings.WebReporter.CurrentBaseProduct.ShowSessionDenomination && !ConfigFileResolver.ConfigInfo.DisableSessionDenomination) ? ConfigFileResolver.ConfigInfo.SessionDenominationStatus : false;
      ToggleSwitchVisibility = (!AppSettings.WebReporter.AppType.ThirdPartyLoginAccess && AppSettings.WebReporter.CurrentBaseProduct.ShowSessionDenomination && !ConfigFileResolver.ConfigInfo.DisableSessionDenomination && !IsViewMode) ? Visibility.Visible : Visibility.Collapsed;
      DenominationContentVisibility = (IsViewMode == false && IsToggleButtonCheck == true) ? Visibility.Visible : Visibility.Collapsed;

      ToggleAction();
      // Third-party login overrides what ToggleAction set: the choice between table and
      // cash-in-hand follows the configuration flag alone.
      if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
      {
        DenominationTableVisibility = (AppSettings.WebReporter.ConfigurationFactory.HasSessionDenominationEnabled) ? Visibility.Visible : Visibility.Collapsed;
        CashHandVisibility = (AppSettings.WebReporter.ConfigurationFactory.HasSessionDenominationEnabled) ? Visibility.Collapsed : Visibility.Visible;
      }
    }

    private void OnCloseSuccess(OperationResult<bool> result)
    {
      try
      {
        // A null result still closes the dialog and marks the close as successful, with no message
        // shown.
        if (result == null)
        {
          if (window != null)
          {
            window.Close();
            window = null;
            OnSuccessClose = true;
          }

          return;
        }

        if (result != null && !result.Result)
        {
          if (window != null)
          {
            window.Close();
            window = null;
            OnSuccessClose = true;
          }

          // After a failed close, the year-end check can suppress the error message. Its result is
          // waited on synchronously.
          if (!Model.ValidateYearEndProcessCheck().Result)
          {
            return;
          }

          if (!string.IsNullOrEmpty(result?.InternalException?.Message))
          {
            Model.Model.MenusToClientBridge.PostClientException(result.InternalException);
          }
          else
          {
            AlertHelper.SessionCloseErrorMessage();
          }
        }
        else
        {
          // On success, the session history is reloaded and the session screen switches to the
          // closed view for the active session.
          this.Model.GetAllSessionHistory();
          Model.IsCreateSession = true;

          if (window != null)
          {
            window.Close();
            window = null;
            OnSuccessClose = true;
          }

          Model.Model.MenusToClientBridge.ShowMainToastMsg(Resources.Session_Closed_Successfully);
          Model.ShowSessionFooterMenus = Visibility.Visible;
          Model.ShowViewVisibility = Visibility.Visible;
          Model.ShowActiveView = Visibility.Collapsed;
          Model.ShowClosedView = Visibility.Visible;
          Model.ShowSessionStatus = Visibility.Collapsed;
          Model.History(Model.ActiveSession);
          Model.AssignSessionFooterMenu();
        }
      }
      catch (Exception exception)
      {
        var internalException = ExceptionHandler.Exception(exception, string.Empty, "", "", "",
                                                 InternalExceptionType.BusinessLogic,
                                                 ErrorCode.DenominationViewModelError,
                                                 ExceptionType.ERROR, true);
        Log.Error(internalException, MethodBase.GetCurrentMethod());
        Model.Model.MenusToClientBridge.PostClientException(internalException);
      }
    }

    private async void CancelValidate(Window window)
    {
      // Cancelling with counted money only asks for confirmation when the session was not just
      // closed and the screen is not read-only. A declined prompt keeps the dialog open.
      if (totalValues > 0 && OnSuccessClose==false && !IsViewMode)
      {
        if (AlertHelper.DenominationIsNotEmpty() == DialogResult.Yes)
        {
          Cancel(window);
        }
        else
        {
          return;
        }
      }

      Cancel(window);
    }

    /// <summary>
    /// Closes the open session with the counted cash: the denomination total when the table is
    /// shown, otherwise the cash in hand figure. The counted denominations go with the close; a
    /// zero amount needs explicit confirmation. OnCloseSuccess closes the dialog.
    /// </summary>
    private async Task CloseSessionExecution()
    {
      bool byDenomination = DenominationTableVisibility == Visibility.Visible;
      double countedCash = byDenomination ? TotalValues : HandCash;
      if (countedCash == 0 && AlertHelper.ToCheckCashHandZeroValidationClose() != DialogResult.Yes)
      {
        return;
      }

      var session = Model.ActiveSession;
      var sessionDenominations = !byDenomination || DenominationMasters == null ? new List<SessionDenomination>()
        : DenominationMasters.Where(i => i.DenominationCount > 0).Select(i => new SessionDenomination
        {
          SessionId = session.Id,
          DenominationId = i.DenominationId,
          DenominationName = i.DenominationDescription,
          DenominationValue = i.DenominationValue,
          Count = i.DenominationCount,
          TotalValue = i.DenominationTotal
        }).ToList();
      session.Remarks = Remarks;
      var syncEngine = Model.SyncEngine;
      ExecuteAsync(
        async (token) =>
        {
          await BackgroundSync(token);
          return await Model.SessionRepositry.CloseSessionAsync(session, countedCash, sessionDenominations, syncEngine, token);
        },
        OnCloseSuccess,
        ShowWindowHelper.ShowError,
        null,
        null,
        false,
        true,
        Resources.WPF_Shared_Task_InProgress);
    }

    private async Task BackgroundSync(CancellationToken token)
    {
      await Task.Run(() => new SaleRepositryAccess().SyncUnsyncedSales(Model.SyncEngine, CancellationToken.None));
    }

    /// <summary>
    /// Cells the changed.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="DataGridCellEditEndingEventArgs"/> instance containing the event data.</param>
    public void CellChanged(object sender, DataGridCellEditEndingEventArgs e)
    {
      this.UpdateSelectedItem();
      if (sender is DataGrid dataGrid)
      {
        var selectedIndex = dataGrid.SelectedIndex;
        // The items source is reset so the grid shows the recomputed totals. The previous
        // selection index is restored afterwards.
        dataGrid.ItemsSource = null;
        dataGrid.ItemsSource = this.DenominationMasters;
        this.SetFocusOnGrid(dataGrid, selectedIndex);
      }
    }

    /// <summary>
    /// Mice the double click.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
    public void MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      this.UpdateSelectedItem();
    }

    /// <summary>
    /// Sets the focus on grid.
    /// </summary>
    /// <param name="grid">The grid.</param>
    /// <param name="index">The index.</param>
    private void SetFocusOnGrid(DataGrid grid, int index)
    {
      // A negative SelectedIndex, meaning no selection, falls back to the first row. GetItemAt
      // throws if the grid has no rows.
      index = index > 0 ? index : 0;
      grid.ScrollIntoView(grid.Items.GetItemAt(index));
      grid.SelectionMode = DataGridSelectionMode.Single;
      grid.SelectionUnit = DataGridSelectionUnit.FullRow;
      grid.SelectedIndex = index;
      // The container is null when the row is not yet generated, so focus is only moved when it
      // exists.
      DataGridRow row = (DataGridRow)grid.ItemContainerGenerator.ContainerFromIndex(index);
      if (row != null)
      {
        row.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
      }
    }

    /// <summary>
    /// Executes the enter command.
    /// </summary>
    /// <param name="dataGrid">The data grid.</param>
    private void ExecuteEnterCommand(object dataGrid)
    {
      this.UpdateSelectedItem();
      if (dataGrid != null && dataGrid is DataGrid)
      {
        var grid = dataGrid as DataGrid;
        var selectedIndex = grid.SelectedIndex;
        grid.ItemsSource = null;
        grid.ItemsSource = DenominationMasters;
        this.SetFocusOnGrid(grid, selectedIndex);
      }
    }

    private void SetDenominationValues(List<SessionDenomination> sessionDenominations)
    {
      // Only the saved values are copied into the new rows. DenominationTotalUI is not set here.
      this.DenominationMasters = new ObservableCollection<DenominationMaster>();
      foreach (SessionDenomination item in sessionDenominations)
      {
        DenominationMaster sessionDenomination = new DenominationMaster();
        sessionDenomination.DenominationId = item.DenominationId;
        sessionDenomination.DenominationDescription = item.DenominationName;
        sessionDenomination.DenominationCount = item.Count;
        sessionDenomination.DenominationValue = item.DenominationValue;
        sessionDenomination.DenominationTotal = item.TotalValue;
        DenominationMasters.Add(sessionDenomination);
      }
    }

    #endregion Private/Protected Menthods

    /// <summary>
    /// Construction order matters: IsViewMode is set before SetVisibility and KeypadSetting read
    /// it, and Model is assigned before SetVisibility runs, because the toggle setter writes the
    /// configuration file and ToggleAction reads IsViewMode.
    /// </summary>
    public DenominationViewModel(SessionViewModel model, Session session, bool isViewMode = false) : base(null)
    {
      Content = model;
      this.IsViewMode = isViewMode;
      this.DecimalPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0;
      this.RightToLeft = ConfigFileResolver.ConfigInfo.RightToLeftNumericKeyboard;
      this.UIHandCash = DoubleHelper.RoundedString(handCash);
      Model = model;
      SetVisibility();

      // The repository calls block on .Result, so the constructor waits on the calling thread
      // until the denomination list is loaded. If the call fails or returns null,
      // DenominationMasters stays unset.
      OperationResult<IEnumerable<DenominationMaster>> operationResult = ((SessionRepositry)model.SessionRepositry).GetDenominationMaster(model.SyncEngine, CancellationToken.None).Result;
      if (operationResult != null && !operationResult.HasError && operationResult.Result != null)
      {
        DenominationMasters = new ObservableCollection<DenominationMaster>();
        DenominationMasters.AddRange(operationResult.Result.ToList());
      }
      // Saved counts are only looked up for a session with a positive Id. In edit mode they are
      // merged onto the master rows by DenominationId, and saved rows with no matching master are
      // dropped.
      if (session != null && session.Id > 0)
      {
        OperationResult<List<SessionDenomination>> denominationsResult = ((SessionRepositry)model.SessionRepositry).GetSessionDenominationList(session.Id, Model.SyncEngine, CancellationToken.None).Result;
        if (denominationsResult != null && !denominationsResult.HasError && denominationsResult.Result != null && denominationsResult.Result.Count() > 0)
        {
          List<SessionDenomination> sessionDenomination = denominationsResult.Result;

          DenominationMaster itsDenominationMaster = new DenominationMaster();
          foreach (SessionDenomination item in sessionDenomination)
          {
            if (!isViewMode && DenominationMasters != null)
            {
              itsDenominationMaster = DenominationMasters.FirstOrDefault(i => i.DenominationId == item.DenominationId);

              if (itsDenominationMaster != null)
              {
                itsDenominationMaster.DenominationCount = item.Count;
                itsDenominationMaster.DenominationTotal = item.TotalValue;
                itsDenominationMaster.DenominationTotalUI = itsDenominationMaster.DenominationTotal.RoundedStringWithCurrency();
                itsDenominationMaster.DenominationAutoId = item.Id;
                itsDenominationMaster.DenominationDescription = item.DenominationName;
              }
            }
          }

          // In view mode the master list is replaced with the saved rows, and only rows with a
          // count above zero are kept. A past session therefore shows just the types that were
          // counted.
          if (IsViewMode)
          {
            SetDenominationValues(sessionDenomination);
            var data = new ObservableCollection<DenominationMaster>(this.DenominationMasters.Where(i => i.DenominationCount > 0));
            this.DenominationMasters = data;
          }
        }

      }
      // This sort dereferences DenominationMasters, which is null when the master load failed and
      // no saved session replaced it.
      if (AppSettings.WebReporter.AppType.ThirdPartyLoginAccess)
      {
        DenominationMasters = new ObservableCollection<DenominationMaster>(DenominationMasters.OrderBy(i => i.DenominationId));
      }
      UpdateTotal();

      KeypadSetting();
      // The view height is rounded down to whole 54-unit rows. For example, a scroll height of 700
      // leaves 560, and 560 / 54 = 10.37, so the height becomes 10 * 54 = 540.
      var availableHeight = AppSettings.WebReporter.CalculateScrollHeight() - 140;
      var rows = availableHeight / 54;
      this.DenominationViewHeight = Math.Truncate(rows) * 54;
      // One extra row of height is reserved beyond the item count. Three denominations give (3 +
      // 1) * 54 = 216.
      DenominationHeight = ((DenominationMasters?.Count() ?? 0) + 1) * 54;
    }
  }
}
