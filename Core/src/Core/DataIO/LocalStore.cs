/*
 * Keeps a per-device SQLite cache behind one shared static connection. It holds store items
 * (YTSTORE), handbook items, documents and their rows, stored documents, icon blobs, localized
 * info blobs and per-user login hashes. init must run first, because every other method uses db.
 * Most store-item and stored-document queries are scoped to Core.Common.CurentUser.userid, read at
 * call time. Nearly every method catches and logs its own exceptions and reports failure through
 * its return value: false, 0, -1, null or an empty collection. The list form of Get runs its query
 * on a background task and delivers the result on the main thread. The Sync methods either rebuild
 * YTSTORE rows from server data or move a user's rows to a new user id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.DataIO;
using Core;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Globalization;
using Core.Common;
using Core.ServerIO;



namespace Core.DataIO
{
    public static class LocalStore
    {
        /// <summary>
        /// Shared by every method in the class. It is assigned only when init receives a non-null
        /// connection, so init(null) reopens whatever connection is already held.
        /// </summary>
        public static SQLiteConnection db;

        /// <summary>
        /// Set to true again by Sync(callback) just before its callback runs.
        /// </summary>
        public static bool isSync = true;

        #region Embedded classes

        /// <summary>
        /// Row shape for the sync queries, which alias idData as id and DateStore as tiks; tiks
        /// holds DateTime ticks, as Sync turns it back with new DateTime(tiks).
        /// </summary>
        private class SyncReq
        {
            public long id { get; set; }

            public long tiks { get; set; }
        }
        private class SyncData
        {
            public List<long> added;
            public List<long> deleted;
            public List<long> updated;
        }

		#endregion

		#region Init, Drop, ReCreate
		/// <summary>
		/// Opens the database file named by the DBFile config value inside the app folder, then
		/// makes sure the cache tables exist.
		/// </summary>
		public static void init(SQLiteConnection con)
        {
            var filename = Config.PlatformInfo.PathCombine(Config.PlatformInfo.AppFolder, Config.Values["DBFile"].ToString());

            try
            {
				// A null con keeps the current db, which is how ReCreate reopens the same
				// connection object on a new file.
				if (con != null)
				{
					db = con;
				}

				db.Open( filename );

                // SQL tracing and timing are on only in debug mode.
                db.Trace = db.TimeExecution = Config.isDebugMode;
                // CreateTable leaves existing tables and their rows in place, so StoreItem,
                // Hashes, StoreDocument, the icon caches and Info keep their data between starts.
                db.CreateTable<StoreItem>();
                db.CreateTable<Hashes>();
                db.CreateTable<StoreDocument>();
                db.CreateTable<IconCache>();
                db.CreateTable<BNKIconCache>();
                // HandBookItem is dropped before it is created, so the handbook cache is empty
                // after every init and must be filled again.
                db.DropTable<HandBookItem>();
                db.CreateTable<HandBookItem>();
                db.CreateTable<Info>();
                // Document is rebuilt the same way, so cached documents do not outlive an init
                // either.
                db.DropTable<Document>();
                db.CreateTable<Document>();
            }
            catch
            (Exception e)
            {
                // Работаем без кэширования
                Config.Values["SyncLocalStore"] = false;
                // Any failure in the steps above lands here, including a null db when init(null)
                // is called before any connection was set.
                Logger.Write(LogLevel.ERROR, "Ошибка инициализации локальной базы данных");
                Logger.LogException("LocalStore.init", e);
            }
        }
		/// <summary>
		/// Пересоздать БД
		/// </summary>
		public static void ReCreate(Events.ModifyDelegate callback)
        {

            // Drop recreates only the StoreItem table. If that fails, the whole file is closed,
            // deleted and reinitialized. Either way, Sync then runs on the result.
            if (!Drop())
            {
                Logger.Write(LogLevel.ERROR, "база данных поврежденна попытка пересоздания");
                db.Close();
                string filename = Config.PlatformInfo.PathCombine(Config.PlatformInfo.AppFolder, Config.Values["DBFile"].ToString());
                // The path is rebuilt the same way init builds it, so the file deleted here is the
                // one init opens next.
                Config.PlatformInfo.FileDelete(filename);

                init(null);
            }
            Sync(callback);

        }

        #endregion
        #region Handbookitem

        /// <summary>
        /// Selects the rows whose HBID equals region and turns each one into T through
        /// HandBookItem.Load&lt;T&gt;.
        /// </summary>
        public static List<T> HBLoad<T>(StoreType region)
        {
            return db.Query<HandBookItem>("SELECT * FROM HANDBOOKITEM WHERE HBID = ?", region).Select(hb => hb.Load<T>()).Cast<T>().ToList();
        }

        public static void HBDelete(HandBookItem hbi)
        {
            try
            {
                db.Delete(hbi);
            }
            catch (Exception e)
            {
                Logger.LogException("LocalStore.init", e);
            }
        }

        /// <summary>
        /// Inserts or updates by id. Negative ids are returned as they are, with nothing written.
        /// The existence check decides between Update and Insert. The object written is a copy
        /// built with the + operator, and the copy's id after the write is copied back into hbi and
        /// returned. Any exception yields 0.
        /// </summary>
        public static int HBSave(HandBookItem hbi)
        {
            try
            {
                if (hbi.id < 0) { return hbi.id; }
                List<HandBookItem> l = db.Query<HandBookItem>("SELECT ID FROM HANDBOOKITEM WHERE ID = ? ", hbi.id);
                HandBookItem hbiNew = new HandBookItem() + hbi;
                if (l.Count > 0)
                {
                    db.Update(hbiNew);
                }
                else
                {
                    db.Insert(hbiNew);
                }
                hbi.id = hbiNew.id;
                return hbiNew.id;
            }
            catch (Exception e)
            {
                Logger.LogException("LocalStore.HBSave", e);
                return 0;
            }
        }

        #endregion

        #region Document
        /// <summary>
        /// Deletes the row matching doc; a failure is only logged.
        /// </summary>
        public static void DocumentDelete(Document doc)
        {
            try
            {
                db.Delete(doc);
            }
            catch (Exception e)
            {
                Logger.LogException("LocalStore.DocumentDelete", e);
            }
        }

        /// <summary>
        /// Follows the same insert-or-update flow as HBSave. Negative ids are skipped, a copy is
        /// written, its id is copied back into doc and returned, and 0 is returned on any
        /// exception.
        /// </summary>
        public static int DocumentSave(Document doc)
        {
            try
            {
                if (doc.id < 0) { return doc.id; }
                List<Document> l = db.Query<Document>("SELECT ID FROM DOCUMENT WHERE ID = ?", doc.id);
                Document docNew = new Document() + doc;
                if (l.Count > 0)
                {
                    db.Update(docNew);
                }
                else
                {
                    db.Insert(docNew);
                }
                doc.id = docNew.id;
                return docNew.id;
            }
            catch (Exception e)
            {
                Logger.LogException("LocalStore.DocumentSave", e);
                return 0;
            }
        }

        /// <summary>
        /// Returns documents matching the region, type and hb1 filters whose DATE lies in the day
        /// range from..to inclusive. Rows stay as Document when T is Document; otherwise each is
        /// converted with Load&lt;T&gt;.
        /// </summary>
        public static List<T> DocumentGet<T>(List<StoreType> region, List<int> type, List<HandBookItem> hb1, DateTime from, DateTime to)
        {
            // Moving to one day later turns the exclusive DATE < bound into an inclusive last day:
            // a to of day N becomes midnight of day N+1, so rows dated any time on day N pass.
            // Values near DateTime.MaxValue are left alone, because AddDays past it throws.
            if (to < DateTime.MaxValue.AddDays(-1))
            { to = to.AddDays(1); }            
            // GetFilter returns an empty string when region, type and hb1 are all null, so
            // "WHERE 1=1" is used then to keep the AND clauses below valid.
            string filter = GetFilter(region, type, hb1);
            if (filter.Length == 0) { filter = "WHERE 1=1"; }
            // Both bounds are written as invariant yyyy-MM-dd text, so the comparison with DATE is
            // a text comparison on that prefix.
            string sql = "SELECT * FROM DOCUMENT " + filter + " AND DATE >= '" + from.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "' AND DATE < '" + to.ToString("yyyy-MM-dd",CultureInfo.InvariantCulture) + "'";
            // The SQL built above has no ? placeholder, so no arguments are passed.
            List<Document> l = db.Query<Document>(sql);
            if (typeof(T).Equals(typeof(Document)))
            {
                return l.Cast<T>().ToList();
            }
            else
            {
                return l.Select(d => d.Load<T>()).Cast<T>().ToList(); 
            }           
        }
		/// <summary>
		/// Выдать дату регистрации документов по году и мнсяцу
		/// </summary>
		/// <param name="hb1">проект</param>
		public static List<DateTime> DocumentGetDateYM(List<StoreType> region, HandBookItem hb1, List<int> type)
        {
            // Groups by year and month. hb1 is passed along, but DocumentGetDate builds no
            // condition from it.
            return DocumentGetDate(region, type, hb1, "%Y%m");
        }

        /// <summary>
        /// Returns MAX(DATE) for each group formed by strftime(format, DATE), giving the latest
        /// document date in each period. Null or empty region and type lists add no condition.
        /// </summary>
        private static List<DateTime> DocumentGetDate(List<StoreType> region, List<int> type, HandBookItem hb1, string format)
        {
            string query = "SELECT MAX(DATE) FROM DOCUMENT WHERE 1=1 ";
            if (region != null && region.Count > 0)
            {
                query += " AND REGION IN (" + string.Join(",", region) + ")";
            }

            if (type != null && type.Count > 0)
            {
                query += " AND TYPE IN (" + string.Join(",", type) + ")";
            }

            // The strftime pattern is bound as the single ? parameter of the query.
            query += " GROUP BY strftime(?, DATE)";
            return db.Query<DateTime>(query, format);
        }

        /// <summary>
        /// Returns a two-element list: the earliest DATE, then the latest. If the table is empty,
        /// the values are DateTime.MinValue and DateTime.MaxValue. hb1 does not affect the queries.
        /// </summary>
        public static List<DateTime> DocumentGetMinMax(HandBookItem hb1)
        {
            List<Document> l_min = db.Query<Document>("SELECT * FROM DOCUMENT ORDER BY DATE LIMIT 1");
            List<Document> l_max = db.Query<Document>("SELECT * FROM DOCUMENT ORDER BY DATE DESC LIMIT 1");
            return new List<DateTime>()
            {
                l_min.Count > 0 ? l_min[0].date : DateTime.MinValue,
                l_max.Count > 0 ? l_max[0].date : DateTime.MaxValue
            };
        }

        /// <summary>
        /// Gives the same earliest and latest pair as DocumentGetMinMax, over the whole DOCUMENT
        /// table.
        /// </summary>
        public static List<DateTime> DocumentGetMinMaxAll()
        {
            List<Document> l_min = db.Query<Document>("SELECT * FROM DOCUMENT ORDER BY DATE LIMIT 1");
            List<Document> l_max = db.Query<Document>("SELECT * FROM DOCUMENT ORDER BY DATE DESC LIMIT 1");
            return new List<DateTime>()
            {
                l_min.Count > 0 ? l_min[0].date : DateTime.MinValue,
                l_max.Count > 0 ? l_max[0].date : DateTime.MaxValue
            };
        }

        /// <summary>
        /// For each year-month among the filtered documents, picks the row with the smallest ID and
        /// returns its DATE, so the list has one date per month that has documents. With all
        /// filters null, GetFilter adds no WHERE and every month is covered.
        /// </summary>
        public static List<DateTime> DocumentGetMonths(List<StoreType> region, List<int> type, List<HandBookItem> hb1)
        {
            return db.Query<Document>(
                       "SELECT * FROM DOCUMENT WHERE ID IN (SELECT MIN(ID) FROM DOCUMENT " + GetFilter(region, type, hb1) + " GROUP BY strftime('%Y%m', DATE))")
                     .Select(d => d.date)
                     .ToList();
        }

        /// <summary>
        /// Builds the WHERE clause shared by DocumentGet and DocumentGetMonths. It returns an empty
        /// string only when all three lists are null. Otherwise it starts with WHERE 1=1, so each
        /// filter can be appended as AND. A non-null but empty list produces an empty IN().
        /// </summary>
        private static string GetFilter(List<StoreType> region, List<int> type, List<HandBookItem> hb1)
        {
            if (region == null && type == null && hb1 == null)
            {
                return string.Empty;
            }
            string sql = "WHERE 1=1";

            if (region != null)
            {
                // Regions are written as their integer enum values.
                sql += " AND REGION IN(" + string.Join(",", region.Cast<int>()) + ")";
            }

            if (type != null)
            {
                sql += " AND TYPE IN(" + string.Join(",", type) + ")";
            }

            if (hb1 != null)
            {
                // 0 is always in the list, so documents whose HB1 is 0 match any project filter.
                // For example, items with ids 5 and 7 give AND HB1 IN(0,5,7).
                sql += " AND HB1 IN(0," + string.Join(",", hb1.Select(h => h.id)) + ")";
            }
            return sql;
        }

        #endregion

        #region DocumentRow

        /// <summary>
        /// Deletes the row matching the given row; a failure is only logged.
        /// </summary>
        public static void DocumentRowDelete(DocumentRow row)
        {
            try
            {
                db.Delete(row);
            }
            catch (Exception e)
            {
                Logger.LogException("LocalStore.DocumentRowDelete", e);
            }
        }
        
        /// <summary>
        /// Uses the insert-or-update flow of DocumentSave, but the written copy's id is only
        /// returned, not written back into row.
        /// </summary>
        public static int DocumentRowSave(DocumentRow row)
        {
            try
            {
                if (row.id < 0) { return row.id; }
                List<DocumentRow> l = db.Query<DocumentRow>("SELECT ID FROM DOCUMENTROW WHERE ID = ?", row.id );
                DocumentRow rowNew = new DocumentRow() + row;
                if (l.Count > 0)
                {
                    db.Update(rowNew);
                }
                else
                {
                    db.Insert(rowNew);
                }
                return rowNew.id;
            }
            catch (Exception e)
            {
                Logger.LogException("LocalStore.DocumentRowSave", e);
                return 0;
            }
        }

        /// <summary>
        /// Loads every row whose DID equals doc_id and converts each one with Load&lt;T&gt;.
        /// </summary>
        public static List<T> DocumentRowGet<T>(int doc_id)
        {
            return db.Query<DocumentRow>("SELECT * FROM DOCUMENTROW WHERE DID = ?", doc_id).Select(r => r.Load<T>()).Cast<T>().ToList();
        }

        #endregion

        #region Sync
        public static void ChangeUserId(string OldUser, string NewUser, Events.ModifyDelegate callback)
        {
            // With no change of user, the callback is still told true, so callers can rely on it
            // being invoked.
            if (OldUser == NewUser)
            {
                if (callback != null)
                    callback(true);
                return;
            }            
            string sql = "SELECT idData as id, DateStore as tiks FROM YTSTORE WHERE idData > 0 AND DateStore > 0 AND user = ?";
            // Only rows with a positive idData and a positive DateStore are moved to the new user;
            // each moved item is also sent to the server under its type. The callback is invoked
            // once all items have been moved.
            foreach (SyncReq item in db.Query<SyncReq>(sql, OldUser))
            {
                // Looks the item up by its idData key. Rows that cannot be read come back as an
                // empty StoreData and are skipped.
                StoreData sd = Get(item.id);
                if (!sd.isEmpty)
                {
                    StoreItem si = sd[0];
                    si.user = NewUser;
                    LocalStore.Update(si);
                    // The server call is given no completion callback, so its outcome is not
                    // observed here.
                    ServerStore.addData(null, si.data, si.RTYPE);
                }
            }
            if (callback != null)
                callback(true);
        }

        /// <summary>
        /// Makes sure the current user has a Hashes row, then collects the idData values and their
        /// DateStore times (as yyyyMMddhhmmss text) for that user's rows. callback is called with
        /// false without a null check, so it must be non-null.
        /// </summary>
        public static void Sync(Events.ModifyDelegate callback)
        {
            VerefyHash();
            string sql = "SELECT idData as id, DateStore as tiks FROM YTSTORE WHERE user = ?";
            List<SyncReq> req = db.Query<SyncReq>(sql, Core.Common.CurentUser.userid);
            List<long> idData = new List<long>();
            List<string> Tiks = new List<string>();


            foreach (SyncReq item in req)
            {
                // Rows with a non-positive id or a non-positive DateStore are skipped, as are the
                // three ids listed here.
                if (item.id != 10000L &&
                    item.id != 10001L &&
                    item.id != 10002L &&
                    item.tiks > 0 &&
                    item.id > 0)
                {
                    idData.Add(item.id);
                    Tiks.Add(new DateTime(item.tiks).ToString("yyyyMMddhhmmss"));
                }
            }
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("ids", idData);
            param.Add("tiks", Tiks);
            isSync = true;
            callback(false);
        }
        
        /// <summary>
        /// With null data, fetches the range from the server and re-enters with the result; a
        /// server error ends the sync silently. With data present, deletes the current user's
        /// YTSTORE rows of the given types inside the tick range, then inserts every received item.
        /// </summary>
        static public void Sync(  StoreData data, List<StoreType> types, DateTime dtFrom, DateTime dtTo)
        {
			if (data == null)
			{
				ServerStore.getData((error,storeData) => 
				{
					if (!error)
					{
						Sync(storeData, types, dtFrom, dtTo);
					}
				}, types, dtFrom, dtTo);
				return;
			}

            // An empty server result leaves the local rows untouched rather than deleting them.
            if(data.isEmpty ) return;

            // Starting the list with 0 keeps IN valid when types is empty. For example, types with
            // values 3 and 5 give (0,3,5).
            string dt = "(0";
			foreach (StoreType item in types)
			{
				dt += "," + ((int)item).ToString(CultureInfo.InvariantCulture);
			}
			dt += ")";

			string sql_del = "DELETE FROM YTSTORE WHERE Typ IN " + dt + " AND DateStore >= " + dtFrom.Ticks.ToString(CultureInfo.InvariantCulture) 
				+ " AND DateStore <= " + dtTo.Ticks.ToString(CultureInfo.InvariantCulture) 
				+ " AND user = ?";

			try
			{
				// The delete and the inserts share one try, so an insert that fails stops the
				// remaining inserts after the delete has already run.
				int cnt = db.Execute(sql_del, Core.Common.CurentUser.userid);
				Logger.Write(LogLevel.TRACE, "Удаленно:" + cnt.ToString(CultureInfo.InvariantCulture));
				foreach (StoreItem si in data)
				{
					db.Insert(si);
				}
			}
			catch (Exception e)
			{
				Logger.LogException("LocalStore.Sync", e);
			}
        }
		#endregion

		#region Work with StoreData

		/// <summary>
		/// The range runs from 100 years before to one year after SyncDate.SyncNow(), which in
		/// practice selects every stored date of that type.
		/// </summary>
		public static void Get( StoreType type, ServerStore.StoreDelegate success)
        {
            
            DateTime dtFrom = SyncDate.SyncNow().AddYears(-100);//отрицательные годы
            DateTime dtTo = SyncDate.SyncNow().AddYears(1);//несуществующие годы                       

            Get(new List<StoreType>{type}, dtFrom, dtTo, success);

        }
		/// <summary>
		/// Получить данные
		/// </summary>
		/// <param name="type">Тип документов</param>
		/// <param name="dtFrom">дата с</param>
		/// <param name="dtTo">дата по</param>
		/// <param name="success">Колбек</param>
		public static void Get( StoreType type, DateTime dtFrom, DateTime dtTo, ServerStore.StoreDelegate success)
		{

            // Wraps the single type in a list for the list overload.
            Get(new List<StoreType> {type}, dtFrom, dtTo, success);

        }
        /// <summary>
        /// Получить данные
        /// </summary>
        /// <param name="types">Тип документов</param>
        /// <param name="dtFrom">дата с</param>
        /// <param name="dtTo">дата по</param>
        /// <param name="success">Колбек</param>
        public static void Get(List<StoreType> types, DateTime dtFrom, DateTime dtTo, ServerStore.StoreDelegate success)
        {
            
			// Uses the same (0,...) type list as Sync, so an empty types list still yields valid
			// SQL.
			string dt = "(0";
			foreach (StoreType item in types)
			{
				dt += "," + ((int)item).ToString(CultureInfo.InvariantCulture);
			}
			dt += ")";

            // Dates are compared as tick counts in DateStore. The rows are ordered by type, then
            // newest first.
            string sql =
                "SELECT * FROM YTSTORE WHERE Typ IN "+ dt
                + " AND DateStore >= " + dtFrom.Ticks.ToString(CultureInfo.InvariantCulture)
                + " AND DateStore <= " + dtTo.Ticks.ToString(CultureInfo.InvariantCulture) 
				+ " AND user = ? "
				+ " ORDER BY Typ, DateStore DESC"
                ;
            // The user id is read on the calling thread, before the task starts, so the query
            // stays bound to the user current at the time of the call.
            string userid = Core.Common.CurentUser.userid;

              
            Task.Factory.StartNew(() => {
                try
                {
                    StoreData ret = new StoreData();
                    // Opens the database file on the shared connection again inside the task,
                    // before querying.
                    db.Open(Config.PlatformInfo.PathCombine(Config.PlatformInfo.AppFolder, Config.Values["DBFile"].ToString()));
                    ret.AddRange(db.Query<StoreItem>(sql, userid));
                    Config.PlatformInfo.InvokeOnMainThread(() =>
                    {
                        // The callback always gets false as its error flag here. When the query
                        // throws, the exception is only logged and success is never called.
                        success(false, ret);
                    }, false);
                }
                catch (Exception e)
                {
                    Logger.LogException("LocalStore.Get", e);
                }
            });
            
        }

		/// <summary>
		/// Looks a row up by primary key. A one-item StoreData comes back only when the row exists
		/// and its data is non-null. Otherwise, or on any failure, an empty StoreData comes back,
		/// never null.
		/// </summary>
		public static StoreData Get( long idData)
        {
            try
            {
                StoreItem si = db.Get<StoreItem>(idData);
                if (si != null && si.data != null) { return new StoreData() { si }; }
            }
            catch (Exception e)
            {
                Logger.LogException("LocalStore.Get", e);
            }

            return new StoreData();
        }

        /// <summary>
        /// Writes data back by its primary key; returns false on any exception.
        /// </summary>
        public static bool Update( StoreItem data)
        {

            try
            {
                db.Update(data);
            }
            catch (Exception e)
            {
                Logger.LogException("LocalStore.Update", e);
                return false;
            }

            return true;

        }

        /// <summary>
        /// Changes the Typ of the current user's rows with this idData; returns false on any
        /// exception.
        /// </summary>
        public static bool Update(long idData, StoreType typ)
        {

            try
            {
                string sql =
                    "UPDATE YTSTORE "
                    + "SET Typ = ? "
                    + "WHERE user = ? AND idData = ?";
                db.Execute(sql, (int)typ, Core.Common.CurentUser.userid, idData);
            }
            catch (Exception e)
            {
                Logger.LogException("LocalStore.Update", e);
                return false;
            }

            return true;

        }

        /// <summary>
        /// Deletes by the ID column, limited to the current user's rows.
        /// </summary>
        public static bool Delete( long id)
        {

            try
            {
                string sql =
                "DELETE FROM YTSTORE "
                + "WHERE ID = ?  AND user = ?"
                ;

                db.Execute(sql, id, Core.Common.CurentUser.userid);
            }
            catch (Exception e)
            {
                Logger.LogException("LocalStore.Delete", e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes the row matching data; returns false on any exception.
        /// </summary>
        public static bool Delete( StoreItem data)
        {

            try
            {
                db.Delete(data);
            }
            catch (Exception e)
            {
                Logger.LogException("LocalStore.Delete", e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes every row of the given type for the current user.
        /// </summary>
        public static bool Delete(StoreType typ)
        {

            try
            {
                string sql = "DELETE FROM YTSTORE WHERE Typ = ? AND user = ?";
                db.Execute(sql, (int)typ, Core.Common.CurentUser.userid);
            }
            catch (Exception e)
            {
                Logger.LogException("LocalStore.Delete", e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Inserts data as a new row; returns false on any exception.
        /// </summary>
        public static bool Insert( StoreItem data)
        {

            try
            {
                
                db.Insert(data);

            }
            catch (Exception e)
            {
                Logger.LogException("LocalStore.Insert", e);
                return false;
            }

            return true;

        }


        /// <summary>
        /// Clears only the store items by dropping and recreating their table. False tells ReCreate
        /// to rebuild the whole file.
        /// </summary>
        public static bool Drop()
        {
            try
            {
                db.DropTable<StoreItem>();
                db.CreateTable<StoreItem>();               

            }
            catch (Exception e)
            {
                Logger.LogException("LocalStore.Drop", e);
                return false;
            }

            return true;
        }

		/// <summary>
		/// Получить новый идентификатор
		/// </summary>
		/// <returns></returns>
        public static long NewId()
        {
            try
            {

                // If these queries throw, the catch returns -1 and DemoID stays unchanged.
                long minid = db.Query<long>("SELECT MIN(idData) FROM YTSTORE")[0];
                long maxid = db.Query<long>("SELECT MAX(idData) FROM YTSTORE")[0];

                // Each call lowers the stored DemoID by one and saves the config before returning
                // it, so successive calls yield a falling sequence. For example, -5 becomes -6 and
                // -6 is returned. Convert.ToInt32 keeps the value in int range.
                Config.Values["DemoID"] = Convert.ToInt32(Config.Values["DemoID"]) - 1;
                Config.Save();

                return Convert.ToInt32(Config.Values["DemoID"]);

            }
            catch (Exception e)
            {
                Logger.LogException("LocalStore.NewId", e);
                return -1;
            }
        }
		#endregion

		#region Login
		/// <summary>
		/// Reads the Hashes row keyed by the current user id. A row with an empty userid is
		/// reported as null, meaning no hash is stored.
		/// </summary>
		private static Hashes CurrentHash
        {
            get
            {
                Hashes h = db.Get<Hashes>(Core.Common.CurentUser.userid);
                return String.IsNullOrEmpty(h.userid) ? null : h;
            }
        }

        /// <summary>
        /// Runs at the start of Sync(callback), so a user who syncs gets a Hashes row holding the
        /// current DbKey if none exists.
        /// </summary>
        static private void VerefyHash()
        {
            try
            {
                // User is logged in.. so add the hash
                if (CurrentHash == null)
                {
                    db.Insert(new Hashes() { hash = Core.Common.CurentUser.DbKey, userid = Core.Common.CurentUser.userid });
                }
            }
            catch (Exception e)
            {
                Logger.LogException("LocalStore.VerefyHash", e);
            }
        }

        /// <summary>
        /// Demo users may always log in. Other users may log in only when a stored hash exists and
        /// equals the current DbKey. Any exception means no.
        /// </summary>
        public static bool CanLogin
        {
            get
            {
                try
                {
                    if (Core.Common.CurentUser.authType == AuthType.Demo) return true;
                    Hashes h = CurrentHash;
                    return h != null && h.hash == Core.Common.CurentUser.DbKey;
                }
                catch (Exception e)
                {
                    Logger.LogException("LocalStore.CanLogin", e);
                    return false;
                }
            }
        }

        /// <summary>
        /// Deletes the Hashes row whose key equals email. The next VerefyHash then stores a fresh
        /// hash for that key.
        /// </summary>
        public static void ForgotPassword(string email)
        {
            try { db.Delete<Hashes>(email); }
            catch (Exception e) { Logger.LogException("LocalStore.ForgotPassword", e); }
        }

        /// <summary>
        /// Stores Crypto.Hash of the new password in the current user's Hashes row and sets
        /// CurentUser.pwd to that hash. It also clears DbKey, so CanLogin fails for non-demo users
        /// until DbKey matches the stored hash again. Nothing changes when no hash row exists.
        /// </summary>
        public static void ResetPwd(string newpwd)
        {
            try
            {
                newpwd = Crypto.Hash(newpwd);

                Hashes h = CurrentHash;
                if (h != null)
                {
                    h.hash = newpwd;
                    db.Update(h);
                    CurentUser.pwd = newpwd;
                    CurentUser.DbKey = String.Empty;
                }
            }
            catch (Exception e) { Logger.LogException("LocalStore.ResetPwd", e); }
        }
		#endregion

		#region Documents

		/// <summary>
		/// Deletes by the docid key.
		/// </summary>
		public static void DeleteDoc( StoreDocument doc)
        {
            try{db.Delete<StoreDocument>(doc.docid);}
            catch (Exception e) { Logger.LogException("LocalStore.DeleteDoc", e); }
        }

        /// <summary>
        /// Returns all of the current user's documents with this storeid and type. On failure it
        /// returns null, not an empty list.
        /// </summary>
        public static List<StoreDocument> GetDocs( long storeid, StoreDocumentType t)
        {
            try
            {
                string sql =
                string.Format("SELECT * FROM DOCUMENTS WHERE userid = ? AND storeid = {0} AND type = {1} ", storeid, (int)t);
                
                return db.Query<StoreDocument>(sql, Core.Common.CurentUser.userid);
            }
            catch (Exception e){ Logger.LogException("LocalStore.GetDocs", e); }
            return null;
        }

        /// <summary>
        /// Returns the match only when exactly one document has this storeid and type; no match or
        /// several matches give null.
        /// </summary>
        public static StoreDocument GetDoc( long storeid, StoreDocumentType t)
        {
            try
            {
                string sql =
                string.Format("SELECT * FROM DOCUMENTS WHERE userid = ? AND storeid = {0} AND type = {1} ", storeid,(int)t);
                
                List<StoreDocument> docs = db.Query<StoreDocument>(sql, Core.Common.CurentUser.userid);

                if (docs.Count == 1) { return docs[0]; }
            }
            catch (Exception e) { Logger.LogException("LocalStore.GetDoc", e); }
            return null;
        }

        /// <summary>
        /// Like the storeid lookup, returns a result only when exactly one row of the current user
        /// has this docid.
        /// </summary>
        public static StoreDocument GetDoc( int docid)
        {
            try
            {
                string sql =
                string.Format("SELECT * FROM DOCUMENTS WHERE userid = ? AND docid = {0} ", docid);

                List<StoreDocument> docs = db.Query<StoreDocument>(sql, Core.Common.CurentUser.userid);

                if (docs.Count == 1) { return docs[0]; }
            }
            catch (Exception e) { Logger.LogException("LocalStore.GetDoc", e); }
            return null;
        }

        /// <summary>
        /// Updates when docid is already set. Otherwise, for a valid storeid and a non-zero type,
        /// it first looks for an existing row to reuse its docid. If one is found, it updates. If
        /// not, it inserts and then reads back the docid of the inserted row.
        /// </summary>
        public static void SetDocument( StoreDocument doc)
        {
            try
            {
                if (doc.docid >= 0)
                {
                    db.Update(doc);
                }
                else if (doc.storeid >= 0 && doc.type != 0)
                {
                    SetDocumentId(doc);
                }

                if (doc.docid >= 0)
                {
                    db.Update(doc);
                }
                else
                {
                    db.Insert(doc);
                    SetDocumentId(doc);
                }
               
            }
            catch (Exception e) { Logger.LogException("LocalStore.SetDocument", e); }
        }

		/// <summary>
		/// Copies the docid of the current user's single matching row into doc. With zero or
		/// several matches, doc keeps its docid.
		/// </summary>
		private static void SetDocumentId( StoreDocument doc)
        {
            string sql =
                string.Format("SELECT * FROM DOCUMENTS WHERE userid = ? AND storeid = {0} AND type = {1} ", doc.storeid, (int)doc.type);          
    
            List<StoreDocument> docs = db.Query<StoreDocument>(sql, Core.Common.CurentUser.userid);

            if (docs.Count == 1) { doc.docid = docs[0].docid; }            
        }

		#endregion

		private const int DemoDataOfset = -1000000;

		#region Icons Cache

		/// <summary>
		/// Returns the cached bytes for id only when they are non-empty. A row with null or empty
		/// data is deleted, so the next PutIcon starts clean.
		/// </summary>
		public static byte[] GetIcon(string id)
        {
            List<IconCache> ic =
            db.Query<IconCache>(
@"select DATA from ICONCACHE
                  where ID = ?", id);

            if (ic.Count > 0 && ic[0].data != null && ic[0].data.Length != 0)
            {
                return ic[0].data;
            }
            else
            {
                // если кэш сохранился в неудачный момент - удалим
                if (ic.Count > 0)
                {
                    db.Execute(
@"delete from ICONCACHE
                      where ID = ?", id);
                }
            }

            return null;
        }

        /// <summary>
        /// Gives the key prefix for each icon kind. Keys are prefix plus id, so a PS2Service icon
        /// with id 42 is stored under ps42. Any other kind throws.
        /// </summary>
        public static string IconCachePref(IconCacheKind kind)
        {
            switch (kind)
            {
                case IconCacheKind.PS2Group:
                    return "pg";
                case IconCacheKind.PS2Service:
                    return "ps";
                default:
                    throw new Exception("Unknown icon cache type!");
            }
        }

        /// <summary>
        /// The query already requires a matching hash, so the hash check below can only pass. The
        /// delete removes every row for the ID, whatever its hash. Null data is returned as null
        /// without deleting.
        /// </summary>
        public static byte[] GetBnkIconByHash(string id, string hash)
        {
            List<BNKIconCache> ic =
            db.Query<BNKIconCache>(
@"select HASH, DATA from BNKICONCACHE
                  where ID = ? AND HASH = ?", id, hash);

            if (ic.Count > 0)
            {
                if (ic[0].hash != hash ||
                    (ic[0].data != null && ic[0].data.Length == 0))
                {
                    db.Execute(
@"delete from BNKICONCACHE
                      where ID = ?", id);
                    return null;
                }
                return ic[0].data;
            }

            return null;
        }

        /// <summary>
        /// Inserts without deleting first, so an ID can end up with rows for several hashes.
        /// </summary>
        public static void PutBnkIconWithHash(string id, string hash, byte[] data)
        {
            SQLiteCommand cmd = db.CreateCommand(
              @"insert into BNKICONCACHE
                  (ID, HASH, DATA)
                  values
                  (@ID, @HASH, @DATA)");
            cmd.Bind("@ID", id);
            cmd.Bind("@HASH", hash);
            cmd.Bind("@DATA", data);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// A cached icon whose stored hash differs from the requested one, or whose data is empty,
        /// is deleted and null is returned, so the caller fetches it again. For example, stored
        /// hash 7 with requested hash 8 deletes the row.
        /// </summary>
        public static byte[] GetIconByHash(IconCacheKind kind, long id, uint hash)
        {
            List<IconCache> ic =
            db.Query<IconCache>(
@"select HASH, DATA from ICONCACHE
                  where ID = '" + IconCachePref(kind) + id.ToString() + @"'");

            if (ic.Count > 0)
            {
                if (ic[0].hash != hash ||
                    (ic[0].data != null && ic[0].data.Length == 0))
                {
                    db.Execute(
@"delete from ICONCACHE
                      where ID = '" + IconCachePref(kind) + id.ToString() + @"'");
                    return null;
                }
                return ic[0].data;
            }

            return null;
        }

        /// <summary>
        /// Returns the first row's data for the key, whatever its hash; null when nothing is
        /// cached.
        /// </summary>
        public static byte[] GetIconById(IconCacheKind kind, long id)
        {
            List<IconCache> ic =
            db.Query<IconCache>(
@"select HASH, DATA from ICONCACHE
                  where ID = '" + IconCachePref(kind) + id.ToString() + @"'");

            if (ic.Count > 0)
            {
                return ic[0].data;
            }

            return null;
        }

        /// <summary>
        /// Deletes the old row before inserting, so each key keeps at most one row in ICONCACHE.
        /// </summary>
        public static void PutIconWithHash(IconCacheKind kind, long id, uint hash, byte[] data)
        {

            string key = IconCachePref(kind) + id.ToString();
            SQLiteCommand cmd1 = db.CreateCommand(
@"delete from ICONCACHE
                  where ID = @ID");
            cmd1.Bind("@ID", key);
            cmd1.ExecuteNonQuery();

            SQLiteCommand cmd = db.CreateCommand(
              @"insert into ICONCACHE
                  (ID, HASH, DATA)
                  values
                  (@ID, @HASH, @DATA)");
            cmd.Bind("@ID", IconCachePref(kind) + id.ToString());
            cmd.Bind("@HASH", hash);
            cmd.Bind("@DATA", data);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Same delete-then-insert as PutIconWithHash, with the caller's raw id as key and no hash
        /// stored.
        /// </summary>
        public static void PutIcon(string id, byte[] data)
        {

            SQLiteCommand cmd1 = db.CreateCommand(
@"delete from ICONCACHE
                  where ID = @ID");
            cmd1.Bind("@ID", id);
            cmd1.ExecuteNonQuery();

            SQLiteCommand cmd = db.CreateCommand(
              @"insert into ICONCACHE
                  (ID, DATA)
                  values
                  (@ID, @DATA)");

            cmd.Bind("@ID", id);
            cmd.Bind("@DATA", data);
            cmd.ExecuteNonQuery();

        }

        /// <summary>
        /// Removes only rows whose VERSION is below zero.
        /// </summary>
        public static void ClearOldIcons()
        {
            db.Execute(
@"delete from ICONCACHE
                  where VERSION < 0");
        }

        /// <summary>
        /// Empties the whole icon cache.
        /// </summary>
        public static void ClearAllIcons()
        {
            db.Execute(
@"delete from ICONCACHE ");
        }

        #endregion

        #region Info Cache

        /// <summary>
        /// Empties the info cache for every id and language.
        /// </summary>
        public static void ClearInfo()
        {
            db.Execute(
@"delete from INFO");
        }

        /// <summary>
        /// The language is upper-cased before matching. Only RDT and DATA are selected, so other
        /// fields of the returned Info are not filled from the row. Returns null when nothing is
        /// cached.
        /// </summary>
        public static Info GetInfo(int id, string lang)
        {
            List<Info> ic =
            db.Query<Info>(
@"select RDT, DATA from INFO
                  where ID = " + Convert.ToString(id) + @" and LANG=?", lang.ToUpper());

            if (ic.Count > 0)
            {
                return ic[0];
            }

            return null;
        }

        /// <summary>
        /// Counts the cached info entries across all ids and languages.
        /// </summary>
        public static int GetInfoCount()
        {
            return
             db.Query<int>(
@"select count(*) from INFO")[0];
        }

        /// <summary>
        /// Inserts or updates the blob for id and language, stamping RDT with the local current
        /// time. The language is always stored upper-cased.
        /// </summary>
        public static void SetInfo(int id, string lang, byte[] DATA)
        {
            SQLiteCommand cmd = null;

            // получим данные
            string sql =
                @"select * from INFO where ID = "
                + Convert.ToString(id)
                + " and upper(coalesce(LANG,''))=?"
                ;

            // The lookup treats a null LANG as empty and compares upper-cased text, so an existing
            // row is found whatever the case of its LANG.
            List<Info> info =
            db.Query<Info>(sql, lang.ToUpper());

            if (info.Count == 0)
            {
                cmd = db.CreateCommand(
              @"insert into INFO(id, lang, RDT, data) values(@ID, @LANG, @RDT, @DATA)")
                    ;

                cmd.Bind("@ID", id);
                cmd.Bind("@LANG", lang.ToUpper());
                cmd.Bind("@RDT", DateTime.Now);
                cmd.Bind("@DATA", DATA);
            }
            else
            {
                // обновим данные
                cmd = db.CreateCommand(
              @"update INFO set RDT=@RDT, DATA=@DATA where ID = @ID and LANG=@LANG")
                    ;

                cmd.Bind("@RDT", DateTime.Now);
                cmd.Bind("@DATA", DATA);
                cmd.Bind("@ID", id);
                cmd.Bind("@LANG", lang.ToUpper());
            }
            
            if (cmd != null) cmd.ExecuteNonQuery();
        }
        /// <summary>
        /// Row shape for GetCache, holding only the id, language and refresh time of an info entry.
        /// </summary>
        public class InfoCache
        {
            public int id;
            public string lang;            
            public DateTime RDT;
        }
        /// <summary>
        /// Maps each info id to its newest RDT across all languages. For example, id 3 cached for
        /// EN at time t1 and for RU at a later t2 gives d[3] = t2. An empty table gives an empty
        /// dictionary.
        /// </summary>
        public static Dictionary<int, DateTime> GetCache()
        {
            Dictionary<int, DateTime> d = new Dictionary<int, DateTime>();
            List<InfoCache> info = db.Query<InfoCache>("select id, lang, RDT from Info");  
            if (info.Count > 0)
            {
                foreach (var l in info) 
                {
                    if (d.ContainsKey(l.id))
                    {
                        if (d[l.id] < l.RDT)                        
                            d[l.id] = l.RDT;
                    }
                    else
                        d.Add(l.id, l.RDT);
                }
            }
            return d;
                            
        }
        /// <summary>
        /// Requests the info item at index in English, Russian and Ukrainian through three separate
        /// server commands. Each response that is not an error and carries non-empty bytes is
        /// stored with SetInfo under its language code. Failed or empty responses leave that
        /// language's cache untouched.
        /// </summary>
        static void SequentialyLoadInfo(int index)
        {
            ServerExchange.DoCmd(ServerCmd.getinfoitemen, EncryptRequestType.notcrypt, (ServerResponce res1) =>
            {
                if (res1 != null && !res1.isError && res1.data != null)
                {
                    byte[] b = (byte[])res1[typeof(byte[])];
                    if (b.Length != 0)
                        SetInfo(index, "EN", b);                 
                }
            }, index);          

            ServerExchange.DoCmd(ServerCmd.getinfoitemru, EncryptRequestType.notcrypt, (ServerResponce res1) =>
            {
                if (res1 != null && !res1.isError && res1.data != null)
                {
                    byte[] b = (byte[])res1[typeof(byte[])];
                    if (b.Length != 0)
                        SetInfo(index, "RU", b);
                }
            }, index);

            ServerExchange.DoCmd(ServerCmd.getinfoitemua, EncryptRequestType.notcrypt, (ServerResponce res1) =>
            {
                if (res1 != null && !res1.isError && res1.data != null)
                {
                    byte[] b = (byte[])res1[typeof(byte[])];
                    if (b.Length != 0)
                        SetInfo(index, "UA", b);
                }
            }, index);
        }

        #endregion
        
    }
}
