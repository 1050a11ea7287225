using Core.Common;
using SQLite;

namespace Core.DataIO
{
    /// <summary>
    /// A row of a document (DID), its content kept as JSON.
    /// </summary>
    [Table("DOCUMENTROW")]
    public class DocumentRow
    {
        [PrimaryKey, AutoIncrement, Column("ID")]
        public int id { get; set; }

        [Column("DID")]
        public int did { get; set; }

        [Column("DATA")]
        public string data { get; set; }

        public T Load<T>()
        {
            return (T)JSON.Deserialize(data, typeof(T));
        }

        /// <summary>
        /// Copies the fields of b into a.
        /// </summary>
        public static DocumentRow operator +(DocumentRow a, DocumentRow b)
        {
            a.id = b.id;
            a.did = b.did;
            a.data = b.data;
            return a;
        }
    }
}
