/*
 * Builds a fixed about page in the constructor: a bold app name and the version of the assembly
 * that contains App.
 */
using System.Reflection;
using Xamarin.Forms;

namespace EbysNetMobile.Pages
{
    /// <summary>
    /// Shows the application's name and version.
    /// </summary>
    public class PageHakkinda : ContentPage
    {
        public PageHakkinda()
        {
            Title = "Hakkında";

            // ToString(3) keeps major.minor.build, for example 1.4.2 for version 1.4.2.0.
            var surum = typeof(App).GetTypeInfo().Assembly.GetName().Version;

            Content = new StackLayout
            {
                Padding = new Thickness(20),
                Children =
                {
                    new Label { Text = "EBYSNet Mobile", FontAttributes = FontAttributes.Bold, FontSize = 20 },
                    new Label { Text = "Sürüm " + surum.ToString(3) }
                }
            };
        }
    }
}
