using System;
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Forms;
using System.Xml;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.IO;
using System.Collections.Generic;
using System.Data;
using LanraLix.CommonLibrary.OACommonEnum;
using System.Linq;

namespace LanraLix.CommonLibrary
{
    /// <summary>
    /// 通用函数。
    /// </summary>
    public class CommonFunction
    {
		#region Common utility functions

        /// <summary>
        /// Displays a message box with the specified message text and application name.
        /// </summary>
        /// <param name="message">The message text string.</param>
		public static void ShowMessage(string message)
		{
			MessageBox.Show(message, ShareData.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

        /// <summary>
        /// Displays a message box with the specified message text, application name and with different types of buttons depending on the messageboxButtons parameter.
        /// </summary>
        /// <param name="message">The message text string.</param>
        /// <param name="buttons">One of the MessageBoxButtons values. Default value is MessageBoxButton.OK.</param>
        public static DialogResult ShowMessage(string message, MessageBoxButtons buttons)
        {
            return MessageBox.Show(message, ShareData.ProductName, buttons, MessageBoxIcon.Question);
        }

		/// <summary>
		/// Judges whether the string parameter is a int.
		/// </summary>
		/// <param name="strIn"> The string need to be judged.</param>
		/// <returns>return true is string parameter is an int or return false;</returns>
		public static bool ReturnInt(string strIn) 
		{
			
			bool ret = true;
			try 
			{
				int.Parse(strIn);
				ret =true;
			}
			catch(Exception)
			{
				ret=false;
			}
			return ret;
		
		}

        /// <summary>
        /// Judge whether the input text is valid int or float
        /// </summary>
        /// <param name="sIn">The input text</param>
        /// <returns>return true if input text is valid, else return false</returns>
        public static bool ValidFieldType(string sIn)
        {
            {

                char[] strTxtValue = sIn.ToCharArray();
                string[] strValue = new string[strTxtValue.Length];
                for (int intCount = 0; intCount < strTxtValue.Length; intCount++)
                {
                    // The pattern is tested one character at a time, so each character must be a
                    // digit or a dot; the number of dots is checked below.
                    if (Regex.IsMatch(strTxtValue[intCount].ToString(), @"^([0-9])|(\.)"))
                    {
                        strValue[intCount] = "1";
                    }
                    else
                    {
                        strValue[intCount] = "0";
                    }
                }
                string strFinal = "";
                for (int intCount = 0; intCount < strValue.Length; intCount++)
                {
                    strFinal += strValue[intCount];
                }
                // The mask holds "1" for every accepted character, so any "0" means a rejected
                // character. A number also needs a digit and at most one dot.
                return strFinal.IndexOf("0") == -1 && sIn.Trim('.').Length > 0 && sIn.IndexOf('.') == sIn.LastIndexOf('.');

            }
        }


        /// <summary>
        /// Judgment mailbox is legal
        /// </summary>
        /// <param name="email">Email account.</param>
        /// <returns></returns>
        public static bool IsValidEmail(string email)
        {
            bool ret = Regex.IsMatch(email, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
            return ret;
        }

        /// <summary>
        /// 年份和月份是否有效
        /// </summary>
        /// <param name="strYear"></param>
        /// <param name="strMonth"></param>
        /// <returns></returns>
        public static bool IsValidCreditCardExpirationDate(string strYear, string strMonth)
        {
            int intYear = 0;
            // The year is expected as two digits and is prefixed with "20", so "27" becomes 2027.
            // An unparsable year or month leaves 0, which fails the check below.
            int.TryParse(string.Format("20{0}", strYear), out intYear);
            int intMonth = 0;
            int.TryParse(strMonth, out intMonth);

            // The current month itself counts as expired: with today in March 2025, year "25" and
            // month "3" are rejected, while month "4" is accepted.
            if (intYear < DateTime.Today.Year || (intYear == DateTime.Today.Year && intMonth <= DateTime.Today.Month))
            {
                ShowMessage(Strings.IrregularExpirationDate);
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// 归还时间
        /// </summary>
        /// <param name="startTime">预约时间</param>
        /// <param name="duration">预约时长</param>
        /// <returns></returns>
        public static DateTime GetReturnTime(DateTime startTime, string duration)
        {
            // The duration code is one unit letter followed by an amount, for example "H2" or
            // "W1". A code shorter than one character throws here.
            string durationType = duration.Substring(0, 1);
            double amount = Convert.ToDouble(duration.Substring(1));
            DateTime returnTime = startTime;

            // An unknown unit letter leaves the start time unchanged, so the result equals
            // startTime.
            switch (durationType)
            {
                case "M":
                    returnTime = startTime.AddMinutes(amount);
                    break;
                case "H":
                    returnTime = startTime.AddHours(amount);
                    break;
                case "D":
                    returnTime = startTime.AddDays(amount);
                    break;
                case "W":
                    returnTime = startTime.AddDays(amount * 7);
                    break;
            }

            return returnTime;
        }

        /// <summary>
        /// 时长总共有多少分钟
        /// </summary>
        /// <param name="duration"></param>
        /// <returns></returns>
        public static long TotalMinutes(string duration) 
        {
            // This uses the same code format as GetReturnTime. An unknown unit letter gives 0
            // minutes.
            string durationType = duration.Substring(0, 1);
            double amount = Convert.ToDouble(duration.Substring(1));
            long minutes = 0;

            switch (durationType)
            {
                case "M":
                    minutes = Convert.ToInt64(amount);
                    break;
                case "H":
                    // Convert.ToInt64 rounds the amount before it is scaled, so "H1.5" gives 120
                    // minutes rather than 90.
                    minutes = Convert.ToInt64(amount) * 60;
                    break;
                case "D":
                    minutes = Convert.ToInt64(amount) * 1440;
                    break;
                case "W":
                    minutes = Convert.ToInt64(amount) * 10080;
                    break;
            }

            return minutes;
        }

        public static string GetDurationDay(string durday)
        {
            if (string.IsNullOrEmpty(durday))
            {
                return string.Empty;
            }

            string result;

            // The number part is shown exactly as stored; only the unit letter is replaced by the
            // localized label. Example: "D3" gives "3" plus a space plus the day label.
            switch (durday.Substring(0, 1))
            {
                case "D":
                    result = durday.Substring(1, durday.Length - 1) + " " + Strings.L_Duration_D;
                    break;
                case "W":
                    result = durday.Substring(1, durday.Length - 1) + " " + Strings.L_Duration_W;
                    break;
                case "M":
                    result = durday.Substring(1, durday.Length - 1) + " " + Strings.L_Duration_M;
                    break;
                case "H":
                    result = durday.Substring(1, durday.Length - 1) + " " + Strings.L_Duration_H;
                    break;
                default:
                    result = string.Empty;
                    break;
            }

            return result;
        }

        /// <summary>
        /// 根据参数生成时长的代码
        /// </summary>
        /// <param name="durationAmount">时长</param>
        /// <param name="durationType">时长单位</param>
        /// <returns></returns>
        public static string GetDurationString(int durationAmount, DurationType durationType)
        {
            string result = string.Empty;

            // A zero or negative amount is always coded in minutes, whatever unit was asked for;
            // for example -5 gives "M-5".
            if (durationAmount > 0)
            {
                switch (durationType)
                {
                    case DurationType.Minute:
                        result = "M";
                        break;
                    case DurationType.Hour:
                        result = "H";
                        break;
                    case DurationType.Day:
                        result = "D";
                        break;
                    case DurationType.Week:
                        result = "W";
                        break;
                    default:
                        break;
                }
            }
            else
            {
                result = "M";
            }

            // An amount above zero with an unmapped unit gives a bare number with no unit letter,
            // which the parsers above would misread.
            return result + durationAmount;
        }

        public static string GetDurationString(DateTime startTime, DateTime returnDate)
        {
            // The span is cut to whole minutes, so a 90-second span gives "M1". A return date
            // before the start gives a negative code.
            return GetDurationString((int)returnDate.Subtract(startTime).TotalMinutes, DurationType.Minute);
        }

        /// <summary>
        /// 转换星期
        /// </summary>
        /// <param name="day">星期在日历中的索引</param>
        /// <returns>具体星期</returns>
        public static string GetWeekDay(int day)
        {
            // The index follows DayOfWeek, where 0 is Sunday. Any value outside 0 to 6 gives an
            // empty string.
            switch (day)
            {
                case 0:
                    return Strings.L_WeekDay_0;
                case 1:
                    return Strings.L_WeekDay_1;
                case 2:
                    return Strings.L_WeekDay_2;
                case 3:
                    return Strings.L_WeekDay_3;
                case 4:
                    return Strings.L_WeekDay_4;
                case 5:
                    return Strings.L_WeekDay_5;
                case 6:
                    return Strings.L_WeekDay_6;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        ///  Writes an event log entry and allows you to specify which sources it contains.
        /// </summary>
        /// <param name="sSource">The source by which the application is registered on the specified computer.</param>
        /// <param name="sMessage">The string to write to the event log.</param>
        public static void WriteEventLog(string sSource, string sMessage)
        {
            EventLog[] CurrentEventLogs = EventLog.GetEventLogs();
            if (CurrentEventLogs.Length > 0)
            {
                // The entry always goes to the first log returned by the system, and the given
                // source is attached to it. Write failures are only echoed to the console.
                EventLog myLog = CurrentEventLogs[0];

                myLog.Source = sSource;
                try
                {
                    myLog.WriteEntry(sMessage);

                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                finally
                {
                    myLog.Close();
                }
            }
        }

        /// <summary>
        /// Copies the matched data that exist in source data table(dtSource) to the destination data table(dtDest).
        /// </summary>
        /// <param name="dtSource">Source data table One of DataTable type.</param>
        /// <param name="dtDest">Destination data table One of DataTable type.</param>
        public static void CopyDataTable(DataTable dtSource, DataTable dtDest)
        {
            if (dtDest == null)
            {
                throw new ArgumentNullException("dtDest", "dtDest argument should not be null");
            }
            if (dtSource == null)
            {
                throw new ArgumentNullException("dtSource", "dtSource argument should not be null");
            }

            StringCollection strCols = new StringCollection();

            // Only columns present in both tables are copied; other destination columns keep their
            // defaults in each new row.
            foreach (DataColumn col in dtDest.Columns)
            {
                if (dtSource.Columns.Contains(col.ColumnName))
                {
                    strCols.Add(col.ColumnName);
                }
            }

            // BeginLoadData suspends notifications and constraints while rows are added; they are
            // checked again at EndLoadData.
            dtDest.BeginLoadData();
            foreach (DataRow originRow in dtSource.Rows)
            {
                DataRow newRow = dtDest.NewRow();
                foreach (string col in strCols)
                {
                    newRow[col] = originRow[col];
                }
                dtDest.Rows.Add(newRow);
            }
            dtDest.EndLoadData();
        }

        /// <summary>
        /// Insert the matched data that exist in source data row(dr) into the destination data table(dt).
        /// </summary>
        /// <param name="dt">Destination data table One of DataTable type.</param>
        /// <param name="dr">Source data row One of DataRow type.</param>
        public static void InsertRow(DataTable dt, DataRow dr)
        {
            if (dt == null)
            {
                throw new ArgumentNullException("dt", "dt argument should not be null");
            }
            if (dr == null)
            {
                throw new ArgumentNullException("dr", "dr argument should not be null");
            }

            DataTable sourceTable = dr.Table;
            // A row not attached to any table has no column list to match on, so nothing is
            // inserted.
            if (sourceTable == null)
            {
                return;
            }

            StringCollection strCols = new StringCollection();
            foreach (DataColumn col in sourceTable.Columns)
            {
                if (dt.Columns.Contains(col.ColumnName))
                {
                    strCols.Add(col.ColumnName);
                }
            }

            DataRow newRow = dt.NewRow();
            foreach (string col in strCols)
            {
                newRow[col] = dr[col];
            }

            dt.Rows.Add(newRow);

        }

        /// <summary>
        /// Copies the matched column data from datatable1 to datatable2.
        /// </summary>
        /// <param name="dtSource">Source data table One of DataTable type.</param>
        /// <param name="dtDest">Destination data table One of DataTable type.</param>
        public static bool CopyDataTable(ref DataTable dtSource, ref DataTable dtDest)
        {
            if (dtSource == null)
            {
                throw new ArgumentNullException("dtSource", "dtSource argument should not be null");
            }
            if (dtDest == null)
            {
                throw new ArgumentNullException("dtDest", "dtDest argument should not be null");
            }

            dtDest.BeginLoadData();
            // The destination rows are removed before the copy, so the call replaces its content
            // rather than appending to it.
            dtDest.Clear();

            StringCollection strCols = new StringCollection();
            string strColumnName = string.Empty;
            foreach (DataColumn col in dtSource.Columns)
            {
                strColumnName = col.ColumnName;
                if (dtDest.Columns.Contains(strColumnName))
                {
                    strCols.Add(strColumnName);
                }
            }

            try
            {
                foreach (DataRow originRow in dtSource.Rows)
                {
                    DataRow newRow = dtDest.NewRow();
                    foreach (string col in strCols)
                    {
                        newRow[col] = originRow[col];
                    }
                    dtDest.Rows.Add(newRow);
                }

                // A failure partway leaves the rows already added in place; false only reports
                // that the copy was incomplete.
                return true;
            }
            catch (Exception ex)
            {
                ExceptionManagement.Publish(ex);
                return false;
            }
            finally
            {
                // This runs on success and on failure, so load mode never stays switched on.
                dtDest.EndLoadData();
            }
        }

        /// <summary>
        /// 返回参数日期所在月份的第一天
        /// </summary>
        /// <param name="dt">日期</param>
        /// <returns>参数日期所在月份的第一天</returns>
        public static DateTime GetFirstDayOfMonth(DateTime dt)
        {
            DateTime firstDay = new DateTime(dt.Year, dt.Month, 1);
            return firstDay;
        }

        /// <summary>
        /// 获取参数日期所在月份的最后一天
        /// </summary>
        /// <param name="dt">日期</param>
        /// <returns>指定月份的最后一天</returns>
        public static DateTime GetLastDayOfMonth(DateTime dt)
        {
            // Moving to the first day of the next month and then back one day handles every month
            // length. For example, February 2024 gives the 29th.
            DateTime lastDay = GetFirstDayOfMonth(dt).AddMonths(1).AddDays(-1);
            return lastDay;
        }

        /// <summary>
        /// 获取参数日期中最早的一个并返回其索引
        /// </summary>
        /// <param name="dts"></param>
        /// <returns></returns>
        public static int GetEarlyDateIndex(DateTime[] dts)
        {
            if (dts == null)
            {
                return -1;
            }

            // An empty array still returns index 0, which is not a valid index. On ties, the first
            // of the equal dates is kept.
            int earlyIndex = 0;
            int length = dts.Length;
            for (int i = 1; i < length; i++)
            {
                if (dts[i] < dts[earlyIndex])
                {
                    earlyIndex = i;
                }
            }

            return earlyIndex;
        }

        /// <summary>
        /// 获取参数日期中最晚的一个并返回其索引
        /// </summary>
        /// <param name="dts"></param>
        /// <returns></returns>
        public static int GetLatestDateIndex(DateTime[] dts)
        {
            if (dts == null)
            {
                return -1;
            }
            // As above, an empty array returns 0, and on ties the first of the latest dates is
            // kept.
            int latestIndex = 0;
            int length = dts.Length;
            for (int i = 1; i < length; i++)
            {
                if (dts[i] > dts[latestIndex])
                {
                    latestIndex = i;
                }
            }

            return latestIndex;
        }

        #endregion

        #region CentralTime About Function

        public static DateTime[] GetCentralTimes(object additions)
        {
            if (Convert.IsDBNull(additions))
                return null;

            XmlDocument xmlDocument = new XmlDocument();
            // With the resolver set to null, external entities and DTDs in the stored XML are not
            // resolved.
            xmlDocument.XmlResolver = null;
            List<DateTime> list = new List<DateTime>();
            xmlDocument.LoadXml(additions.ToString());
            // Each Time node is parsed with the current culture. GetCentralTimesString also writes
            // with the current culture, so the round trip depends on both sides using the same
            // culture.
            list.AddRange(from XmlNode n in xmlDocument.SelectNodes("//CentralTimes/Time") select DateTime.Parse(n.InnerText));

            DateTime[] rs = list.ToArray();

            // No Time nodes is treated the same as DBNull: the caller gets null, not an empty
            // array.
            if (rs.Length == 0) return null;
            else return rs;
        }

        public static string GetCentralTimesString(DateTime[] centralTimes)
        {
            if (centralTimes == null || centralTimes.Length == 0) return string.Empty;

            StringBuilder sb = new StringBuilder();
            XmlWriter writer = XmlWriter.Create(sb);
            writer.WriteStartDocument();
            writer.WriteStartElement("Additions");
            writer.WriteStartElement("CentralTimes");
            foreach (DateTime time in centralTimes)
            {
                writer.WriteStartElement("Time");
                writer.WriteString(time.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Close();

            return sb.ToString();
        }

        public static List<DateTime> FilterOperationTimeByCentralTime(List<DateTime> operationTimeList, List<DateTime> centralTimes, DateTime startTime)
        {
            List<DateTime> resultTimeList = new List<DateTime>();
            if (centralTimes.Count > 0)
            {
                operationTimeList.ForEach(m =>
                {
                    // Only the time of day is compared; the date parts are ignored.
                    if (centralTimes.Exists(n => m.TimeOfDay == n.TimeOfDay))
                        resultTimeList.Add(m);
                });
            }
            else return operationTimeList;

            if (resultTimeList.Count == 0)
            {
                // When nothing matches, the start time is used as the single fallback slot and the
                // user is told.
                resultTimeList.Add(startTime);
                ShowMessage(Strings.HoldingControl_NoMatchedCenterTime);
            }

            return resultTimeList;
        }

        #endregion

        #region Duration About Function

        public static string GetMaxDuration(List<string> durationList)
        {
            if (durationList.Count == 0) return string.Empty;

            // Each code is turned into an end time from DateTime.MinValue so that different units
            // compare on one scale; for example "D1" is later than "H20".
            List<IDPair<DateTime, string>> durationIDPairList =
                durationList.ConvertAll(n =>
                    new IDPair<DateTime, string>() { ID = CommonFunction.GetReturnTime(DateTime.MinValue, n), Value = n }
                );

            // The list is sorted in descending order, so the first element is the longest
            // duration.
            durationIDPairList.Sort(
                (x, y) => y.ID.CompareTo(x.ID)
                );

            return durationIDPairList[0].Value;
        }

        /// <summary>
        /// 将一个时间点转换成该天的开始时间点（即0:00）
        /// </summary>
        /// <param name="datetime"></param>
        /// <returns></returns>
        public static DateTime GetStartOfDay(DateTime datetime)
        {
            return datetime.Date;
        }

        /// <summary>
        /// 将一个时间点转换成该天的结束时间点（即23:59:59）
        /// </summary>
        /// <param name="datetime"></param>
        /// <returns></returns>
        public static DateTime GetEndOfDay(DateTime datetime)
        {
            DateTime dateTg = datetime.Date;
            dateTg = dateTg.AddDays(1);
            // One second before the next midnight, so any fraction of that last second falls after
            // this value.
            return dateTg.Subtract(new TimeSpan(0, 0, 1));
        }
        #endregion
    }
}
