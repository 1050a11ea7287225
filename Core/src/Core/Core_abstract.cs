/*
 * Declares the shared enums, a location struct, a network-status delegate and two interfaces.
 * IPlatformInfo groups device, file, network, sound, notification, navigation, socket and
 * compression operations, and IPlatformInfo2 extends it with ExitApp. Dialogs, scans, photos and
 * geolocation hand their results to a callback from Events rather than returning them.
 */
namespace Core
{
    using Core.DataIO;
    using System;
    using System.IO;
    using System.Text;

    #region Enums

    /// <summary>
    /// OK and D_YES have the same value as Yes, and D_NO the same as No, so a switch cannot list OK
    /// and Yes as separate cases.
    /// </summary>
    public enum DialogResultType
    {
        Yes,
        No,
        Cancel,
        Error,
        OK = Yes,
        D_YES = Yes,
        D_NO = No
    }

    public enum DialogType
    {
        Menu,
        PopUpMenu,
        AppStart,
        Wait,
        Error,
        InputAuthentication, // Ввод логина и пароля
        InputSelectAcnt, // Выбор аккаунта
        Info,
        InputText, // Ввод текста
        InputPhone, // Ввод телефона
        InputEmail, // Ввод email
        InputNumber, // Ввод числового значения
        Question, // Вопрос с ответом "Да" или "Нет"
        QuestionWithCancel, // Вопрос с ответом "Да", "Нет" или "Отменить"
        TaxiPersonalData, // Диалог с таксистом
        SecurityQuestionWithOk
    }

    /// <summary>
    /// The numeric order is the declared order, from OFF at 0 to TRACE at 5, so WARNING has a
    /// higher value than ERROR.
    /// </summary>
    public enum LogLevel
    {
        OFF,
        INFO,
        ERROR,
        WARNING,
        DEBUG,
        TRACE,
    }

    /// <summary>
    /// Android is an alias with the same value as Adnroid, 0, and either name compares equal to the
    /// other.
    /// </summary>
    public enum PlatformType
    {
        Adnroid,
        iOS,
        WinPhone,
        Android = Adnroid
    }

    /// <summary>
    /// Numbers are grouped in tens by area: railway 10 to 18, bus 20 to 24, air 30 to 34 and bank
    /// 40 to 41. DOCX is declared last but has the value 4, just after Info.
    /// </summary>
    public enum StoreDocumentType
    {
        Unknown = 0,
        URL = 1,
        Doc = 2,
        Info = 3,
        RailwayTicket = 10,
        RailwayTicketReturned = 11,
        RailwayRules = 15,
        RailwayOffer = 16,
        RailwayInfo = 17,
        RailwayReturnTicket = 18,
        BussTicket = 20,
        BussAbout = 21,
        BussClientInfo = 22,
        BussPublicOffer = 23,
        BussRules = 24,
        AveaTicket = 30,
        AviaPublicOffer = 31,
        AviaAbout = 32,
        AviaClientInfo = 33,
        AviaRules = 34,
        BankPayRedirect = 40, //Результат платежа
        Bank3DSRedirect = 41, //Редирект авторизации платежа
        DOCX = 4
    }

    /// <summary>
    /// The fields are floats, and a default instance holds zero for all three. NavigatorRoute
    /// methods below take two of these.
    /// </summary>
    public struct GeoLocation
    {
        public float  lng;
        public float lat;
        public float speed;
    }

    #endregion

    /// <summary>
    /// The bool gives the new reachability state. It matches the parameter of
    /// InvokeNetworkStatusChanged.
    /// </summary>
    public delegate void NetworkStatusChanged(bool enabled);

    public interface IDialogs
    {
        /// <summary>
        /// ShowWaitMask pairs with CloseWaitMask, which takes no argument to say which mask to
        /// close.
        /// </summary>
        void ShowWaitMask(string msg);
        void CloseWaitMask();
        void ShowDialog(DialogType typ, object msg, Events.DialogResultDelegate callback);
    }

    public interface IPlatformInfo
    {
        string GetVersion();

        string GetBuild();

        /// <summary>
        /// Renders text as an image, as a QR code when IsQR_CODE is true; the default size is 300
        /// by 80.
        /// </summary>
        byte[] ConvertImageStream(string text, int width = 300, int height = 80, bool IsQR_CODE = false);

        PlatformType Platform { get; }

        string PlatformVersion { get; }

        string DeviceUUID { get; }

        string AppFolder { get; }

        string CertFolder { get; }        

        string sdcardCertFolder { get; }        

        string sdcardCertFolderCanonical { get; }

        string GetFileName(string Path);
        
        void GeoLoc(Events.Obj callback);

        bool NetworkEnabled { get; }

        bool IsWWAN { get; }

        event NetworkStatusChanged OnNetworkStatusChanged;

        /// <summary>
        /// This takes the same bool that OnNetworkStatusChanged handlers receive.
        /// </summary>
        void InvokeNetworkStatusChanged(bool reachable);

        void PlaySound(string fileName, int repeatCount, Events.EmptyDelegate callback = null);

        void StopSound();

        void ShowDocument(StoreDocument document, Events.DialogResultDelegate callback);

        void MakeShot(Events.DialogResultDelegate callback);

        void ScanCode(Events.DialogResultDelegate callback);

        string PathCombine(params string[] paths);

        bool DirectoryExists(string dir);

        void CreateDirectory(string dir);

        string[] DirectoryGetFiles(string dir, string mask, bool recursively);

        bool FileExists(string file);

        /// <summary>
        /// StreamWriter and the Stream from FileOpen are IDisposable, so the caller must dispose of
        /// them.
        /// </summary>
        StreamWriter CreateWriter(string fileName, Encoding enc);

        void FileWriteAllBytes(string fileName, byte[] buf);

        byte[] FileReadAllBytes(string fileName);

        Stream FileOpen(string fileName);

        void FileDelete(string fileName);

        /// <summary>
        /// Unlike FileDelete, this reports its outcome as a bool.
        /// </summary>
        bool FileDeleteWithCheck(string fileName);

        /// <summary>
        /// immediately defaults to false.
        /// </summary>
        void InvokeOnMainThread(Action proc, bool immediately = false);

        void CallNumberPhone(string strNumbPhone);

        void OpenURL(string strNumbPhone);

        void GetMyPhoneNumber(Events.Obj success);

        /// <summary>
        /// This overload takes a width and a height, while the next one takes a single size.
        /// </summary>
        byte[] BitmapResize(byte[] data, int width, int height);

        byte[] BitmapResize(byte[] data, int size);

        void RegisterLocalNotification(DateTime dateFired, string strAlert, string strBody, bool IsBadgeNumber = true, bool IsSound = true);

        void RebuildLocalNotification();

        void OpenRouteYNavigator(GeoLocation locFrom, GeoLocation locTo);

        void OpenRouteGoogleNavigator(GeoLocation locFrom, GeoLocation locTo);

        /// <summary>
        /// Opens a socket client for the taxi service. Incoming data is split on dataDelimeter and
        /// passed to input.
        /// </summary>
        void StartTaxiClient(string hostAddr, int hostPort, int sendTimeout, int bufferSize, byte[] dataDelimeter, TaxiClientDelegate input);

        void StopTaxiClient();

        /// <summary>
        /// Returns a bool, unlike StopTaxiClient.
        /// </summary>
        bool SendTaxiClient(byte[] data);

        byte[] Compress(byte[] data);
        /// <summary>
        /// count -1 presumably means up to the end of the array from index.
        /// </summary>
        byte[] Decompress(byte[] data, int index = 0, int count = -1);
        /// <summary>
        /// This uses the same index and count parameters, with the same defaults, as Decompress.
        /// </summary>
        bool IsCompressed(byte[] data, int index = 0, int count = -1);

        byte[] CreatePCKFile(string xml);
    }

    public interface IPlatformInfo2 : IPlatformInfo
    {
        void ExitApp();
    }
}
