/*
 * Wraps a feature tour run in close and next commands for a WPF tour view. Closing from either
 * command ends the tour and moves focus back to the sales search view.
 */
using ThinkSharp.FeatureTouring.ViewModels;
using ThinkSharp.FeatureTouring;
using System.Windows.Input;
using System.Windows;
using Evvevo.POS.WPF.Shared.ViewModel;


namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class CustomTourViewModel : TourViewModel
    {
        /// <summary>
        /// The localized Close label is compared with ButtonText to decide whether the next button
        /// finishes the tour.
        /// </summary>
        private readonly string myClose = TextLocalization.Close;
        private readonly string myNext = TextLocalization.Next;
        private ITourRun myTourRun;
        private MainViewModel model;

        public CustomTourViewModel(ITourRun tourRun, MainViewModel mainViewModel) : base(tourRun)
        {
            if (tourRun != null)
            {
                myTourRun = tourRun;
            }
            model = mainViewModel;
        }

        private ICommand cmdClose;
        public ICommand CmdClose
        { get { return cmdClose ?? (cmdClose = new RelayCommand(o => Close())); } }
        private ICommand cmdNext;
        /// <summary>
        /// CanExecute also stays true while the button shows the Close label, so the button stays
        /// clickable when there is no next step.
        /// </summary>
        public ICommand CmdNext { get { return cmdNext ?? (cmdNext = new RelayCommand(o => Next(), o => ButtonText == myClose || myTourRun.CanNextStep())); } }

        public void Close()
        {
            myTourRun?.Close();
            model?.SalesViewModel?.SearchViewModel.Focus();
        }

        public void Next()
        {
            // When the button carries the Close label, Next does the same as Close instead of
            // advancing the tour.
            if (ButtonText == myClose)
            {
                myTourRun?.Close();
                model?.SalesViewModel?.SearchViewModel.Focus();
            }
            else
            {
                myTourRun?.NextStep(false);
            }
        }
    }
}
