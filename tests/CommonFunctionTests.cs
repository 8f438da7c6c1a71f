/*
 * Exercises CommonFunction's static helpers and DataValidity's string checks with xUnit. The tests
 * cover duration codes made of a unit letter and a count, week-day names, the central-times XML
 * round trip and filtering of operation times, input and credit-card checks, DataTable copies,
 * date helpers, the event log and message boxes. The class is in the "UI" collection, so it never
 * runs alongside the other dialog tests, since several calls open modal boxes. Dialogs.Answer
 * closes those boxes and returns their captions. xUnit builds a new instance for each test, so the
 * constructor sets the caption source, ShareData.ProductName, before every test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LanraLix.CommonLibrary;
using LanraLix.CommonLibrary.OACommonEnum;
using Xunit;

namespace LanraLix.Tests
{
    [Collection("UI")]
    public class CommonFunctionTests
    {
        /// <summary>
        /// A fixed time keeps the results independent of the clock; February 2024 has 29 days,
        /// which the month test relies on.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 2, 10, 8, 0, 0);

        public CommonFunctionTests()
        {
            ShareData.ProductName = "LanraLix Tests";
        }

        [Fact]
        public void DurationCodesGiveReturnTimesMinutesAndLabels()
        {
            Assert.Equal(Start.AddHours(2), CommonFunction.GetReturnTime(Start, "H2"));
            Assert.Equal(150, CommonFunction.TotalMinutes("M150"));
            Assert.Equal("3 Day(s)", CommonFunction.GetDurationDay("D3"));
            Assert.Equal("W2", CommonFunction.GetDurationString(2, DurationType.Week));
            Assert.Equal("M1", CommonFunction.GetDurationString(Start, Start.AddSeconds(90)));
            Assert.Equal("D1", CommonFunction.GetMaxDuration(new List<string> { "H20", "D1", "M600" }));
        }

        [Fact]
        public void EachUnitLetterHasItsOwnScaleAndUnknownLettersAddNothing()
        {
            // W2 adds 14 days, and an unknown letter leaves Start unchanged. H1.5 counts as 120
            // minutes, two whole hours, not 90. D2 is 2 × 1440 = 2880 and W1 is 7 × 1440 = 10080.
            // Unknown letters and null give an empty label, a negative count comes back with the
            // letter M whatever the unit, and an empty list gives an empty string.
            Assert.Equal(Start.AddMinutes(30), CommonFunction.GetReturnTime(Start, "M30"));
            Assert.Equal(Start.AddDays(3), CommonFunction.GetReturnTime(Start, "D3"));
            Assert.Equal(Start.AddDays(14), CommonFunction.GetReturnTime(Start, "W2"));
            Assert.Equal(Start, CommonFunction.GetReturnTime(Start, "X5"));
            Assert.Equal(120, CommonFunction.TotalMinutes("H1.5"));
            Assert.Equal(2880, CommonFunction.TotalMinutes("D2"));
            Assert.Equal(10080, CommonFunction.TotalMinutes("W1"));
            Assert.Equal(0, CommonFunction.TotalMinutes("X5"));
            Assert.Equal("1 Week(s)", CommonFunction.GetDurationDay("W1"));
            Assert.Equal("5 Minute(s)", CommonFunction.GetDurationDay("M5"));
            Assert.Equal("2 Hour(s)", CommonFunction.GetDurationDay("H2"));
            Assert.Equal("", CommonFunction.GetDurationDay("X2"));
            Assert.Equal("", CommonFunction.GetDurationDay(null));
            Assert.Equal("M5", CommonFunction.GetDurationString(5, DurationType.Minute));
            Assert.Equal("H5", CommonFunction.GetDurationString(5, DurationType.Hour));
            Assert.Equal("D5", CommonFunction.GetDurationString(5, DurationType.Day));
            Assert.Equal("M-5", CommonFunction.GetDurationString(-5, DurationType.Day));
            Assert.Equal("", CommonFunction.GetMaxDuration(new List<string>()));
        }

        [Fact]
        public void WeekDaysFollowDayOfWeek()
        {
            // The numbers follow System.DayOfWeek, from Sunday as 0 to Saturday as 6; 7 lies
            // outside that range and gives an empty string.
            Assert.Equal("Sunday", CommonFunction.GetWeekDay((int)DayOfWeek.Sunday));
            Assert.Equal("Wednesday", CommonFunction.GetWeekDay(3));
            Assert.Equal("Saturday", CommonFunction.GetWeekDay(6));
            Assert.Equal("", CommonFunction.GetWeekDay(7));
        }

        [Fact]
        public void CentralTimesRoundTripAndFilterOperationTimes()
        {
            // The XML string of two times reads back as the same two times. DBNull and an empty
            // CentralTimes element both read as null, not as an empty array, and an empty array
            // writes as an empty string.
            DateTime[] times = { Start, Start.AddHours(4) };
            Assert.Equal(times, CommonFunction.GetCentralTimes(CommonFunction.GetCentralTimesString(times)));
            Assert.Null(CommonFunction.GetCentralTimes(DBNull.Value));
            Assert.Null(CommonFunction.GetCentralTimes("<Additions><CentralTimes /></Additions>"));
            Assert.Equal("", CommonFunction.GetCentralTimesString(new DateTime[0]));

            // Without central times the very same list object comes back. With 08:00 on 10
            // February as the central time, 08:00 on the next day is kept and 09:00 is dropped.
            List<DateTime> operations = new List<DateTime> { Start.AddDays(1), Start.AddDays(1).AddHours(1) };
            Assert.Same(operations, CommonFunction.FilterOperationTimeByCentralTime(operations, new List<DateTime>(), Start));
            Assert.Equal(new[] { Start.AddDays(1) },
                CommonFunction.FilterOperationTimeByCentralTime(operations, new List<DateTime> { Start }, Start));

            // No match: the start time is the fallback slot, and the user is told.
            List<DateTime> result = null;
            // The lambda stores the result in a variable because Answer returns only the captions
            // of the boxes it closed.
            List<string> boxes = Dialogs.Answer(() => result = CommonFunction.FilterOperationTimeByCentralTime(
                operations, new List<DateTime> { Start.AddMinutes(5) }, Start));
            Assert.Equal(new[] { Start }, result);
            Assert.Single(boxes);
        }

        [Fact]
        public void InputChecks()
        {
            // A decimal point fails the integer check, and an empty or partly numeric string fails
            // ValidFieldType. 2023-02-29 fails because 2023 is not a leap year, the second IsDate
            // overload takes an explicit format, 0 is not a positive integer, and 3000000000 is
            // above Int32.MaxValue, 2147483647.
            Assert.True(CommonFunction.ReturnInt("42"));
            Assert.False(CommonFunction.ReturnInt("4.2"));
            Assert.True(CommonFunction.ValidFieldType("12.5"));
            Assert.False(CommonFunction.ValidFieldType(""));
            Assert.False(CommonFunction.ValidFieldType("12a"));
            Assert.True(CommonFunction.IsValidEmail("alice.smith@example.com"));
            Assert.False(CommonFunction.IsValidEmail("alice@"));
            Assert.True(DataValidity.IsTime("13:45"));
            Assert.False(DataValidity.IsTime("25:00"));
            Assert.True(DataValidity.IsDate("2024-02-29"));
            Assert.False(DataValidity.IsDate("2023-02-29"));
            Assert.True(DataValidity.IsDate("29 Feb 2024", "dd MMM yyyy"));
            Assert.True(DataValidity.IsDecimal("1.5"));
            Assert.False(DataValidity.IsPositiveInteger("0"));
            Assert.True(DataValidity.IsPositiveInteger("7"));
            Assert.True(DataValidity.IsSingle("2.5"));
            Assert.True(DataValidity.IsEmptyString(""));
            Assert.False(DataValidity.IsInt("3000000000"));
        }

        [Fact]
        public void CreditCardExpiryRejectsTheCurrentMonthAndTellsTheUser()
        {
            // The inputs come from today's date: the year as two digits and the month without a
            // leading zero. January of next year passes, while the current month is refused with
            // exactly one message box.
            DateTime today = DateTime.Today;
            string year = (today.Year % 100).ToString("00");
            Assert.True(CommonFunction.IsValidCreditCardExpirationDate(((today.Year + 1) % 100).ToString("00"), "1"));
            bool valid = true;
            Assert.Single(Dialogs.Answer(() => valid = CommonFunction.IsValidCreditCardExpirationDate(year, today.Month.ToString())));
            Assert.False(valid);
        }

        private static DataTable Table(params string[] columns)
        {
            // Builds an empty table whose named columns all hold strings.
            DataTable table = new DataTable();
            foreach (string column in columns)
                table.Columns.Add(column);
            return table;
        }

        [Fact]
        public void DataTableCopiesTakeTheSharedColumns()
        {
            DataTable source = Table("Name", "City");
            source.Rows.Add("Ann", "Oslo");
            DataTable destination = Table("Name", "Phone");
            destination.Rows.Add("Old", "1");

            // Only the columns both tables have are copied, so the source's City is lost and Phone
            // is DBNull in the appended row. The destination's existing row stays first.
            CommonFunction.CopyDataTable(source, destination);
            Assert.Equal(2, destination.Rows.Count);
            Assert.Equal("Ann", destination.Rows[1]["Name"]);
            Assert.Equal(DBNull.Value, destination.Rows[1]["Phone"]);

            // The ref form replaces the destination's rows.
            Assert.True(CommonFunction.CopyDataTable(ref source, ref destination));
            Assert.Equal("Ann", Assert.Single(destination.Rows.Cast<DataRow>())["Name"]);

            // InsertRow appends the row's values, giving two rows again. A null source table or a
            // null row throws ArgumentNullException.
            CommonFunction.InsertRow(destination, source.Rows[0]);
            Assert.Equal(2, destination.Rows.Count);
            Assert.Throws<ArgumentNullException>(() => CommonFunction.CopyDataTable(null, destination));
            Assert.Throws<ArgumentNullException>(() => CommonFunction.InsertRow(destination, null));
        }

        [Fact]
        public void DateHelpers()
        {
            // February 2024 ends on the 29th. Of the two equal earliest dates, the first index, 1,
            // is returned, and the latest date is at index 2. A null array gives -1 for both. The
            // end of a day is one second before the next midnight, 23:59:59.
            Assert.Equal(new DateTime(2024, 2, 1), CommonFunction.GetFirstDayOfMonth(Start));
            Assert.Equal(new DateTime(2024, 2, 29), CommonFunction.GetLastDayOfMonth(Start));
            DateTime[] dates = { Start, Start.AddDays(-1), Start.AddDays(1), Start.AddDays(-1) };
            Assert.Equal(1, CommonFunction.GetEarlyDateIndex(dates));
            Assert.Equal(2, CommonFunction.GetLatestDateIndex(dates));
            Assert.Equal(-1, CommonFunction.GetEarlyDateIndex(null));
            Assert.Equal(-1, CommonFunction.GetLatestDateIndex(null));
            Assert.Equal(Start.Date, CommonFunction.GetStartOfDay(Start));
            Assert.Equal(Start.Date.AddDays(1).AddSeconds(-1), CommonFunction.GetEndOfDay(Start));
        }

        [Fact]
        public void WriteEventLogWritesToTheFirstLog()
        {
            string folder = Path.Combine(Path.GetTempPath(), "lanralix-eventlog-" + Guid.NewGuid().ToString("N"));
            // On Mono, setting MONO_EVENTLOG_TYPE to "local:" and a folder keeps event logs as
            // files in that folder, so no system log is touched. The source is registered to
            // LanraLixLog before the write.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + folder);
            EventLog.CreateEventSource("LanraLixTests", "LanraLixLog");

            CommonFunction.WriteEventLog("LanraLixTests", "Import finished");

            using (EventLog log = new EventLog("LanraLixLog"))
            {
                // The newest entry is the last one in Entries.
                EventLogEntry entry = log.Entries[log.Entries.Count - 1];
                Assert.Equal("Import finished", entry.Message);
                Assert.Equal("LanraLixTests", entry.Source);
            }
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ShowMessageUsesTheProductNameAndReturnsTheAnswer()
        {
            // The one-argument form shows one box captioned with ShareData.ProductName. With
            // YesNo, whichever button the box is answered with is returned.
            Assert.Equal(new[] { "LanraLix Tests" }, Dialogs.Answer(() => CommonFunction.ShowMessage("Saved")));
            DialogResult answer = DialogResult.None;
            Dialogs.Answer(() => answer = CommonFunction.ShowMessage("Delete?", MessageBoxButtons.YesNo), DialogResult.Yes);
            Assert.Equal(DialogResult.Yes, answer);
        }
    }
}
