using System;
using Core.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SQLite;

namespace Core.DataIO
{
    /// <summary>
    /// One stored record of table YTSTORE. data is kept as JSON text and comes back from the
    /// table as a JToken. A new item belongs to the current user and carries the current date.
    /// </summary>
    [Table("YTSTORE")]
    public class StoreItem
    {
        [PrimaryKey, Column("ID")]
        public long ID { get; set; }

        /// <summary>
        /// The same value as ID, kept in its own column for the queries that select idData.
        /// </summary>
        [Column("idData")]
        public long idData
        {
            get { return ID; }
            set { ID = value; }
        }

        [Column("Typ")]
        public StoreType RTYPE { get; set; }

        [Column("DateStore")]
        public DateTime RDT { get; set; }

        [Column("user")]
        public string user { get; set; }

        [Ignore]
        public object data { get; set; }

        [Column("Data")]
        public string json
        {
            get { return data == null ? null : JSON.Serialize(data); }
            set { data = value == null ? null : Parse(value); }
        }

        public StoreItem()
        {
            user = CurentUser.userid;
            RDT = SyncDate.SyncNow();
        }

        /// <summary>
        /// data as an object of type t.
        /// </summary>
        public object this[Type t]
        {
            get { return JSON.Deserialize(data == null || data is JToken ? data : Parse(json), t); }
        }

        private static JToken Parse(string text)
        {
            // Dates stay text here, so that JSON.Deserialize reads them in its own format.
            return JsonConvert.DeserializeObject<JToken>(text, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
        }
    }
}
