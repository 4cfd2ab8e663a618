/*
 * Shown for collection entries with nothing to list, binding the given CollectionEntryViewModel as
 * DataContext before its XAML content is created.
 */
#region

using Evvevo.POS.Platform.CommonClient.ViewModel;

#endregion

namespace Evvevo.POS.Platform.CommonClient.View
{
    /// <summary>
    /// Interaction logic for CollectionEntryEmpty.xaml
    /// </summary>
    public partial class CollectionEntryEmpty
    {
        #region Constructor

        public CollectionEntryEmpty(CollectionEntryViewModel collectionEntryViewModel)
        {
            DataContext = collectionEntryViewModel;
            InitializeComponent();
        }

        #endregion
    }
}
