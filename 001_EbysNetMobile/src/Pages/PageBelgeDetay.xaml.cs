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
            InitializeComponent();

            Title = "Belge Detayı";
            // The information tab takes the whole model; the other two need only its EvrakID.
            PageEvrakBilgileri page1 = new PageEvrakBilgileri(model);
            PageDetayHavaleler page2 = new PageDetayHavaleler(model.EvrakID);
            PageDetayIlgiIliski page3 = new PageDetayIlgiIliski(model.EvrakID);

            // Tab order follows the order of these Add calls.
            this.Children.Add(page1);
            this.Children.Add(page2);
            this.Children.Add(page3);
        }
    }
}
