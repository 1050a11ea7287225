using System;
using System.Collections.Generic;

namespace Core.DataIO
{
    /// <summary>
    /// The user's stored records. The app works offline (Config.isOffline), so every call goes to
    /// LocalStore; callbacks run on the main thread, as those of LocalStore.Get.
    /// </summary>
    public static class ServerStore
    {
        public delegate void StoreDelegate(bool error, StoreData data);

        public static void addData(StoreDelegate callback, object data, StoreType type)
        {
            StoreItem item = new StoreItem { ID = LocalStore.NewId(), RTYPE = type, data = data };
            bool ok = LocalStore.Insert(item);
            Answer(callback, ok, ok ? new StoreData { item } : null);
        }

        public static void getData(StoreDelegate callback, List<StoreType> types)
        {
            // The same window as LocalStore.Get for a single type.
            getData(callback, types, SyncDate.SyncNow().AddYears(-100), SyncDate.SyncNow().AddYears(1));
        }

        public static void getData(StoreDelegate callback, List<StoreType> types, DateTime from, DateTime to)
        {
            LocalStore.Get(types, from, to, callback);
        }

        public static void delData(StoreDelegate callback, StoreType type)
        {
            bool ok = LocalStore.Delete(type);
            Answer(callback, ok, ok ? new StoreData() : null);
        }

        public static void delData(StoreDelegate callback, long idData)
        {
            bool ok = LocalStore.Delete(idData);
            Answer(callback, ok, ok ? new StoreData() : null);
        }

        /// <summary>
        /// Items built from a document (its Item) come without date and user: the stored date is
        /// kept and the current user is taken.
        /// </summary>
        public static void updData(StoreDelegate callback, StoreItem item)
        {
            if (item.RDT == default(DateTime))
            {
                StoreData old = LocalStore.Get(item.ID);
                item.RDT = old.isEmpty ? SyncDate.SyncNow() : old[0].RDT;
            }
            if (String.IsNullOrEmpty(item.user))
                item.user = Core.Common.CurentUser.userid;
            bool ok = LocalStore.Update(item);
            Answer(callback, ok, ok ? new StoreData { item } : null);
        }

        private static void Answer(StoreDelegate callback, bool ok, StoreData data)
        {
            if (callback != null)
                Config.PlatformInfo.InvokeOnMainThread(() => callback(!ok, data), false);
        }
    }
}
