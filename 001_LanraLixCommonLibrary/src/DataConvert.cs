/*
 * Converts values between plain .NET types and the forms used for database parameters and SQL
 * text. The ToString overloads join arrays into delimited lists. The To* readers turn DBNull into
 * zero, false or a default date. The From* writers turn an "empty" value (zero, Guid.Empty, a date
 * on or before 1900-01-01, or a null or empty string) into DBNull.Value. The Cure* methods map the
 * same kind of empty values to a plain null. Every member is static and shares no state.
 */
using System;
using System.Text;

namespace LanraLix.CommonLibrary
{
    /// <summary>
    /// SQL数据转换
    /// </summary>
    public class DataConvert
    {
        /// <summary>
        /// 数组转换成以逗号分隔的字符串
        /// </summary>
        /// <param name="ids">ID数组</param>
        /// <returns>以逗号分隔的字符串</returns>
        public static string ToString(long[] ids)
        {
            StringBuilder sb = new StringBuilder();
            if (ids != null)
            {
                foreach (long id in ids)
                {
                    sb.Append(id).Append(",");
                }
            }
            // Each id was appended with a trailing comma, so one character is dropped: {1,2,3}
            // builds "1,2,3," and returns "1,2,3". A null or empty array leaves the builder empty
            // and returns "".
            if (sb.Length > 0)
            {
                sb.Length -= 1;
            }
            return sb.ToString();
        }

        public static string ToString(string[] ids)
        {
            StringBuilder sb = new StringBuilder();
            if (ids != null)
            {
                foreach (string id in ids)
                {
                    // Each item is wrapped in single quotes with any inner quote doubled, as SQL
                    // string literals need: {"a", "O'B"} gives "'a','O''B'". A null item formats
                    // as an empty pair of quotes.
                    sb.AppendFormat("'{0}',", id == null ? null : id.Replace("'", "''"));
                }
            }
            if (sb.Length > 0)
            {
                sb.Length -= 1;
            }
            return sb.ToString();
        }

        /// <summary>
        /// 将一个object[]转换为string，其中每个元素之间以指定的分隔符分开
        /// </summary>
        /// <param name="values"></param>
        /// <param name="delimiter">分隔符</param>
        /// <returns></returns>
        public static string ToString(object[] values, char delimiter)
        {
            // An empty array returns early because the Substring below always removes one trailing
            // delimiter. For example, {1, "x"} with ';' builds "1;x;" and returns "1;x".
            if (values.Length == 0) return string.Empty;
            StringBuilder sb = new StringBuilder();
            foreach (object obj in values)
            {
                sb.AppendFormat("{0}{1}", obj, delimiter);
            }

            string result = sb.ToString();
            return result.Substring(0, result.Length - 1);
        }

        public static long ToLong(object data)
        {
            if (Convert.IsDBNull(data))
                return 0;
            else
                return Convert.ToInt64(data);
        }

        /// <summary>
        /// Zero stands for "no id" and is written as DBNull, so a DBNull read back through ToLong
        /// yields zero again.
        /// </summary>
        public static object FromLong(long id)
        {
            if (id == 0)
                return DBNull.Value;
            else
                return id;
        }

        public static int ToInt(object data)
        {
            if (Convert.IsDBNull(data))
                return 0;
            else
                return Convert.ToInt32(data);
        }

        public static float ToSingle(object data)
        {
            if (Convert.IsDBNull(data))
                return 0;
            else
                return Convert.ToSingle(data);
        }

        public static decimal ToDecimal(object data)
        {
            if (Convert.IsDBNull(data))
                return 0;
            else
                return Convert.ToDecimal(data);
        }

        /// <summary>
        /// 根据传入参数的值
        /// </summary>
        /// <param name="data"></param>
        /// <returns>当data不为Bool类型的值（如DBNull）时，返回false</returns>
        public static bool ToBool(object data)
        {
            if (Convert.IsDBNull(data))
                return false;
            else
                return Convert.ToBoolean(data);
        }

        public static DateTime ToDate(object data)
        {
            return ToDate(data, DateTime.MinValue);
        }

        public static DateTime ToDate(object data, DateTime defaultDate)
        {
            if (Convert.IsDBNull(data) || data == null)
            {
                return defaultDate;
            }
            else
            {
                // This is a direct unbox, so data must already be a boxed DateTime. A string or
                // any other type throws InvalidCastException rather than being parsed.
                return (DateTime)data;
            }
        }

        #region Report
        public static object GetDefaultValue(Type type)
        {
            TypeCode typeCode = Type.GetTypeCode(type);

            // String gives "", DateTime gives today rather than MinValue, and Object gives null.
            // Any other type code falls to ChangeType(0, type), which yields zero for numeric
            // types and false for Boolean.
            switch (typeCode)
            {
                case TypeCode.String:
                    return string.Empty;
                case TypeCode.DateTime:
                    return DateTime.Today;
                case TypeCode.Object:
                    return null;
                default:
                    return Convert.ChangeType(0, type);
            }
        }

        #endregion

        public static object FromDate(DateTime date)
        {
            DateTime defaultDate = new DateTime(1900, 1, 1);
            // Any date on or before 1900-01-01, including the DateTime.MinValue that ToDate
            // returns for DBNull, is treated as unset and written as DBNull.
            if (date <= defaultDate)
            {
                return DBNull.Value;
            }
            else
                return date;
        }

        public static object FromString(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return DBNull.Value;
            }
            return s;
        }

        public static object FromGuid(Guid g)
        {
            if (g == Guid.Empty)
            {
                return DBNull.Value;
            }
            return g;
        }

        public static object CureID(long id)
        {
            if (id == 0)
            {
                // Unlike FromLong, this returns a plain null rather than DBNull.Value.
                return null;
            }
            else
            {
                return id;
            }
        }

        public static object CureDate(DateTime date)
        {
            DateTime defaultDate = new DateTime(1900, 1, 1);
            if (date <= defaultDate)
            {
                return null;
            }
            else
            {
                return date;
            }
        }

        public static object CureString(string s)
        {
            if (s == null || s.Length == 0)
            {
                return null;
            }
            else
            {
                return s;
            }
        }

        public static object CureInt(int i)
        {
            if (i == 0)
            {
                return null;
            }
            else
            {
                return i;
            }
        }

        /// <summary>
        /// 将参数date中的日期和time中的时间组合成新的DateTime类型时间
        /// </summary>
        /// <param name="date">日期</param>
        /// <param name="time">时间</param>
        /// <returns></returns>
        public static DateTime CombineDateTime(DateTime date, DateTime time)
        {
            // Only whole seconds are kept, so milliseconds from either argument are lost, and the
            // result's Kind is Unspecified whatever the inputs were.
            return new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second);
        }
    }
}
