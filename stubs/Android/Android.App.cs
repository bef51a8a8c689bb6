// Stand-in for Android's Android.App (not served here): the activity a device stand-in creates and drives.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Activity : Context
    {
        // Host hook: the device stand-in starts the activity's lifecycle here, as Android does.
        public void Create(Bundle savedInstanceState) => OnCreate(savedInstanceState);

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        // No other activity (such as the settings screen) runs here: it comes back at once, cancelled.
        public void StartActivityForResult(Intent intent, int requestCode) => OnActivityResult(requestCode, Result.Canceled, null);
    }
}
