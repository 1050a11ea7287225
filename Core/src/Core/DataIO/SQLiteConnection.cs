using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Core.DataIO
{
    /// <summary>
    /// The local database connection, a thin wrapper over sqlite-net-pcl's SQLite.SQLiteConnection
    /// (DateTime columns kept as ticks). It is created empty and opened by path, so the pages can
    /// take it from DependencyService; Open on the path already open keeps the connection.
    /// </summary>
    public class SQLiteConnection
    {
        private readonly object sync = new object();
        private SQLite.SQLiteConnection con;

        /// <summary>
        /// Set on the open connection (LocalStore sets both after Open).
        /// </summary>
        public bool Trace
        {
            get { return con.Trace; }
            set { con.Trace = value; }
        }

        public bool TimeExecution
        {
            get { return con.TimeExecution; }
            set { con.TimeExecution = value; }
        }

        public void Open(string path)
        {
            lock (sync)
            {
                if (con != null && con.DatabasePath == path)
                    return;
                Close();
                con = new SQLite.SQLiteConnection(path, SQLite.SQLiteOpenFlags.ReadWrite | SQLite.SQLiteOpenFlags.Create | SQLite.SQLiteOpenFlags.FullMutex);
            }
        }

        public void Close()
        {
            lock (sync)
            {
                if (con != null)
                {
                    con.Close();
                    con = null;
                }
            }
        }

        public void CreateTable<T>() where T : new()
        {
            con.CreateTable<T>();
        }

        public void DropTable<T>() where T : new()
        {
            con.DropTable<T>();
        }

        /// <summary>
        /// For a number or a date the value of the first column of each row; for a class the rows.
        /// A date column may hold ticks or text.
        /// </summary>
        public List<T> Query<T>(string query, params object[] args) where T : new()
        {
            if (typeof(T) == typeof(DateTime))
                return con.QueryScalars<string>(query, args).Select(s => (T)(object)ToDate(s)).ToList();
            if (typeof(T).IsPrimitive)
                return con.QueryScalars<T>(query, args);
            return con.Query<T>(query, args);
        }

        private static DateTime ToDate(string s)
        {
            long ticks;
            if (String.IsNullOrEmpty(s))
                return DateTime.MinValue;
            if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks))
                return new DateTime(ticks);
            return DateTime.Parse(s, CultureInfo.InvariantCulture);
        }

        public int Execute(string query, params object[] args)
        {
            return con.Execute(query, args);
        }

        public int Insert(object obj)
        {
            return con.Insert(obj);
        }

        public int Update(object obj)
        {
            return con.Update(obj);
        }

        public int Delete(object obj)
        {
            return con.Delete(obj);
        }

        public int Delete<T>(object primaryKey)
        {
            return con.Delete<T>(primaryKey);
        }

        /// <summary>
        /// A missing row gives a new T instead of an exception.
        /// </summary>
        public T Get<T>(object pk) where T : new()
        {
            T row = con.Find<T>(pk);
            return row != null ? row : new T();
        }

        public SQLiteCommand CreateCommand(string cmdText)
        {
            return new SQLiteCommand(con.CreateCommand(cmdText));
        }
    }
}
