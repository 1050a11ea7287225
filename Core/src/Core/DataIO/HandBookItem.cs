using Core.Common;
using SQLite;

namespace Core.DataIO
{
    /// <summary>
    /// An entry of a handbook (HBID), its content kept as JSON.
    /// </summary>
    [Table("HANDBOOKITEM")]
    public class HandBookItem
    {
        [PrimaryKey, AutoIncrement, Column("ID")]
        public int id { get; set; }

        [Column("HBID")]
        public StoreType hbid { get; set; }

        [Column("DATA")]
        public string data { get; set; }

        public T Load<T>()
        {
            return (T)JSON.Deserialize(data, typeof(T));
        }

        /// <summary>
        /// Copies the fields of b into a.
        /// </summary>
        public static HandBookItem operator +(HandBookItem a, HandBookItem b)
        {
            a.id = b.id;
            a.hbid = b.hbid;
            a.data = b.data;
            return a;
        }
    }
}
