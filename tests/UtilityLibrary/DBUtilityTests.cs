using System;
using System.Data;
using cyviRix.Framework.Context;
using cyviRix.Prm.BusinessObject;
using cyviRix.Prm.Client.UtilityLibrary;
using Neo.Core;
using Xunit;

namespace cyviRix.Tests.UtilityLibrary
{
    /// <summary>
    /// Database lookups and fallback values of DBUtility.
    /// </summary>
    [Collection("Database")]
    public class DBUtilityTests
    {
        [Fact]
        public void AlreadyExistsLooksInTheDatabaseAndSkipsTheGivenRecord()
        {
            string type = "Test" + Guid.NewGuid().ToString("N");
            // The row is written through a second context, so the checking context can only find
            // it in the database.
            using (ObjectContext writer = DBContext.FromSettings().GetObjectContext("UtilityLibraryTests"))
            using (ObjectContext context = DBContext.FromSettings().GetObjectContext("UtilityLibraryTests"))
            {
                ListAppServerFactory factory = new ListAppServerFactory(context);
                // The context is marked loaded while holding no such row. A hit must therefore
                // come from the database, and the context stays marked loaded.
                context.MarkAsLoaded(typeof(ListAppServer));
                ListAppServer row = new ListAppServerFactory(writer).CreateObject();
                row.Type = type;
                writer.SaveChanges();
                Guid uid = (Guid)((object[])row.PrimaryKeyValues)[0];

                Assert.True(DBUtility.AlreadyExists(context, "cyviRix.Prm.BusinessObject.ListAppServer", "Type", type));
                Assert.True(context.IsLoaded(factory.EntityMap));
                // The given uid is excluded, so the row's own uid finds no duplicate, while any
                // other uid does.
                Assert.False(DBUtility.AlreadyExists(context, typeof(ListAppServerFactory), "Type", type, uid));
                Assert.True(DBUtility.AlreadyExists(context, typeof(ListAppServerFactory), "Type", type, Guid.NewGuid()));
                // Both the full class name and the short one are accepted.
                Assert.False(DBUtility.AlreadyExists(context, "ListAppServer", "Type", type + "x"));

                row.Delete();
                writer.SaveChanges();
            }
        }

        [Fact]
        public void RowValuesAndDatesFallBackForMissingValues()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Count", typeof(int));
            DataRow row = table.Rows.Add(DBNull.Value, 3);
            // A DBNull value and a missing column both return the fallback.
            Assert.Equal("none", DBUtility.GetRowValue(row, "Name", "none"));
            Assert.Equal(3, DBUtility.GetRowValue(row, "Count", 0));
            Assert.Equal(-1, DBUtility.GetRowValue(row, "Missing", -1));

            using (ObjectContext context = DBContext.FromSettings().GetObjectContext("UtilityLibraryTests"))
            {
                ListAppServerFactory factory = new ListAppServerFactory(context);
                ListAppServer early = factory.CreateObject(), late = factory.CreateObject(), never = factory.CreateObject();
                early.LastConnectedDate = new DateTime(2020, 1, 1);
                late.LastConnectedDate = new DateTime(2021, 1, 1);
                Assert.Equal(-1, Uty.CompareDates(early, late, "LastConnectedDate", true));
                // With true, an unset date compares lower than any date. With false, it compares
                // higher.
                Assert.Equal(1, Uty.CompareDates(early, never, "LastConnectedDate", true));
                Assert.Equal(-1, Uty.CompareDates(early, never, "LastConnectedDate", false));
            }
        }
    }
}
