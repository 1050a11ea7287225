/*
 * Keeps the signed-in user's state in static members shared by the whole process, next to plain
 * data classes for personal details, roles with their actions, and a password rule set. DbKey is
 * derived on first read from pwd through Crypto.Hash and then cached, so pwd has to be set before
 * the first read. The cached value stays until DbKey is assigned again. Setting authType notifies
 * ChangeAuthType subscribers, and authTypeServ turns the current auth type into a string flag.
 */
using System.Collections.Generic;

namespace Core.Common
{
    public class PersonalDataUser
    {
        public string fnm
        {
            get;
            set;
        }

        public string lnm
        {
            get;
            set;
        }

        public string mnm
        {
            get;
            set;
        }

        public string tel
        {
            get;
            set;
        }

        public string code
        {
            get;
            set;
        }

        public string email
        {
            get;
            set;
        }

        public string skype
        {
            get;
            set;
        }

        public bool tel_confirm { get; set; }
    }

    public static class CurentUser
    {
        public static string name;

        /// <summary>
        /// Null or empty counts as unset: reading then hashes the current pwd and stores it, so
        /// assigning string.Empty forces a fresh hash from pwd on the next read.
        /// </summary>
        public static string DbKey
        {
            get
            {
                if (string.IsNullOrEmpty(dbKey))
                {
                    dbKey = Crypto.Hash(pwd);
                }
                return dbKey;
            }
            set
            {
                dbKey = value;
            }
        }
        
        public static List<string> Logins
        {
            get;
            set;
        }

        /// <summary>
        /// Demo and Login both map to "1", and any other AuthType value maps to "0"; the flag is
        /// recomputed on each access.
        /// </summary>
        public static string authTypeServ
        {
            get
            {
                switch (authType)
                {
                    case AuthType.Demo:
                        return "1";
                    case AuthType.Login:
                        return "1";
                    default:
                        return "0";
                }
            }
            
        }
        public static string userid;

        public static string pwd;

        public static bool isSet;

        public static TPassCfg passwordConfig
        {
            get;
            set;
        }
        #region Сессия
        /// <summary>
        /// Сеансовый ключ
        /// </summary>
        public static string sessionKey = string.Empty;
        public static string PCsessionKey = string.Empty;
        public static string PCuserInn = string.Empty;
        public static string PCSiteURL = string.Empty;

        /// <summary>
        /// Истек ли срок действия сессии
        /// </summary>
        public static bool PCSessionExpired = true;

        public static PersonalDataUser PersonalData { get; set; }

        public static string sessionGuid = string.Empty;

        /// <summary>
        /// Backing cache for DbKey; it starts empty, so the first read hashes pwd.
        /// </summary>
        private static string dbKey = string.Empty;

        public static event Events.Obj ChangeAuthType;

        private static AuthType auth_type;

        public static List<RoleItem> roles;
        
        /// <summary>
        /// Every assignment raises ChangeAuthType with the new value, even when it equals the old
        /// one. Handlers run inside the setter after the field is updated, so reading authType from
        /// a handler already returns the new value.
        /// </summary>
        public static AuthType authType
        {
            get { return auth_type; }
            set
            {
                auth_type = value;
                if (ChangeAuthType != null)
                    ChangeAuthType(value);
            }
        }

        public static string DeviceUUID;

        // PCKUPTR
        // Коды формы для проверки авторизации при обработке внешних запросов (из БКИ)
        // long, не string, т.к. в android.content.Intent присутствует long, но отсутствует string 
        public static long PCKpuRcd = 0;
        public static long PCKpuTn = 0;

        // Флаги отображения DialogPage_Login поверх других вкладок безусловно (PCK_TIP)
        public static bool ShowTips = false;
        public static bool ShowSetup = false;
        #endregion
    }

    public class RoleItem
    {
        public long id;

        public string cd;

        public string nm;

        public TRoleType tp;

        public List<ActionItem> actions;
    }

    public class ActionItem
    {
        public long id;

        public string cd;

        public string nm;

        public string shnm;
    }

    public class TPassCfg
    {
        public PassStruct rule;

        public string regex;
    }

    public class PassStruct
    {
        public int MinLen;

        public int MaxLen;

        public int MinCntNumbers;

        public int MinCntLowerLetters;

        public int MinCntUpperLetters;

        public int MinCntSpecChars;
    }
}
