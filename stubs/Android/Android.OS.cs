// Stand-in for Android's Android.OS, Android.Provider and Android.Runtime (not served here).
using System.Runtime.InteropServices;

namespace Android.OS
{
    public class Bundle { }

    public enum BuildVersionCodes { R = 30 }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.R;
        }
    }

    public static class Environment
    {
        // The phone's shared storage; the device stand-in shows a folder there.
        internal const string StorageFolder = "/storage/emulated/0";

        // "All files access" is what this process may do in the storage folder.
        public static bool IsExternalStorageManager => CanAccess(true);

        internal static bool CanAccess(bool write) => access(StorageFolder, write ? 6 : 4) == 0;

        [DllImport("libc", SetLastError = true)]
        static extern int access(string path, int mode);
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionManageAppAllFilesAccessPermission = "android.settings.MANAGE_APP_ALL_FILES_ACCESS_PERMISSION";
    }
}

namespace Android.Runtime
{
    [System.AttributeUsage(System.AttributeTargets.Parameter | System.AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : System.Attribute { }
}
