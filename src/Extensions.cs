/*
 * Static extension helpers that convert between strings, TimeSpan and DateTime and format them for
 * display, plus small string and collection utilities. Most of them catch every exception and
 * return an empty string, null or 0 instead of throwing, so callers must read those values as
 * "could not convert". Several names are overloaded, and the nullable versions hand their value to
 * the non-nullable ones. Parsing and formatting use the current culture unless a method passes the
 * invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
namespace DraveTo
{
    public static class Extensions
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> enumerableList)
        {
            // Null input gives null, not an empty collection; items are added in enumeration
            // order.
            if (enumerableList == null) return null;
            var observableList = new ObservableCollection<T>();
            foreach (var item in enumerableList)
            {
                observableList.Add(item);
            }
            return observableList;
        }

        #region TimeFormatting
        public static string ToStringFormat(this TimeSpan t)
        {
            try
            {
                // In a TimeSpan format, "hh" is the Hours component in two digits and days are
                // dropped, so 1.02:30:00 gives "02:30".
                return t.ToString(@"hh\:mm");
            }
            catch (Exception ex)
            {
                return string.Empty;
            }

        }
        public static string ToStringFormatAMPM(this DateTime t)
        {
            try
            {
                // 12-hour clock with the culture's AM/PM designator; in en-US, 14:05 becomes
                // "02:05 PM".
                return t.ToString("hh:mm tt", CultureInfo.CurrentCulture);
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }
        public static string ToStringFormat(this TimeSpan? t)
        {
            try
            {
                if (!t.HasValue) return string.Empty;
                return ToStringFormat(t.Value);
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }
        #endregion
        #region DateTimeFormatting
        /// <summary>
        /// A call with one argument binds to this overload, because C# prefers the candidate that
        /// needs no default arguments. "13:45" parses to 13 h 45 min, and unparsable text gives
        /// null.
        /// </summary>
        public static TimeSpan? ToTimeFormat(this string t)
        {

            try
            {
                if (string.IsNullOrEmpty(t)) return null;
                return System.TimeSpan.Parse(t);
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        public static DateTime? ToDateFormat(this string t)
        {

            try
            {
                if (string.IsNullOrEmpty(t)) return null;
                // Culture-dependent parse; any format DateTime.Parse accepts in the current
                // culture is allowed.
                return DateTime.Parse(t);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        //to remove last character of string
        public static string RemoveLastChar(this string source)
        {
            try
            {
                // Null or empty input is returned as is; "abc" becomes "ab".
                if (string.IsNullOrEmpty(source)) return source;
                return source.Substring(0, source.Length - 1);
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        public static int ConvertTointeger(this string source)
        {
            int value = 0;
            try
            {
                if (string.IsNullOrEmpty(source)) return 0;
                // Non-numeric text and values outside the int range both end in 0, so 0 cannot be
                // told apart from a failed conversion.
                value = Convert.ToInt32(source);
            }
            catch (Exception ex)
            {
                return 0;
            }
            return value;
        }
        public static string ConvertUpperCase(this string inputstring)
        {
            // Requires non-null input; an empty string is returned unchanged.
            if (inputstring.Length > 0)
            {
                return inputstring.ToUpper(CultureInfo.InvariantCulture);
            }
            return inputstring;
        }
        #endregion
        #region DateTimeFormatting
        /// <summary>
        /// The default "d" is the current culture's short date pattern.
        /// </summary>
        public static string ToStringFormat(this DateTime? d, string foramat = "d")
        {
            try
            {
                if (!d.HasValue) return string.Empty;
                return ToStringFormat(d.Value, foramat);
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }
        public static string ToStringFormat(this DateTime d, string format = "d")
        {
            try
            {
                return d.ToString(format);
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Turns the elapsed whole days into an offset from DateTime.MinValue (year 1, month 1), so
        /// Year-1 and Month-1 give whole years and months. For example, 400 days gives year 2,
        /// month 2, which is " ( 1 years 1 months )". Under a month, both parts are empty and the
        /// result is " (   )".
        /// </summary>
        public static string GetAge(DateTime? dateOfBirth)
        {
            if (!dateOfBirth.HasValue) return string.Empty;

            DateTime Now = DateTime.Now;

            TimeSpan span = Now - dateOfBirth.Value;
            DateTime time = DateTime.MinValue.AddDays(span.Days);

            int years = time.Year - 1;
            int months = time.Month - 1;

            string formatedDate = string.Format(" ( {0} {1} )",
                                                 (years > 0 ? years.ToString() + " years" : string.Empty),
                                                 (months > 0 ? months.ToString() + " months" : string.Empty)
                                                 );

            return formatedDate;
        }
        #endregion
        /// <summary>
        /// The first character and every character after whitespace are uppercased, and all others
        /// are lowercased; "hELLO wORLD" becomes "Hello World".
        /// </summary>
        public static string ToCamelLetter(this string value)
        {
            if (value == null)
                return null;

            if (value.Length == 0)
                return value;

            StringBuilder builder = new StringBuilder(value);
            builder[0] = char.ToUpper(builder[0]);
            for (int i = 1; i < builder.Length; ++i)
            {
                if (Char.IsWhiteSpace(builder[i - 1]))
                    builder[i] = char.ToUpper(builder[i]);
                else
                    builder[i] = char.ToLower(builder[i]);
            }

            return builder.ToString();
        }
        #region DateTimeFormatting (M/d/yyyy)
        /// <summary>
        /// Month and day without leading zeros and a four-digit year; in the format, "/" is
        /// replaced by the current culture's date separator.
        /// </summary>
        public static string ToMonthDayYearFormat(this DateTime? d, string foramat = "M/d/yyyy")
        {
            try
            {
                if (!d.HasValue) return string.Empty;
                return ToStringFormat(d.Value, foramat);
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }
        public static string ToMonthDayYearFormat(this DateTime d, string foramat = "M/d/yyyy")
        {
            try
            {
                return ToStringFormat(d, foramat);
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// Exact parse against the given format with the invariant culture, so "/" must appear
        /// literally. One-argument calls bind to the other ToDateFormat overload instead.
        /// </summary>
        public static DateTime? ToDateFormat(this string d, string format = "M/d/yyyy")
        {

            try
            {
                if (string.IsNullOrEmpty(d)) return null;
                return DateTime.ParseExact(d, format, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Text without AM or PM is parsed as a TimeSpan, rendered through ToStringFormatAMPM in
        /// the current culture, uppercased, and parsed back with the 12-hour format: "14:05"
        /// becomes "02:05 PM" and then 14:05. If the culture renders the designator as "A. M." or
        /// "P. M.", the code falls through to parsing t itself.
        /// </summary>
        public static TimeSpan? ToTimeFormat(this string t, string format = "h:m tt")
        {
            DateTime result;
            try
            {
                if (string.IsNullOrEmpty(t)) return null;

                if (!t.Contains("AM") && !t.Contains("PM"))
                {
                    var str = DateTime.Today.Add(System.TimeSpan.Parse(t)).ToStringFormatAMPM().ToUpper();
                    if (!str.Contains("A. M.") && !str.Contains("P. M."))
                    {
                        return DateTime.ParseExact(str, format, CultureInfo.InvariantCulture).TimeOfDay;
                    }
                }
                // Text that already has AM or PM, such as "2:05 PM", is parsed directly; only the
                // time of day is kept.
                result = DateTime.ParseExact(t, format, CultureInfo.InvariantCulture);
                return result.TimeOfDay;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        #endregion
    }
}
