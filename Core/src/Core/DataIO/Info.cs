/*
 * Maps rows of table INFO: a numeric ID, a LANG text, an RDT date and raw data bytes.
 */
using System;
using SQLite;

namespace Core.DataIO
{
    [Table("INFO")]
    public class Info
    {
        [Column("ID")]
        public int id { get; set; }

        [Column("LANG")]
        public string lang { get; set; }

        [Column("RDT")]
        public DateTime RDT { get; set; }

        [Column("DATA")]
        public byte[] data { get; set; }
    }
}
