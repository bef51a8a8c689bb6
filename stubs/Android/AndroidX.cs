// Stand-in for AndroidX.Core (not served here): a storage permission is granted when this process can use the storage folder.
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace AndroidX.Core.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) =>
            Android.OS.Environment.CanAccess(permission == Android.Manifest.Permission.WriteExternalStorage) ? Permission.Granted : Permission.Denied;
    }
}

namespace AndroidX.Core.App
{
    public static class ActivityCompat
    {
        // No one is asked: the answer is what the process may already do, handed back as Android does.
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) =>
            activity.OnRequestPermissionsResult(requestCode, permissions,
                permissions.Select(p => AndroidX.Core.Content.ContextCompat.CheckSelfPermission(activity, p)).ToArray());
    }
}
