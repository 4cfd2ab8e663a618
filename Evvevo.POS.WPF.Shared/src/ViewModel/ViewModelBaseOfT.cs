namespace Evvevo.POS.WPF.Shared.ViewModel
{
    /// <summary>
    /// View model over a model object; T is unconstrained, so models, other view models and
    /// bridge interfaces all serve as Model.
    /// </summary>
    public class ViewModelBase<T> : ViewModelBase
    {
        private T model;

        private object helpModel;

        public ViewModelBase()
        {
        }

        public ViewModelBase(T model)
        {
            this.model = model;
        }

        public T Model
        {
            get { return model; }
            set
            {
                model = value;
                OnPropertyChanged(nameof(Model));
            }
        }

        /// <summary>
        /// A second object the view model works with besides Model, such as the line item view
        /// model an extension edits through.
        /// </summary>
        public virtual object HelpModel
        {
            get { return helpModel; }
            set
            {
                helpModel = value;
                OnPropertyChanged(nameof(HelpModel));
            }
        }
    }
}
