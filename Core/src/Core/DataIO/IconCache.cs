/*
 * Maps rows of table ICONCACHE, keyed by ID: icon bytes with a numeric hash and a version number.
 */
using SQLite;

namespace Core.DataIO
{
    [Table("ICONCACHE")]
    public class IconCache
    {
        [PrimaryKey, Column("ID")]
        public string id { get; set; }

        [Column("HASH")]
        public uint hash { get; set; }

        [Column("DATA")]
        public byte[] data { get; set; }

        [Column("VERSION")]
        public int version { get; set; }
    }
}
