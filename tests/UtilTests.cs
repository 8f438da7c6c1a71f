/*
 * Tests Util's reflection-based copying between objects and DataTable rows, its object, text and
 * collection helpers, and DataConvert's database value conversions. GuestTable has one column per
 * Guest member plus a Self column that holds whole objects. Guest mixes a field, auto properties,
 * a nullable int, an XmlIgnore field and a computed read-only property, so each copy rule shows in
 * the asserts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Xml.Serialization;
using LanraLix.CommonLibrary;
using Xunit;

namespace LanraLix.Tests
{
    public class UtilTests
    {
        /// <summary>
        /// Note carries XmlIgnore, and the asserts show the fill and copy helpers skip it; Twice
        /// has only a getter, so it can be written to a row but not set back.
        /// </summary>
        public class Guest
        {
            public string Name;
            public int Nights { get; set; }
            public string Code { get; set; }
            public int? Rooms { get; set; }
            [XmlIgnore]
            public string Note;
            public int Twice { get { return Nights * 2; } }
        }

        private static DataTable GuestTable()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Nights", typeof(int));
            // Typed object so a Guid can be stored here for the conversion test.
            table.Columns.Add("Code", typeof(object));
            table.Columns.Add("Rooms", typeof(int));
            table.Columns.Add("Note", typeof(string));
            table.Columns.Add("Twice", typeof(int));
            // Receives whole Guest references from the WithObject methods.
            table.Columns.Add("Self", typeof(object));
            return table;
        }

        [Fact]
        public void ObjectsFillDataTablesAndRowsFillObjects()
        {
            Guest ann = new Guest { Name = "Ann", Nights = 2, Code = "A", Note = "hidden", Rooms = 1 };
            DataTable table = GuestTable();
            // Rows follow input order; Twice is computed from Nights, so 2 gives 4, and Note stays
            // DBNull.
            Util.FillDataTable(table, new[] { ann, new Guest { Name = "Bob", Nights = 1 } });
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("Ann", table.Rows[0]["Name"]);
            Assert.Equal(4, table.Rows[0]["Twice"]);
            Assert.Equal(DBNull.Value, table.Rows[0]["Note"]);

            // Reading back, the nullable Rooms gives 1 for the first guest and null for the
            // second, whose Rooms was never set.
            List<Guest> guests = Util.FillArray<Guest>(table);
            Assert.Equal(new[] { "Ann", "Bob" }, guests.ConvertAll(g => g.Name));
            Assert.Equal(2, guests[0].Nights);
            Assert.Equal(1, guests[0].Rooms);
            Assert.Null(guests[1].Rooms);
            Assert.Null(guests[0].Note);
            Assert.Equal("Bob", ((Guest)Util.FillObject(table.Rows[1], typeof(Guest))).Name);
            Assert.Equal(2, Util.FillArray(table, typeof(Guest)).Length);

            // Adds a third row whose Self cell holds the same object, not a copy.
            Util.FillDataTableWithObjects(table, new[] { ann }, "Self");
            Assert.Same(ann, table.Rows[2]["Self"]);
            DataRow row = table.NewRow();
            // The row is not attached to the table; it is filled from the object's members, and
            // then the object itself goes into the named column.
            Util.FillDataRow(row, ann);
            Assert.Equal(2, row["Nights"]);
            Util.FillDataRowWithObject(row, ann, "Self");
            Assert.Same(ann, row["Self"]);
        }

        [Fact]
        public void NullCellsGetDefaultsAndGuidsBecomeText()
        {
            DataTable table = GuestTable();
            Guid code = Guid.NewGuid();
            // Later columns stay empty, so Name and Nights are DBNull while Code holds a Guid.
            table.Rows.Add(DBNull.Value, DBNull.Value, code);
            Guest guest = Util.FillArray<Guest>(table)[0];
            // A DBNull string comes back as empty, not null, and a DBNull int as 0; the Guid
            // reaches the string property as its text form.
            Assert.Equal("", guest.Name);
            Assert.Equal(0, guest.Nights);
            Assert.Equal(code.ToString(), guest.Code);
        }

        [Fact]
        public void FillErrorsAndEmptyResults()
        {
            DataTable table = GuestTable();
            // On an empty table the Type overload returns null while the generic one returns an
            // empty list.
            Assert.Null(Util.FillArray(table, typeof(Guest)));
            Assert.Empty(Util.FillArray<Guest>(table));
            Assert.Throws<ArgumentNullException>(() => Util.FillArray(null, typeof(Guest)));
            // A null object list adds no rows and doesn't throw.
            Util.FillDataTable(table, null);
            Assert.Empty(table.Rows);
            // The missing column is reported even when there are no objects to write.
            Exception wrong = Assert.Throws<Exception>(() => Util.FillDataTableWithObjects(table, new Guest[0], "Missing"));
            Assert.Equal("Could not FillDataRowWithObject because there is no Missing column", wrong.Message);
            Exception none = Assert.Throws<Exception>(() => Util.FillDataRowWithObject(table.NewRow(), null, "Self"));
            Assert.Equal("Could not FillDataRowWithObject because one of the parameters is null", none.Message);
        }

        [Fact]
        public void ObjectAndTextHelpers()
        {
            Guest ann = new Guest { Name = "Ann", Nights = 3, Note = "dropped" };
            // ObjectTranslate builds a new Guest with the same values except Note, which XmlIgnore
            // drops; input of another type gives null.
            Guest copy = Util.ObjectTranslate<Guest>(ann);
            Assert.NotSame(ann, copy);
            Assert.Equal("Ann", copy.Name);
            Assert.Equal(3, copy.Nights);
            Assert.Null(copy.Note);
            Assert.Null(Util.ObjectTranslate<Guest>("not a guest"));

            // Serializes to XML with the class name as root element.
            string xml = Util.TranslateXMLText(ann);
            Assert.StartsWith("<Guest", xml);
            Assert.Contains("<Name>Ann</Name>", xml);

            // All but the last four digits become X, so 16 digits give twelve X then 3456; a
            // four-digit input comes back unchanged.
            Assert.Equal("XXXXXXXXXXXX3456", Util.GetCardMaskNumber("1234567890123456"));
            Assert.Equal("1234", Util.GetCardMaskNumber("1234"));
            // Trailing zeros and a bare decimal point are dropped: 12.500 gives 12.5 and 3.000
            // gives 3.
            Assert.Equal("12.5", Util.RemoveDecimalZero(12.500m));
            Assert.Equal("3", Util.RemoveDecimalZero(3.000m));
            Assert.Equal("7", Util.RemoveDecimalZero(7m));

            Image image = Util.ConvertIcon(SystemIcons.Error);
            Assert.Equal(SystemIcons.Error.Size, image.Size);

            List<int> list = new List<int> { 1, 2, 3 };
            BindingList<int> bound = Util.ConvertFromList(list);
            Assert.Equal(list, bound);
            Assert.Equal(list, Util.ConvertFromBindingList(bound));
        }

        [Fact]
        public void DatabaseValues()
        {
            // Numbers join with commas; strings are single-quoted with inner quotes doubled, and
            // null becomes an empty quoted string; the object overload joins with the given
            // separator and no quoting.
            Assert.Equal("1,2,3", DataConvert.ToString(new long[] { 1, 2, 3 }));
            Assert.Equal("", DataConvert.ToString((long[])null));
            Assert.Equal("'O''Neil','',''", DataConvert.ToString(new[] { "O'Neil", "", null }));
            Assert.Equal("a;1", DataConvert.ToString(new object[] { "a", 1 }, ';'));
            Assert.Equal("", DataConvert.ToString(new object[0], ';'));

            // DBNull reads as zero or false; a null date gives MinValue, a DBNull date gives the
            // supplied default, and a date as text throws InvalidCastException instead of being
            // parsed.
            Assert.Equal(0, DataConvert.ToLong(DBNull.Value));
            Assert.Equal(5, DataConvert.ToLong(5));
            Assert.Equal(0, DataConvert.ToInt(DBNull.Value));
            Assert.Equal(0f, DataConvert.ToSingle(DBNull.Value));
            Assert.Equal(1.5m, DataConvert.ToDecimal("1.5"));
            Assert.False(DataConvert.ToBool(DBNull.Value));
            Assert.Equal(DateTime.MinValue, DataConvert.ToDate(null));
            Assert.Equal(new DateTime(2020, 1, 1), DataConvert.ToDate(DBNull.Value, new DateTime(2020, 1, 1)));
            Assert.Throws<InvalidCastException>(() => DataConvert.ToDate("2020-01-01"));

            // From methods turn empty values such as 0, an empty string, Guid.Empty and a minimum
            // date into DBNull for writing, and Cure methods turn them into null; other values
            // pass through, as the next day after that date does.
            Assert.Equal(DBNull.Value, DataConvert.FromLong(0));
            Assert.Equal(7L, DataConvert.FromLong(7));
            Assert.Equal(DBNull.Value, DataConvert.FromDate(new DateTime(1900, 1, 1)));
            Assert.Equal(new DateTime(1900, 1, 2), DataConvert.FromDate(new DateTime(1900, 1, 2)));
            Assert.Equal(DBNull.Value, DataConvert.FromString(""));
            Assert.Equal(DBNull.Value, DataConvert.FromGuid(Guid.Empty));
            Assert.Null(DataConvert.CureID(0));
            Assert.Null(DataConvert.CureDate(DateTime.MinValue));
            Assert.Null(DataConvert.CureString(""));
            Assert.Null(DataConvert.CureInt(0));
            Assert.Equal(3, DataConvert.CureInt(3));

            // Defaults are an empty string, today for DateTime, null for Guid, false for bool and
            // zero for decimal.
            Assert.Equal("", DataConvert.GetDefaultValue(typeof(string)));
            Assert.Equal(DateTime.Today, DataConvert.GetDefaultValue(typeof(DateTime)));
            Assert.Null(DataConvert.GetDefaultValue(typeof(Guid)));
            Assert.Equal(false, DataConvert.GetDefaultValue(typeof(bool)));
            Assert.Equal(0m, DataConvert.GetDefaultValue(typeof(decimal)));

            // Takes the date from the first argument and the time of day from the second, dropping
            // the 500 milliseconds: 23:00 on that day plus 07:08:09.500 gives 07:08:09.
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9),
                DataConvert.CombineDateTime(new DateTime(2024, 5, 6, 23, 0, 0), new DateTime(1999, 1, 1, 7, 8, 9, 500)));
        }
    }
}
