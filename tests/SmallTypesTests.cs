/*
 * Checks small library types through their public behaviour: static right checks in
 * RightManagement, the argument guard extension methods, the SingleInstance holder, and the
 * equality and constructor wiring of lock, combo and command item types. RightManagement and
 * SingleInstance<T> keep static state, so each test sets what it needs, and the rights test puts
 * IsAdministrator back to false at its end.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanraLix.CommonLibrary;
using LanraLix.CommonLibrary.Algorithms;
using LanraLix.CommonLibrary.OACommonEnum;
using LanraLix.CommonLibrary.Right;
using Xunit;

namespace LanraLix.Tests
{
    public class SmallTypesTests
    {
        [Fact]
        public void RightsFollowAdministratorAndRevenueCenters()
        {
            RightManagement.IsAdministrator = false;
            // Rights are keyed by revenue center id; the asserts show a path such as
            // Reservation/Edit is matched by its part after the first slash, the same part
            // GetRightName returns.
            RightManagement.RevenueCenterRights = new Dictionary<long, List<string>>
            {
                { 1, new List<string> { "Edit" } },
                { 2, new List<string> { "View" } }
            };
            Assert.True(RightManagement.CheckRight("Reservation/Edit", 1));
            Assert.False(RightManagement.CheckRight("Reservation/Edit", 2));
            // Center 3 has no entry, so a right there is refused.
            Assert.False(RightManagement.CheckRight("Edit", 3));
            // With center 0 a right passes when some center holds it: View is listed only under
            // center 2, Delete under none.
            Assert.True(RightManagement.CheckRight("View", 0));
            Assert.False(RightManagement.CheckRight("Delete", 0));
            // An empty right name passes even for a center that lacks Edit.
            Assert.True(RightManagement.CheckRight("", 2));
            Assert.Equal("Edit/Own", RightManagement.GetRightName("Reservation/Edit/Own"));
            Assert.Equal("Edit", RightManagement.GetRightName("Edit"));

            RightManagement.IsAdministrator = true;
            // As administrator the same kind of check that fails otherwise passes, even for an
            // unknown center.
            Assert.True(RightManagement.CheckRight("Delete", 3));
            // Reset because the flag is static and would carry into other tests in the same run.
            RightManagement.IsAdministrator = false;
        }

        [Fact]
        public void ArgumentChecks()
        {
            // GetAssertObject returns the value unless the predicate holds for it, and then throws
            // with the given text as the exact message.
            Assert.Equal("ok", "ok".GetAssertObject(s => s.Length == 0, "empty"));
            Assert.Equal("empty", Assert.Throws<ArgumentException>(() => "".GetAssertObject(s => s.Length == 0, "empty")).Message);

            // Both bounds are inclusive: 1 and 10 pass, 11 throws.
            Range<long> range = new Range<long> { Min = 1, Max = 10 };
            Assert.Equal(1L, 1L.GetAssertValue(range, "x"));
            Assert.Equal(10L, 10L.GetAssertValue(range, "x"));
            Assert.Throws<ArgumentException>(() => 11L.GetAssertValue(range, "x"));
            // NaN fails even against the widest double range, since every comparison with NaN is
            // false.
            Assert.Throws<ArgumentException>(() => double.NaN.GetAssertValue(new Range<double> { Min = double.MinValue, Max = double.MaxValue }, "x"));
            Assert.Equal(2.5m, 2.5m.GetAssertValue(new Range<decimal> { Min = 2.5m, Max = 3m }, "x"));
            Assert.Throws<ArgumentException>(() => DateTime.MinValue.GetAssertValue(new Range<DateTime> { Min = DateTime.Today, Max = DateTime.MaxValue }, "x"));

            // The single-value overload rejects a value equal to the given one; the message is the
            // value, then ;invalid value, then the name with no space between.
            Assert.Equal(5, 5.GetAssertValue(0, "zero"));
            Assert.Equal("0;invalid valuezero", Assert.Throws<ArgumentException>(() => 0.GetAssertValue(0, "zero")).Message);
            // The sequence overload rejects any listed value, and a null sequence rejects nothing.
            Assert.Throws<ArgumentException>(() => 3.GetAssertValue(new[] { 1, 3 }, "odd"));
            Assert.Equal(3, 3.GetAssertValue((IEnumerable<int>)null, "none"));

            // Whitespace counts as a valid string; only null and empty throw.
            Assert.Equal(" ", " ".GetAssertString("name"));
            Assert.Throws<ArgumentException>(() => ((string)null).GetAssertString("name"));
            Assert.Throws<ArgumentException>(() => "".GetAssertString("name"));
        }

        /// <summary>
        /// Has a parameterless constructor, unlike Registered; the test relies on Load creating a
        /// default instance for Plain while Registered must be registered first.
        /// </summary>
        public class Plain
        {
        }

        public class Registered
        {
            public Registered(int id)
            {
                Id = id;
            }

            public int Id { get; private set; }
        }

        [Fact]
        public void SingleInstanceCreatesOneInstance()
        {
            // Holds only while no other test touches SingleInstance<Plain>, since the holder is
            // static.
            Assert.False(SingleInstance<Plain>.HasDefaultInstance);
            SingleInstance<Plain>.Load();
            Assert.Same(SingleInstance<Plain>.DefaultInstance, SingleInstance<Plain>.Instance);

            // Nothing is registered yet and Registered has no parameterless constructor, so
            // Instance throws.
            Assert.Throws<ArgumentException>(() => SingleInstance<Registered>.Instance);
            Registered first = SingleInstance<Registered>.RegisterInstanceOnce(() => new Registered(1));
            // A second registration returns the first instance rather than the newly built one.
            Assert.Same(first, SingleInstance<Registered>.RegisterInstanceOnce(() => new Registered(2)));
            Assert.Same(first, SingleInstance<Registered>.Instance);
            Assert.True(SingleInstance<Registered>.HasRegisteredInstance);
        }

        [Fact]
        public void SmallTypes()
        {
            // LockIDInfo compares by both inventory type and id; changing either one makes values
            // unequal.
            InventoryType room = (InventoryType)1;
            Assert.Equal(new LockIDInfo(room, 7), new LockIDInfo(room, 7));
            Assert.NotEqual(new LockIDInfo(room, 7), new LockIDInfo((InventoryType)2, 7));
            Assert.NotEqual(new LockIDInfo(room, 7), new LockIDInfo(room, 8));
            Assert.False(new LockIDInfo(room, 7).Equals(null));

            // ToString gives the display text, and a null string value stays null.
            Assert.Equal("Oslo", new ComboItem(5, "Oslo").ToString());
            Assert.Null(new ComboItem((string)null, "Empty").Value);

            Image image = new Bitmap(1, 1);
            // With these arguments MustSelect is true and the other three flags false, while the
            // image, states and place come back as passed.
            ReservationCommandItem reservation = new ReservationCommandItem(1, "b", "c", "t", image, "cat", "Right", null,
                (ReservationStates)3, (DealObjects)1);
            Assert.True(reservation.MustSelect);
            Assert.False(reservation.AllowMultiple || reservation.ShowInOptions || reservation.ForDrillDown);
            Assert.Same(image, reservation.BigImage);
            Assert.Equal((ReservationStates)3, reservation.States);
            ManagementCommandItem management = new ManagementCommandItem(2, "c", "t", image, "Right", null, (CommandPlace)1);
            Assert.Same(image, management.BigImage);
            Assert.Equal((CommandPlace)1, management.Place);
        }
    }
}
