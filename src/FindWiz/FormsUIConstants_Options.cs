/*
 * Exposes the main page's width as one shared static value.
 */
using Xamarin.Forms;

namespace FindWiz
{
    public static class FormsUIConstants_Options
    {
        /// <summary>
        /// Read once when the type initializes, so later size changes aren't reflected.
        /// </summary>
        public static double Device_Screen_Width=Xamarin.Forms.Application.Current.MainPage.Width;
    }
}
