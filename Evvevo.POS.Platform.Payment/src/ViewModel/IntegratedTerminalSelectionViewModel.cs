/*
 * Lets the user pick a card terminal for the active payment provider, saves the choice and
 * reconfigures integrated payment. The constructor starts Initialize without awaiting it.
 * Initialize fills Terminals from the given list filtered to the provider, or from the terminal
 * settings fetched through PaymentProcessor, then preselects a terminal. The selection drives
 * EnableProceedButton, which CanValidate requires. AssignSelectedTerminal writes the choice to the
 * config file and terminal settings, and reinitializes integrated payment when the provider
 * matches.
 */
using Evvevo.POS.Core.Common;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Evvevo.POS.Platform.Payment.ViewModel
{
    public class IntegratedTerminalSelectionViewModel : OkCancelViewModel<IntegratedPaymentQRViewModel>
    {
        List<Terminals> terminals;
        Terminals selectedTerminal;
        string terminalErrorMsg;

        bool enableProceedButton;

        private System.Windows.Input.ICommand proceedCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="IntegratedTerminalSelectionViewModel"/> class.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="terminals">The terminals.</param>
        public IntegratedTerminalSelectionViewModel(IntegratedPaymentQRViewModel model, List<Terminals> terminals)
            : base(model, null, null, true, null, false, true)
        {
            // Must come before Initialize, which reads Content.Content for the provider and sync
            // engine.
            base.Content = model;
            // Not awaited, so the list and selection fill in later and exceptions from the task
            // are not observed here.
            Initialize(terminals);
        }

        public List<Terminals> Terminals
        {
            get
            {
                return terminals;
            }
            set
            {
                terminals = value;
                this.OnPropertyChanged("Terminals");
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
                // A null selection or the "None" entry (Id "0") disables proceeding; any other
                // selection enables it.
                if (value == null || value.Equals(Terminals.FirstOrDefault(i => i.Id == "0")))
                {
                    EnableProceedButton = false;
                }
                else
                {
                    EnableProceedButton = true;
                }
                this.OnPropertyChanged("SelectedTerminal");
            }
        }

        public bool EnableProceedButton
        {
            get
            {
                return enableProceedButton;
            }
            set
            {
                enableProceedButton = value;

                this.OnPropertyChanged("EnableProceedButton");
            }
        }

        public string TerminalErrorMsg
        {
            get
            {
                return terminalErrorMsg;
            }

            set
            {
                terminalErrorMsg = value;

                this.OnPropertyChanged("TerminalErrorMsg");
            }
        }

        /// <summary>
        /// Being async void, callers cannot await it, and exceptions escape to the synchronization
        /// context.
        /// </summary>
        public async void AssignSelectedTerminal()
        {
            // Captured before the awaits, so the comparison below uses the provider of the
            // terminal chosen at call time.
            string currentchosenTerminalPaymentProvider = SelectedTerminal?.PaymentProvider;

            // A null selection writes null as the configured terminal.
            ConfigFileResolver.ConfigInfo.PaymentTerminal = SelectedTerminal?.TerminalId;
            ConfigFileResolver.WriteConfigurationFile();

            var loader = ShowWindowHelper.ShowLoadingWindow("Assigning terminal...", this);
            await PaymentProcessor.WriteTerminalSettings(SelectedTerminal, Content.Content.SyncEngine, CancellationToken.None);
            ShowWindowHelper.ShowLoadingClose(loader);
            // Reinitializes integrated payment only when the chosen terminal's provider is the
            // active one.
            if (currentchosenTerminalPaymentProvider == Content.Content.PaymentBase.PaymentWrapper.Payment.PaymentProvider)
            {
                await Content.InitializeIntegratedPayment();
            }
        }

        async Task Initialize(List<Terminals> terminals)
        {
            Terminals noneTerminal = new Terminals()
            {
                Id = "0",
                Name = "None",
                Status = "Active"
            };

            Terminals = new List<Terminals>();
            if (terminals != null && terminals.Count() > 0)
            {
                TerminalErrorMsg = string.Format(CultureInfo.InvariantCulture, Resources.Terminal_NotConnected_Msg, Content.Content.PaymentBase.PaymentWrapper.Payment.PaymentProvider == "paytm" ? Resources.Paytm : Resources.Pinelabs);
                // Appends to the caller's list before filtering. "None" sets no PaymentProvider,
                // so it stays only if that default equals the active provider.
                terminals.Add(noneTerminal);
                Terminals = terminals.Where(i => i.PaymentProvider == Content.Content.PaymentBase.PaymentWrapper.Payment.PaymentProvider).ToList();
            }
            else
            {
                OperationResult<Terminals> terminal = await PaymentProcessor.GetTerminalSettings(Content.Content.SyncEngine, CancellationToken.None);
                // In this branch a null list yields the network-error text, and an empty list
                // yields the not-connected text.
                TerminalErrorMsg = terminals == null ? Resources.Network_Error : string.Format(CultureInfo.InvariantCulture, Resources.Terminal_NotConnected_Msg, Content.Content.PaymentBase.PaymentWrapper.Payment.PaymentProvider == "paytm" ? Resources.Paytm : Resources.Pinelabs);

                List<Terminals> integratedterminals = new List<Terminals>();
                // A fetched terminal from another provider is replaced by "None", which leaves
                // proceeding disabled.
                if (terminal.Result != null && Content.Content.PaymentBase.PaymentWrapper.Payment.PaymentProvider == terminal.Result.PaymentProvider)
                {
                    integratedterminals.Add(terminal.Result);
                }
                else
                {
                    integratedterminals.Add(noneTerminal);
                }

                Terminals = integratedterminals;
            }

            // Selecting default terminal
            if (!string.IsNullOrEmpty(ConfigFileResolver.ConfigInfo.PaymentTerminal) && Terminals.Any(i => i.TerminalId == ConfigFileResolver.ConfigInfo.PaymentTerminal))
            {
                // Prefers the terminal already stored in configuration when it is in the list.
                SelectedTerminal = Terminals?.FirstOrDefault(i => i.TerminalId == ConfigFileResolver.ConfigInfo.PaymentTerminal);
            }
            else
            {
                // Falls back to the first entry, possibly "None"; an empty filtered list gives a
                // null selection and a disabled button.
                SelectedTerminal = Terminals?.FirstOrDefault();
            }
        }
        protected override bool CanValidate(Window w)
        {
            // OK also needs a real terminal to be selected.
            return base.CanValidate(w) && EnableProceedButton;
        }
    }
}
