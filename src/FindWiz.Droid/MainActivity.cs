/*
 * Android entry activity for a Xamarin.Forms app. It sets up the document, dialog and popup
 * libraries, asks for storage access, and records the result in two static flags on App before
 * loading the shared App. OnCreate sets each flag to true when its permission is missing.
 * OnRequestPermissionsResult clears a flag once the user's answer grants that permission. The
 * Forms layout resources and the library setup must come before LoadApplication.
 */
using GemBox.Document;
using Xamarin.Essentials;

using Acr.UserDialogs;

using Rg.Plugins.Popup;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace FindWiz.Droid
{
    /// <summary>
    /// Portrait only; because screen size and orientation changes are declared as handled, those
    /// changes do not recreate the activity and run OnCreate again.
    /// </summary>
    [Activity(Name = "findwiz.Mobile.Droid.MainActivity", Label = "FindWiz", Icon = "@drawable/xamarin_logo", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The library license is set first, before any document API can be used.
            ComponentInfo.SetLicense("YOUR-GEMBOX-DOCUMENT-LICENSE-KEY");

            // Both layouts must be assigned before base.OnCreate, which is where the Forms
            // activity inflates them.
            Xamarin.Forms.Platform.Android.FormsAppCompatActivity.TabLayoutResource = Resource.Layout.Tabbar;
            Xamarin.Forms.Platform.Android.FormsAppCompatActivity.ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(savedInstanceState);

            // Essentials and Forms must be set up before LoadApplication builds pages that rely on
            // them.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            UserDialogs.Init(this);
            Popup.Init(this);
            // On SDK level 26 or above, the app opens the system screen for all-files access when
            // it lacks it. Any exception from this step is ignored, and startup goes on.
            if ((int) Build.VERSION.SdkInt >= 26)
            {
                try
                {
                    if (!Android.OS.Environment.IsExternalStorageManager)
                    {
                        Intent setIntent = new Intent();
                        setIntent.SetAction(Android.Provider.Settings.ActionManageAppAllFilesAccessPermission);
                        // Request code 3 returns through OnActivityResult, which does not inspect
                        // it.
                        this.StartActivityForResult(setIntent, 3);
                    }
                }
                catch
                {
                    
                }
            }

            // Permissions are checked

            Android.Content.PM.Permission readPermission = AndroidX.Core.Content.ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadExternalStorage);
            if (readPermission != Android.Content.PM.Permission.Granted)
            {
                // The flag starts as true and is cleared only once a grant is seen.
                App.App_Cannot_Run_Because_Read_Permission_Not_Granted = true;
                
                // The request is asynchronous, so the re-check below sees the state before the
                // user answers. The answer arrives later in OnRequestPermissionsResult.
                AndroidX.Core.App.ActivityCompat.RequestPermissions(this, new[] { Android.Manifest.Permission.ReadExternalStorage, Android.Manifest.Permission.WriteExternalStorage }, 1);

                // Re-Check
                readPermission = AndroidX.Core.Content.ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadExternalStorage);
                if (readPermission == Android.Content.PM.Permission.Granted)
                {
                    App.App_Cannot_Run_Because_Read_Permission_Not_Granted = false;                    
                }
            }
            else { App.App_Cannot_Run_Because_Read_Permission_Not_Granted = false; }

            Android.Content.PM.Permission writePermission = AndroidX.Core.Content.ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.WriteExternalStorage);
            if (writePermission != Android.Content.PM.Permission.Granted)
            {
                // Write access is requested again on its own, under the same request code 1.
                App.Write_Permission_Not_Granted = true;
                AndroidX.Core.App.ActivityCompat.RequestPermissions(this, new[] { Android.Manifest.Permission.WriteExternalStorage }, 1);

                // Re-Check
                writePermission = AndroidX.Core.Content.ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.WriteExternalStorage);
                if (writePermission == Android.Content.PM.Permission.Granted)
                {
                    App.Write_Permission_Not_Granted = false;
                }
            }
            else { App.Write_Permission_Not_Granted = false; }

            // Runs after both flags are set, so they hold their startup values when App is
            // created.
            LoadApplication(new App());
        }

        // Request Permission Async Callback
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            // Passed to Essentials so that its own pending permission requests can complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // Re-Check once the user has answered the requests of OnCreate
            if (AndroidX.Core.Content.ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.ReadExternalStorage) == Android.Content.PM.Permission.Granted) { App.App_Cannot_Run_Because_Read_Permission_Not_Granted = false; }
            // The flags are only cleared here, never set. A denial leaves in place the true value
            // set in OnCreate.
            if (AndroidX.Core.Content.ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.WriteExternalStorage) == Android.Content.PM.Permission.Granted) { App.Write_Permission_Not_Granted = false; }

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Only hands the result to the base class, including the request-code-3 return from the
        /// settings screen.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
