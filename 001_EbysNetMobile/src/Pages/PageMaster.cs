/*
 * Assembles the screen shown after login: PageMenu as the slide-out master, and PageBelgelerim(0)
 * in a blue-barred NavigationPage as the first detail, which PageMenu later replaces.
 */
using Xamarin.Forms;

namespace EbysNetMobile.Pages
{
    public class PageMaster : MasterDetailPage
    {
        public PageMaster()
        {
            Title = "EBYSNet Mobile";

            // Menüyü Tanımla
            Master = new PageMenu()
            {
                Title = "Menü",
            };

            // İlk Sayfayı Tanımla
            Detail = new NavigationPage(new PageBelgelerim(0))
            {
                BarBackgroundColor = Color.FromHex("#2196F3"),
                BarTextColor = Color.White
            };
        }
    }
}
