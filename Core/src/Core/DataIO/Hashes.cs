using SQLite;

namespace Core.DataIO
{
    /// <summary>
    /// The login hash stored for each user, for the offline login check.
    /// </summary>
    public class Hashes
    {
        [PrimaryKey]
        public string userid { get; set; }

        public string hash { get; set; }
    }
}
