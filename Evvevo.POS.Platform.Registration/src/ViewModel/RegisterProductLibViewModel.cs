#nullable enable
using Evvevo.POS.CoreHelper.DataBase.Models;
using Evvevo.POS.DataAccess.BusinessAccess;
using Evvevo.POS.DomainHelper.BusinessEngine;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Platform.Registration.Models.HelperModels;
using Evvevo.POS.Platform.Registration.View;
using Evvevo.POS.WPF.Shared.ViewModel;
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Registration.ViewModel
{
   /// <summary>
   /// First step of product selection. It records the product in the registration data, loads its
   /// specification, and routes by how many store locations the product has.
   /// </summary>
   internal class RegisterProductLibViewModel : ViewModelBase<RegisterLibViewModel>
   {
      /// <summary>
      /// Holds the list of products available for selection.
      /// </summary>
      private List<ProductList>? productList;

      /// <summary>
      /// Stores the currently selected product.
      /// </summary>
      private ProductList? selectedProduct;

      /// <summary>
      /// Reference to the login view model used in the registration flow.
      /// </summary>
      private LoginLibViewModel? loginViewModel;

      /// <summary>
      /// Command to handle the product click event.
      /// </summary>
      private ICommand? productClickCommand;

      /// <summary>
      /// Initializes a new instance of the <see cref="RegisterProductLibViewModel"/> class.
      /// </summary>
      /// <param name="model">Parent view model for shared logic.</param>
      public RegisterProductLibViewModel(RegisterLibViewModel model)
          : base(model) { }

      /// <summary>
      /// Gets the command used when the product is clicked.
      /// </summary>
      public ICommand ProductClickCommand =>
          productClickCommand ??= new RelayCommand(SubmitActionAsync);

      /// <summary>
      /// Gets or sets the list of locations associated with selected product.
      /// </summary>
      public List<StoreUrl>? LocationList { get; set; }

      /// <summary>
      /// Gets or sets the list of available products.
      /// </summary>
      public List<ProductList>? ProductList
      {
         get => productList;
         set
         {
            productList = value;
            OnPropertyChanged(nameof(ProductList));
         }
      }

      /// <summary>
      /// Gets or sets the selected product and triggers location binding.
      /// </summary>
      public ProductList? SelectedProduct
      {
         get => selectedProduct;
         set
         {
            selectedProduct = value;
            OnPropertyChanged(nameof(SelectedProduct));
            // Each new selection refreshes LocationList and the web reporter extension. Setting
            // this to null throws inside BindLocationData.
            BindLocationData();
         }
      }

      /// <summary>
      /// Gets or sets the login view model.
      /// </summary>
      public LoginLibViewModel? LoginViewModel
      {
         get => loginViewModel;
         set
         {
            loginViewModel = value;
            OnPropertyChanged(nameof(LoginViewModel));
         }
      }

      /// <summary>
      /// Binds available locations based on selected product.
      /// </summary>
      public void BindLocationData()
      {
         // This reads the selection through the parent's RegisterProductViewModel rather than this
         // instance. The two only match once the parent holds this object.
         Model.Model.RegistrationData.WebReporterExtension = Model.RegisterProductViewModel.SelectedProduct.UrlExtension;
         // The list is copied, so later changes to the product's store list do not reach
         // LocationList. A product with no store list leaves it null.
         LocationList = SelectedProduct.StoreUrl?.ToList();
      }

      /// <summary>
      /// Manages product and location selection and routes the user accordingly.
      /// </summary>
      public async Task ManageLocation()
      {
         try
         {
            Model.Model.RegistrationData.BaseProductName = SelectedProduct.Name;
            ProductSpecificationCreator productSpecificationCreatorAccess = new ProductSpecificationCreatorAccess();
            // The specification is loaded before routing, so the current base product is set
            // whatever screen follows. A null handle stores null.
            var handle = await productSpecificationCreatorAccess.CreateProductSpecification(SelectedProduct.Name, CancellationToken.None);
            AppSettings.WebReporter.CurrentBaseProduct = handle?.Result;
            Model.Model.RegistrationData.DemoUrl = SelectedProduct.DemoUrl;

            // More than one location hands the choice to the user, and nothing is routed yet.
            if (LocationList?.Count > 1)
            {
               var locationViewModel = new RegisterLocationLibViewModel(Model, LocationList);
               Model.Model.Content = new RegisterLocationLibView(locationViewModel);
            }
            else if (LocationList?.Count == 1 && 
               (LocationList.FirstOrDefault().UserType.Equals("live", StringComparison.OrdinalIgnoreCase) || 
               LocationList.FirstOrDefault().UserType.Equals("trial", StringComparison.OrdinalIgnoreCase)))
            {
               // A single live or trial location skips the location screen and goes straight to
               // that store.
               var storeurl = LocationList.First();
               await Model.MoveToLive(storeurl);
            }
            else
            {
               // A single location of any other type is still recorded as the install's location,
               // with its own type kept. Zero locations, or no list, is recorded as "demo".
               if (LocationList?.Count == 1)
               {
                  Model.Model.RegistrationData.InstallationType = LocationList?.First()?.UserType;
                  Model.Model.RegistrationData.StoreUrl = LocationList?.First();
               }
               else
               {
                  Model.Model.RegistrationData.InstallationType = "demo";
               }
               // Uses the backing field, which holds the same value as SelectedProduct.
               await Model.MoveToDemo(selectedProduct?.DemoUrl);
            }
         }
         catch (Exception exception)
         {
            InternalException internalException = ExceptionHandler.Exception(exception, string.Empty, "", "", "", InternalExceptionType.ClientLogic, ErrorCode.Segment_5_143, ExceptionType.ERROR, true);
            Log.Error(internalException, MethodBase.GetCurrentMethod()!);
            Model.Model.ClientException(internalException);
         }
      }

      /// <summary>
      /// Executes ManageLocation asynchronously from UI events.
      /// </summary>
      private async void SubmitActionAsync()
      {
         await ManageLocation();
      }
   }
}
