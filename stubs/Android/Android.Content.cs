// Stand-in for Android's Android.Content, Android.Content.PM, Android.Content.Res and Android.Manifest (not served here).
namespace Android.Content
{
    public class Context { }

    public class Intent
    {
        public string Action { get; private set; }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }
    }
}

namespace Android.Content.PM
{
    [System.Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

    public enum ScreenOrientation { Portrait = 1 }

    public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.Content.Res
{
    // MainActivity imports this namespace and names nothing in it.
    public class Configuration { }
}

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}
