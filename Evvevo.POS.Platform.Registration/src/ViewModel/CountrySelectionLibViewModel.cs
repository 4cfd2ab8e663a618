/*
 * Backs the country-selection step of registration. On construction it reads country and state
 * lists from "Country.json" and "State.json" through the parent model's LoadData and preselects
 * the first country. A state picker is shown only while the selected country's code is "IN". The
 * send-OTP command checks the selection and writes the country (and, for "IN", the state name)
 * into the parent model's LoginRegistration. It then stores the currency symbol and country code
 * in the shared config, saves the config file, and finally awaits the parent's OTP call.
 */
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.Platform.Registration.Models.HelperModels;
using Evvevo.POS.Platform.Registration.View;
using Evvevo.POS.WPF.Shared.Helpers;
using Evvevo.POS.WPF.Shared.ViewModel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Platform.Registration.ViewModel
{
    internal class CountrySelectionLibViewModel : ViewModelBase<RegistrationLibViewModel>
    {
        #region Constructors

        /// <summary>
        /// States are loaded before SelectedCountry is assigned because the SelectedCountry setter
        /// reads Statelist when the first country is "IN".
        /// </summary>
        public CountrySelectionLibViewModel(RegistrationLibViewModel model) : base(model)
        {
            CountryList = LoadCountryData();
            Statelist = LoadStateData();
            ShowStateSelection = Visibility.Collapsed;
            // An empty or null country list leaves SelectedCountry null, so the state picker stays
            // collapsed and SendOtp shows the country message.
            SelectedCountry = CountryList?.FirstOrDefault();
        }

        #endregion Constructors

        private ICommand sendOtpClickCommand;

        /// <summary>
        /// The command is created on first access and reused afterwards.
        /// </summary>
        public ICommand SendOtpClickCommand =>
              sendOtpClickCommand ?? (sendOtpClickCommand = new RelayCommand(SendOtp));

        private List<Country> countryList;

        public List<Country> CountryList
        {
            get
            {
                return countryList;
            }
            set
            {
                countryList = value;
                OnPropertyChanged("CountryList");
            }
        }

        private List<State> stateList;

        public List<State> Statelist
        {
            get
            {
                return stateList;
            }
            set
            {
                stateList = value;
                OnPropertyChanged("Statelist");
            }
        }

        private State selectedState;

        public State SelectedState
        {
            get
            {
                return selectedState;
            }
            set
            {
                selectedState = value;
                OnPropertyChanged("SelectedState");
            }
        }

        private Country selectedCountry;

        /// <summary>
        /// Choosing "IN" makes the state picker visible and always resets SelectedState to the
        /// first state, replacing any earlier pick. Any other code only hides the picker and leaves
        /// SelectedState unchanged.
        /// </summary>
        public Country SelectedCountry
        {
            get
            {
                return selectedCountry;
            }
            set
            {
                selectedCountry = value;
                if (value?.Code == "IN")
                {
                    SelectedState = Statelist?.FirstOrDefault();
                    ShowStateSelection = Visibility.Visible;
                }
                else
                {
                    ShowStateSelection = Visibility.Collapsed;
                }

                // The change notification comes after SelectedState and visibility are updated, so
                // bindings see a consistent state.
                OnPropertyChanged("SelectedCountry");
            }
        }

        private Visibility showStateSelection = Visibility.Collapsed;

        public Visibility ShowStateSelection
        {
            get
            {
                return showStateSelection;
            }
            set
            {
                showStateSelection = value;
                OnPropertyChanged("ShowStateSelection");
            }
        }

        /// <summary>
        /// Call Client Registartion SentOtp
        /// </summary>
        public async void SendOtp()
        {
            // A missing country, or "IN" without a state, shows an alert and returns before
            // anything is written or sent.
            if (SelectedCountry != null)
            {
                if (SelectedCountry.Code == "IN")
                {
                    if (SelectedState == null)
                    {
                        AlertHelper.ShowStateMessage();
                        return;
                    }
                    else
                    {
                        // StateName is set only for "IN", so for other countries it keeps whatever
                        // value it already had.
                        Model.LoginRegistration.StateName = SelectedState.Name;
                    }
                }
                Model.LoginRegistration.Country = SelectedCountry.Name;
                // The currency comes from RegionInfo for the two-letter code; for example, "IN"
                // gives the rupee symbol.
                ConfigFileResolver.ConfigInfo.Currency = new RegionInfo(SelectedCountry.Code)?.CurrencySymbol;
                ConfigFileResolver.ConfigInfo.CountryCode = SelectedCountry.Code;
                // The config is already saved to disk before the OTP request starts, so the
                // country settings persist whatever the OTP call does.
                ConfigFileResolver.WriteConfigurationFile();
            }
            else
            {
                AlertHelper.ShowCountryMessage();
                return;
            }
            // This is reached only after the selection passed the checks above and was saved.
            await Model.SendOTPExcetion();
        }

        /// <summary>
        /// Get the country List from Product Json
        /// </summary>
        /// <returns></returns>
        private List<Country> LoadCountryData()
        {
            // The list starts empty, so an empty file or a thrown error returns an empty list.
            List<Country> list = new List<Country>();
            try
            {
                var result = Model.LoadData("Country.json");
                if (!string.IsNullOrEmpty(result))
                {
                    var getcountries = JsonConvert.DeserializeObject<CountryDetails>(result);
                    // If the JSON parses but has no country list, this assigns null and the method
                    // returns null.
                    list = getcountries.CountryList;
                }
            }
            catch (Exception ex)
            {
                // The error is wrapped with the country-fetching error code and logged against
                // this method, and it is not rethrown.
                InternalException internalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "",
                    InternalExceptionType.Data, ErrorCode.CL_CountryFetchingProcess, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
            return list;
        }

        /// <summary>
        /// Get the state list from the json file
        /// </summary>
        /// <returns></returns>
        private List<State> LoadStateData()
        {
            // This mirrors LoadCountryData for states: an empty file or an error returns an empty
            // list, and a missing list property returns null.
            List<State> list = new List<State>();
            try
            {
                var stateresult = Model.LoadData("State.json");
                if (!string.IsNullOrEmpty(stateresult))
                {
                    var getstates = JsonConvert.DeserializeObject<StateDetails>(stateresult);
                    list = getstates.StateList;
                }
            }
            catch (Exception ex)
            {
                InternalException internalException = ExceptionHandler.Exception(ex, ex.Message, "", "", "",
                    InternalExceptionType.Data, ErrorCode.CL_StateFetchingProcess, ExceptionType.ERROR);
                Log.Error(internalException, MethodBase.GetCurrentMethod());
            }
            return list;
        }
    }
}
