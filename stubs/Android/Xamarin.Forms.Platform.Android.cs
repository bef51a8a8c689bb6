// Stand-in for Xamarin.Forms.Platform.Android (not served here): the Forms activity and Forms.Init.
using System.Text;
using Android.App;
using Android.OS;

namespace Xamarin.Forms
{
    public static class Forms
    {
        // Mono on Android has the Windows code pages (cp1252 and others) built in; .NET needs them registered.
        public static void Init(Activity activity, Bundle bundle) => Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        // The app becomes the one shown and starts (its MainPage appears, then OnStart).
        protected void LoadApplication(Application application)
        {
            Application.Current = application;
            application.SendStart();
        }
    }
}
