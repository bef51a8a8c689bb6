// Stand-in for Xamarin.Essentials (not served here): Platform keeps the activity the app runs in.
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Context AppContext { get; private set; }

        public static Activity CurrentActivity { get; private set; }

        public static void Init(Activity activity, Bundle bundle) => AppContext = CurrentActivity = activity;

        // Essentials asks for no permissions here, so no request waits on this answer.
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }
}
