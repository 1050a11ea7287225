/*
 * Maps rows of table BNKICONCACHE: icon bytes stored with an ID and a text hash.
 */
using SQLite;

namespace Core.DataIO
{
    [Table("BNKICONCACHE")]
    public class BNKIconCache
    {
        [Column("ID")]
        public string id { get; set; }

        [Column("HASH")]
        public string hash { get; set; }

        [Column("DATA")]
        public byte[] data { get; set; }
    }
}
