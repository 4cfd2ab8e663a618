// Stand-in for the ThinkSharp.FeatureTour library: only the members its callers use. A tour here
// steps through its elements without showing anything on screen.
using System;
using System.ComponentModel;
using ThinkSharp.FeatureTouring.Models;
using ThinkSharp.FeatureTouring.Navigation;
using ThinkSharp.FeatureTouring.ViewModels;

namespace ThinkSharp.FeatureTouring
{
    /// <summary>
    /// A running tour.
    /// </summary>
    public interface ITourRun
    {
        bool CanNextStep();

        bool NextStep(bool raiseStepEntered);

        void Close();
    }

    /// <summary>
    /// Captions of the tour's buttons.
    /// </summary>
    public static class TextLocalization
    {
        public static string Next { get; set; } = "Next";

        public static string Close { get; set; } = "Close";
    }

    internal class TourRun : ITourRun
    {
        private readonly Tour tour;
        private int currentIndex;
        private bool closed;

        public TourRun(Tour tour)
        {
            this.tour = tour;
        }

        public bool CanNextStep()
        {
            return !closed && tour.Steps != null && currentIndex < tour.Steps.Length - 1;
        }

        public bool NextStep(bool raiseStepEntered)
        {
            if (!CanNextStep())
            {
                return false;
            }
            currentIndex++;
            return true;
        }

        public void Close()
        {
            closed = true;
        }
    }
}

namespace ThinkSharp.FeatureTouring.Models
{
    /// <summary>
    /// One step of a tour, bound to the UI element registered under <see cref="ElementID"/>.
    /// </summary>
    public class Step
    {
        public Step(string elementID, object header, object content)
        {
            ElementID = elementID;
            Header = header;
            Content = content;
        }

        public string ElementID { get; private set; }

        public object Header { get; set; }

        public object Content { get; set; }
    }

    public class Tour
    {
        public string Name { get; set; }

        public Step[] Steps { get; set; }

        /// <summary>
        /// Starts the tour at its first step and creates its view model through the factory set
        /// with <see cref="FeatureTour.SetViewModelFactoryMethod"/>.
        /// </summary>
        public ITourRun Start()
        {
            TourRun run = new TourRun(this);
            FeatureTour.CreateViewModel(run);
            return run;
        }
    }
}

namespace ThinkSharp.FeatureTouring.Navigation
{
    public static class FeatureTour
    {
        private static Func<ITourRun, TourViewModel> viewModelFactory = run => new TourViewModel(run);

        public static void SetViewModelFactoryMethod(Func<ITourRun, TourViewModel> factoryMethod)
        {
            viewModelFactory = factoryMethod ?? (run => new TourViewModel(run));
        }

        internal static TourViewModel CreateViewModel(ITourRun run)
        {
            return viewModelFactory(run);
        }
    }
}

namespace ThinkSharp.FeatureTouring.ViewModels
{
    /// <summary>
    /// View model of a running tour; <see cref="ButtonText"/> is the caption of its one button.
    /// </summary>
    public class TourViewModel : INotifyPropertyChanged
    {
        private string buttonText;

        public TourViewModel(ITourRun tourRun)
        {
            TourRun = tourRun;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected ITourRun TourRun { get; private set; }

        public string ButtonText
        {
            get { return buttonText; }
            set
            {
                buttonText = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ButtonText)));
            }
        }
    }
}
