/*
 * Builds a tabbed detail screen for one document: the whole model goes to the first tab, and the
 * other two tabs get only its EvrakID.
 */
using EbysNetMobile.Models;
using Plugin.FirebasePushNotification;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EbysNetMobile.Pages
{
    public partial class PageBelgeDetay : TabbedPage
    {
        public PageBelgeDetay(EvrakBilgiHakkinda model)
        {
            // Loads the XAML before the title and tabs are set.
            InitializeComponent();

            Title = "Belge Detayı";
            PageEvrakBilgileri icerikBilgiler = new PageEvrakBilgileri(model);
            PageDetayHavaleler icerikHavaleler = new PageDetayHavaleler(model.EvrakID);
            PageDetayIlgiIliski icerikIlgiIliski = new PageDetayIlgiIliski(model.EvrakID);

            // The order of the Add calls sets the tab order, so the PageEvrakBilgileri tab comes
            // first.
            this.Children.Add(icerikBilgiler);
            this.Children.Add(icerikHavaleler);
            this.Children.Add(icerikIlgiIliski);
        }
    }
}
