#nullable enable
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.Platform.Registration.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Platform.Registration.Models.HelperModels;

namespace Evvevo.POS.Platform.Registration.ViewModel
{
   /// <summary>
   /// Second step of product selection, shown only when the chosen product offers more than one
   /// store location. It sends the install to a live or trial store, or to the product's demo
   /// setup.
   /// </summary>
   internal class RegisterLocationLibViewModel : ViewModelBase<RegisterLibViewModel>
   {
      /// <summary>
      /// List of locations available for selection.
      /// </summary>
      private List<StoreUrl>? locationList;

      /// <summary>
      /// The store URL that is currently selected by the user.
      /// </summary>
      private StoreUrl? selectedLocation;

      /// <summary>
      /// Command triggered when a location is clicked.
      /// </summary>
      private ICommand? locationClickCommand;

      /// <summary>
      /// Initializes a new instance of the <see cref="RegisterLocationLibViewModel"/> class.
      /// Sets the location list and selects the first location by default.
      /// </summary>
      /// <param name="model">The parent view model.</param>
      /// <param name="storeUrls">The list of store URLs.</param>
      public RegisterLocationLibViewModel(RegisterLibViewModel model, List<StoreUrl>? storeUrls)
          : base(model)
      {
         LocationList = storeUrls;
         // First() throws on an empty, non-null list, so callers must pass null or at least one
         // location. The product view model only builds this screen when there are two or more.
         SelectedLocation = storeUrls?.First();
      }

      /// <summary>
      /// Gets the command associated with clicking a location.
      /// </summary>
      public ICommand LocationClickCommand =>
          locationClickCommand ??= new RelayCommand(SubmitActionAsync);

      /// <summary>
      /// Gets or sets the list of available locations.
      /// </summary>
      public List<StoreUrl>? LocationList
      {
         get => locationList;
         set
         {
            locationList = value;
            OnPropertyChanged(nameof(LocationList));
         }
      }

      /// <summary>
      /// Gets or sets the currently selected location.
      /// </summary>
      public StoreUrl? SelectedLocation
      {
         get => selectedLocation;
         set
         {
            selectedLocation = value;
            OnPropertyChanged(nameof(SelectedLocation));
         }
      }

      /// <summary>
      /// Determines the location type (live or demo) and routes accordingly.
      /// </summary>
      public async Task ManageLocation()
      {
         try
         {
            // UserType is matched without regard to case. Any value other than "live" or "trial",
            // or no selection at all, falls through to the demo route.
            if (SelectedLocation != null &&
                (SelectedLocation.UserType.Equals("live", StringComparison.OrdinalIgnoreCase) ||
                 SelectedLocation.UserType.Equals("trial", StringComparison.OrdinalIgnoreCase)))
            {
               await Model.MoveToLive(SelectedLocation);
            }
            else
            {
               // The demo URL comes from the product screen's selection, not from the chosen
               // location. If either is null, null is passed on.
               await Model.MoveToDemo(Model.RegisterProductViewModel?.SelectedProduct?.DemoUrl);
            }
         }
         catch (Exception exception)
         {
            // Every failure here is reported as a fatal client-side error under one error code,
            // and then handed to the parent for display.
            InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.ClientLogic, ErrorCode.Segment_5_143, ExceptionType.ERROR, true);
            Log.Error(internalException, MethodBase.GetCurrentMethod()!);
            Model.Model.ClientException(internalException);
         }
      }

      /// <summary>
      /// Executes the manage location task asynchronously.
      /// </summary>
      private async void SubmitActionAsync()
      {
         // Because this is async void, exceptions escaping ManageLocation cannot reach the
         // command. ManageLocation catches its own for that reason.
         await ManageLocation();
      }
   }
}
