/*
 * Code-behind for the category and product panel, which hands its own control references to
 * CategoryProductsViewModel and turns horizontal swipes into page changes. TouchDown records the
 * start point and TouchMove compares later points against it, so the two handlers depend on each
 * other. On load, the view wires itself into the view model. It also decides whether the category
 * scroll bar and search box are shown.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Evvevo.POS.Platform.CommonClient.ViewModel;

namespace Evvevo.POS.Platform.CommonClient.View
{
    public partial class CategoryProducts : UserControl
    {
        /// <summary>
        /// Start point of the current touch, set on TouchDown and read by TouchMove; null until the
        /// first touch, and no swipe is acted on while it is null.
        /// </summary>
        private TouchPoint touchStart;
        private double verticalOffset;
        public CategoryProducts()
        {
            InitializeComponent();
        }

        private void WrapPanel_TouchDown(object sender, TouchEventArgs e)
        {
            touchStart = e.GetTouchPoint(this);
        }

        /// <summary>
        /// Marking boundary feedback handled stops WPF from shifting the window when touch panning
        /// reaches the end of the scroll range.
        /// </summary>
        private void ScrollViewer_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            e.Handled = true;
        }

        private void WrapPanel_TouchMove(object sender, TouchEventArgs e)
        {
            // Measured in this control's coordinates, like touchStart, so the 200-unit thresholds
            // compare like with like. For example, a start at X=100 and a move to X=320 calls
            // Previous, and a move to X=-120 calls Next. This handler does not clear touchStart.
            var touchMovePoint = e.GetTouchPoint(this);

            //swipe left to right
            if (touchStart != null && touchMovePoint.Position.X > touchStart.Position.X + 200)
            {
               (DataContext as CategoryProductsViewModel)?.Previous();
            }

            //swipe right to left
            if (touchStart != null && touchMovePoint.Position.X < touchStart.Position.X - 200)
            {
                (DataContext as CategoryProductsViewModel)?.Next();
            }
            e.Handled = true;
        }

        /// <summary>
        /// Runs on load because the named XAML elements passed to the view model exist only after
        /// InitializeComponent and loading.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            CalculateCategoryPanelWidth();
        }

        public void CalculateCategoryPanelWidth()
        {
            // Does nothing unless DataContext is a CategoryProductsViewModel.
            if (DataContext is CategoryProductsViewModel viewModel)
            {
                viewModel.CategoryProductsView = this;
                viewModel.MyListView = CategoryList;
                viewModel.CategoryProductItemControl = ItemControl_CategoryProduct;
                // Assigning the property to itself runs its setter again, now that the view
                // references above are in place.
                viewModel.SelectedCategoryItem = viewModel.SelectedCategoryItem;
            }
        }
        /// <summary>
        /// Depth-first search that returns the first ScrollViewer found, counting depObj itself. It
        /// returns null when the subtree has none, for example before the template is applied.
        /// </summary>
        private ScrollViewer GetScrollViewer(DependencyObject depObj)
        {
            if (depObj is ScrollViewer)
                return depObj as ScrollViewer;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);

                var result = GetScrollViewer(child);
                if (result != null)
                    return result;
            }
            return null;
        }

        private void CategoryList_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is CategoryProductsViewModel viewModel)
            {
                if (viewModel != null)
                {
                    ScrollViewer scrollViewer = GetScrollViewer(this.CategoryList);

                    if (scrollViewer != null)
                    {
                        var isVisible = scrollViewer.ComputedVerticalScrollBarVisibility == Visibility.Visible;
                        // Visibility is forced on when more than 15 categories exist or a search
                        // value is present, even if WPF hides the bar. For example, 20 categories
                        // with a hidden bar still gives true, so the search box stays available
                        // while a search is active.
                        isVisible = (isVisible || viewModel.TotalCategoryCount > 15d) || !string.IsNullOrEmpty(viewModel.CategorySearchValue);
                        viewModel.IsScrolBarVisible = isVisible;
                        viewModel.SetCategorySearchVisibility(isVisible);
                    }
                }
            }
        }
    }
}
