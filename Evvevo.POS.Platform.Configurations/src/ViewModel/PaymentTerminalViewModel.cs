/*
 * Backs the payment terminal settings screen by loading the terminals available to the register,
 * listing them and remembering the chosen one. Initialize shows a loading window and looks up a
 * gateway configuration id unless the app uses a custom payment group. It then fetches terminals,
 * falling back to locally stored terminal settings when the server returns none. A "None" entry
 * with Id "0" is added and the list is sorted before the saved terminal is reselected. Assigning
 * SelectedTerminal saves its id to the configuration file and writes its settings, so the
 * automatic selection after loading is persisted too.
 */
using System;
using System.Windows;
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Evvevo.POS.Core.Properties;
using System.Linq;

namespace Evvevo.POS.Platform.Configurations.ViewModel
{
    public class PaymentTerminalViewModel : ViewModelBase<ConfigurationViewModel>
    {
        public PaymentTerminalViewModel(ConfigurationViewModel model) : base(model)
        {
            // Initialize is started without being awaited, so the constructor keeps setting the
            // messages while terminals load, and IsToastAlertMessage is reset to false only once
            // Initialize reaches its first await.
            Initialize();

            // Integrated payment apps get the standard first message plus a second one; other apps
            // get the Gobill wording and an empty second part.
            PaymentTerminalMsg1 = AppSettings.WebReporter.AppType.IntegrationPayment ? Resources.Payment_Terminal_Msg1 : Resources.Payment_Terminal_Msg1_Gobill;

            PaymentTerminalMsg2 = AppSettings.WebReporter.AppType.IntegrationPayment ? Resources.Payment_Terminal_Msg2 : string.Empty;

            // When PaymentTerminalMsg2 is empty, the joined text ends with a single trailing
            // space.
            PaymentTerminalMsg = PaymentTerminalMsg1 + " " + PaymentTerminalMsg2;

            HyperLink = "";

            IsToastAlertMessage = false;
        }

        private List<Terminals> terminals;
        private Terminals selectedTerminal;
        private ICommand refreshTerminalsCommand;
        private string toastAlertMessage;
        private string paymentTerminalMsg1;
        private string paymentTerminalMsg2;
        private string paymentTerminalMsg;
        private string hyperLink;
        private Visibility showToastMsg = Visibility.Collapsed;
        private bool isToastAlertMessage;

        /// <summary>
        /// The command is created on first read and reused afterwards.
        /// </summary>
        public ICommand RefreshTerminalsCommand => refreshTerminalsCommand ?? (refreshTerminalsCommand = new RelayCommand(RefreshTerminals));

        public List<Terminals> Terminals
        {
            get
            {
                return terminals;
            }
            set
            {
                terminals = value;
                OnPropertyChanged(nameof(Terminals));
            }
        }

        public string ToastAlertMessage
        {
            get { return toastAlertMessage; }
            set
            {
                toastAlertMessage = value;
                OnPropertyChanged(nameof(ToastAlertMessage));
            }
        }

        public bool IsToastAlertMessage
        {
            get { return isToastAlertMessage; }
            set
            {
                isToastAlertMessage = value;
                OnPropertyChanged(nameof(IsToastAlertMessage));
            }
        }

        public string PaymentTerminalMsg1
        {
            get { return paymentTerminalMsg1; }
            set
            {
                paymentTerminalMsg1 = value;
                OnPropertyChanged(nameof(PaymentTerminalMsg1));
            }
        }

        public string PaymentTerminalMsg2
        {
            get { return paymentTerminalMsg2; }
            set
            {
                paymentTerminalMsg2 = value;
                OnPropertyChanged(nameof(PaymentTerminalMsg2));
            }
        }

        public string PaymentTerminalMsg
        {
            get { return paymentTerminalMsg; }
            set
            {
                paymentTerminalMsg = value;
                OnPropertyChanged(nameof(PaymentTerminalMsg));
            }
        }

        public string HyperLink
        {
            get { return hyperLink; }
            set
            {
                hyperLink = value;
                OnPropertyChanged(nameof(HyperLink));
            }
        }

        public Visibility ShowToastMsg
        {
            get { return showToastMsg; }
            set
            {
                showToastMsg = value;
                OnPropertyChanged(nameof(ShowToastMsg));
            }
        }


        public Terminals SelectedTerminal
        {
            get
            {
                return selectedTerminal;
            }
            set
            {
                selectedTerminal = value;

                // Each non-null assignment saves the TerminalId to the configuration file and
                // writes the terminal settings through the sync engine, even if the same terminal
                // is assigned again; null only clears the field and notifies.
                if (value != null)
                {
                    ConfigFileResolver.ConfigInfo.PaymentTerminal = value.TerminalId;

                    ConfigFileResolver.WriteConfigurationFile();

                    PaymentProcessor.WriteTerminalSettings(value, Model.SyncEngine, System.Threading.CancellationToken.None);
                }

                OnPropertyChanged(nameof(SelectedTerminal));
            }
        }

        private async void RefreshTerminals()
        {
            ShowToastMsg = Visibility.Collapsed;

            // Setting the flag first lets Initialize show the offline toast when the server
            // returns no terminals; on the first load it is false, so only custom payment groups
            // see that toast.
            IsToastAlertMessage = true;

            await Initialize();
        }

        private async Task Initialize()
        {
            Terminals defaultTerminal = new Terminals()
            {
                Id = "0",
                Name = "None",
                Status = "Active"
            };

            Window loadingWindow = null;

            try
            {
                // The window is kept in a local so both the success path and the catch block can
                // close it.
                loadingWindow = ShowWindowHelper.ShowLoadingWindow("Fetching terminal details...", this, false, null, false, false, false);

                long gatewayConfigId = 0;
                // gatewayConfigId stays 0 for custom payment groups or when no
                // integrated_gateway_terminal addon config comes back; otherwise the first
                // config's Id is used.
                if (!AppSettings.WebReporter.AppType.IsCustomPaymentGroup)
                {
                    var addonSaasConfig = await PaymentProcessor.GetAddonSaasConfig(0, "integrated_gateway_terminal", Model.SyncEngine, System.Threading.CancellationToken.None);
                    if (addonSaasConfig != null && addonSaasConfig.Result != null && addonSaasConfig.Result.Count() > 0)
                        gatewayConfigId = addonSaasConfig.Result.FirstOrDefault().Id;
                }

                var terminalResult = await PaymentProcessor.GetTerminals(Model.SyncEngine, null, gatewayConfigId);

                #region Toast Alert

                if (terminalResult.Result == null)
                {
                    if (IsToastAlertMessage || AppSettings.WebReporter.AppType.IsCustomPaymentGroup)
                    {
                        ToastAlertMessage = Resources.Offline_Terminal_Toast_Message;

                        ShowToastMsg = Visibility.Visible;

                        IsToastAlertMessage = true;
                    }

                    // With no server list, the terminal settings stored through the sync engine
                    // become a one-item list, or an empty list if none are stored.
                    var terminalSetting = await PaymentProcessor.GetTerminalSettings(Model.SyncEngine, System.Threading.CancellationToken.None);
                    {
                        terminalResult.Result = new List<Terminals>();

                        if (terminalSetting?.Result != null)
                            terminalResult.Result.Add(terminalSetting?.Result);
                    }
                }

                #endregion

                Terminals = new List<Terminals>();

                ShowWindowHelper.ShowLoadingClose(loadingWindow);

                if (terminalResult?.Result != null && terminalResult.Result.Count > 0)
                {
                    // None is added only when some terminal has an Id other than "0", so a list
                    // whose entries all have Id "0" does not get a second one.
                    if (terminalResult.Result?.FirstOrDefault(i => i.Id != "0") != null)
                        terminalResult?.Result.Add(defaultTerminal);

                    // Ids are strings, so sorting is textual: Ids "12", "5" and "0" come out as
                    // "0", "12", "5", which puts None first here.
                    Terminals = terminalResult.Result?.OrderBy(i => i.Id)?.ToList();
                }
                else
                {
                    // An empty result leaves None as the only choice.
                    Terminals = new List<Terminals>();

                    Terminals.Add(defaultTerminal);
                }
            }
            catch (Exception serverEx)
            {
                #region CatchBlock

                // Closes the loading window before the error is shown, so a failure does
                // not leave it open.
                if (loadingWindow != null)
                {
                    ShowWindowHelper.ShowLoadingClose(loadingWindow);
                }

                // The exception text becomes the toast, and returning skips the terminal selection
                // and focus below.
                ToastAlertMessage = serverEx.Message;

                ShowToastMsg = Visibility.Visible;

                return;

                #endregion
            }

            // The terminal saved in the configuration file is reselected while it is still listed;
            // otherwise the first entry is taken, and either assignment goes through the
            // SelectedTerminal setter and rewrites the stored settings.
            if (!string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo.PaymentTerminal)
                && Terminals.Any(i => i.TerminalId == ConfigFileResolver.ConfigInfo.PaymentTerminal))
            {
                SelectedTerminal = Terminals?.FirstOrDefault(i => i.TerminalId == ConfigFileResolver.ConfigInfo.PaymentTerminal);
            }
            else
            {
                SelectedTerminal = Terminals?.FirstOrDefault();
            }

            // Moves keyboard focus to the terminal selector on the payment terminal view held by
            // the parent model.
            Model.PaymentTerminalView.SelectedTerminal.Focus();
        }
    }
}
