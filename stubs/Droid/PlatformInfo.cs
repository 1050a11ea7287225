// Stand-in for the Android host's platform services (IxleTia.Droid ValtaLia.Droid.PlatformInfo) on a
// desktop: the app's folders lie under a data folder, files go through System.IO, barcodes are drawn
// with ZXing.Net into a PNG. What only a phone has (sound, camera, GPS, calls ...) is not here; no job
// calls it.
using System;
using System.IO;
using System.Text;
using Core;
using Xamarin.Forms;
using ZXing;
using ZXing.Common;
using static Core.Events;

namespace Droid
{
    public class PlatformInfo : IPlatformInfo
    {
        private readonly string rootFolder;

        /// <summary>
        /// dataFolder plays the app's private files folder; the phone's download folders, from
        /// which the key files are imported, are its subfolders Download and Download/keys.
        /// </summary>
        public PlatformInfo(string dataFolder)
        {
            rootFolder = Path.GetFullPath(dataFolder);
        }

        public string GetVersion()
        {
            return typeof(PlatformInfo).Assembly.GetName().Version.ToString(2);
        }

        public string GetBuild()
        {
            return typeof(PlatformInfo).Assembly.GetName().Version.Build.ToString();
        }

        /// <summary>
        /// Renders text as a PNG barcode; QR when asked, otherwise EAN-13 for 13 characters, EAN-8
        /// for 8 and CODE_128 for any other length, so a 13- or 8-character text must satisfy that
        /// EAN format or Write throws.
        /// </summary>
        public byte[] ConvertImageStream(string text, int width = 300, int height = 80, bool IsQR_CODE = false)
        {
            BarcodeWriterPixelData writer = new BarcodeWriterPixelData
            {
                Format = IsQR_CODE ? BarcodeFormat.QR_CODE : text.Length == 13 ? BarcodeFormat.EAN_13 : text.Length == 8 ? BarcodeFormat.EAN_8 : BarcodeFormat.CODE_128,
                Options = new EncodingOptions
                {
                    Width = width,
                    Height = height,
                    Margin = 2
                }
            };
            ZXing.Rendering.PixelData pixels = writer.Write(text);
            return Png.FromBgra(pixels.Pixels, pixels.Width, pixels.Height);
        }

        public PlatformType Platform
        {
            get { return PlatformType.Android; }
        }

        public string PlatformVersion
        {
            get { return "1"; }
        }

        public string AppFolder
        {
            get { return rootFolder; }
        }

        /// <summary>
        /// Fixed here, so every run and every data folder report one and the same device
        /// identifier, unlike a phone, which reports an identifier of its own.
        /// </summary>
        public string DeviceUUID
        {
            get { return "5b02fa7dad34985c9bdefffa89ddd77935aecd4e"; }
        }

        public string CertFolder
        {
            get { return Path.Combine(rootFolder, "cert"); }
        }

        public string sdcardCertFolderCanonical
        {
            get { return Path.Combine(rootFolder, "Download", "keys"); }
        }

        public string sdcardCertFolder
        {
            get { return Path.Combine(rootFolder, "Download"); }
        }

        public string GetFileName(string path)
        {
            return Path.GetFileName(path);
        }

        /// <summary>
        /// The fiscal server stand-in is reached over the loopback, which is always up.
        /// </summary>
        public bool NetworkEnabled
        {
            get { return true; }
        }

        public bool IsWWAN
        {
            get { return false; }
        }

        public event NetworkStatusChanged OnNetworkStatusChanged;

        public void InvokeNetworkStatusChanged(bool reachable)
        {
            OnNetworkStatusChanged?.Invoke(reachable);
        }

        public string PathCombine(params string[] paths)
        {
            return Path.Combine(paths);
        }

        public bool DirectoryExists(string dir)
        {
            return Directory.Exists(dir);
        }

        public void CreateDirectory(string dir)
        {
            Directory.CreateDirectory(dir);
        }

        /// <summary>
        /// A missing directory gives null, a failed listing an empty array.
        /// </summary>
        public string[] DirectoryGetFiles(string dir, string mask, bool recursively)
        {
            if (!Directory.Exists(dir))
                return null;
            if (mask == null)
                mask = string.Empty;
            string[] result = new string[] { };
            try
            {
                result = Directory.GetFiles(dir, mask, recursively ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
            }
            catch (Exception ex)
            {
                Logger.LogException("DirectoryGetFiles", ex);
            }
            return result;
        }

        public bool FileExists(string file)
        {
            return File.Exists(file);
        }

        public StreamWriter CreateWriter(string fileName, Encoding enc)
        {
            return new StreamWriter(fileName, false, enc);
        }

        public void FileWriteAllBytes(string fileName, byte[] buf)
        {
            File.WriteAllBytes(fileName, buf);
        }

        public byte[] FileReadAllBytes(string fileName)
        {
            return File.ReadAllBytes(fileName);
        }

        public Stream FileOpen(string fileName)
        {
            return File.OpenRead(fileName);
        }

        public void FileDelete(string fileName)
        {
            File.Delete(fileName);
        }

        /// <summary>
        /// Deletes a file of the app's own folder given by its bare name.
        /// </summary>
        public bool FileDeleteWithCheck(string fileName)
        {
            string path = Path.Combine(rootFolder, fileName);
            if (!File.Exists(path))
                return false;
            File.Delete(path);
            return true;
        }

        /// <summary>
        /// As Activity.RunOnUiThread: at once on the main thread, queued from any other.
        /// </summary>
        public virtual void InvokeOnMainThread(Action proc, bool immediately = false)
        {
            if (Device.IsInvokeRequired)
                Device.BeginInvokeOnMainThread(proc);
            else
                proc();
        }

        public void GeoLoc(Obj callback)
        {
            throw new NotSupportedException("No location on this host.");
        }

        public void PlaySound(string fileName, int repeatCount, EmptyDelegate callback = null)
        {
        }

        public void StopSound()
        {
        }

        public void ShowDocument(Core.DataIO.StoreDocument document, DialogResultDelegate callback)
        {
        }

        public void ShowDocument(StoreDocumentType docType, eDocType contentType, string caption, byte[] showData, DialogResultDelegate callback, string icon, string url = "")
        {
        }

        public void MakeShot(DialogResultDelegate callback)
        {
            throw new NotSupportedException("No camera on this host.");
        }

        public void ScanCode(DialogResultDelegate callback)
        {
            throw new NotSupportedException("No camera on this host.");
        }

        public void CallNumberPhone(string strNumbPhone)
        {
            throw new NotSupportedException("No phone on this host.");
        }

        public void OpenURL(string strNumbPhone)
        {
            throw new NotSupportedException("No browser on this host.");
        }

        public void GetMyPhoneNumber(Obj success)
        {
            throw new NotSupportedException("No phone on this host.");
        }

        public byte[] BitmapResize(byte[] data, int width, int height)
        {
            throw new NotSupportedException("No bitmaps on this host.");
        }

        public byte[] BitmapResize(byte[] data, int size)
        {
            return BitmapResize(data, size, size);
        }

        public void RegisterLocalNotification(DateTime dateFired, string strAlert, string strBody, bool IsBadgeNumber = true, bool IsSound = true)
        {
        }

        public void RebuildLocalNotification()
        {
        }

        public void OpenRouteYNavigator(GeoLocation locFrom, GeoLocation locTo)
        {
        }

        public void OpenRouteGoogleNavigator(GeoLocation locFrom, GeoLocation locTo)
        {
        }

        public void StartTaxiClient(string hostAddr, int hostPort, int sendTimeout, int bufferSize, byte[] dataDelimeter, TaxiClientDelegate input)
        {
            throw new NotSupportedException("No taxi client on this host.");
        }

        public void StopTaxiClient()
        {
        }

        public bool SendTaxiClient(byte[] data)
        {
            throw new NotSupportedException("No taxi client on this host.");
        }

        public byte[] Compress(byte[] data)
        {
            throw new NotSupportedException("Not used on this host.");
        }

        public byte[] Decompress(byte[] data, int index = 0, int count = -1)
        {
            throw new NotSupportedException("Not used on this host.");
        }

        public bool IsCompressed(byte[] data, int index = 0, int count = -1)
        {
            throw new NotSupportedException("Not used on this host.");
        }

        public byte[] CreatePCKFile(string xml)
        {
            return null;
        }
    }
}
