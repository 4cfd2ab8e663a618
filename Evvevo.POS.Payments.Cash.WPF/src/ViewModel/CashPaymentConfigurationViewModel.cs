/*
 * Backs the cash tender screen. The constructor reads settings, may preload the amount still due,
 * computes the opening balance and builds up to six suggested cash amounts. Each edit of
 * UIEnterAmount is validated, sets IsValidParameters on the CashPayment model and reruns
 * BalanceCalculation. That method picks the balance caption and feeds UIBalance, whose setter
 * writes the model's Balance and the IsZeroBalance code. A clicked suggestion passes through the
 * same setter, and Model.PaymentWrapper is the state read and written throughout.
 */
using Evvevo.POS.Core.Domain.Models;
using Evvevo.POS.Core.Extension;
using Evvevo.POS.Core.Helpers;
using Evvevo.POS.Core.Properties;
using Evvevo.POS.Core.Settings;
using Evvevo.POS.DomainHelper.DataEngine.DataAccess;
using Evvevo.POS.Payments.Cash.Model;
using Evvevo.POS.WPF.Shared.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Evvevo.POS.Payments.Cash.WPF.ViewModel
{
	public class CashPaymentConfigurationViewModel : ViewModelBase<PaymentBase>
	{
		#region Fields

		private Visibility stillRemainingVisibility = Visibility.Collapsed;
		private Visibility noteVisibility;
		private Visibility showExcessAmountWarning = Visibility.Collapsed;
		private Visibility showLessAmountWarning = Visibility.Collapsed;
		private string uiEnterAmount = string.Empty;
		private double uiBalance = 0;
		private string uiBalanceText = Resources.Change_to_Give;
		private bool isExpressTender;
		private bool isPaymentPage;
		private bool balanceVerifier = false;
		private Visibility cashDenominationVisibility;
		private string uiBalanceAmount;
		private bool isNumericFocus = false;
		/// <summary>
		/// The UIBalance setter keeps this code in step with the balance sign: "2" when positive,
		/// "1" when negative, "0" otherwise.
		/// </summary>
		private string isZeroBalance = "0";
		private int decimalPlaces;
		private string note;
		private ICommand denominationClickCommand;
		private bool rightToLeft;

		#endregion

		#region Constructor

		public double zeroValue { get; set; } = 0;

		public CashPaymentConfigurationViewModel(CashPayment model = null) : base(model)
		{

			// Used when filling in a clicked denomination in right-to-left mode; it falls back to
			// 0 without a configuration.
			DecimalPlaces = AppSettings.WebReporter.ConfigurationFactory?.RoundOffValue ?? 0;

			RightToLeft = ConfigFileResolver.ConfigInfo.RightToLeftNumericKeyboard;

			IsExpressTender = model.IsExpressTender;
			IsPaymentPage = model.IsPaymentPage;
			NoteVisibility = AppSettings.WebReporter.AppType.IsCustomPaymentGroup ? Visibility.Visible : Visibility.Collapsed;

			// Preloads the amount still due for custom payment groups, or for express tenders when
			// preloading is configured; otherwise the payment starts invalid.
			if (AppSettings.WebReporter.AppType.IsCustomPaymentGroup || (IsExpressTender && AppSettings.WebReporter.ConfigurationFactory?.ShouldPreLoadTenderAmount == true))
			{
				if (Model.PaymentWrapper.Amount > Model.PaymentWrapper.AlreadyPaid)
				{
					UIEnterAmount = (Model.PaymentWrapper.Amount - Model.PaymentWrapper.AlreadyPaid).RoundedString();
				}
				else
				{
					UIEnterAmount = "0.00";
					((CashPayment)Model).IsValidParameters = false;
				}
			}
			else
			{
				((CashPayment)Model).IsValidParameters = false;
			}

			UITotal = Model.PaymentWrapper.Amount.RoundedStringWithCurrency();

			AlreadyPaid = Model.PaymentWrapper.AlreadyPaid.RoundedStringWithCurrency();

			StillRemainingVisibility = AppSettings.WebReporter.AppType.AllowMultipleSameTenders ? Visibility.Visible : Visibility.Collapsed;
			UIBalanceAmount = UIBalance.RoundedStringWithCurrency();
			// Setting UIEnterAmount above may already have shown the less-amount warning. This
			// rerun collapses it and passes false, so the screen opens without that warning,
			// though an express-tender shortfall still clears IsValidParameters.
			BalanceCalculation(uiEnterAmount.ConvertDouble(), false);
			// Blocks on the repository task to get the configured denomination values.
			var currencyDenomination = new SessionRepositryAccess().GetCashDenominationMaster(Model.SyncEngine as Platform.SyncEngine.Helpers.SyncEngine, System.Threading.CancellationToken.None).Result.Result;
			var indianDenomination = AppSettings.WebReporter.ConfigurationFactory?.Organization?.CountryName?.Equals("India", StringComparison.OrdinalIgnoreCase) ?? false;
			var denominationVisibility = Model.CartType == CartType.FromSale || Model.CartType == CartType.Shipment || Model.CartType == CartType.ReturnToWareHouse;

			// Without configured values, an organization in India falls back to this fixed
			// ascending list.
			if (currencyDenomination.IsNullOrEmpty() && indianDenomination)
			{
				currencyDenomination = new List<double> { 1, 2, 5, 10, 20, 50, 100, 200, 500, 2000 };
			}

			CashDenominationVisibility = !currencyDenomination.IsNullOrEmpty() && denominationVisibility ? Visibility.Visible : Visibility.Collapsed;

			// Suggestions appear only for sale, shipment and return-to-warehouse carts with known
			// denominations; an empty label list hides the panel again.
			if (!currencyDenomination.IsNullOrEmpty() && denominationVisibility)
			{
				var suggestedAmounts = CalculateCashDenomination(Model.PaymentWrapper.Amount - Model.PaymentWrapper.AlreadyPaid, currencyDenomination);
				var amounts = suggestedAmounts.ToList();
				// The set has no order, so sorting puts the smallest amounts first before labels
				// are cut off.
				amounts.Sort();
				DenominationList = GetDenominationValues(amounts);
				if (DenominationList.IsNullOrEmpty())
				{
					CashDenominationVisibility = Visibility.Collapsed;
				}
			}

			Note = string.Empty;
		}

		#endregion

		#region Properties

		public string UITotal { get; set; }

		public string denominationValue { get; set; }

		public string AlreadyPaid { get; set; }

		public List<string> DenominationList { get; set; }

		#endregion

		#region ICommand

		public ICommand DenominationClickCommand => denominationClickCommand ?? (denominationClickCommand =
				   new RelayCommand<string>(BindDenominationValue));

		#endregion

		#region Declarations

		public string UIBalanceText
		{
			get
			{
				return uiBalanceText;
			}
			set
			{
				uiBalanceText = value;
				OnPropertyChanged(nameof(UIBalanceText));
			}
		}

		public int DecimalPlaces
		{
			get
			{
				return decimalPlaces;
			}
			set
			{
				decimalPlaces = value;
				OnPropertyChanged(nameof(DecimalPlaces));
			}
		}

		public bool RightToLeft
		{
			get
			{
				return rightToLeft;
			}
			set
			{
				rightToLeft = value;
				OnPropertyChanged(nameof(RightToLeft));
			}
		}

		public string Note
		{
			get
			{
				return note;
			}
			set
			{
				note = value;
				Model.PaymentWrapper.Note = note;
				OnPropertyChanged(nameof(Note));
			}
		}

		public bool IsExpressTender
		{
			get
			{
				return isExpressTender;
			}
			set
			{
				isExpressTender = value;
				OnPropertyChanged(nameof(IsExpressTender));
			}
		}

		public bool IsPaymentPage
		{
			get
			{
				return isPaymentPage;
			}
			set
			{
				isPaymentPage = value;
				OnPropertyChanged(nameof(IsPaymentPage));
			}
		}

		public Visibility NoteVisibility
		{
			get
			{
				return noteVisibility;
			}
			set
			{
				noteVisibility = value;
				OnPropertyChanged(nameof(NoteVisibility));
			}
		}

		public Visibility StillRemainingVisibility
		{
			get
			{
				return stillRemainingVisibility;
			}
			set
			{
				stillRemainingVisibility = value;
				OnPropertyChanged(nameof(StillRemainingVisibility));
			}
		}

		public Visibility ShowExcessAmountWarning
		{
			get
			{
				return showExcessAmountWarning;
			}
			set
			{
				showExcessAmountWarning = value;
				OnPropertyChanged(nameof(ShowExcessAmountWarning));
			}
		}

		public Visibility ShowLessAmountWarning
		{
			get
			{
				return showLessAmountWarning;
			}
			set
			{
				showLessAmountWarning = value;
				OnPropertyChanged(nameof(ShowLessAmountWarning));
			}
		}

		public Visibility CashDenominationVisibility
		{
			get
			{
				return cashDenominationVisibility;
			}

			set
			{
				cashDenominationVisibility = value;
				OnPropertyChanged(nameof(CashDenominationVisibility));
			}
		}

		public bool BalanceVerifier
		{
			get
			{
				return balanceVerifier;
			}

			set
			{
				balanceVerifier = value;
				OnPropertyChanged("BalanceVerifier");
			}
		}

		public bool IsNumericFocus
		{
			get
			{
				return isNumericFocus;
			}
			set
			{
				isNumericFocus = value;
				OnPropertyChanged(nameof(IsNumericFocus));
			}
		}

		public string IsZeroBalance
		{
			get
			{
				return isZeroBalance;
			}

			set
			{
				isZeroBalance = value;
				OnPropertyChanged("IsZeroBalance");
			}
		}

		public string UIEnterAmount
		{
			get
			{
				return uiEnterAmount;
			}

			set
			{

				// Clearing the field recomputes the balance as if nothing were tendered, hides the
				// shortfall warning and marks the payment invalid.
				if (string.IsNullOrEmpty(value))
				{
					uiEnterAmount = value;
					BalanceCalculation(0, true);
					ShowLessAmountWarning = Visibility.Collapsed;
					((CashPayment)Model).IsValidParameters = false;
				}
				else if (value == "." || value.ConvertDouble() == 0)
				{
					// A lone point or a zero value is stored but keeps the payment invalid; unlike
					// an empty field, the shortfall warning may show for an express tender.
					uiEnterAmount = value;
					BalanceCalculation(0);
					((CashPayment)Model).IsValidParameters = false;
				}
				else if (!value.Contains("-") && value.Count(x => x == '.') <= 1 && value.First() != '.' && StringHelper.CheckDigits(value))
				{
					// Only text without a minus sign, with at most one point that is not in front,
					// and passing StringHelper.CheckDigits, reaches this branch; any other text
					// leaves the stored value unchanged.
					StillRemainingVisibility = Visibility.Visible;
					uiEnterAmount = value;
					((CashPayment)Model).IsValidParameters = true;
					double paymentAmount = DoubleHelper.ConvertDouble(value);
					// This is the amount still due after earlier payments; when it is zero or
					// less, any positive tender is refused as excess.
					var remainingAmount = (Model.PaymentWrapper.Amount - Model.PaymentWrapper.AlreadyPaid).RoundedDouble();

					if (remainingAmount <= 0 && paymentAmount > 0)
					{
						ShowExcessAmountWarning = Visibility.Visible;
						((CashPayment)Model).IsValidParameters = false;
					}
					else if (paymentAmount > 0)
					{
						ShowExcessAmountWarning = Visibility.Collapsed;
						Model.PaymentWrapper.PaidAmount = value.ConvertDouble();
						// This may clear IsValidParameters again when an express tender does not
						// cover the whole amount.
						BalanceCalculation(value.ConvertDouble());
					}
				}

				// Raised in every branch so bindings re-read the stored value, which stays the
				// previous text when the input was refused.
				OnPropertyChanged(nameof(UIEnterAmount));
			}
		}

		public double UIBalance
		{
			get
			{
				return uiBalance;
			}

			set
			{
				uiBalance = value;
				Model.PaymentWrapper.Balance = uiBalance;
				if (value > 0)
				{
					IsZeroBalance = "2";
				}
				else if (value < 0)
				{
					IsZeroBalance = "1";
				}
				else
				{
					IsZeroBalance = "0";
				}
				OnPropertyChanged(nameof(UIBalance));
			}
		}

		public string UIBalanceAmount
		{
			get
			{
				return uiBalanceAmount;
			}

			set
			{
				uiBalanceAmount = value;
				OnPropertyChanged(nameof(UIBalanceAmount));
			}
		}

		#endregion Declarations

		#region Methods		

		/// <summary>
		/// A positive result is change to give; zero or negative is still remaining. Express
		/// tenders ignore AlreadyPaid and must cover all of Amount: with Amount 100 and 80 entered
		/// the result is -20, so the warning may show, the payment turns invalid and 20 shows as
		/// remaining. A normal tender of 50 with Amount 100 and AlreadyPaid 30 also gives -20 but
		/// stays valid.
		/// </summary>
		private void BalanceCalculation(double enterValue, bool isShowLessAmountWarning = true)
		{

			double balanceValue = 0;
			// Collapsed first so a warning from an earlier call never survives a recalculation.
			ShowLessAmountWarning = Visibility.Collapsed;

			if (IsExpressTender)
			{
				balanceValue = (enterValue - Model.PaymentWrapper.Amount);
			}
			else
			{
				balanceValue = (enterValue + Model.PaymentWrapper.AlreadyPaid - Model.PaymentWrapper.Amount);
			}


			if (balanceValue > 0)
			{
				UIBalanceText = Resources.Change_to_Give; ;
				BalanceVerifier = false;
			}
			else
			{
				if (base.Model.IsExpressTender && balanceValue != 0)
				{
					if (isShowLessAmountWarning)
					{
						ShowLessAmountWarning = Visibility.Visible;
					}

					((CashPayment)Model).IsValidParameters = false;
				}
				UIBalanceText = Resources.PaymentsExtension_Still_Remaining;
				BalanceVerifier = true;
			}

			// The display uses the absolute value because the caption already says whether money
			// is owed or due back.
			UIBalance = balanceValue.RoundedDouble();
			UIBalanceAmount = Math.Abs(UIBalance).RoundedStringWithCurrency();
		}

		/// <summary>
		/// Builds whole-amount suggestions: the amount rounded up, the next multiple of each
		/// denomination, and every denomination listed after such a multiple when it is itself a
		/// denomination. Above 10, only multiples of 5 are kept. With the India list and 37.4 due
		/// this yields 38, 40, 50, 100, 200, 500 and 2000. A total of zero or less gives an empty
		/// set.
		/// </summary>
		private HashSet<double> CalculateCashDenomination(double totalAmount, List<double> currencyDenomination)
		{
			// Rounds up into a whole number through a string, e.g. 37.4 becomes 38.
			var totalAmt = IntHelper.ConvertLong(Math.Ceiling(totalAmount).ToString());
			var suggestedAmounts = new HashSet<double>();

			if (totalAmt > 0)
			{
				var potentialDenominations = new HashSet<double>();
				potentialDenominations.Add(totalAmt);

				for (int i = 0; i < currencyDenomination.Count; i++)
				{
					var remainder = totalAmt % currencyDenomination[i];
					if (remainder != 0)
					{
						// Rounds totalAmt up to the next multiple of this denomination: 38 with 5
						// gives 38 + 5 - 3 = 40.
						var nextAmount = totalAmt + currencyDenomination[i] - remainder;
						potentialDenominations.Add(nextAmount);
						if (nextAmount >= totalAmt && currencyDenomination.Contains(nextAmount))
						{
							var nextIndex = currencyDenomination.IndexOf(nextAmount) + 1;
							while (nextIndex < currencyDenomination.Count())
							{
								potentialDenominations.Add(currencyDenomination[nextIndex]);
								nextIndex++;
							}
						}
					}

					// When this denomination is not a multiple of the previous one, the remainder
					// is also rounded up by the previous one: with 5 after 2, 38 % 5 = 3 and 3 % 2
					// = 1, so 38 + 2 - 1 = 39 is added.
					if (i != 0)
					{
						var prevAmount = currencyDenomination[i - 1];
						var previousRemainder = remainder % prevAmount;

						if (previousRemainder != 0 && currencyDenomination[i] % prevAmount != 0)
						{
							var nextPrevAmount = totalAmt + prevAmount - previousRemainder;

							if (nextPrevAmount > totalAmt)
							{
								potentialDenominations.Add(nextPrevAmount);
								if (nextPrevAmount >= totalAmt && currencyDenomination.Contains(nextPrevAmount))
								{
									var nextPrevIndex = currencyDenomination.IndexOf(nextPrevAmount) + 1;
									while (nextPrevIndex < currencyDenomination.Count())
									{
										potentialDenominations.Add(currencyDenomination[nextPrevIndex]);
										nextPrevIndex++;
									}
								}
							}
						}
					}
				}

				// Added unconditionally, so the rounded-up amount survives the filter below even
				// when, like 38, it is not a multiple of 5.
				suggestedAmounts.Add(totalAmt);

				foreach (var value in potentialDenominations)
				{
					if (!(value > 10) || value % 5 == 0)
					{
						suggestedAmounts.Add(value);
					}
				}
			}

			return suggestedAmounts;
		}


		private List<string> GetDenominationValues(List<double> denomnationValue)
		{
			var denominationValue = new List<string>();
			foreach (var denomnation in denomnationValue)
			{
				var denominationText = AppSettings.WebReporter.AppType.ThirdPartyLoginAccess ? denomnation.RoundedStringWithCurrency() : denomnation.StringWithCurrency();
				denominationValue.Add(denominationText);
				// The check follows the add, so at most six labels are returned.
				if (denominationValue.Count > 5)
				{
					break;
				}
			}
			return denominationValue;
		}
		/// <summary>
		/// Takes the label text after its first character as the amount. In right-to-left mode a
		/// point and DecimalPlaces zeros are appended, so 50 with 2 places becomes 50.00.
		/// </summary>
		private void BindDenominationValue(string denomination)
		{
			IsNumericFocus = false;
			denominationValue = denomination.Substring(1) + ".";
			if (RightToLeft)
				UIEnterAmount = denominationValue.PadRight(denominationValue.Length + DecimalPlaces, '0');
			else
				UIEnterAmount = denomination.Substring(1);
			// Clearing the flag first means the view sees a change to true even when focus was
			// already requested.
			IsNumericFocus = true;
		}

		#endregion Methods
	}
}
