/*
 * Collects a star rating and free-text remarks from the promo evaluation view and posts them as
 * one feedback string, reporting every outcome through the PostResponse text instead of dialogs.
 * SendFeedback validates the input and builds the string. FeedbackSubmitExecution wraps the
 * posting call for the base class's ExecuteAsync, and OnSuccess turns the returned result into a
 * message. A second command opens the installer download address for the customer configured in
 * AppSettings.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Evvevo.POS.Core.Settings;
using System.Threading;
using System.Globalization;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.Core.Common;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class EvaluationPromoViewModel : ViewModelBase<MainViewModel>
    {
        public EvaluationPromoViewModel(MainViewModel model)
            : base(model)
        {
            // Offers every name of the FeedbackType enum as a choice; the picked name lands in
            // SelectedFeedbackType, which SendFeedback does not include when posting.
            FeedbackType = new List<string>(Enum.GetNames(typeof(POS.Core.Domain.Models.FeedbackType)));
        }

        private List<string> feedbackType;
        public List<string> FeedbackType
        {
            get
            {
                return feedbackType;
            }
            set
            {
                feedbackType = value;
                OnPropertyChanged("FeedbackType");
            }
        }
        private string selectedFeedbackType;
        public string SelectedFeedbackType
        {
            get
            {
                return selectedFeedbackType;
            }
            set
            {
                selectedFeedbackType = value;
                OnPropertyChanged("SelectedFeedbackType");
            }
        }

        private int selectedRating;
        public int SelectedRating
        {
            get
            {
                return selectedRating;
            }
            set
            {
                selectedRating = value;
            }
        }
        private string remarks;
        public string Remarks
        {
            get
            {
                return remarks;
            }
            set
            {
                remarks = value;
                OnPropertyChanged("Remarks");
            }
        }

        /// <summary>
        /// Status text for the user: validation messages, the thanks message and the failure
        /// message are all written here.
        /// </summary>
        private string postResponse;
        public string PostResponse
        {
            get
            {
                return postResponse;
            }
            set
            {
                postResponse = value;
                OnPropertyChanged("PostResponse");
            }
        }

        private ICommand downLoadERP;
        private ICommand postFeedback;
        public ICommand PostFeedback
        {
            get
            {
                // Created on first read and reused afterwards, so the view always binds to the
                // same command instance.
                return postFeedback ?? (postFeedback = new RelayCommand(SendFeedback));
            }
        }
        public ICommand DownLoadERP
        {
            get
            {
                return downLoadERP ?? (downLoadERP = new RelayCommand(DownloadERP));
            }
        }

        public FeedbackProcessorAccess FeedbackProcessorAccess { get; set; }


        private async void DownloadERP()
        {
            // Process.Start hands the formatted address to the shell, and the customer id is
            // formatted with the invariant culture so the address does not vary with the machine's
            // locale.
            System.Diagnostics.Process.Start(string.Format(CultureInfo.InvariantCulture, "http://download.pos-vendor.example/pos_download.php?cust_id={0}&filename=WebInstaller/webinstaller.exe",
                AppSettings.WebReporter.CustomerId));
        }

        private async void SendFeedback()
        {
            try
            {
                // Built before validation; rating 4 with remarks "ok" yields "Rating : 4Remarks :
                // ok".
                var feedback = "Rating : " + SelectedRating + "Remarks : " + Remarks;
                // A rating of 0 means no star was picked, so validation stops here before any
                // posting object is created.
                if (SelectedRating == 0)
                {
                    PostResponse = "Please fill star rating";
                    return;
                }
                if (string.IsNullOrEmpty(Remarks))
                {
                    PostResponse = "Remarks is Empty";
                    return;
                }
                // A fresh access object is created for each submission and stored in the property
                // that the posting lambda reads.
                FeedbackProcessorAccess = new FeedbackProcessorAccess();
                await FeedbackSubmitExecution(feedback);
            }
            catch (Exception ex)
            {
                // Exceptions raised while validating or starting the submission are wrapped,
                // logged with this method's identity and shown as the posting failure text; errors
                // reported by ExecuteAsync go to the error callback passed there instead.
                var internalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "", InternalExceptionType.BusinessLogic, ErrorCode.UnMannaged, ExceptionType.ERROR);
                Log.Error(internalException, System.Reflection.MethodBase.GetCurrentMethod());
                PostResponse = Resources.FailureFeedbackPosting;
            }
        }

        private async Task FeedbackSubmitExecution(string feedback)
        {
            // Task.Run moves the posting call onto a thread-pool thread, and the token supplied by
            // ExecuteAsync is forwarded to PostFeedbackToSam.
            Func<CancellationToken, Task<OperationResult<bool>>> myMethod = async (token) => await Task.Run(() => FeedbackProcessorAccess.PostFeedbackToSam(feedback, token));

            ExecuteAsync(myMethod, OnSuccess, ShowWindowHelper.ShowError, message: Resources.WPF_Shared_Task_InProgress);
        }

        private void OnSuccess(OperationResult<bool> result)
        {
            // The feedback counts as delivered only when the result is non-null, has no error and
            // its Result is true; an error-free false result still shows the failure text.
            if (result != null && !result.HasError && result.Result)
            {
                PostResponse = Resources.ThanksForFeedback;
            }
            else
            {
                PostResponse = Resources.FailureFeedbackPosting;
            }
        }

    }
}
