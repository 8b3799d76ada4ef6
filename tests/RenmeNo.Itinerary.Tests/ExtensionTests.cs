/*
 * Checks the DataTable conversions by round trips. A list of Segment becomes a table and then a
 * list again. A Fare table gets a column added by hand before it is read back, which shows ToList
 * filling a non-public setter and passing over a get-only property. A last test covers
 * ToNonNullableString on null and non-null input.
 */
using System;
using System.Collections.Generic;
using System.Data;
using RenmeNo.Itinerary.Plugin.Common;
using Xunit;

namespace RenmeNo.Itinerary.Tests
{
    public class ExtensionTests
    {
        public class Segment
        {
            public string Carrier { get; set; }
            public int? Seats { get; set; }
            public DateTime Departure { get; set; }
        }

        public class Fare
        {
            public string Carrier { get; set; }
            internal int Seats { get; set; }
            public string Route => Carrier + "/" + Seats;
        }

        static readonly DateTime Departure = new DateTime(2026, 12, 14, 9, 30, 0);

        /// <summary>
        /// The second segment is null in both nullable properties, so the tests see how nulls cross
        /// into the table and back.
        /// </summary>
        static List<Segment> Segments()
        {
            return new List<Segment>
            {
                new Segment { Carrier = "RN", Seats = 2, Departure = Departure },
                new Segment { Carrier = null, Seats = null, Departure = Departure.AddDays(1) }
            };
        }

        [Fact]
        public void ToDataTable_MakesAColumnPerPropertyAndARowPerItem()
        {
            DataTable table = Segments().ToDataTable();

            Assert.Equal(new[] { "Carrier", "Seats", "Departure" },
                new[] { table.Columns[0].ColumnName, table.Columns[1].ColumnName, table.Columns[2].ColumnName });
            Assert.Equal(typeof(string), table.Columns["Carrier"].DataType);
            // Seats is int?, yet its column is typed int, because a DataColumn cannot hold
            // Nullable types. A null value is stored as DBNull instead, as row 1 shows.
            Assert.Equal(typeof(int), table.Columns["Seats"].DataType);
            Assert.Equal(typeof(DateTime), table.Columns["Departure"].DataType);
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("RN", table.Rows[0]["Carrier"]);
            Assert.Equal(2, table.Rows[0]["Seats"]);
            Assert.Equal(Departure, table.Rows[0]["Departure"]);
            Assert.Equal(DBNull.Value, table.Rows[1]["Carrier"]);
            Assert.Equal(DBNull.Value, table.Rows[1]["Seats"]);
        }

        [Fact]
        public void ToList_ReadsTheTableBackWithDBNullAsNull()
        {
            List<Segment> segments = Segments().ToDataTable().ToList<Segment>();

            Assert.Equal(2, segments.Count);
            Assert.Equal("RN", segments[0].Carrier);
            Assert.Equal(2, segments[0].Seats);
            Assert.Equal(Departure, segments[0].Departure);
            Assert.Null(segments[1].Carrier);
            Assert.Null(segments[1].Seats);
            Assert.Equal(Departure.AddDays(1), segments[1].Departure);
        }

        [Fact]
        public void ToList_SkipsGetOnlyPropertiesAndSetsNonPublicOnes()
        {
            DataTable table = new List<Fare> { new Fare { Carrier = "RN" } }.ToDataTable();
            // ToDataTable made no column for the internal Seats, since adding a second column with
            // that name would throw. The column is therefore added and filled by hand.
            table.Columns.Add("Seats", typeof(int));
            table.Rows[0]["Seats"] = 3;

            Fare fare = table.ToList<Fare>()[0];

            Assert.Equal("RN", fare.Carrier);
            Assert.Equal(3, fare.Seats);
            // Route is computed from both settable properties: "RN" + "/" + 3 gives "RN/3", so
            // this passes only if both were set.
            Assert.Equal("RN/3", fare.Route);
        }

        [Fact]
        public void ToNonNullableString_GivesEmptyForNullAndTheStringOtherwise()
        {
            Assert.Equal(string.Empty, ((string)null).ToNonNullableString());
            Assert.Equal("RN", "RN".ToNonNullableString());
        }
    }
}
