/*
 * A list of stored records that reports whether it holds none.
 */
using System.Collections.Generic;

namespace Core.DataIO
{
    public class StoreData : List<StoreItem>
    {
        public bool isEmpty
        {
            get { return Count == 0; }
        }
    }
}
