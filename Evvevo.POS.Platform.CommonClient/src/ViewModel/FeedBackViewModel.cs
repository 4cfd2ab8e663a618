/*
 * Backs an OK/Cancel feedback dialog where a feedback type, a star rating and remarks are bound
 * from the view. CanValidate adds the requirement that a type and a rating are chosen.
 * SendFeedback then posts a combined text through FeedbackProcessorAccess on a background task,
 * and the outcome is reported with AlertHelper dialogs.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using System.Threading;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.Core.Common;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class FeedBackViewModel : OkCancelViewModel<MainViewModel>
    {
        public FeedBackViewModel(MainViewModel model)
            : base(model)
        {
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
                OnPropertyChanged("SelectedRating");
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

        public FeedbackProcessorAccess FeedbackProcessorAccess { get; set; }

        public async void SendFeedback()
        {
            // Uses the same combined format as the promo view, for example "Rating : 5Remarks :
            // good"; the selected feedback type is checked in CanValidate but is not part of the
            // text.
            var feedback = "Rating : " + SelectedRating + "Remarks : " + Remarks;
            // A new access object is created for each call, and the background lambda below reads
            // it from this property.
            FeedbackProcessorAccess = new FeedbackProcessorAccess();
            await FeedbackSubmitExecution(feedback);
        }

        protected override bool CanValidate(Window w)
        {
            // Extends the base check: a feedback type name must be selected and the rating must be
            // non-zero, while Remarks may stay empty.
            return base.CanValidate(w) && !string.IsNullOrEmpty(SelectedFeedbackType)&&SelectedRating!=0;
        }
        private async Task FeedbackSubmitExecution(string feedback)
        {
            Func<CancellationToken, Task<OperationResult<bool>>> myMethod = async (token) => await Task.Run(() => FeedbackProcessorAccess.PostFeedbackToSam(feedback, token));

            // Runs the posting lambda through the base class, with OnSuccess as the result
            // callback and ShowWindowHelper.ShowError as the error callback.
            ExecuteAsync(myMethod, OnSuccess, ShowWindowHelper.ShowError, message: Resources.WPF_Shared_Task_InProgress);
        }

        private void OnSuccess(OperationResult<bool> result)
        {
            // Decides on HasError alone, so any error-free result shows the thanks alert whatever
            // its Result value is.
            if (!result.HasError)
            {
                AlertHelper.ThanksForFeedback();
            }
            else
            {
                AlertHelper.FailureFeedbackPosting();
            }
        }

    }
}
