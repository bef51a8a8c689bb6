// Stand-in for Xamarin.Essentials (not served here): Clipboard, Launcher and TextToSpeech record what the device would copy, open or say.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Clipboard
    {
        public static readonly List<string> Copied = new List<string>();

        /// <summary>
        /// Unlike Essentials, which sets the device clipboard, this only appends the text to
        /// Copied, null included.
        /// </summary>
        public static Task SetTextAsync(string text)
        {
            Copied.Add(text);
            return Task.CompletedTask;
        }
    }

    public static class TextToSpeech
    {
        public static readonly List<string> Spoken = new List<string>();

        public static Task SpeakAsync(string text)
        {
            Spoken.Add(text);
            return Task.CompletedTask;
        }
    }

    public static class Launcher
    {
        public static readonly List<string> Opened = new List<string>();

        public static Task OpenAsync(OpenFileRequest request)
        {
            Opened.Add(request.File.FullPath);
            return Task.CompletedTask;
        }
    }

    public class OpenFileRequest
    {
        public ReadOnlyFile File { get; set; }
    }

    public class ReadOnlyFile
    {
        public ReadOnlyFile(string fullPath) => FullPath = fullPath;

        public string FullPath { get; }
    }
}
