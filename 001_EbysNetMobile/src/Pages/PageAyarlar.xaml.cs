using EbysNetMobile.Models;
using EbysNetMobile.Sevices;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EbysNetMobile.Pages
{
    public partial class PageAyarlar : ContentPage
    {
        PageLogin pageLogin;

        public PageAyarlar(PageLogin page)
        {
            InitializeComponent();

            ToolbarItems.Add(new ToolbarItem(
                     "Kaydet",
                     "ic_done_all_white_24dp.png",
                     new Action(async () =>
                     {
                         Kaydet();
                     }),
                     ToolbarItemOrder.Default,
                     0));
            


            pageLogin = page;

            var url = App.VeriGetir("IpAdres");
            entIpAdres.Text = url != null ? url : "https://";
        }

        private async void onAyarKaydetClicked(object sender, EventArgs e)
        {
            // Saving happens before the page closes; this path leaves by popping the modal stack.
            pageLogin.AyarlariKaydet(entIpAdres.Text);
            await Navigation.PopModalAsync();
        }

        private async void Back(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        private async void Kaydet()
        {
            // The toolbar path pops the regular navigation stack instead of the modal one.
            pageLogin.AyarlariKaydet(entIpAdres.Text);
            await Navigation.PopAsync();
        }
    }
}
