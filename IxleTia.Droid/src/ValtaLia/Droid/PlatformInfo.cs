/*
 * Implements the Android side of the platform services that the shared Core code calls: app
 * version, folders, barcode image generation and scanning, network state, sounds, file IO, gzip
 * compression and a TCP client. Most members are thin wrappers over .NET or Android APIs, and
 * several reach the current Activity through Xamarin.Forms.Forms.Context. Location requests go
 * through one lazily created GPS listener that delivers a single fix per subscription. The TCP
 * connection is a TaxiDriverSocketClient held in _client: StartTaxiClient must run before
 * SendTaxiClient, and a background task pushes received bytes to the caller's delegate until
 * StopTaxiClient disposes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Locations;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Telephony;
using Android.Webkit;
using Core;
using Core.DataIO;
using static Core.Events;
using Language;
using Xamarin.Forms;
using ZXing;
using ZXing.Common;
using ZXing.Mobile;

namespace ValtaLia.Droid
{
	public class PlatformInfo : IPlatformInfo2
	{
		/// <summary>
		/// Reads the user-visible version name from the installed package's metadata.
		/// </summary>
		public string GetVersion()
		{
			var context = global::Android.App.Application.Context;
		    return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName;
		}
		/// <summary>
		/// Uses the same package lookup as GetVersion but returns the numeric version code as text.
		/// </summary>
		public string GetBuild()
		{
			var context = global::Android.App.Application.Context;
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionCode.ToString();
		}
        public byte[] ConvertImageStream(string text, int width = 300, int height = 80, bool IsQR_CODE = false)
        {
            byte[] result = null;

            // Format choice: QR when asked for; otherwise by text length, so a 13-character text
            // becomes EAN-13, an 8-character text EAN-8, and any other length Code 128. EAN
            // symbols can only carry digits.
            BarcodeWriter writer = new BarcodeWriter
            {
                Format = IsQR_CODE ? BarcodeFormat.QR_CODE : text.Length == 13 ? BarcodeFormat.EAN_13 : text.Length == 8 ? BarcodeFormat.EAN_8 : BarcodeFormat.CODE_128,
                Options = new EncodingOptions
                {
                    Width = width,
                    Height = height,
                    Margin = 2
                },
                Renderer = new BitmapRenderer()
            };

            // Renders an Android Bitmap, which is then encoded as a PNG in memory.
            var bitmap = writer.Write(text);
            using (MemoryStream ms = new MemoryStream())
            {
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, ms);
                // Compress leaves the stream position at the end, so it must be rewound, or Read
                // would copy no bytes.
                ms.Position = 0;
                result = new byte[ms.Length];
                ms.Read(result, 0, result.Length);
            }

            return result;
        }
        public void OpenRouteYNavigator(GeoLocation fr, GeoLocation to)
		{
		}

		public void OpenRouteGoogleNavigator(GeoLocation fr, GeoLocation to)
		{
		}

		/// <summary>
		/// Set from the HOME environment variable in the constructor; AppFolder and CertFolder are
		/// built on it.
		/// </summary>
		private string rootFolder;
        /// <summary>
        /// Created on the first GeoLoc call and reused afterwards, so its provider list is fixed at
        /// that moment.
        /// </summary>
        GPS gps;

        public PlatformInfo()
		{
			rootFolder = System.Environment.GetEnvironmentVariable("HOME");
		}

		public PlatformType Platform
		{
			get{ return PlatformType.Android; }
		}

		public string PlatformVersion
		{
			get{ return "1"; }
		}

		public string AppFolder
		{
			get{ return rootFolder; }
		}

		public string DeviceUUID
		{
			get
			{
				// Returns the same fixed constant on every device.
				return "5b02fa7dad34985c9bdefffa89ddd77935aecd4e";
			}
		}
		public string CertFolder
		{
            get { return System.IO.Path.Combine(rootFolder, "cert"); }
        }
        public string sdcardCertFolderCanonical
        {
            // The public Downloads directory under external storage, resolved to its canonical
            // path, with a keys subfolder appended.
            get { return System.IO.Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory.CanonicalPath, global::Android.OS.Environment.DirectoryDownloads + @"/keys"); }
        }
        public string sdcardCertFolder
        {
            get { return System.IO.Path.Combine("mnt/sdcard", global::Android.OS.Environment.DirectoryDownloads); }
        }
        public string GetFileName(string path)
        { return System.IO.Path.GetFileName(path); }

        /// <summary>
        /// Each call adds callback as a subscriber. GPS clears all subscribers after it delivers a
        /// fix, so each callback runs at most once.
        /// </summary>
        public void GeoLoc(Obj callback)
		{
            if(gps == null)
                gps = new GPS();
            gps.OnLocation += callback;
            gps.GetLoacation();
        }

        public bool NetworkEnabled
        {
            get
            {
                // The connectivity manager is fetched once and cached in conMgr, which IsWWAN
                // shares.
                if (conMgr == null) conMgr = global::Android.App.Application.Context.GetConnectivityManager();
                // Connected on either mobile or Wi-Fi counts as online; GetNetworkInfo can return
                // null on devices without that radio type, which then counts as not connected.
                return conMgr.GetNetworkInfo(ConnectivityType.Mobile)?.GetState() == NetworkInfo.State.Connected ||
                       conMgr.GetNetworkInfo(ConnectivityType.Wifi)?.GetState() == NetworkInfo.State.Connected;
            }
        }
        ConnectivityManager conMgr;

        /// <summary>
        /// Проверка мобильного интернета.
        /// </summary>
        public bool IsWWAN
        {
            get
            {
                if (conMgr == null) conMgr = global::Android.App.Application.Context.GetConnectivityManager();
                // True only when mobile data is connected and Wi-Fi is not. A null Wi-Fi
                // NetworkInfo compares as not connected, so a device without Wi-Fi that is on
                // mobile data counts as WWAN.
                return conMgr.GetNetworkInfo(ConnectivityType.Mobile)?.GetState() == NetworkInfo.State.Connected &&
                    conMgr.GetNetworkInfo(ConnectivityType.Wifi)?.GetState() != NetworkInfo.State.Connected;
            }
        }
        //=========================================================================================================================
        public event NetworkStatusChanged OnNetworkStatusChanged;
        public void InvokeNetworkStatusChanged(bool reachable)
        {
            // The event is raised only when there are subscribers, and the handlers run on the
            // caller's thread.
            if (OnNetworkStatusChanged != null)
            {
                OnNetworkStatusChanged(reachable);
            }
        }
        //=========================================================================================================================
		public void PlaySound(string fileName, int repeatCount, EmptyDelegate callback = null)
		{
            // Only names starting with tick or final, in any case, map to built-in sounds; any
            // other name returns without playing. The second Play argument is true exactly when
            // repeatCount is 0.
            if (fileName.StartsWith("tick", StringComparison.OrdinalIgnoreCase))
            {
                AudioPlayer.Instance.Play(AudioPlayer.Songs.IdTick, repeatCount==0);
                return;
            }
            if (fileName.StartsWith("final", StringComparison.OrdinalIgnoreCase))
            {
                AudioPlayer.Instance.Play(AudioPlayer.Songs.IdFinal, repeatCount == 0);
                return;
            }
        }
		public void StopSound()
		{
            AudioPlayer.Instance.Stop();
		}
		//=========================================================================================================================
		public void RegisterLocalNotification(DateTime dateFired, string strAlert, string strBody, bool IsBadgeNumber = true, bool IsSound = true)
		{
        }
		//=========================================================================================================================
		public void RebuildLocalNotification()
        {
		}
		//=========================================================================================================================
		public void ShowDocument(StoreDocument doc, DialogResultDelegate callback)
		{
		}
        //=========================================================================================================================
        public void ShowDocument(StoreDocumentType docType, eDocType contentType, string caption, byte[] showData, DialogResultDelegate callback, string icon, string url = "")
		{
		}
        //=========================================================================================================================
        public void MakeShot(DialogResultDelegate callback)
		{
		}
        //=========================================================================================================================
        public byte[] BitmapResize(byte[] data, int width, int height)
        {
            // Null input gives null output.
            if (data == null)
                return null;
            var bitmapOptions = new BitmapFactory.Options();
            
            // The first pass decodes only the image header, so OutWidth and OutHeight become known
            // without allocating pixels.
            bitmapOptions.InJustDecodeBounds = true;
            BitmapFactory.DecodeByteArray(data, 0, data.Length, bitmapOptions);

            var outWidth = bitmapOptions.OutWidth;
            var outHeight = bitmapOptions.OutHeight;
            // Integer division plus one keeps the subsample factor at 1 or more, even when the
            // source is smaller than the target. For example, a 1200x900 image with a 300x300
            // target gives Math.Min(4, 3) + 1 = 4, and a 200x100 image gives 0 + 1 = 1.
            var sampleScale = Math.Min(outWidth / width, outHeight / height) + 1;

            bitmapOptions.InJustDecodeBounds = false;
            bitmapOptions.InSampleSize = sampleScale;
            bitmapOptions.InPurgeable = true;

            // The second pass decodes the subsampled pixels; the result is re-encoded as PNG and
            // replaces data.
            using (var source = BitmapFactory.DecodeByteArray(data, 0, data.Length, bitmapOptions))
            using (var stream = new System.IO.MemoryStream())
            {
                source.Compress(Bitmap.CompressFormat.Png, 75, stream);
                data = stream.ToArray();
                source.Recycle();
            }

            return data;
        }
        //=========================================================================================================================
        public byte[] BitmapResize(byte[] data, int size)
        {
            // Uses the same size for both sides, giving a square target for the subsampling
            // calculation.
            return BitmapResize(data, size, size);
        }
        //=========================================================================================================================
        public void ScanCode(DialogResultDelegate callback)
        {
            // Uses ZXing's default scanning overlay. Scan runs asynchronously, and the
            // continuation reports the outcome.
            var scanner = new MobileBarcodeScanner();
            scanner.UseCustomOverlay = false;
            var scanTask = scanner.Scan();
            scanTask.ContinueWith(task =>
            {
                // The callback runs on the UI thread: a faulted scan reports Error with null, any
                // other outcome reports OK with the task's result.
                InvokeOnMainThread(() =>
                {
                    var failed = scanTask.Status == TaskStatus.Faulted;
                    callback(failed ? DialogResultType.Error : DialogResultType.OK, failed ? null : scanTask.Result);
                }, false);
            });
        }
        //=========================================================================================================================
        public string PathCombine(params string[] paths)
        {
            return System.IO.Path.Combine(paths);
        }
        //=========================================================================================================================
        //                                                  F I L E   I O
        //=========================================================================================================================
        public bool DirectoryExists(string dir)
        {
            return Directory.Exists(dir);
        }
        //=========================================================================================================================
        public void CreateDirectory(string dir)
        {
            Directory.CreateDirectory(dir);
        }
        //=========================================================================================================================
        public string[] DirectoryGetFiles(string dir, string mask, bool recursively)
        {
            // Returns null when the directory is missing but an empty array when listing throws,
            // so callers can tell the two cases apart.
            if (!Directory.Exists(dir))
                return null;
            // A null mask becomes an empty string before it reaches Directory.GetFiles.
            if (mask == null)
                mask = string.Empty;
            String[] result = new String[] { };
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
        //=========================================================================================================================
        public bool FileExists(string file)
        {
            return File.Exists(file);
        }
        //=========================================================================================================================
        public StreamWriter CreateWriter(String fileName, Encoding enc)
        {
            // The append flag is false, so an existing file is truncated and overwritten.
            return new StreamWriter(fileName,false, enc);
        }
        //=========================================================================================================================
        public void FileWriteAllBytes(string fileName, byte[] buf)
        {
            File.WriteAllBytes(fileName, buf);
        }
        //=========================================================================================================================
        public byte[] FileReadAllBytes(string fileName)
        {
            return File.ReadAllBytes(fileName);
        }
        //=========================================================================================================================
        public Stream FileOpen(string fileName)
		{
            return File.OpenRead(fileName);
        }
        //=========================================================================================================================
        public void FileDelete(string fileName)
        {
            File.Delete(fileName);
        }
        //=========================================================================================================================
        public bool FileDeleteWithCheck(string fileName)
        {
            // Context.DeleteFile takes a file name inside the app's private files directory and
            // reports whether a file was deleted, whereas FileDelete takes a full path.
            var d = (global::Android.Content.Context)(Xamarin.Forms.Forms.Context as Android.App.Activity);

            return d.DeleteFile(fileName);
        }
        //=========================================================================================================================
        //                                                          P L A T F O R M   S P E C I F I C
        //=========================================================================================================================
        public void InvokeOnMainThread(Action proc, bool immediately=false)
		{
			// Needs the current Forms context to be an Activity. RunOnUiThread runs proc at once
			// when already on the UI thread and otherwise posts it.
			var activity = Xamarin.Forms.Forms.Context as Android.App.Activity;
			activity.RunOnUiThread(proc);
		}
		//=========================================================================================================================
		public void ExitApp()
		{
			((global::Android.App.Activity)Xamarin.Forms.Forms.Context).Finish();
		}
		//=========================================================================================================================
		public void CallNumberPhone(string strNumbPhone)
		{
			// The number is appended to the tel: scheme exactly as given, so the system dialer
			// opens with it.
			Device.OpenUri (new System.Uri (string.Concat("tel:", strNumbPhone)));
		}
		//=========================================================================================================================
		public void OpenURL(string strNumbPhone)
		{
			if (strNumbPhone.IndexOf("://") <= 0)
				strNumbPhone = "http://" + strNumbPhone;
			Device.OpenUri (new System.Uri (strNumbPhone, UriKind.RelativeOrAbsolute));
		}
		//=========================================================================================================================
		public void GetMyPhoneNumber(Obj success)
		{
			var result = "";
			// The device number is read only after the user confirms the dialog. If the user
			// declines or the telephony service is unavailable, success receives an empty string.
			Events.RaisOnDialog(Dialogs.Dialog.AddressBookRequest, DialogType.SecurityQuestionWithOk, (type, value) =>
			{
				if (type == DialogResultType.OK)
				{
					TelephonyManager tMgr = (TelephonyManager)global::Android.App.Application.Context.GetSystemService("phone");
					if (tMgr != null)
						result = tMgr.Line1Number;
				}

				if (success != null)
					success (result);
			});
			
		}
        //===========================================================================================================================
        public void StartTaxiClient(string hostAddr, int hostPort, int sendTimeout, int bufferSize, byte[] dataDelimeter, TaxiClientDelegate input)
        {
			// Any previous client is disposed first, so only one connection is kept.
			StopTaxiClient();

			// Connect to host
			IPAddress ip;
			// Host names are resolved through DNS, preferring the first IPv4 address because the
			// socket is created for IPv4. If that lookup throws or finds no IPv4 address, the
			// first address from GetHostEntry is used, and an error there propagates to the
			// caller.
			if (!IPAddress.TryParse(hostAddr, out ip))
			{
				try
				{
					var ips = System.Net.Dns.GetHostAddresses(hostAddr);
					if (ips != null && ips.Length > 0)
						ip = ips.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
				}
				catch { }
				if (ip == null)
					ip = System.Net.Dns.GetHostEntry(hostAddr).AddressList[0];
			}
			// The client's constructor connects synchronously, so this call blocks until the
			// connection succeeds or throws.
			_client = new TaxiDriverSocketClient(new IPEndPoint(ip, hostPort), sendTimeout, bufferSize, dataDelimeter, input);
        }
        //===========================================================================================================================
        public void StopTaxiClient()
        {
			if (_client != null)
				_client.Dispose();
        }
        //===========================================================================================================================
        public bool SendTaxiClient(byte[] data)
        {
			// Requires a prior StartTaxiClient. Returns false when the send fails or transfers
			// fewer bytes than requested.
			return _client.SocketSend(data);
        }
        TaxiDriverSocketClient _client;

		public byte[] Compress(byte[] data)
		{
            // Null or empty input is returned unchanged.
            if (data == null || data.Length == 0)
                return data;
            try
            {
                using (var compressedDataStream = new System.IO.MemoryStream())
                {
                    // Disposing the GZipStream writes the gzip trailer, which is why the buffer is
                    // read only after this block.
                    using (var zipStream = new System.IO.Compression.GZipStream(compressedDataStream, System.IO.Compression.CompressionMode.Compress))
                    {
                        zipStream.Write(data, 0, data.Length);
                    }
                    var result = compressedDataStream.ToArray();
                    // The compressed form is kept only if it is no larger than the input. A
                    // 10-byte input whose gzip output is longer comes back as the original 10
                    // bytes, so callers get either gzip or raw data and can tell which with
                    // IsCompressed.
                    if (result.Length == 0 || result.Length > data.Length)
                        return data;
                    return result;
                }
            }
            catch { return data; }
        }
		public byte[] Decompress(byte[] data, int index = 0, int count = -1)
		{
            // Handle empty data.
            if (data == null || data.Length == 0)
                return null;
            // Data without the gzip header returns null, as does any decoding exception.
            if (!IsCompressed(data, index, count))
                return null;
            try
            {
                using (var decompressedDataStream = new System.IO.MemoryStream())
                {
                    // With a negative count the range runs from index to the end of the array.
                    using (var compressedDataStream = new System.IO.MemoryStream(data, index, count<0 ? data.Length - index : count))
                    {
                        using (var zipStream = new System.IO.Compression.GZipStream(compressedDataStream, System.IO.Compression.CompressionMode.Decompress))
                        {
                            zipStream.CopyTo(decompressedDataStream);
                        }
                    }
                    return decompressedDataStream.ToArray();
                }
            }
            catch { return null; }
        }
		public bool IsCompressed(byte[] data, int index = 0, int count = -1)
		{
			// Ranges given as one or two bytes are rejected; a zero or negative count is not
			// checked here.
			if (data == null || data.Length == 0 || (count>0 && count <= 2))
				return false;
			try
			{
			// Reads the two bytes at index as a little-endian UInt16; 0x8B1F is the gzip magic
			// pair 0x1F, 0x8B. An index too close to the end throws, and the data is then reported
			// as not compressed.
			if (System.BitConverter.ToUInt16(data, index) != 0x8B1F)
				return false;
			}
			catch{ return false; }
			return true;
		}

	    public byte[] CreatePCKFile(string xml)
	    {
	        return null;
	    }
	}
    //===========================================================================================================================
    internal class GPS : global::Android.App.Activity, global::Android.Locations.ILocationListener
    {
        readonly LocationManager locationManager;
        /// <summary>
        /// Providers that are enabled at construction, with no accuracy requirement; a provider
        /// enabled later is not added.
        /// </summary>
        readonly IList<string> acceptableLocationProviders;
        /// <summary>
        /// Set while waiting for a live update so repeated calls don't register the listener twice;
        /// callers who subscribe meanwhile receive the same fix.
        /// </summary>
        bool isBusy;
        public GPS()
        {
            locationManager = global::Android.App.Application.Context.GetLocationManager();
            acceptableLocationProviders = locationManager.GetProviders(
                        new global::Android.Locations.Criteria() { Accuracy = Accuracy.NoRequirement},
                        true);
        }
        /// <summary>
        /// Subscribers are one-shot: every path that delivers a location sets this to null after
        /// invoking it.
        /// </summary>
        public event Obj OnLocation;
        public void GetLoacation()
        {
            if (isBusy)
                return;
            // With no usable provider, subscribers receive a 0,0 location so they are not left
            // waiting.
            if (!acceptableLocationProviders.Any())
            {
                if (OnLocation != null)
                {
                    OnLocation(new GeoLocation { lat = 0, lng = 0 });
                    OnLocation = null;
                }
                return;
            }
            var location = locationManager.GetLastKnownLocation(acceptableLocationProviders.First());
            // A last known fix is used at once unless it is missing or either coordinate is
            // exactly zero.
            if (location != null && location.Latitude != 0 && location.Longitude != 0)
            {
                if (OnLocation != null)
                {
                    OnLocation(new GeoLocation { lat = (float)location.Latitude, lng = (float)location.Longitude });
                    OnLocation = null;
                }
                return;
            }
            isBusy = true;
            // A minimum time and distance of 0 ask for the next update as soon as possible;
            // OnLocationChanged removes this registration.
            locationManager.RequestLocationUpdates(acceptableLocationProviders.First(), 0, 0, this);
        }
        public void OnLocationChanged(Location location)
        {
            isBusy = false;
            // Removing the updates before delivery makes each registration deliver a single
            // location.
            locationManager.RemoveUpdates(this);
            if (OnLocation == null)
                return;

            OnLocation(new GeoLocation
            {
                lat = (float)location.Latitude,
                lng = (float)location.Longitude
            });
            OnLocation = null;
        }

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, Availability status, Bundle extras)
        {
        }

        public new void Dispose()
        {
            base.Dispose();
        }
        public void CallNumberPhone(string strNumbPhone)
        {
        }
    }
    //===========================================================================================================================
    internal class TaxiDriverSocketClient : IDisposable
    {
		/// <summary>
		/// Set by the BeginSend callback so that SocketSend can block until its own send completes.
		/// </summary>
		readonly AutoResetEvent _sendWaitingEvent = new AutoResetEvent(false);
		/// <summary>
		/// Volatile because Dispose sets it to null on another thread while the receive loop reads
		/// it.
		/// </summary>
		volatile Socket _socket;
		volatile TaxiClientDelegate _callback;
		IPEndPoint _host;
        int _sendTimeout;
        int _bufferSize;
        byte[] _dataDelimeter;
		Task _recvThrd;
		CancellationTokenSource _recvThrdCt;

        public TaxiDriverSocketClient(IPEndPoint host, int sendTimeout, int bufferSize, byte[] dataDelimeter, TaxiClientDelegate input)
		{
			_callback = input;
			_host = host;
			_bufferSize = bufferSize;
			_sendTimeout = sendTimeout;
			_dataDelimeter = dataDelimeter;

			// Connects in blocking mode, then switches to non-blocking mode for the polling
			// receive loop. NoDelay turns off Nagle's algorithm so short frames go out at once.
			_socket = new Socket (AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			_socket.SendTimeout = sendTimeout;
			_socket.Connect(_host);
			_socket.Blocking = false;
		    _socket.NoDelay = true;
			_socket.SetSocketOption (SocketOptionLevel.Socket, SocketOptionName.DontLinger, true);
			_socket.SetSocketOption (SocketOptionLevel.Socket, SocketOptionName.OutOfBandInline, true);

			_recvThrdCt = new CancellationTokenSource();
			// The receive loop runs as a task until it is cancelled, the socket is set to null, or
			// an exception ends it.
			_recvThrd = Task.Factory.StartNew(ReceiveThreadProc, _recvThrdCt.Token);
        }
        //===========================================================================================================================
        private void ReceiveThreadProc()
		{
			try
			{
				// One buffer is reused for every receive, so the callback must copy what it needs
				// before returning, and only the first sz bytes are valid.
				byte[] receiveBuffer = new byte[_bufferSize];
                while (!_recvThrdCt.IsCancellationRequested && _socket != null)
				{
					// Polls Available and sleeps 200 ms when nothing is waiting, so incoming data
					// can wait up to about that long before it is noticed.
					if (_socket.Available > 0)
					{
						var sz = _socket.Receive(receiveBuffer);
                        if (sz > 0)
                        {
                            _callback(false, receiveBuffer, sz);
                        }
                    }
                    else
                    {
                        Task.Delay(200).Wait();
                    }
				}
			}
			catch
			{
				// Any exception, including one caused by Dispose closing the socket, is reported
				// once as a disconnect: true with an empty buffer.
				_callback(true, new byte[0], 0);
			}
			// Clearing _recvThrd tells Dispose there is no task left to wait for.
			_recvThrd = null;
		}
        //===========================================================================================================================
		public bool SocketSend(byte[] data)
        {
			try
			{
				// A gathered send of the payload followed by the delimiter that ends the message.
				// A null or empty payload still sends the delimiter alone.
				List<ArraySegment<byte>> sendList = new List<ArraySegment<byte>>(2);
				if (data != null && data.Length > 0)
					sendList.Add(new ArraySegment<byte>(data));
				sendList.Add(new ArraySegment<byte>(_dataDelimeter));
                var totalSize = sendList.Sum(x => x.Count);
                Exception sendException = null;
                _socket.BeginSend(sendList, SocketFlags.None, ar =>
                {
                    try
                    {
                        var transferred = ((Socket)ar.AsyncState).EndSend(ar);
                        // A short transfer counts as a failure and is passed to the waiting
                        // thread.
                        if (transferred != totalSize)
                            throw new global::Android.Accounts.NetworkErrorException("Transferred " + transferred + " bytes from " + totalSize);
                    }
                    catch (Exception ex)
                    {
                        sendException = ex;
                    }
                    _sendWaitingEvent.Set();
                }, _socket);
                // Blocks until the callback signals. The callback's exception is rethrown here, so
                // the outer catch turns every failure into false.
                _sendWaitingEvent.WaitOne();
                if (sendException != null)
                    throw sendException;
                return true;
			}
			catch { return false; }
        }
        //===========================================================================================================================
        //===========================================================================================================================
        public void Dispose()
        {
			// Closing the socket and setting it to null first lets the receive loop stop, either
			// through its null check or through an exception.
			if (_socket != null)
			{
                try
                {
                    _socket.Close();
                    _socket.Dispose();
                }
                catch { }
				_socket = null;
			}
			if (_recvThrd != null)
			{
                try
                {
                    // Waits up to twice the send timeout for the receive task (10 s for a 5000 ms
                    // timeout) and cancels it only if it is still running.
                    if (!_recvThrd.Wait(_sendTimeout * 2))
				{
					_recvThrdCt.Cancel();
				}
                }
                catch { }
				_recvThrd = null;
			}
        }
    }
}
