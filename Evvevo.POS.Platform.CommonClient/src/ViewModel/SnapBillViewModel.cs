/*
 * Supplies the bill view shown in the snapshot window with the current sales data and an optional
 * offer image. The constructor copies the sales and save-sales view models from the owning
 * SnapViewModel's MainViewModel. It then looks for the image beside the running assembly and
 * derives the image visibility from whether a path was found.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.CoreHelper;
using Evvevo.POS.CoreHelper.DataBase;
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.WPF.Shared.ViewModel;
using Microsoft.Win32;
using Evvevo.POS.Core.Helpers;

namespace Evvevo.POS.Platform.CommonClient.ViewModel
{
    public class SnapBillViewModel : ViewModelBase<SnapViewModel>
    {

        private string imagePath;
        private Visibility imageVisibility;
        /// <summary>
        /// File name only. GetImagePath joins it under the CustomerDisplayUnitAssets folder.
        /// </summary>
        String filePath = "offerDisplayImage.jpg";
        public SnapBillViewModel(SnapViewModel model) : base(model)
        {
            // Model.MainViewModel must already be set before construction, because it is
            // dereferenced here without a null check.
            SalesViewModel = Model.MainViewModel.SalesViewModel;
            // SalesViewModel may be null here, so the null-conditional leaves SaveSalesViewModel
            // null instead of throwing.
            SaveSalesViewModel = Model.MainViewModel.SalesViewModel?.SaveSalesViewModel;
            ImagePath = GetImagePath();
            // GetImagePath returns an empty string when the file is missing, so the image is shown
            // only when a real path was found.
            ImageVisibility = (!ImagePath.IsNullOrEmpty()).ToVisibility();
        }

        private SalesViewModel salesViewModel;
        public SalesViewModel SalesViewModel
        {
            get { return salesViewModel; }
            set
            {
                salesViewModel = value;
                OnPropertyChanged(nameof(SalesViewModel));
            }
        }

        public SaveSalesViewModel SaveSalesViewModel { get; set; }

        public string ImagePath
        {
            get { return imagePath; }
            set
            {
                imagePath = value;
                OnPropertyChanged(nameof(ImagePath));
            }
        }

        public Visibility ImageVisibility
        {
            get { return imageVisibility; }
            set
            {
                imageVisibility = value;
                OnPropertyChanged(nameof(ImageVisibility));
            }
        }
       
        public string GetImagePath()
        {
            // CodeBase is a file URI. UriBuilder.Path keeps escapes such as %20, which
            // UnescapeDataString turns back into spaces before the directory is taken.
            string fileDir = Assembly.GetExecutingAssembly().CodeBase;
            var uri = new UriBuilder(fileDir);
            string path = Uri.UnescapeDataString(uri.Path);
            string FinalPath = Path.GetDirectoryName(path);
            
            FinalPath = FinalPath + "\\CustomerDisplayUnitAssets\\" + filePath;

            // A missing file yields string.Empty rather than null, so callers can test it with
            // IsNullOrEmpty.
            if (File.Exists(FinalPath))
            {
                return FinalPath;
            }
            return string.Empty;
        }
    }
}
