// Stand-in for Acr.UserDialogs (not served here): the loading dialog, kept for the device to show.
namespace Acr.UserDialogs
{
    public enum MaskType { Black, None }

    public interface IUserDialogs
    {
        void ShowLoading(string title = null, MaskType? maskType = null);
        void HideLoading();
    }

    public class UserDialogs : IUserDialogs
    {
        public static IUserDialogs Instance { get; } = new UserDialogs();

        // The title of the loading dialog on screen ("" for none given), or null when none is shown.
        public static string LoadingTitle { get; private set; }

        /// <summary>
        /// Does nothing here, while the library's Init keeps the activity its dialogs are shown
        /// over.
        /// </summary>
        public static void Init(Android.App.Activity activity) { }

        public void ShowLoading(string title = null, MaskType? maskType = null) => LoadingTitle = title ?? "";

        public void HideLoading() => LoadingTitle = null;
    }
}
