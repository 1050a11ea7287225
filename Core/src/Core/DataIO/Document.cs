using System;
using System.Globalization;
using Core.Common;
using SQLite;

namespace Core.DataIO
{
    /// <summary>
    /// A document of a region (REGION) and type, its content kept as JSON. DATE is stored as
    /// 'yyyy-MM-dd' text, as LocalStore compares it.
    /// </summary>
    [Table("DOCUMENT")]
    public class Document
    {
        [PrimaryKey, AutoIncrement, Column("ID")]
        public int id { get; set; }

        [Column("DATE")]
        public string dateText { get; set; }

        [Column("REGION")]
        public StoreType region { get; set; }

        [Column("TYPE")]
        public int type { get; set; }

        [Column("HB1")]
        public int hb1 { get; set; }

        [Column("DATA")]
        public string data { get; set; }

        [Ignore]
        public DateTime date
        {
            get { return String.IsNullOrEmpty(dateText) ? DateTime.MinValue : DateTime.ParseExact(dateText, "yyyy-MM-dd", CultureInfo.InvariantCulture); }
            set { dateText = value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture); }
        }

        public T Load<T>()
        {
            return (T)JSON.Deserialize(data, typeof(T));
        }

        /// <summary>
        /// Copies the fields of b into a.
        /// </summary>
        public static Document operator +(Document a, Document b)
        {
            a.id = b.id;
            a.dateText = b.dateText;
            a.region = b.region;
            a.type = b.type;
            a.hb1 = b.hb1;
            a.data = b.data;
            return a;
        }
    }
}
