/*
 * Passes binding and execution straight to the wrapped library command, which
 * SQLiteConnection.CreateCommand creates; call Bind for each parameter before ExecuteNonQuery.
 */
namespace Core.DataIO
{
    /// <summary>
    /// A statement with named parameters, over sqlite-net-pcl's SQLite.SQLiteCommand.
    /// </summary>
    public class SQLiteCommand
    {
        private readonly SQLite.SQLiteCommand cmd;

        /// <summary>
        /// Internal, so code outside this assembly gets instances only through
        /// SQLiteConnection.CreateCommand.
        /// </summary>
        internal SQLiteCommand(SQLite.SQLiteCommand cmd)
        {
            this.cmd = cmd;
        }

        public void Bind(string name, object value)
        {
            cmd.Bind(name, value);
        }

        public int ExecuteNonQuery()
        {
            return cmd.ExecuteNonQuery();
        }
    }
}
