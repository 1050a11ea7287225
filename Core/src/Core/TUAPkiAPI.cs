/*
 * Provides list searches that accept a null list, a clock correction applied to dates, and two
 * plain holders for certificate and subject fields. ListEx treats a null list as empty. SyncDate
 * keeps one process-wide tick offset in a public static field, which Sync and SyncNow add to
 * dates. Short cuts a date to the start or the end of its day. TUASubjectInfo and
 * TUACertificateInfo hold only public fields and have no behaviour.
 */
using CryptoIO;
using CSPLibNET2;
using System;
using System.Collections.Generic;

namespace Core
{
    public static class ListEx
    {
        /// <summary>
        /// Scans the list in order and returns the index of the first element the predicate
        /// accepts. A null list or no match gives -1.
        /// </summary>
        public static int FindIndex<T>(List<T> list, Predicate<T> match)
        {
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (match(list[i]))
                        return i;
                }
            }
            
            return -1;
        }

        /// <summary>
        /// Always returns a new list, which is empty when the list is null or nothing matches, so
        /// callers never need a null check on the result.
        /// </summary>
        public static List<T> FindAll<T>(List<T> list, Predicate<T> match)
        {
            List<T> resulte = new List<T>();
            if (list != null)
            {
                foreach (T item in list)
                {
                    if (match(item))
                        resulte.Add(item);
                }
            }
            
            return resulte;
        }

        /// <summary>
        /// A null list or no match returns default(T). For a value type this can't be told apart
        /// from a match on the zero value.
        /// </summary>
        public static T Find<T>(List<T> list, Predicate<T> match)
        {
            if (list != null)
            {
                foreach (T item in list)
                {
                    if (match(item))
                        return item;
                }
            }

            return default(T);
        }
    }

    public static class SyncDate
    {
        /// <summary>
        /// Offset in ticks that Sync adds to a date, where zero means no correction. For example,
        /// 10_000_000 shifts every synced date forward by one second, and a negative value shifts
        /// it back.
        /// </summary>
        public static long syncStamp = 0;
        public static DateTime Sync(DateTime date)
        {
            if (syncStamp != 0)
                return date.AddTicks(syncStamp);
            return date;
        }

        /// <summary>
        /// Keeps only the calendar date and returns either midnight or, when endofday is set,
        /// 23:59:59 with no fractional second. The result's Kind is always Unspecified.
        /// </summary>
        public static DateTime Short(DateTime date, bool endofday = false)
        {
            if (endofday)
            {
                return new DateTime(date.Year, date.Month, date.Day, 23, 59, 59, DateTimeKind.Unspecified);
            }
            return new DateTime(date.Year, date.Month, date.Day, 0, 0, 0, DateTimeKind.Unspecified);
        }

        /// <summary>
        /// Текущая дата с учетом поправки времени
        /// </summary>
        public static DateTime SyncNow()
        {
            return Sync(DateTime.Now);
        }
    }

    public class TUASubjectInfo
    {
        public String EDRPOU;
        public String Tel;
        public String Qualifier;
        public String Surname;
        public String GivenName;
        public String SerialNumber;
        public String OrganizationName;
        public String OrganizationalUnitName;
        public String Adres;
        public String DRFO;
        public String Name;
        public String Email;
        public String Title;
        public String Rayon;
        public String Obl;
        public String PostalCode;
    }

    public class TUACertificateInfo
    {
        public String serialNumber;
        public String accessCaRepository;
        public String accessTimeStamping;
        public String accessOCSP;
        public String accessCaIssuers;
        public bool isQualified;
        public bool hasLimitValue;
        public String currencyCode;
        public int amount;
        public int exponent;
        public String CRLDistributionPoints;
        public String subjectKeyIdentifier;
        public String authorityKeyIdentifier;
        public String issuer;
        public String issuerID;
        public String dtBeg;
        public bool BasicConstraints;
        public int ExtKeyUsage;
        public int KeyUsage;
        public TUASubjectInfo subject;
        public String dtEnd;
    }
}
