/*
 * Validates strings by trying to parse them as times, dates or numbers and reporting only whether
 * the parse succeeded. Apart from the exact-format date check, which uses en-US rules, parsing
 * uses the current culture.
 */
using System;
using System.Globalization;

namespace LanraLix.CommonLibrary
{
    /// <summary>
    /// 数据有效性验证.
    /// </summary>
    public class DataValidity
    {
        public static bool IsTime(string time)
        {
            DateTime result;
            // A fixed date is prefixed so that only the time part comes from the caller, so
            // "14:30" validates on its own.
            return DateTime.TryParse("2000-01-01 " + time, out result);
        }

        /// <summary>
        /// 验证字符是否为日期.
        /// </summary>
        /// <returns></returns>
        public static bool IsDate(string date)
        {
            DateTime dateResult;
            return DateTime.TryParse(date + " 10:00", out dateResult);
        }

        public static bool IsDate(string date, string format)
        {
            DateTime result;
            // The second argument asks for user overrides of the en-US settings. The input must
            // match the given format exactly.
            IFormatProvider culture = new CultureInfo("en-US", true);

            return DateTime.TryParseExact(date, format, culture, System.Globalization.DateTimeStyles.None, out result);
        }

        /// <summary>
        ///  验证字符是否为数字.
        /// </summary>
        public static bool IsDecimal(string s)
        {
            decimal result;
            return decimal.TryParse(s, out result);
        }

        public static bool IsPositiveInteger(string strNumber)
        {
            int number;
            // The leading sign int.TryParse allows lets "+5" pass, while "0" and any negative
            // value return false.
            if (int.TryParse(strNumber, out number) && number > 0)
            {
                // if it is a positive integer, return true
                return true;
            }
            return false;
        }

        /// <summary>
        ///  验证字符是否为数字.
        /// </summary>
        public static bool IsSingle(string s)
        {
            float result;
            return float.TryParse(s, out result);
        }

        /// <summary>
        /// 验证字符[s]是否为空 null或""
        /// </summary>
        /// <returns></returns>
        public static bool IsEmptyString(string s)
        {
            // Whitespace is not treated as empty, so " " returns false.
            return s == null || s.Length == 0;
        }

        /// <summary>
        ///  验证字符是否为整
        /// </summary>
        public static bool IsInt(string s)
        {
            int result;
            return int.TryParse(s, out result);
        }
    }
}
