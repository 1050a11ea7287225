using System;
using System.IO;
using System.Text;
using Core;
using Core.DataIO;

namespace Security.Tests
{
    /// <summary>
    /// Stand-in for the app's platform (001 PlatformInfo) in tests: folders under one directory,
    /// System.IO files, main-thread calls run inline. Members Core does not use throw.
    /// </summary>
    public class TestPlatform : IPlatformInfo
    {
        private readonly string root;

        public TestPlatform(string root)
        {
            this.root = root;
            Directory.CreateDirectory(root);
        }

        public string AppFolder => root;
        public string CertFolder => Path.Combine(root, "cert");
        public string sdcardCertFolder => Path.Combine(root, "import");
        public string sdcardCertFolderCanonical => Path.Combine(root, "import");
        public string DeviceUUID => "test-device";
        public bool NetworkEnabled => true;
        public PlatformType Platform => PlatformType.Android;
        public event NetworkStatusChanged OnNetworkStatusChanged;
        public void InvokeNetworkStatusChanged(bool reachable) => OnNetworkStatusChanged?.Invoke(reachable);

        public string PathCombine(params string[] paths) => Path.Combine(paths);
        public string GetFileName(string path) => Path.GetFileName(path);
        public bool DirectoryExists(string dir) => Directory.Exists(dir);
        public void CreateDirectory(string dir) => Directory.CreateDirectory(dir);
        public string[] DirectoryGetFiles(string dir, string mask, bool recursively) =>
            Directory.Exists(dir) ? Directory.GetFiles(dir, mask, recursively ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly) : null;
        public bool FileExists(string file) => File.Exists(file);
        public StreamWriter CreateWriter(string fileName, Encoding enc) => new StreamWriter(fileName, false, enc);
        public void FileWriteAllBytes(string fileName, byte[] buf) => File.WriteAllBytes(fileName, buf);
        public byte[] FileReadAllBytes(string fileName) => File.ReadAllBytes(fileName);
        public Stream FileOpen(string fileName) => File.OpenRead(fileName);
        public void FileDelete(string fileName) => File.Delete(fileName);
        public bool FileDeleteWithCheck(string fileName) { if (!File.Exists(fileName)) return false; File.Delete(fileName); return true; }
        public void InvokeOnMainThread(Action proc, bool immediately = false) => proc();

        public string GetVersion() => throw new NotSupportedException();
        public string GetBuild() => throw new NotSupportedException();
        public byte[] ConvertImageStream(string text, int width = 300, int height = 80, bool IsQR_CODE = false) => throw new NotSupportedException();
        public string PlatformVersion => throw new NotSupportedException();
        public void GeoLoc(Events.Obj callback) => throw new NotSupportedException();
        public bool IsWWAN => throw new NotSupportedException();
        public void PlaySound(string fileName, int repeatCount, Events.EmptyDelegate callback = null) => throw new NotSupportedException();
        public void StopSound() => throw new NotSupportedException();
        public void ShowDocument(StoreDocument document, Events.DialogResultDelegate callback) => throw new NotSupportedException();
        public void MakeShot(Events.DialogResultDelegate callback) => throw new NotSupportedException();
        public void ScanCode(Events.DialogResultDelegate callback) => throw new NotSupportedException();
        public void CallNumberPhone(string strNumbPhone) => throw new NotSupportedException();
        public void OpenURL(string strNumbPhone) => throw new NotSupportedException();
        public void GetMyPhoneNumber(Events.Obj success) => throw new NotSupportedException();
        public byte[] BitmapResize(byte[] data, int width, int height) => throw new NotSupportedException();
        public byte[] BitmapResize(byte[] data, int size) => throw new NotSupportedException();
        public void RegisterLocalNotification(DateTime dateFired, string strAlert, string strBody, bool IsBadgeNumber = true, bool IsSound = true) => throw new NotSupportedException();
        public void RebuildLocalNotification() => throw new NotSupportedException();
        public void OpenRouteYNavigator(GeoLocation locFrom, GeoLocation locTo) => throw new NotSupportedException();
        public void OpenRouteGoogleNavigator(GeoLocation locFrom, GeoLocation locTo) => throw new NotSupportedException();
        public void StartTaxiClient(string hostAddr, int hostPort, int sendTimeout, int bufferSize, byte[] dataDelimeter, TaxiClientDelegate input) => throw new NotSupportedException();
        public void StopTaxiClient() => throw new NotSupportedException();
        public bool SendTaxiClient(byte[] data) => throw new NotSupportedException();
        public byte[] Compress(byte[] data) => throw new NotSupportedException();
        public byte[] Decompress(byte[] data, int index = 0, int count = -1) => throw new NotSupportedException();
        public bool IsCompressed(byte[] data, int index = 0, int count = -1) => throw new NotSupportedException();
        public byte[] CreatePCKFile(string xml) => throw new NotSupportedException();
    }
}
