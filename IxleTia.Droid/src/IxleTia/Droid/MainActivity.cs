/*
 * Starts the Xamarin.Forms app on Android and handles runtime permissions. OnCreate sets the tab
 * and toolbar layouts, initialises the ZXing scanner and Forms, and loads App. Then, on Android
 * 6.0 and later, it asks in one prompt for whichever of storage read, storage write and camera are
 * still denied. Permission results come back through OnRequestPermissionsResult, which logs the
 * outcome for request code 1 and passes every result on to the ZXing handler so the scanner's own
 * requests can complete.
 */
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.OS;
using System;
using Android.Util;
using Android.Content;
using System.Collections.Generic;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Core;
using Widget = Android.Widget;
using ZXing.Net.Mobile.Forms;
using ZXing.Net.Mobile.Android;

namespace IxleTia.Droid
{
    /// <summary>
    /// The activity handles orientation and screen size changes itself instead of being recreated,
    /// and the screen is locked to portrait.
    /// </summary>
    [Activity(Label = "Е-чек", Icon = "@drawable/icon", Theme = "@style/MyTheme.Splash", MainLauncher = true, NoHistory = false, ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        /// <summary>
        /// Storage and camera permissions, checked one by one and requested together in OnCreate.
        /// </summary>
        readonly string[] PermissionsLocation =
        {
            Android.Manifest.Permission.ReadExternalStorage,
            Android.Manifest.Permission.WriteExternalStorage,
            Android.Manifest.Permission.Camera
        };
        /// <summary>
        /// Request code used by requestPermission and matched in OnRequestPermissionsResult; the
        /// batch request in OnCreate passes 0 instead.
        /// </summary>
        public static int PERMISSION_REQUEST_CODE = 1;

        Bundle AppBundle = null;
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                // The layout resources must be set before base.OnCreate, which inflates the tab
                // bar and toolbar from them.
                TabLayoutResource = Resource.Layout.Tabbar;
                ToolbarResource = Resource.Layout.Toolbar;
                ZXing.Net.Mobile.Forms.Android.Platform.Init();
                base.OnCreate(bundle);
                Xamarin.Forms.Forms.Init(this, bundle);
                LoadApplication(new App());
                // Runtime permission prompts exist only from API 23; earlier versions grant
                // manifest permissions at install time.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.M)
                {
                    List<string> requestedPermissions = new List<string>();
                    foreach (string permission in PermissionsLocation)
                    {
                        // for each desired permission
                        if (CheckSelfPermission(permission) == Android.Content.PM.Permission.Denied)
                        {
                            // request those not yet granted
                            requestedPermissions.Add(permission);
                        }
                    }
                    // Only the permissions that are still denied are requested, and no prompt
                    // appears when all are already granted.
                    if (requestedPermissions.Count > 0)
                        RequestPermissions(requestedPermissions.ToArray(), 0);
                }
            }
            catch(Exception ex)
            { Logger.LogException("AppDelegate", ex); }
        }
        /// <summary>
        /// Reports only whether external storage read access is granted; write and camera access
        /// are not checked here.
        /// </summary>
        bool checkPermission()
        {
        	var result = ActivityCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadExternalStorage);
        	if (result == Android.Content.PM.Permission.Granted)
        	{
        		return true;
        	}
        	return false;
        }
        /// <summary>
        /// If the system says a rationale should be shown, the user only gets a long toast and no
        /// request is made; otherwise read access is requested with PERMISSION_REQUEST_CODE.
        /// </summary>
        void requestPermission()
        {
        	// в случае, если необходимо показать пользователю обьяснение
        	if (ActivityCompat.ShouldShowRequestPermissionRationale(this, Android.Manifest.Permission.ReadExternalStorage))
        	{
        		Widget.Toast.MakeText(this, "Читання з зовнішнього сховища дозволяє нам працювати з сертифікатами і секретними ключами. Дозвольте це зробити в налаштуваннях програми.", Widget.ToastLength.Long).Show();
        		return;
        	}
        	ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.ReadExternalStorage }, PERMISSION_REQUEST_CODE);
        }
        
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Android.Content.PM.Permission[] grantResults)
        {
            try
            {
                if (requestCode == 1)
                {
                    // Only the first grant result is inspected, which matches the single
                    // permission that requestPermission asks for.
                    if (grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted)
                    {
                        // разрешение было запрошено и пользователь, нажав на кнопку и получить доступ к локальной памяти
                        Log.Info("value", "Надано дозволу, тепер можна використовувати локальний диск");
                    }
                    else
                    {
                        Log.Info("value", "Відмова в дозволі, ви не можете використовувати локальний диск");
                    }
                }

                // Forwarded for every request code so ZXing's scanner can finish its own camera
                // permission prompts.
                ZXing.Net.Mobile.Forms.Android.PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
            catch (Exception ex)
            {
                // Unlike OnCreate, failures here are logged and then rethrown to the caller.
                Logger.LogException("AppDelegate", ex);
                throw;
            }
        }
    }
}
