/*
 * Tests ServerStore's callback API against a SQLite store in a fresh temporary folder: adding,
 * reading by type and by time window, updating, deleting by ID and by type, and per-user
 * visibility across a close and reopen. Every call goes through Call, which blocks until the
 * callback fires and fails the test on an error. CurentUser.userid, set before the calls, decides
 * whose rows each call sees.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Core;
using Core.Common;
using Core.DataIO;
using Xunit;

namespace Security.Tests
{
    [Collection("Core")]
    public class CoreStoreTests
    {
        public class Ware
        {
            public string Name;
            public decimal Price;
        }

        private static void Start(string dir)
        {
            Config.init(new TestPlatform(dir), new SQLiteConnection(), null);
        }

        /// <summary>
        /// The callback completes the task with the data, or with null when the error flag is set.
        /// A callback that never comes fails the test after 10 seconds, and a null result fails the
        /// NotNull check.
        /// </summary>
        private static StoreData Call(Action<ServerStore.StoreDelegate> call)
        {
            var done = new TaskCompletionSource<StoreData>();
            call((error, data) => done.SetResult(error ? null : data));
            Assert.True(done.Task.Wait(10000), "no callback");
            Assert.NotNull(done.Task.Result);
            return done.Task.Result;
        }

        /// <summary>
        /// Returns the ID of the first item that the store hands back for the added data.
        /// </summary>
        private static long Add(object data, StoreType type) => Call(cb => ServerStore.addData(cb, data, type))[0].ID;

        private static StoreData Get(params StoreType[] types) => Call(cb => ServerStore.getData(cb, types.ToList()));

        [Fact]
        public void AddReadUpdateDelete()
        {
            string dir = Path.Combine(Path.GetTempPath(), "core-store-" + Guid.NewGuid().ToString("N"));
            Start(dir);
            CurentUser.userid = "u1";
            long check = Add(new Ware { Name = "check", Price = 1.5m }, StoreType.POSTerminalCheck);
            long ware = Add(new Ware { Name = "milk", Price = 20.25m }, StoreType.POSTerminalWares);
            Assert.NotEqual(check, ware);

            StoreData checks = Get(StoreType.POSTerminalCheck);
            Assert.Equal(check, Assert.Single(checks).ID);
            // Indexing an item by typeof(Ware) gives the stored object back, and its decimal price
            // must survive the round trip.
            Assert.Equal(1.5m, ((Ware)checks[0][typeof(Ware)]).Price);
            Assert.Equal(2, Get(StoreType.POSTerminalCheck, StoreType.POSTerminalWares).Count);
            var both = new List<StoreType> { StoreType.POSTerminalCheck, StoreType.POSTerminalWares };
            Assert.Equal(2, Call(cb => ServerStore.getData(cb, both, DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1))).Count);
            // A window from two days ago to one day ago holds none of the rows just added, so
            // getData must filter on the stored time.
            Assert.Empty(Call(cb => ServerStore.getData(cb, both, DateTime.Now.AddDays(-2), DateTime.Now.AddDays(-1))));

            // as a document's Item: no date, no user
            var item = new StoreItem { ID = ware, RDT = default(DateTime), RTYPE = StoreType.TaxServiceCheckRow, data = new Ware { Name = "milk", Price = 22m }, user = null };
            Assert.Equal(ware, Call(cb => ServerStore.updData(cb, item))[0].ID);
            // The update must have kept the row under POSTerminalWares, even though the item
            // carried another RTYPE.
            Ware updated = (Ware)Assert.Single(Get(StoreType.POSTerminalWares))[typeof(Ware)];
            Assert.Equal(22m, updated.Price);

            Call(cb => ServerStore.delData(cb, ware));
            Assert.Empty(Get(StoreType.POSTerminalWares));
            Add(new Ware { Name = "second" }, StoreType.POSTerminalCheck);
            Call(cb => ServerStore.delData(cb, StoreType.POSTerminalCheck));
            Assert.Empty(Get(StoreType.POSTerminalCheck));
            LocalStore.db.Close();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void OtherUserInvisibleAndReopen()
        {
            string dir = Path.Combine(Path.GetTempPath(), "core-store-" + Guid.NewGuid().ToString("N"));
            Start(dir);
            CurentUser.userid = "u1";
            // The row is added under POSTerminalZForm but read below under POSTerminalZFORM, so
            // the final asserts pass only if both names map to the same stored type.
            long id = Add(new Ware { Name = "bread", Price = 12m }, StoreType.POSTerminalZForm);
            CurentUser.userid = "u2";
            Assert.Empty(Get(StoreType.POSTerminalZFORM));
            // This delete by type runs as u2, yet the reopened store still gives u1 its row, so
            // the delete touched only the current user's rows.
            Call(cb => ServerStore.delData(cb, StoreType.POSTerminalZFORM));

            LocalStore.db.Close();
            Start(dir);
            CurentUser.userid = "u1";
            StoreData data = Get(StoreType.POSTerminalZFORM);
            Assert.Equal(id, Assert.Single(data).ID);
            Assert.Equal("bread", ((Ware)data[0][typeof(Ware)]).Name);
            LocalStore.db.Close();
            Directory.Delete(dir, true);
        }
    }
}
