/*
 * Runs a dialog with Submit and Skip buttons that collects the reason a bill is cancelled.
 * AssignCancelReasons must run before any reason is selected, because it stores the view that the
 * SelectedCancelReason setter calls to move focus. It then reads the configured reason type and
 * either fills the reason list or only reveals the free-text box. Picking a reason clears any
 * typed text, and the text box is shown only for the Id -1 "Others" entry.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Core.Common;
using Evvevo.POS.DataAccess.DBAccess.DataAccess;
using Evvevo.POS.Platform.CommonClient.View;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using System.Linq;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class BillCancelReasonViewModel : OkCancelViewModel<ReprintSelectionViewModel>
    {
        private IEnumerable<ReasonMaster> billCancelReasons;

        private ReasonMaster selectedCancelReason;

        private string billCancelManualReason;

        /// <summary>
        /// Starts collapsed, so the free-text box stays hidden until Manual mode or the Others
        /// entry turns it on.
        /// </summary>
        private Visibility manualOptionVisiblity = Visibility.Collapsed;

        private Visibility hasVirtualKeypad;

        public BillCancelReason BillCancelReasonView { get; set; }

        /// <summary>
        /// The reprint selection model goes both to the base and into Content, which
        /// AssignCancelReasons later walks through to reach the sync engine.
        /// </summary>
        public BillCancelReasonViewModel(ReprintSelectionViewModel model) : base(model, Resources.Submit, Resources.Skip, true)
        {
            Content = model;
            HasVirtualKeypad = ConfigFileResolver.ConfigInfo.InBuiltKeyboardRequired.ToVisibility();
        }

        public IEnumerable<ReasonMaster> BillCancelReasons
        {
            get
            {
                return billCancelReasons;
            }
            set
            {
                billCancelReasons = value;

                OnPropertyChanged("BillCancelReasons");
            }
        }

        public ReasonMaster SelectedCancelReason
        {
            get
            {
                return selectedCancelReason;
            }
            set
            {
                selectedCancelReason = value;
                // Id -1 is the Others entry added in Both mode; a null selection compares false,
                // so the box is collapsed.
                ManualOptionVisiblity = value?.Id == -1 ? Visibility.Visible : Visibility.Collapsed;
                BillCancelManualReason = string.Empty;
                // Dereferences the stored view, so setting a selection before AssignCancelReasons
                // has run throws.
                BillCancelReasonView.ReasonTextFocus();

                OnPropertyChanged("SelectedCancelReason");
            }
        }

        public Visibility ManualOptionVisiblity
        {
            get
            {
                return manualOptionVisiblity;
            }
            set
            {
                manualOptionVisiblity = value;

                OnPropertyChanged("ManualOptionVisiblity");
            }
        }

        public Visibility HasVirtualKeypad
        {
            get
            {
                return hasVirtualKeypad;
            }
            set
            {
                hasVirtualKeypad = value;

                OnPropertyChanged("HasVirtualKeypad");
            }
        }

        public string BillCancelManualReason
        {
            get
            {
                return billCancelManualReason;
            }
            set
            {
                billCancelManualReason = value;

                OnPropertyChanged("BillCancelManualReason");
            }
        }

        public async Task AssignCancelReasons(BillCancelReason billCancelReasonView)
        {
            BillCancelReasonView = billCancelReasonView;

            var billCancelReasonType = AppSettings.WebReporter.ConfigurationFactory.BillCancelReasonType;

            if (billCancelReasonType == BillCancelReasonType.Master || billCancelReasonType == BillCancelReasonType.Both)
            {
                var reasons = new List<ReasonMaster>();

                var result = await new BillCancelRepositryAccess().GetReasonMasterAsync(Content.Model.Model.Model.SyncHelper.SyncEngine, System.Threading.CancellationToken.None);

                // A null or empty result leaves the list empty, so in Both mode the list holds
                // only Others.
                if (result != null && result.Result?.Count() > 0)
                {
                    reasons.AddRange(result.Result);
                }

                if (billCancelReasonType == BillCancelReasonType.Both)
                {
                    var cancelReason = new ReasonMaster
                    {
                        Id = -1,
                        Status = "ACTIVE",
                        Description = "Others"
                    };
                    reasons.Add(cancelReason);
                }

                BillCancelReasons = reasons;

                // With Both and no master reasons this selects Others and shows the box at once;
                // with Master and no reasons it sets the selection to null.
                SelectedCancelReason = BillCancelReasons?.FirstOrDefault();
            }
            else if (billCancelReasonType == BillCancelReasonType.Manual)
            {
                // Manual mode loads no list and leaves the selection null; any other reason type
                // changes nothing.
                ManualOptionVisiblity = Visibility.Visible;
            }
        }
    }
}
