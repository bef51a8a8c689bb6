/*
 * Shows a modal page with a bold blue "Error" heading, the caller's formatted message and an Ok
 * button that closes the page, all pushed onto the navigation stack passed in.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace FindWiz
{
    public class FormHelpers
    {
        /// <summary>
        /// The returned task completes once the page has been pushed, not when the user taps Ok, so
        /// awaiting it does not wait for dismissal.
        /// </summary>
        public static async Task FormattedPoppup(INavigation navigation, FormattedString message)
        {
            var btn = new Button()
            {
                Text = "Ok",
                FontSize = 20,
                BackgroundColor = Color.FromRgb(0.8, 0.8, 0.8)
            };

            // PopModalAsync removes the topmost modal page, which is this one only while nothing
            // else has been pushed modally above it.
            btn.Clicked += async (s, e) =>
            {
                await navigation.PopModalAsync();
            };

            // A new page is built on every call, with its background image referenced by file
            // name.
            await navigation.PushModalAsync(
                new ContentPage()
                {
                    Content = new StackLayout()
                    {
                        Children = {

                            new Label()
                            {
                                // The heading stays "Error" whatever text the message carries.
                                Text = "Error",
                                HorizontalOptions = LayoutOptions.Center,
                                FontAttributes = FontAttributes.Bold,
                                FontSize = 24,
                                TextColor = Color.Blue
                            },

                            new Label()
                            {
                                FormattedText = message,
                                HorizontalTextAlignment = TextAlignment.Center
                            },

                            btn
                        },
                        Padding = new Thickness(0, 120, 0, 0),
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        Orientation = StackOrientation.Vertical
                    },
                    BackgroundImageSource = "Blue_Background.png"
                }
            );
        }
    }
}
