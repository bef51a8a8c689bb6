// Stand-in for Xamarin.Essentials (not served here): AppInfo gives the running app's assembly version.
namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        static System.Version Version => Xamarin.Forms.Application.Current.GetType().Assembly.GetName().Version;

        public static string VersionString => $"{Version.Major}.{Version.Minor}";

        public static string BuildString => Version.Build.ToString();
    }
}
