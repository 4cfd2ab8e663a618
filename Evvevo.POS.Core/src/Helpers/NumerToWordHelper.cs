/*
 * Spells numbers out in English words for amounts printed as text. DecimalToWords splits an amount
 * into a whole part and a two-digit fraction and spells both. It uses NumberToWords, which groups
 * by Indian crore, lakh and thousand, or NumWords, which groups by thousand, million and larger
 * scales, and then adds the currency and coin names. NumWordsWrapper spells a plain number and
 * names its fraction by decimal place, such as hundredths.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Evvevo.POS.Core.Helpers
{
    /// <summary>
    /// Number to in word conversion for different culture
    /// </summary>
    public static class NumerToWordHelper
    {
        public static string DecimalToWords(double numbers, string currencyName = "Rupees",string coinName = "Paise", bool isInternationCurrency = false)
        {
            // The invariant string decides whether there is a fraction. A whole value such as 12
            // has no ".", so the index is -1 and the amount is spelled with no coin part, giving
            // "Twelve Rupees Only".
            int decimalPointIndex = numbers.ToString(CultureInfo.InvariantCulture).IndexOf(".", StringComparison.Ordinal);
            int monetaryUnit = 0;
            double @integer = numbers;

            if (decimalPointIndex > 0)
            {
                // Formatting with "0.00" rounds to exactly two decimals, so the fraction always
                // has two digits. For example, 12.5 gives "12.50", a coin value of 50 and a whole
                // part of 12, while 12.999 rounds up to "13.00", a whole part of 13 and no coins.
                string decimalText = numbers.ToString("0.00", CultureInfo.InvariantCulture);
                int length = decimalText.Substring(decimalText.IndexOf(".") + 1).Length;

                decimalPointIndex = decimalText.IndexOf(".", StringComparison.Ordinal);
                string monetaryData = decimalText.Substring(decimalPointIndex + 1, length);
                monetaryUnit = Convert.ToInt32(monetaryData, CultureInfo.InvariantCulture);

                string integerData = decimalText.Substring(0, decimalText.IndexOf("."));
                @integer = Convert.ToInt64(integerData, CultureInfo.InvariantCulture);
            }

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder = isInternationCurrency ? stringBuilder.Append(NumWords(@integer)) : stringBuilder.Append(NumberToWords((long)@integer));
            if (monetaryUnit == 0)
            {
                stringBuilder.AppendFormat(CultureInfo.InvariantCulture, " {0} {1}", currencyName,"Only");
            }
            else if (monetaryUnit > 0)
            {
                // The coin value is spelled as a whole number. For 12.50 the Indian style gives
                // "Twelve Rupees and Fifty Paise Only" and the international style gives "Twelve
                // Rupees Point Fifty Paise Only".
                string coinsText = isInternationCurrency ? NumWords(monetaryUnit) : NumberToWords(monetaryUnit);
                if (isInternationCurrency)
                {
                    stringBuilder.AppendFormat(CultureInfo.InvariantCulture, " {0} Point {1} {2} {3}", currencyName, coinsText, coinName, "Only");
                }
                else
                {
                    stringBuilder.AppendFormat(CultureInfo.InvariantCulture, " {0} and {1} {2} {3}", currencyName, coinsText, coinName, "Only");
                }
            }

            return stringBuilder.ToString().TrimEnd();
        }

        /// <summary>
        /// Spells a whole number using Indian grouping. It peels off crores (10,000,000), lakhs
        /// (100,000), thousands and hundreds from the top and recurses on each group count; for
        /// example, 1234567 gives "Twelve Lakh Thirty Four Thousand Five Hundred and Sixty Seven".
        /// </summary>
        public static string NumberToWords(long number)
        {
            if (number == 0)
            {
                return "Zero";
            }
            else if (number < 0)
            {
                return "Minus " + NumberToWords(Math.Abs(number));
            }
            string words = string.Empty;

            if ((number / 10000000) > 0)
            {
                words += NumberToWords(number / 10000000) + " Crore ";
                number %= 10000000;
            }
            if ((number / 100000) > 0)
            {
                words += NumberToWords(number / 100000) + " Lakh ";
                number %= 100000;
            }
            if ((number / 1000) > 0)
            {
                words += NumberToWords(number / 1000) + " Thousand ";
                number %= 1000;
            }
            if ((number / 100) > 0)
            {
                words += NumberToWords(number / 100) + " Hundred ";
                number %= 100;
            }
            if (number > 0)
            {
                // "and" is inserted only when a higher group was already written, so 67 alone
                // gives "Sixty Seven" but 567 gives "Five Hundred and Sixty Seven".
                if (!string.IsNullOrEmpty(words))
                {
                    words += "and ";
                }

                var unitsMap = new[] { "Zero", "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Eleven", "Twelve", "Thirteen", "Fourteen", "Fifteen", "Sixteen", "Seventeen", "Eighteen", "Nineteen" };
                var tensMap = new[] { "Zero", "Ten", "Twenty", "Thirty", "Forty", "Fifty", "Sixty", "Seventy", "Eighty", "Ninety" };

                if (number < 20)
                {
                    words += unitsMap[number];
                }
                else
                {
                    words += tensMap[number / 10];
                    if ((number % 10) > 0)
                    {
                        words += " " + unitsMap[number % 10];
                    }
                }
            }
            return words;
        }

        /// <summary>
        /// Spells a plain number after rounding it to seven decimals, reading the fractional digits
        /// as one whole number named by decimal place. For example, 1.05 splits into "1" and "05"
        /// and gives "One and Five hundredths". Any failure returns an empty string.
        /// </summary>
        public static string NumWordsWrapper(double n)
        {
            string words = string.Empty;
            try
            {
                double intPortion;
                double decPortion = 0;
                int decimalLength = 0;
                n = Math.Round(n, 7);
                if (n == 0)
                {
                    // NumWords writes nothing for zero, so zero is answered here instead.
                    return "zero";
                }

                try
                {
                    // The text uses the current culture. When it has no ".", as for a whole
                    // number, reading splitValue[1] throws, and the catch treats the whole value
                    // as the integer part with no fraction.
                    string[] splitValue = n.ToString().Split('.');
                    intPortion = double.Parse(splitValue[0]);
                    decPortion = double.Parse(splitValue[1]);
                    decimalLength = splitValue[1].Length;
                }
                catch
                {
                    intPortion = n;
                }

                words = NumWords(intPortion);
                if (decPortion > 0)
                {
                    if (!string.IsNullOrEmpty(words))
                    {
                        words += " and ";
                    }

                    // The value is rounded to seven decimals above, so each fraction has a unit word.
                    switch (decimalLength)
                    {
                        case 1:
                            words += NumWords(decPortion) + " tenths";
                            break;

                        case 2:
                            words += NumWords(decPortion) + " hundredths";
                            break;

                        case 3:
                            words += NumWords(decPortion) + " thousandths";
                            break;

                        case 4:
                            words += NumWords(decPortion) + " ten-thousandths";
                            break;

                        case 5:
                            words += NumWords(decPortion) + " hundred-thousandths";
                            break;

                        case 6:
                            words += NumWords(decPortion) + " millionths";
                            break;

                        case 7:
                            words += NumWords(decPortion) + " ten-millionths";
                            break;
                    }
                }

                return words;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Spells a non-negative whole number using short-scale names, working from the largest
        /// power of a thousand down. Each group count is spelled recursively and followed by its
        /// scale word, and then the remaining hundreds, tens and units are added. Zero yields an
        /// empty string.
        /// </summary>
        private static string NumWords(double n)
        {
            string[] numbersArr = new string[] { "One", "Two", "Three", "Four", "Five", "Six", "Seven", "Eight", "Nine", "Ten", "Eleven", "Twelve", "Thirteen", "Fourteen", "Fifteen", "Sixteen", "Seventeen", "Eighteen", "Nineteen" };
            string[] tensArr = new string[] { "Twenty", "Thirty", "Forty", "Fifty", "Sixty", "Seventy", "Eighty", "Ninety" };
            string[] suffix = new string[] { "Thousand", "Million", "Billion", "Trillion", "Quadrillion", "Quintillion", "Sextillion", "Septillion", "Octillion", "Nonillion", "Necillion", "Undecillion", "Duodecillion", "Tredecillion", "Quattuordecillion", "Quindecillion", "Sexdecillion", "Septdecillion", "Octodecillion", "Novemdecillion", "Vigintillion" };

            string words = string.Empty;
            bool tens = false;

            if (n < 0)
            {
                words += "negative ";
                n *= -1;
            }

            // The search starts at 10 to the power (21 + 1) × 3 = 66 and steps down by three to
            // 10^6, where suffix[(6 / 3) - 1] is "Million". Thousands are handled separately
            // below.
            int power = (suffix.Length + 1) * 3;
            while (power > 3)
            {
                double pow = Math.Pow(10, power);
                if (n >= pow)
                {
                    if ((n % pow) > 0)
                    {
                        words += NumWords(Math.Floor(n / pow)) + " " + suffix[(power / 3) - 1] + " ";
                    }
                    else if ((n % pow) == 0)
                    {
                        words += NumWords(Math.Floor(n / pow)) + " " + suffix[(power / 3) - 1] + " ";
                    }

                    // Only the remainder below this power is kept for the smaller scales; for
                    // example, 1,234,567 writes "One Million " and continues with 234,567.
                    n %= pow;
                }

                power -= 3;
            }

            if (n >= 1000)
            {
                if ((n % 1000) > 0)
                {
                    words += NumWords(Math.Floor(n / 1000)) + " Thousand ";
                }
                else
                {
                    words += NumWords(Math.Floor(n / 1000)) + " Thousand";
                }

                n %= 1000;
            }

            if (0 <= n && n <= 999)
            {
                if ((int)n / 100 > 0)
                {
                    words += NumWords(Math.Floor(n / 100)) + " Hundred";
                    n %= 100;
                }

                // Tens of 20 and over index tensArr shifted by two, because 10 to 19 come from
                // numbersArr. For example, 34 gives tensArr[1], "Thirty", and sets tens so the
                // unit is joined with a hyphen as "Thirty-Four".
                if ((int)n / 10 > 1)
                {
                    if (!string.IsNullOrEmpty(words))
                    {
                        words += " ";
                    }

                    words += tensArr[((int)n / 10) - 2];
                    tens = true;
                    n %= 10;
                }

                if (n < 20 && n > 0)
                {
                    // A unit or teen after hundreds or thousands is joined with " and ", as in 105
                    // giving "One Hundred and Five", but never after a tens word.
                    if (!string.IsNullOrEmpty(words) && (!tens))
                    {
                        words += " and ";
                    }

                    words += (tens) ? "-" + numbersArr[(int)n - 1] : numbersArr[(int)n - 1];
                    n -= Math.Floor(n);
                }
            }

            return words;
        }
    }
}
