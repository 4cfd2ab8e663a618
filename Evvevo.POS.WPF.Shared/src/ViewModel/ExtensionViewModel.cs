using Evvevo.POS.Core.Extension;

namespace Evvevo.POS.WPF.Shared.ViewModel
{
    /// <summary>
    /// One extension as shown in a list of tenders, exports or inputs. Name and UniqueName come
    /// from the extension; the custom type, order and shortcut key are set by the list builder,
    /// so one extension can stand for several entries.
    /// </summary>
    public class ExtensionViewModel : ViewModelBase<IExtension>
    {
        private long customTypeId;

        private string customTypeName;

        private int displayOrder;

        private string key;

        public ExtensionViewModel(IExtension extension)
            : base(extension)
        {
        }

        public string Name => Model?.Name;

        public string UniqueName => Model?.UniqueName;

        public string CategoryName => Model?.CategoryName;

        public long CustomTypeId
        {
            get { return customTypeId; }
            set
            {
                customTypeId = value;
                OnPropertyChanged(nameof(CustomTypeId));
            }
        }

        public string CustomTypeName
        {
            get { return customTypeName; }
            set
            {
                customTypeName = value;
                OnPropertyChanged(nameof(CustomTypeName));
            }
        }

        public int DisplayOrder
        {
            get { return displayOrder; }
            set
            {
                displayOrder = value;
                OnPropertyChanged(nameof(DisplayOrder));
            }
        }

        /// <summary>
        /// Shortcut text shown after the name, such as " [F2]".
        /// </summary>
        public string Key
        {
            get { return key; }
            set
            {
                key = value;
                OnPropertyChanged(nameof(Key));
            }
        }
    }
}
