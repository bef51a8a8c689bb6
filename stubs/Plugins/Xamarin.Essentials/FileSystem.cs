// Stand-in for Xamarin.Essentials (not served here): the device's app-data folder and its cache folder.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        // FINDWIZ_APP_DATA points the app-data folder elsewhere (tests, tries); else ~/.local/share/FindWiz.
        public static string AppDataDirectory => Directory.CreateDirectory(
            Environment.GetEnvironmentVariable("FINDWIZ_APP_DATA") is { Length: > 0 } dir ? dir
                : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "FindWiz")).FullName;

        public static string CacheDirectory => Directory.CreateDirectory(Path.Combine(AppDataDirectory, "cache")).FullName;
    }
}
