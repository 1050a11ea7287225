using Core.Common;
using SQLite;

namespace Core.DataIO
{
    /// <summary>
    /// A document kept for a stored record (storeid). docid is negative until the row is saved.
    /// </summary>
    [Table("DOCUMENTS")]
    public class StoreDocument
    {
        [PrimaryKey, AutoIncrement]
        public int docid { get; set; } = -1;

        public long storeid { get; set; }

        public StoreDocumentType type { get; set; }

        public byte[] doc { get; set; }

        public string userid { get; set; } = CurentUser.userid;
    }
}
