/*
 * Formats and parses dates and picks the time-of-day greeting. FormatDate and ToDate convert
 * between DateTimeOffset or DateTime and text with invariant culture, each with a fallback when
 * formatting or parsing fails. GetGreetingsContent sorts an hour into one of four bands, and
 * GetGreetingText and GetGreetingImage map that band to a resource string or an image path.
 */
using Evvevo.POS.Core.Exceptions;
using Evvevo.POS.Core.Properties;
using log4net;
using System;
using System.Globalization;

namespace Evvevo.POS.Core.Helpers
{
    public static class DateHelper
    {
        public const string DateTimeConstValue = "yyyy-MM-dd hh:mm:ss";
        public const string DateConstValue = "yyyy-MM-dd";
        /// <summary>
        /// HoldCartDateFormat repeats this pattern; both use 24-hour HH, while DateTimeConstValue
        /// uses 12-hour hh.
        /// </summary>
        public const string DateTimeHHConstValue = "yyyy-MM-dd HH:mm:ss";
        public const string TimeFormatHHMMSS = "HH:mm:ss";
        public const string DateFormatDDMMYY = "dd/MM/yy";
        public const string TimeFormat12HR = "hh:mm";
        public const string TimeFormat12HRWithtt = "hh:mm tt";
        public const string ZeroTimer = "00:00:00";
        public const string DateFormatDDMMYYYY = "dd-MM-yyyy";
        /// <summary>
        /// A run of four or more M characters prints the full month name, so these two patterns
        /// show the month spelled out.
        /// </summary>
        public const string DateFormatMMMMDDYYYY = "MMMMMMMMM dd, yyyy";
        public const string DayFormat = "dd MMMMMMMMM yyyy";
        public const string HoldCartDateFormat = "yyyy-MM-dd HH:mm:ss";

        public static string FormatDate(this DateTimeOffset value, string format)
        {
            try
            {
                // "Days" and "None" are named presets; after the letter swaps below, "Days"
                // becomes dd/MM/yyyy and "None" becomes MM/yyyy.
                if (format == "Days")
                {
                    format = "DD/MM/YYYY";
                }
                else if (format == "None")
                {
                    format = "MM/YYYY";
                }

                // Upper-case Y and D are lowered so user-style patterns such as YYYY-MM-DD turn
                // into .NET's yyyy-MM-dd; M is left alone because MM means month.
                string tranformat = format.Replace('Y', 'y');
                var formatedDate = tranformat.Replace('D', 'd');
                // Invariant culture keeps month names and separators the same regardless of the
                // machine's regional settings.
                return value.ToString(formatedDate, CultureInfo.InvariantCulture);
            }
            catch
            {
                // A null or invalid pattern lands here and yields the value's default ToString
                // text.
                return value.ToString();
            }
        }

        public static DateTime ToDate(this string value, string format = "")
        {
            try
            {
                DateTime date;
                // With a format the text must match it exactly; without one, any date the
                // invariant culture can read is accepted.
                if (!string.IsNullOrEmpty(format))
                {
                    date = DateTime.ParseExact(value, format, CultureInfo.InvariantCulture);
                }
                else
                {
                    date = DateTime.Parse(value, CultureInfo.InvariantCulture);
                }

                return date;
            }
            catch
            {
                // After a failure a non-null value is parsed once more without the format, and a
                // null value yields the current local time.
                if (value != null)
                {
                    return DateTime.Parse(value, CultureInfo.InvariantCulture);
                }
                else
                {
                    return DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Finds the greeting text for the current time of the day
        /// </summary>
        /// <param name="value">Date Time</param>
        /// <returns>Greetings value</returns>
        public static string GetGreetingText(this DateTime value)
        {
            string text = string.Empty;
            // Night hours reuse the evening text; only GetGreetingImage gives night its own
            // picture.
            switch (GetGreetingsContent(value))
            {
                case GreetingsContent.GoodMorning:
                    text = Resources.Good_Morning;
                    break;
                case GreetingsContent.GoodAfternoon:
                    text = Resources.Good_Afternoon;
                    break;
                case GreetingsContent.GoodEvening:
                    text = Resources.Good_Evening;
                    break;
                case GreetingsContent.GoodNignt:
                    text = Resources.Good_Evening;
                    break;
                default:
                    text = Resources.Good_Morning;
                    break;
            }

            return text;
        }

        /// <summary>
        /// Finds the greeting image for the time of the day
        /// </summary>
        /// <param name="value">Date Time</param>
        /// <returns>Image Path</returns>
        public static string GetGreetingImage(this DateTime value)
        {
            string greetingImage;
            switch (GetGreetingsContent(value))
            {
                case GreetingsContent.GoodMorning:
                    greetingImage = "/Images/morning.png";
                    break;
                case GreetingsContent.GoodAfternoon:
                    greetingImage = "/Images/afternoon.png";
                    break;
                case GreetingsContent.GoodEvening:
                    greetingImage = "/Images/evening.png";
                    break;
                case GreetingsContent.GoodNignt:
                    greetingImage = "/Images/night.png";
                    break;
                default:
                    greetingImage = "/Images/morning.png";
                    break;
            }

            return greetingImage;
        }

        /// <summary>
        ///  This category class will be used for greetings image and text.
        /// </summary>
        /// <param name="date">Date Time</param>
        /// <returns>Greetings Content</returns>
        public static GreetingsContent GetGreetingsContent(DateTime date)
        {
            // Only the hour is compared: 0–11 morning, 12–16 afternoon, 17–19 evening, 20–23
            // night, so 16:59 still counts as afternoon.
            int hour = date.Hour;
            if (hour >= 00 && hour < 12)
            {
                return GreetingsContent.GoodMorning;
            }
            else if (hour >= 12 && hour <= 16)
            {
                return GreetingsContent.GoodAfternoon;
            }
            else if (hour > 16 && hour <= 19)
            {
                return GreetingsContent.GoodEvening;
            }
            else
            {
                return GreetingsContent.GoodNignt;
            }
        }
    }
}
